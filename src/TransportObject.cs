/*
 * Component with empty Start, Update and Main, adding no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class TransportObject : MonoBehaviour
{
	public virtual void  Start ()
	{	
	}
	
	public virtual void  Update ()
	{
			
	}
	public virtual void Main(){}
	
}

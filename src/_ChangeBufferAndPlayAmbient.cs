/*
 * Starts the AudioSource on the same object as soon as this component starts.
 */
using UnityEngine;


using Boo.Lang;
[System.Serializable]
public class _ChangeBufferAndPlayAmbient : MonoBehaviour
{
	
	public virtual void Start ()
	{
		((AudioSource) GetComponent (typeof(AudioSource))).Play();
	}
	
	public virtual void Update ()
	{
	}
	
}

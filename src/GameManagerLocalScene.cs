/*
 * Scene component whose Start, Update and Main all do nothing.
 */
using UnityEngine;

[System.Serializable]
public class GameManagerLocalScene : MonoBehaviour
{
	public virtual void  Start (){
	}
	
	public virtual void  Update (){

	}
	
	public virtual void  Main (){}	
}

/*
 * Base anim action: preState starts doAction as its own coroutine, and subclasses override
 * doAction, which by default just yields one frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class genericAnimAction : MonoBehaviour 
{

	public virtual IEnumerator preState()
	{
		StartCoroutine(doAction());
		yield return null;
	}
	public virtual IEnumerator doAction()
	{
		 yield return null;
	}
}

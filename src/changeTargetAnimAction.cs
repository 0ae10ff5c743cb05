/*
 * After delay seconds, points the popUpTutorial on the parent's child named Trigger at numLookAt.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class changeTargetAnimAction : genericAnimAction {
	
	public Transform numLookAt ;
	public float delay = 0;
	
	public override IEnumerator doAction ()
	{
		yield return new WaitForSeconds(delay);
		
		 ((popUpTutorial)this.transform.parent.Find ("Trigger").GetComponent (typeof(popUpTutorial))).changeTarget(numLookAt);

		yield return null;
	}
}

/*
 * After half a second, deactivates every object in mayaObjects, activates every object in
 * flipObjects, and then deactivates this component's parent object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class flipStartGameAnimAction : genericAnimAction 
{
	public GameObject[] mayaObjects;
	public GameObject[] flipObjects;
	
	
	public override IEnumerator doAction()
	{
		yield return new WaitForSeconds(0.5f);
		for(int i = 0; i < mayaObjects.Length; i++)
    	{
			mayaObjects[i].active = false;
    	}
		
		for(int i = 0; i < flipObjects.Length; i++)
    	{
			flipObjects[i].active = true;
    	}
		// This also makes this object inactive, so it comes after both loops.
		transform.parent.gameObject.active = false;
		yield return null;
	}

}

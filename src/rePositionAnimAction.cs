/*
 * After 0.1 seconds, copies the world position and rotation of whereToMove onto toMove.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class rePositionAnimAction : genericAnimAction 
{
	public Transform toMove;
	public Transform whereToMove;

	
	
	public override IEnumerator doAction()
	{
		yield return new WaitForSeconds(0.1f);
		toMove.position = whereToMove.position;
		toMove.rotation = whereToMove.rotation;
	}

}

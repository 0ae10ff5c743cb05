/*
 * When run, sets the bird enemy's tuto03Finish flag, then yields one frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class finishBirdTuto03AnimAction : genericAnimAction 
{
	public EnemyBirdShadow mEnemyBird;
	
	public override IEnumerator doAction()
	{
		mEnemyBird.tuto03Finish = true;
		yield return null;
	}

}

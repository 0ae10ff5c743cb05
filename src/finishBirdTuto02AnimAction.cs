/*
 * When run, sets the bird enemy's tuto02Finish flag, then yields one frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class finishBirdTuto02AnimAction : genericAnimAction 
{
	public EnemyBirdShadow mEnemyBird;
	
	public override IEnumerator doAction()
	{
		mEnemyBird.tuto02Finish = true;
		yield return null;
	}

}

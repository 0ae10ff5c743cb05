/*
 * Sets mEnemyBird.tuto01Finish to true as soon as the action coroutine starts.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class finishBirdTuto01AnimAction : genericAnimAction {
	
	public EnemyBirdShadow mEnemyBird;

	public override IEnumerator doAction ()
	{
		mEnemyBird.tuto01Finish = true;
		
		yield return null;
	}
}

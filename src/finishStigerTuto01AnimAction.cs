/*
 * When run, sets the stinger enemy's tuto01Finish flag, then yields one frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class finishStigerTuto01AnimAction : genericAnimAction 
{
	public EnemyStinger mEnemyStiner;
	
	public override IEnumerator doAction()
	{
		mEnemyStiner.tuto01Finish = true;
		yield return null;
	}

}

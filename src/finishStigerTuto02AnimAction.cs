/*
 * When run, sets the stinger enemy's tuto02Finish flag, then yields one frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class finishStigerTuto02AnimAction : genericAnimAction 
{
	public EnemyStinger mEnemyStiner;
	
	public override IEnumerator doAction()
	{
		mEnemyStiner.tuto02Finish = true;
		yield return null;
	}

}

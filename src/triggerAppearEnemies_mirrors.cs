/*
 * Hides the listed enemies at Start, then checks once a second until mirrors.isReady is true and
 * reactivates every enemy once.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class triggerAppearEnemies_mirrors : MonoBehaviour {
	
	public GameObject[] mEnemis;
	public DestroyObjectMirors mirrors;
	private bool once = false;

	public virtual void Start ()
	{
		int j = 0;
		foreach(GameObject uaa in mEnemis)
		{
			mEnemis[j].active =false;
			j++;
		}
		
		StartCoroutine_Auto(mUpdate());
	}
	
	public virtual IEnumerator mUpdate ()
	{
		while(!once)
		{
			if(mirrors.isReady)
			{
				// Ends the polling loop after the next one-second wait.
				once = true;
				int j= 0;
				foreach(GameObject uaa in mEnemis)
				{
					mEnemis[j].active =true;
					j++;
				}
			}
			yield return new WaitForSeconds(1);
		}
	}
}

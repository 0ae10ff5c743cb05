/*
 * At Start, moves this object to layer 9 and hides the listed enemies. It then checks once a
 * second until the bridge's numTransport reaches 5, and at that point shows all the enemies once.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class triggerAppearEnemies_bridge : MonoBehaviour {
	
	public GameObject[] mEnemis;
	public ConstructBridge brdige;
	private bool once = false;
	
	public virtual void Start ()
	{
		gameObject.layer = 9;
		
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
			if(brdige.numTransport >= 5)
			{
				// The loop condition sees this on its next check, after the one-second wait.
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

/*
 * Deactivates every listed enemy at Start and reactivates all of them the first time a layer-18
 * collider enters this trigger.
 */
using UnityEngine;

[System.Serializable]
public class triggerAppearEnemies : MonoBehaviour {
	
	public GameObject[] mEnemis;
	private bool once = false;
	
	public virtual void Start ()
	{
		int j = 0;
		foreach(GameObject uaa in mEnemis)
		{
			mEnemis[j].active =false;
			j++;
		}
	}
	
	public virtual void OnTriggerEnter ( Collider other  ){
		
		if (!once && other.gameObject.layer == 18) // = layer maya
		{
			// Latched so that later layer-18 entries do nothing.
			once = true;
			int j = 0;
			foreach(GameObject uaa in mEnemis)
			{
				mEnemis[j].active =true;
				j++;
			}
		}
	}
}

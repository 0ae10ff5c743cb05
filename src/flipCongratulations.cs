/*
 * Checks once a second until mPlaceableObject has 5 or more objects, then runs the pop-up's
 * trigger routine with the Player-tagged object's collider.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class flipCongratulations : MonoBehaviour {
	
	public  PlaceObject mPlaceableObject;
	public popUpTutorial mTrigger;
	
	public virtual void Start ()
	{
		StartCoroutine_Auto(mUpdate());
	}
	
	public virtual IEnumerator mUpdate ()
	{
		bool loop = true;
		while (loop)
		{
			if (mPlaceableObject.numObjects >= 5)
			{
				// Clearing the flag stops polling, but the one-second wait below still runs before
				// the coroutine ends.
				loop = false;
				StartCoroutine_Auto(mTrigger.OnTriggerEnter(GameObject.FindGameObjectWithTag("Player").collider));
			}
			yield return new WaitForSeconds(1);
		}
	}
}

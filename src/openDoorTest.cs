/*
 * Checks every half second until mMechanism.activate turns true, then plays this object's default
 * Animation clip once.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]

public class openDoorTest : MonoBehaviour {

	public PlaceObject mMechanism;
	// Use this for initialization
	public virtual void Start () {
		StartCoroutine(mUpdate() );
	}
	
	public IEnumerator mUpdate () {
		while(!mMechanism.activate){
			yield return new WaitForSeconds(0.5f);
		}
		((Animation)GetComponent(typeof(Animation))).Play();
	}
}

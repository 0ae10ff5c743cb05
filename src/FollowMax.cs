/*
 * Moves this object through a timed sequence. It holds still for 2 seconds, drifts slowly toward
 * maxTransformB for 3 seconds, and from then on follows maxTransform closely.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FollowMax : MonoBehaviour {
	public Transform maxTransform;
	public Transform maxTransformB;
	private int shoudlUpdate;
	
	// Use this for initialization
	public virtual IEnumerator  Start (){
		shoudlUpdate = 0;
		yield return new WaitForSeconds(2);
		
		shoudlUpdate = 2;
		yield return new WaitForSeconds(3);
		
		shoudlUpdate = 1;
	}
	
	// Update is called once per frame
	public virtual void  LateUpdate (){
		// At 60 fps a factor of 10*deltaTime closes about 17% of the gap each frame, while
		// 0.5*deltaTime closes about 0.8%, which gives a slow glide.
		if (shoudlUpdate == 1) transform.position = Vector3.Lerp(transform.position, maxTransform.position, 10 * Time.deltaTime);
		if (shoudlUpdate == 2) transform.position = Vector3.Lerp(transform.position, maxTransformB.position, 0.5f * Time.deltaTime);
	}
}

using UnityEngine;
using System.Collections;
[System.Serializable]

public class DelayAnim : MonoBehaviour {

	// Use this for initialization
	public IEnumerator Start () {
		// A random 0 to 1 second delay staggers copies of this animation.
		yield return new WaitForSeconds(Random.value);
		((Animation)GetComponent(typeof(Animation))).Play();
	}
	
	// Update is called once per frame
	public virtual void Update () {
	}
}

/*
 * At Start, forces the local Euler Y angle to 180 degrees and writes back the X and Z read from
 * the current rotation.
 */
using UnityEngine;

[System.Serializable]
public class correctRotation : MonoBehaviour {	
	
	public virtual void Start ()
	{
		Quaternion quaternion= transform.localRotation;
		
		// rotate Euler to correct
		Vector3 euler = quaternion.eulerAngles;
		euler.y=180;
		quaternion.eulerAngles=euler;
		
		transform.localRotation=quaternion;
	}
}

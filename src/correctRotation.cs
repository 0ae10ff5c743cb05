using UnityEngine;

[System.Serializable]
public class correctRotation : MonoBehaviour {	
	
	public virtual void Start ()
	{
		double y = 180;
		
		Quaternion quaternion= transform.localRotation;
		
		// rotate Euler to correct
		Vector3 temp = quaternion.eulerAngles;
		// Keeps local x and z, forcing y to 180 degrees.
		y = temp.y=(float)y;
		quaternion.eulerAngles=temp;
		
		transform.localRotation=quaternion;
	}
}

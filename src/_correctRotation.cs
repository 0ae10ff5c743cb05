/*
 * At start, sets the object's local yaw to 180 degrees and keeps its local x and z Euler angles as
 * they were.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
[System.Serializable]
public class _correctRotation : MonoBehaviour
{
	
	public virtual void Start ()
	{
		Quaternion localRot = transform.localRotation;
		Vector3 localEuler = localRot.eulerAngles;
		localEuler.y = 180;
		localRot.eulerAngles = localEuler;
		transform.localRotation = localRot;
	}
}

/*
 * Third-person follow camera with three modes that share the dontUpdate and isShaking flags.
 * Normally LateUpdate trails the target at distance and height, with damped yaw and height. While
 * doShake or a target change runs, LateUpdate skips its own placement. changeTarget frames a new
 * target closely and tracks it until replaced. changeToMaya restores the framing saved in Start,
 * eases back for 0.8 s and then clears dontUpdate so normal following resumes.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[AddComponentMenu("Camera-Control/Smooth Follow")]
public class MayaCamera_max : MonoBehaviour {
	
	// The target we are following
	public Transform target;
	/// <summary>
	/// This keeps the target from Start so that changeToMaya can return to it.
	/// </summary>
	private Transform mayaTarget;
	// The distance in the x-z plane to the target
	public float distance = 10.0f;
	// the height we want the camera to be above the target
	public float height = 5.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;	
	
	/// <summary>
	/// These hold the framing values from Start, which changeToMaya restores; changeTarget
	/// overwrites only old_target.
	/// </summary>
	private Transform old_target;
	private float old_distance = 10.0f;
	private float old_height = 5.0f;
	private float old_heightDamping = 2.0f;
	private float old_rotationDamping = 3.0f;
	private bool dontUpdate;
	private float timeChange;	
	private bool shake;
	private bool isShaking;
	private float shakeTime = 0;
	
	// Use this for initialization
	public virtual void  Start (){
		if (!target) target = GameObject.FindGameObjectWithTag("Player").transform;
		mayaTarget = target;
		old_target = target;
		old_distance = distance;
		old_height = height;
		old_heightDamping = heightDamping;
		old_rotationDamping = rotationDamping;
	}
	
	// Update is called once per frame
	public virtual void  LateUpdate (){
		if (!target) return;
		
		if (shake){
			shake = false;
			StartCoroutine(doShake());
		}
		else{
			// Shakes and target transitions move the camera themselves, so normal following waits
			// until their flags clear.
			if (isShaking) return;
			if (dontUpdate) return;
			
			// Calculate the current rotation angles
			var wantedRotationAngle = target.eulerAngles.y;
			float wantedHeight = target.position.y + height;
			
			// LerpAngle takes the short way around 0/360; for example, going from 350 to 10
			// degrees passes through 0.
			var currentRotationAngle = transform.eulerAngles.y;
			float currentHeight = transform.position.y;
			
			// Damp the rotation around the y-axis
			currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);//aque cambia si es la maya o el max
			
			// Damp the height
			currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
			
			// Convert the angle into a rotation
			var currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
			
			// Set the position of the camera on the x-z plane to:
			// distance meters behind the target
			transform.position = target.position;
			// This places the camera distance units behind the target along the damped yaw, and
			// the next step replaces its height with the damped value.
			transform.position = transform.position - currentRotation * Vector3.forward * distance;
		
			// Set the height of the camera
			transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
		
			// Always look at the target
			transform.LookAt (target);
		}
	}
	
	public virtual IEnumerator  doShake (){
		if (isShaking) yield break;
		isShaking = true;
		
		shakeTime = 0;
		// The shake runs in four 0.05 s phases: rotate and rise, reverse, reverse, then forward
		// again. Rotation and height therefore end near where they started, though uneven frame
		// lengths make the return inexact.
		while(shakeTime < 0.05f){
			transform.Rotate(new Vector3(1,-1,1)*100*Time.deltaTime);
			transform.Rotate(new Vector3(-1,1,1)*100*Time.deltaTime);
			transform.position += new Vector3(0, 50*Time.deltaTime, 0);
			shakeTime += Time.deltaTime;
			yield return null;
		}
		while(shakeTime < 0.1f){
			transform.Rotate(new Vector3(1,-1,1)*-100*Time.deltaTime);
			transform.Rotate(new Vector3(-1,1,1)*-100*Time.deltaTime);
			transform.position -= new Vector3(0, 50*Time.deltaTime, 0);
			shakeTime += Time.deltaTime;
			yield return null;
		}
		while(shakeTime < 0.15f){
			transform.Rotate(new Vector3(1,-1,1)*-100*Time.deltaTime);
			transform.Rotate(new Vector3(-1,1,1)*-100*Time.deltaTime);
			transform.position -= new Vector3(0, 50*Time.deltaTime, 0);
			shakeTime += Time.deltaTime;
			yield return null;
		}
		while(shakeTime < 0.2f){
			transform.Rotate(new Vector3(1,-1,1)*100*Time.deltaTime);
			transform.Rotate(new Vector3(-1,1,1)*100*Time.deltaTime);
			transform.position += new Vector3(0, 50*Time.deltaTime, 0);
			shakeTime += Time.deltaTime;
			yield return null;
		}
		
		isShaking = false;
	}
	
	public virtual IEnumerator  changeTarget (Transform newTarget){
		old_target = target;
		target = null;
		dontUpdate = true;
		timeChange = 0;
		
		target = newTarget;
		
		// Close framing puts the camera 3.5 units behind the new target at the target's own
		// height.
		distance = 3.5f;
		height = 0.0f;
		heightDamping = 100000;
		rotationDamping = 10;
		
		// A near clip of 0.1 keeps close geometry visible at this short distance, and changeToMaya
		// sets it back to 5.
		Camera.mainCamera.nearClipPlane = 0.1f;
		
		var pointA = old_target.transform.position;
		var pointB = newTarget.transform.position;
		
		// The loop runs until another call replaces target or dontUpdate clears. Each frame, the
		// position and the look point close about 10*deltaTime of their gaps.
		while (target == newTarget && dontUpdate){
			Vector3 wantedPosition;
						
			pointB = newTarget.transform.position;
						
			wantedPosition = newTarget.position;
			wantedPosition -= newTarget.forward * distance;
			wantedPosition.y += height;
			
			
			transform.position = Vector3.Lerp(transform.position, wantedPosition, 10 * Time.deltaTime);
			pointA = Vector3.Lerp(pointA, pointB, 10 * Time.deltaTime);
			
			transform.LookAt(pointA);
			
			timeChange += Time.deltaTime;
			yield return null;
		}
	}
	
	public virtual IEnumerator  changeToMaya (){
		// The look point starts at the old target, so the view pans back instead of jumping.
		var pointA = target.transform.position;
		target = mayaTarget;
		
		dontUpdate = true;
		timeChange = 0;
		
		target = mayaTarget;
	
		distance = old_distance;
		height = old_height;
		heightDamping = old_heightDamping;
		rotationDamping = old_rotationDamping;
		
		Camera.mainCamera.nearClipPlane = 5;
		
		// The camera eases for 0.8 s. LookAt is skipped once it is within 0.5 units (sqr 0.25) of
		// the wanted position, and LateUpdate resumes only after the loop ends.
		while (timeChange < 0.8f){
			Vector3 wantedPosition = target.position;
			wantedPosition.y += height;
			wantedPosition -= target.forward * distance;
			
			transform.position = Vector3.Lerp(transform.position, wantedPosition, 10 * Time.deltaTime);
			var pointB = target.transform.position;
			pointA = Vector3.Lerp(pointA, pointB, 10 * Time.deltaTime);
			if((wantedPosition - transform.position).sqrMagnitude > 0.25f) transform.LookAt(pointA);
			
			timeChange += Time.deltaTime;
			yield return null;
		}
		dontUpdate = false;
	}
}

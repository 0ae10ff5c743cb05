/*
 * Keeps the camera behind a target, by default the object tagged Player. Each LateUpdate damps yaw
 * and height toward the target and places the camera distance units behind it. It skips this while
 * a shake (isShaking) or a scripted transition (dontUpdate) owns the transform. changeTarget flies
 * close behind another transform. changeToMaya returns to the player with the settings saved in
 * Start, and after 0.8 s hands control back.
 */
using UnityEngine;
using System.Collections;
 
[AddComponentMenu("Camera-Control/Smooth Follow")]
public class MayaCamera : MonoBehaviour {
 
	public Transform target;
	private Transform mayaTarget;

	public float distance = 10.0f;
    public float height = 5.0f;
    public float heightDamping = 2.0f;
    public float rotationDamping = 3.0f;
 
 
	/// <summary>
	/// Copies of the follow settings taken in Start; changeToMaya restores them after changeTarget
	/// overrides them.
	/// </summary>
	Transform old_target;
	float old_distance = 10.0f;
	float old_height = 5.0f;
	float old_heightDamping = 2.0f;
	float old_rotationDamping = 3.0f;

	bool dontUpdate = false;
	float timeChange = 0;

	bool shake = false;
	bool isShaking;
	float shakeTime = 0;
 
    // Use this for initialization
    public void Start ()
	{
		if (!target)
			target = GameObject.FindGameObjectWithTag("Player").transform;

		mayaTarget = target;

		old_target = target;

		old_distance = distance;
		old_height = height;
		old_heightDamping = heightDamping;
		old_rotationDamping = rotationDamping;

    }
 

	public void LateUpdate ()
	{
		// Early out if we don't have a target
		if (!target)
			return;

		// A shake request starts the coroutine and skips following for that frame.
		if (shake) {

			shake = false;
			StartCoroutine(doShake ());
		}
		else
		{

		if (isShaking)
			return;
		
		if (dontUpdate)
			return;  
		   
		// Damping closes a per-frame fraction of the remaining gap. With rotationDamping 3 and
		// 0.02 s frames, that fraction is 6%; LerpAngle takes the short way across 0/360.
		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;
		
		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
 
		  // Damp the height
		  currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		
		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
		
		// Set the position of the camera on the x-z plane to:
		transform.position = target.position;
		// The camera is offset along the damped yaw only, so the height comes from the damped
		// value rather than the target's pitch.
		transform.position -= currentRotation * Vector3.forward * distance;
		
		// Set the height of the camera
		transform.position = new Vector3(transform.position.x,currentHeight,transform.position.z);
		
		// Always look at the target
		transform.LookAt (target);

		}//if(!shake)

	}

	public IEnumerator doShake (){

		// This guard stops shakes from overlapping. The four phases, each about 0.05 s of
		// accumulated deltaTime, go: raise and rotate, lower and counter-rotate twice, then raise
		// again, so the motions roughly cancel.
		if(isShaking)
			yield break;
		
		isShaking = true;
		
		shakeTime = 0;
		
		while(shakeTime < 0.05f)
		{
			transform.Rotate(new Vector3(1,-1,1)*100*Time.deltaTime);
			transform.Rotate(new Vector3(-1,1,1)*100*Time.deltaTime);

			float a = transform.position.y +50*Time.deltaTime;
			transform.position = new Vector3(transform.position.x,a,transform.position.z);
			shakeTime += Time.deltaTime;
			yield return null;
		}
		while(shakeTime < 0.1f)
		{
			transform.Rotate(new Vector3(1,-1,1)*-100*Time.deltaTime);
			transform.Rotate(new Vector3(-1,1,1)*-100*Time.deltaTime);

			float a = transform.position.y -50*Time.deltaTime;
			transform.position = new Vector3(transform.position.x,a,transform.position.z);
			shakeTime += Time.deltaTime;
			yield return null;
		}

		while(shakeTime < 0.15f)
		{
			transform.Rotate(new Vector3(1,-1,1)*-100*Time.deltaTime);
			transform.Rotate(new Vector3(-1,1,1)*-100*Time.deltaTime);

			float a = transform.position.y -50*Time.deltaTime;
			transform.position = new Vector3(transform.position.x,a,transform.position.z);
			shakeTime += Time.deltaTime;
			yield return null;
		}

		while(shakeTime < 0.2f)
		{
			transform.Rotate(new Vector3(1,-1,1)*100*Time.deltaTime);
			transform.Rotate(new Vector3(-1,1,1)*100*Time.deltaTime);

			float a = transform.position.y +50*Time.deltaTime;
			transform.position = new Vector3(transform.position.x,a,transform.position.z);
			shakeTime += Time.deltaTime;
			yield return null;
		}
		isShaking = false;
	}

	public IEnumerator changeTarget (Transform newTarget){

		old_target = target;
		target = null;

		// This suspends LateUpdate following. The loop below runs until target changes
		// (changeToMaya does this) or dontUpdate clears.
		dontUpdate = true;

		timeChange = 0;

		target = newTarget;

		distance = 3.5f;
		height = 0;
		heightDamping = 100000.0f;
		rotationDamping = 10.0f;

		// A near plane of 0.1 suits sitting 3.5 units from the new target; changeToMaya resets it
		// to 5.
		Camera.mainCamera.nearClipPlane = 0.1f;

		// pointA starts at the old target and moves toward the new one each frame, so the view
		// pans. With 0.02 s frames, 10*deltaTime closes 20% of the gap per frame.
		Vector3 pointA = old_target.transform.position;
		Vector3 pointB = newTarget.transform.position;


		while(target == newTarget && dontUpdate)
		{
			
			Vector3 wantedPosition = new Vector3 ();
			pointB = newTarget.transform.position;
			
			
			wantedPosition = newTarget.position;
			wantedPosition -= newTarget.forward * distance;
			wantedPosition.y = wantedPosition.y + height;

			transform.position = Vector3.Lerp(transform.position,wantedPosition,10*Time.deltaTime);


			pointA = Vector3.Lerp(pointA, pointB, 10*Time.deltaTime);
			
			transform.LookAt(pointA);
			
			timeChange += Time.deltaTime;
			
			yield return null;
		}
	}

	public IEnumerator changeToMaya (){

		Vector3 pointA = target.transform.position;

		target = mayaTarget;
		
		dontUpdate = true;
		
		timeChange = 0;
		
		target = mayaTarget;
		
		distance = old_distance;
		height = old_height;
		heightDamping = old_heightDamping;
		rotationDamping = old_rotationDamping;

		Camera.mainCamera.nearClipPlane = 5;

		// Blends for 0.8 s of accumulated time, then clears dontUpdate so LateUpdate resumes
		// following.
		while(timeChange < 0.8f)
		{		
			
			Vector3 wantedPosition = new Vector3 ();
			
			wantedPosition = target.position;
			wantedPosition.y = wantedPosition.y + height;
			wantedPosition -= target.forward * distance;

			transform.position = Vector3.Lerp(transform.position,wantedPosition,10*Time.deltaTime);


			Vector3 pointB = target.transform.position;
		
			pointA = Vector3.Lerp(pointA, pointB, 10*Time.deltaTime);
	
			// The look-at updates only while the camera is more than 0.5 units (squared 0.25) from
			// its wanted spot; closer than that, it keeps its last orientation.
			if((wantedPosition - transform.position).sqrMagnitude > 0.25f)
				transform.LookAt(pointA);

			
			timeChange += Time.deltaTime;
			
			yield return null;
		}
		dontUpdate = false;
	}
 }

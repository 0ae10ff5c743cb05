/*
 * Moves a Rigidbody along x at speed while steering its z toward the lane value from
 * touchControll, and turns the boat transform toward the direction of travel. Update computes the
 * target velocity. FixedUpdate applies the difference as a velocity change, so the body reaches
 * that velocity in one physics step. Hitting layer 16 plays a sound, runs the camera transition
 * and reloads the scene.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using System.Collections;
[System.Serializable]
public class beaController : MonoBehaviour
{
	
	private bool shouldUpdate;
	
	private Vector3 moveDirection = new Vector3(0, 0, 0);
	
	private Rigidbody controller;
	
	public float speed = 30f;
	
	public touchControll mTouch;
	
	public Transform boat;

	public AudioSource auchSound;
	
	public beaController ()
	{
	}
	
	public virtual void Start ()
	{
		controller = (GetComponent (typeof(Rigidbody)) as Rigidbody);
		Physics.IgnoreLayerCollision(18, 16, false);
		
	}
	
	public virtual void Update ()
	{
		normalMove ();
		shouldUpdate = true;
	}
	
	public virtual void FixedUpdate ()
	{
		// Force is applied only after an Update has refreshed moveDirection.
		if (shouldUpdate)
			controller.AddForce (moveDirection - controller.velocity, ForceMode.VelocityChange);
		
		shouldUpdate = false;
	}
	
	public virtual void normalMove ()
	{
		Vector3 directionBoat = controller.velocity;
		// Steering is proportional to the lane offset: target 15 at z 10 gives a z velocity of 50.
		moveDirection.z = (mTouch.z - transform.position.z) * 10;
		moveDirection.y = 0;
		moveDirection.x = speed;
		directionBoat.y = 0;
		
		if (directionBoat != Vector3.zero) {
			Quaternion newRot = Quaternion.LookRotation (directionBoat);
			// Within 2 degrees of the travel direction the boat is left alone; beyond that it
			// turns gradually.
			if (Quaternion.Angle (boat.rotation, newRot) <= 2.0f)
				return;
			boat.rotation = Quaternion.Lerp (boat.rotation, newRot, (Time.deltaTime * 2));
		}
	}
	public virtual void OnCollisionEnter (Collision collision)
	{
		if (collision.gameObject.layer == 16) {
			boat.parent = null;
			Physics.IgnoreLayerCollision(18, 16, true);		
			StartCoroutine("resetScene");
			
		}
	}
	public virtual IEnumerator resetScene ()
	{
		float mTime = 0;
		auchSound.Play();
		yield return new WaitForSeconds (1f);
		GameObject mPlane = GameObject.Find ("00GameCamera/Plano1x1");
		mPlane.renderer.enabled = true;
		mPlane.animation ["cameraTransitionIN"].speed = -1;
		mPlane.animation ["cameraTransitionIN"].normalizedTime = 1;
		mPlane.animation.Play ("cameraTransitionIN");
		// Waits about one second of frame time while the transition plays backwards from its end.
		while (mTime < 1) {
			mTime += Time.deltaTime;
			yield return null;
		}
		
		
		
		
		Application.LoadLevel (Application.loadedLevel);
		
	}
	
	
}

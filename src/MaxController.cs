/*
 * Player-character controller built on MayaController. Stick input, or a point supplied by the
 * camera controller, sets goToPoint, and normalMove turns that point into a velocity in
 * moveDirection. FixedUpdate then applies moveDirection through the rigidbody, using shouldUpdate
 * to pair each Update with one force step. Movement is locked for five seconds after Start. Damage
 * switches Update to damageUpdate while isDamaging is set.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class MaxController : MayaController {
	private float normalSpeed;
	
	// Use this for initialization
	public override void  Start (){
		transform.position = new Vector3(transform.position.x, 0.5f, transform.position.z);
		normalSpeed = speed;
		mCamController = (CameraController)Camera.mainCamera.GetComponent(typeof(CameraController));
		goToPoint = transform.position;
		goToPoint.y -= 1;
		// The timer starts at 2, which is past the 0.2 stop threshold in normalMove, so the first
		// move step halts in place.
		proccesPointTime = 2;
		controller = (Rigidbody)GetComponent(typeof(Rigidbody));
		heightControler = ((CapsuleCollider)GetComponent(typeof(CapsuleCollider))).height;
		heightControler /= 2;
		moveDirection = transform.position;
		moveDirection.y = 0;
		
		workersArray = new Array();
		
		transportersArray = new Array();
		
		warriorsArray = new Array();
		
		transportObjectsArray = new FollowerObjectTransport[10];
		
		//numerador de seguidores
		numFollowers = new int[25];
		numObjects = new int[10];
		
		for (var i = 0; i<25; i++) numFollowers[i] = 0;
		
		for (var j = 0; j<10; j++) numObjects[j] = 0;
		
		//sonido de proyecciones
		flySound = (AudioSource)GameObject.Find("/00GameCamera/Sounds/myFly").GetComponent(typeof(AudioSource));
		//sonido de daño
		damageSound = (AudioSource)GameObject.Find("/00GameCamera/Sounds/myDamage").GetComponent(typeof(AudioSource));
		
		inTutorial = true; //esto es para proteger el tutorial
		StartCoroutine(inTutorialOFF()); //esto es para proteger el tutorial
	}
	
	public virtual IEnumerator  inTutorialOFF (){//esto es para proteger el tutorial
		// With moveDirection zeroed, FixedUpdate's velocity change keeps the body at rest during
		// the five-second lock.
		moveDirection = Vector3.zero;
		yield return new WaitForSeconds(5);
		inTutorial = false;
	}
	
	// Update is called once per frame
	public override void  Update (){
		if(!inTutorial){//esto es para proteger el tutorial
			if (!isDamaging) normalMove();
			else damageUpdate();
		}
		
		animation();

		// FixedUpdate clears this flag after applying the force, so physics steps with no Update
		// in between add no force.
		shouldUpdate = true;
	}
	
	
	//mDamage
	public override void Damage () {
		if (isDamaging) return;
				
		if (!damageSound.isPlaying) damageSound.Play();
		
		flyVolumen = 0;
		flySound.Stop();
		
		damageJump = 15;
		damageSpeed = speed;
		isDamaging = true;
		
		StartCoroutine(ChangeColor());
	}
	
	public override void  FixedUpdate (){
		// A VelocityChange of (moveDirection - velocity) sets the velocity to moveDirection in one
		// step and ignores mass.
		if(shouldUpdate)
			controller.AddForce (moveDirection - controller.velocity, ForceMode.VelocityChange);
		
		//rotation
		Vector3 velocity = rigidbody.velocity;
		velocity.y = 0;
		if (moving && velocity != Vector3.zero) {
			// A sqrMagnitude of 10 is a speed of about 3.16. Slower motion keeps the current
			// facing, and turns of 5 degrees or less are skipped.
			if (rigidbody.velocity.sqrMagnitude > 10) {
				var newRota = Quaternion.LookRotation(velocity);
				if (Quaternion.Angle(transform.rotation, newRota) > 5)
					transform.rotation = Quaternion.Lerp(transform.rotation, newRota, Time.deltaTime*5);
			} 
		}
		shouldUpdate = false;
	}
	
	public virtual void  OnCollisionStay ( Collision collisionInfo  ){
		if (collisionInfo.gameObject.layer == 9) { //plataform
		}
	}
	
	public virtual void  OnCollisionExit ( Collision collisionInfo  ){
		if(collisionInfo.gameObject.layer == 9) speed = normalSpeed;
	}
	
	public override void  animation (){
		// The Run animation plays when speed exceeds about 2.24. Fly volume rises 4 per second, so
		// it goes from silent to full in 0.25 s, and falls 6 per second.
		if (controller.velocity.sqrMagnitude > 5) {
			anim.CrossFade("Run", 0.1f);
			flySound.volume = flyVolumen;
			if(!flySound.isPlaying) flySound.Play();
			flyVolumen+=Time.deltaTime*4;
			if (flyVolumen > 1) flyVolumen = 1;
		} else {
			anim.CrossFade("Idle", 0.1f);	
			flyVolumen-=Time.deltaTime*6;
			flySound.volume = flyVolumen;
			if (flyVolumen < 0) flyVolumen = 0;
		}
	}
	
	public override void  normalMove (){		
		
		if (toButton){
			goToPoint = buttonTrans.position;
			proccesPointTime = 0;
		}
		
		
		Vector3 moveInput = new Vector3(0,0,0);
				
		moveInput.x = Input.GetAxis("Horizontal");
		moveInput.z = Input.GetAxis("Vertical");	
		moveInput.y =-0.1f; //esta linea es para que el avatar caiga por gravedad
		
		// Input beyond 0.01 on either axis aims ten units along the input and cancels the camera
		// and button targets. For example, full right input gives goToPoint = position + (10, -1,
		// 0).
		if(moveInput.x > 0.01f || moveInput.x < -0.01f || moveInput.z > 0.01f || moveInput.z < -0.01f){
			goToPoint = transform.position + moveInput * 10;
			mCamController.processPoint = false;
			proccesPointTime = 0;
			toButton = false;
		} else if(mCamController.processPoint){
			mCamController.processPoint = false;
			goToPoint = mCamController.goToPoint;
			proccesPointTime = 0;
			toButton = false;
		}
		
		// The timer chooses the phase: under 0.1 s is a full approach, 0.1 to 0.2 s is half
		// strength, and from 0.2 s the avatar stops. Held input resets the timer every frame.
		if(!toButton) proccesPointTime += Time.deltaTime;
		
		var distaceSqr = (goToPoint - transform.position).sqrMagnitude;
		
		if (proccesPointTime < 0.1f){
			moveDirection = (goToPoint - transform.position).normalized;
			if (distaceSqr < 1.5f) distaceSqr = 0;
			// Speed grows with squared distance and is capped at speed*2.5. For example, speed 10
			// at distance 4 (sqr 16) gives 10*16*0.05 = 8, and inside sqr 1.5 the speed is 0.
			moveDirection *= Mathf.Clamp(speed * distaceSqr * 0.05f, 0, speed * 50 * 0.05f);
			if (goToPoint.y > transform.position.y - heightControler)gravity = -0.1f;
			else if (rigidbody.velocity.y <= 0)gravity = -5;
			moveDirection.y = gravity;
			moving = true;		
			
			// Within squared distance 6, about 2.45 units, the button's movePlatform gets a single
			// touchButton call.
			if (toButton && distaceSqr < 6){
				StartCoroutine(((movePlatform)buttonTrans.parent.GetComponent(typeof(movePlatform))).touchButton());
				toButton = false;
			}
		} else if (proccesPointTime < 0.2f){
			moveDirection = (goToPoint - transform.position).normalized;
			if (distaceSqr < 1.5f) distaceSqr = 0;
			moveDirection *= Mathf.Clamp(speed * distaceSqr * 0.025f, 0, speed * 50 * 0.025f);
			if (goToPoint.y > transform.position.y - heightControler)gravity = -0.1f;
			else if (rigidbody.velocity.y <= 0)gravity = -5;
			moveDirection.y = gravity;
			moving = true;
		} else if (proccesPointTime >= 0.2f){
			goToPoint = transform.position;
			if (moving)rigidbody.velocity = new Vector3 (0, 0, 0);
			moving = false;
			rigidbody.velocity= new Vector3 (0, 0, 0);
			moveDirection = new Vector3 (0, -0.1f, 0);
		}
	}
}

/*
 * Moves the Flip character with a CharacterController. Horizontal speed comes from InputFlip's
 * xDir, or from the Horizontal axis when that is zero, and vertical speed is integrated by hand in
 * velocityJump. Each grounded frame arms shouldJump, so the next grounded frame launches a new
 * jump and the character keeps bouncing. While it rises, collisions between layer 18 and layers 8,
 * 9 and 16 are ignored so it passes up through them; they return once it starts falling. Collision
 * callbacks stop upward motion on a hit from below, mark and then remove layer 9 platforms, and
 * arm a stronger jump on layer 16.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FlipController : MonoBehaviour
{
	
	private CharacterController controller;
	private float velocityJump;
	private Vector3 moveDirection;
	
	public InputFlip flipInput;
	
	public float gravity;
	public float jumpSpeed;
	public float speed;
	public bool shouldJump;
	private bool doubleJump;
	
	public Animation anim;
	public Material platMat01;
	public Material platMat02;
	
	public AudioSource caerSound;
	public AudioSource jumpSound01;
	public AudioSource jumpSound02;
	public AudioSource notaSound01;
	public AudioSource notaSound02;
	public AudioSource notaSound03;
	public AudioSource notaSound04;
	public AudioSource notaSound05;
	
	public FlipController()
	{
		gravity = 10;
		jumpSpeed = 10;
		speed = 10;
	}
	
	// Use this for initialization
	public virtual void  Start (){
		controller = (CharacterController)GetComponent(typeof(CharacterController));
		velocityJump = 0;
		
	}
	
	// Update is called once per frame
	public virtual void  Update (){
		normalMove();
	}
	public virtual void  normalMove (){
		
		moveDirection = new Vector3(flipInput.xDir,0,0);
		
		// The on-screen input takes priority; the keyboard axis is read only when xDir is exactly
		// zero.
		if(moveDirection == new Vector3(0,0,0))
			moveDirection = new Vector3(Input.GetAxis("Horizontal"),0,0);
		
		
		moveDirection*= speed;
		
		
		if (controller.isGrounded) {
			
			// Grounded frames keep a small downward speed, -gravity*deltaTime, so the controller
			// stays in contact with the ground.
			velocityJump = 0;
			velocityJump -= gravity * Time.deltaTime; 
			if (shouldJump) {
				
				shouldJump = false;
				velocityJump = jumpSpeed;
				
				// A bounce platform hit sets doubleJump, which raises the launch speed by half for
				// one jump only; for example, jumpSpeed 10 gives 15.
				if(doubleJump) velocityJump = (jumpSpeed*1.5f);
				doubleJump = false;
				
				float roll = Random.value;
				
				// One roll picks the animation by thirds and the sound by halves; for example, a
				// roll of 0.4 plays Jump2 with jumpSound02.
				if(roll<0.33f)
					anim.CrossFade("Jump1",0.1f);
				else if(roll<0.66f)
					anim.CrossFade("Jump2", 0.1f);
				else
					anim.CrossFade("Jump3", 0.1f);
				
				if(roll>0.5f)
					jumpSound01.Play();
				else
					jumpSound02.Play();
				
				
				
				Physics.IgnoreLayerCollision(18, 8, true);
				Physics.IgnoreLayerCollision(18, 9, true);
				Physics.IgnoreLayerCollision(18, 16, true);
			}
			
			// Integer RandomRange excludes its upper bound, so the note is 1 to 5, and all five
			// notes share one pitch between 0.5 and 1.5. This runs on every grounded frame.
			int randomNota = Random.RandomRange(1,6);
			float randomPitch = Random.RandomRange(0.5f, 1.5f);
			notaSound01.pitch = randomPitch;
			notaSound02.pitch = randomPitch;
			notaSound03.pitch = randomPitch;
			notaSound04.pitch = randomPitch;
			notaSound05.pitch = randomPitch;
			
			if(randomNota == 1)
				notaSound01.Play();
			if(randomNota == 2)
				notaSound02.Play();
			if(randomNota == 3)
				notaSound03.Play();
			if(randomNota == 4)
				notaSound04.Play();
			if(randomNota == 5)
				notaSound05.Play();
			
			// Arming here means the jump fires on the next grounded frame.
			shouldJump = true;
		}
		else {
			velocityJump -= gravity * Time.deltaTime; 
			// Fall speed is capped at 30. With gravity 10, a jump at speed 10 peaks after one
			// second and reaches the cap four seconds after launch.
			if (velocityJump < -30) velocityJump = -30;
			// Collisions come back in the 0 to -10 window just after the peak, so the character
			// can land on the platforms it rose through.
			if(velocityJump < 0 && velocityJump > -10)
			{
				Physics.IgnoreLayerCollision(18, 8, false);
				Physics.IgnoreLayerCollision(18, 9, false);
				Physics.IgnoreLayerCollision(18, 16, false);
				anim.CrossFade("Fall",0.1f);
			}
			// The fall sound starts only near the speed cap, between -27 and -29.
			if(!caerSound.isPlaying && velocityJump < -27 && velocityJump > -29)
				caerSound.Play();
			
		}
		
		
		moveDirection.y += velocityJump;
	
		controller.Move(moveDirection * Time.deltaTime);
	}
	
	/**
	 * Platforms
	 */
	
	public virtual void  OnControllerColliderHit (ControllerColliderHit hit){
		// A hit while moving upward, such as striking a ceiling, turns any upward speed into a
		// slight fall.
		if(hit.moveDirection.y > 0.1f)
			if(velocityJump >= 0)
		{
			velocityJump = -1;
			Debug.Log("abajo");
		}
		
		// On layer 9, only a landing from above counts: a near-flat top, hit while falling faster
		// than 5. The first such landing recolours the parent's first child, tags the platform
		// after 0.1 s and plays the squash; landing on an already tagged platform shrinks its
		// parent away.
		if(hit.gameObject.layer == 9)
			if(hit.normal.y > 0.9f)
				if(hit.moveDirection.y <0.9f)
					if(velocityJump < -5)
			{
				if(!hit.gameObject.CompareTag("pTouched"))
				{
					hit.transform.parent.GetChild(0).renderer.material = platMat02;
					StartCoroutine(yieldChangeState(hit.gameObject));
					StartCoroutine(animationSeta(hit.transform.parent));
				}
				else
				{
					StartCoroutine(disapear(hit.transform.parent.gameObject));
				}
				
			}
		
		//PlatformBounce
		if(hit.gameObject.layer == 16)
			if(hit.moveDirection.y < 0.9f)
				if(velocityJump <= 0)
					doubleJump = true;
		
		
	}
	public virtual IEnumerator  yieldChangeState ( GameObject mGameObject  ){
		yield return new WaitForSeconds(0.1f);
		mGameObject.tag = "pTouched";
		
	}
	/// <summary>
	/// Shrinks all three axes by 5 per second until x is no longer positive, which takes about 0.2
	/// s from scale 1, then deactivates the object.
	/// </summary>
	public virtual IEnumerator  disapear ( GameObject mSeta  ){
		while(mSeta.transform.localScale.x > 0)
		{
			mSeta.transform.localScale = new Vector3(mSeta.transform.localScale.x - 5 * Time.deltaTime, mSeta.transform.localScale.y, mSeta.transform.localScale.z);
			mSeta.transform.localScale = new Vector3(mSeta.transform.localScale.x, mSeta.transform.localScale.y - 5 * Time.deltaTime, mSeta.transform.localScale.z);
			mSeta.transform.localScale = new Vector3(mSeta.transform.localScale.x, mSeta.transform.localScale.y, mSeta.transform.localScale.z - 5 * Time.deltaTime);
			
			yield return null;
		}
		
		
		mSeta.active = false;
		
	}
	/// <summary>
	/// The squash grows x to 1.2, narrows it to 0.8 while rising, then widens it back to 1 while
	/// sinking at the same rate. x is then set to exactly 1 to remove any overshoot.
	/// </summary>
	public virtual IEnumerator  animationSeta ( Transform mSeta  ){
		
		while(mSeta.localScale.x < 1.2f)
		{
			mSeta.localScale = new Vector3(mSeta.localScale.x + 1.0f * 10*Time.deltaTime, mSeta.localScale.y, mSeta.localScale.z);
			yield return null;
		}
		
		while(mSeta.localScale.x > 0.8f)
		{
			mSeta.localScale = new Vector3(mSeta.localScale.x - 1.0f * 10*Time.deltaTime, mSeta.localScale.y, mSeta.localScale.z);
			mSeta.localPosition = new Vector3(mSeta.localPosition.x, mSeta.localPosition.y + 1.0f * 10*Time.deltaTime, mSeta.localPosition.z);
			yield return null;
		}
		
		
		while(mSeta.localScale.x < 1)
		{
			mSeta.localScale = new Vector3(mSeta.localScale.x + 1.0f * 10*Time.deltaTime, mSeta.localScale.y, mSeta.localScale.z);
			mSeta.localPosition = new Vector3(mSeta.localPosition.x, mSeta.localPosition.y - 1.0f * 10*Time.deltaTime, mSeta.localPosition.z);
			yield return null;
		}
		
		mSeta.localScale = new Vector3(1, mSeta.localScale.y, mSeta.localScale.z);
		
	}
	
}

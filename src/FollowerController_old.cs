/*
 * Moves a Rigidbody follower toward a slot in a five-wide formation behind toFollow, or toward a
 * safety place after it runs out of life. Update works out the target and a desired velocity, then
 * sets shouldUpdate. FixedUpdate applies the difference from the current velocity once and clears
 * the flag, so each Update yields at most one push. Damage lowers life. At zero, goHome frees the
 * follower's slot in the followed MayaController and retargets the safety place. Ten seconds
 * later, waitToLive stops following, sets goToHome to 3 and restores life to 3.
 */
using UnityEngine;
using System.Collections;
public class FollowerController_old : MonoBehaviour {
	protected Transform mesh;
	protected Animation anim;  
	public Renderer mRender;
	public Material normalMat;
	public Material damageMat;
	[HideInInspector]
	public bool shouldFollow = false;
	protected Transform toFollow;
	protected Transform mallaTransform;
	public float speed = 1f;
	protected Rigidbody controller;
	protected bool shouldUpdate = false;
	protected Vector3 moveDirection = new Vector3(0,0,0);
	protected float gravity;
	protected Vector3 goToPoint;
	float heightControler = 2;
	protected bool moving = false;
	protected float slowDown = 1;
	protected float mDistance;
	protected int animState;
	[HideInInspector]
	public int numFollower = 0;
	int upDown;
	[HideInInspector]
	public int goToHome = 0;
	[HideInInspector]
	public int isBusy = 0;
	[HideInInspector]
	public int life = 1;
	
	   
	public FollowerController_old()
	{

	}
	
	  public virtual void Start () {
		controller = (Rigidbody)this.GetComponent(typeof(Rigidbody));
		moveDirection = new Vector3(0,0,0);
		// heightControler ends up as half the capsule collider's height.
		heightControler = ((CapsuleCollider)this.GetComponent(typeof(CapsuleCollider))).height;
		heightControler /= 2;
		numFollower = 0;
 	}
	
	public virtual void Damage()
	{
		life --;
		if(life <= 0)
		{
			goHome();	
			StartCoroutine(waitToLive());
		}
	}
	
	public virtual IEnumerator waitToLive()
	{
		yield return new WaitForSeconds(10);
		shouldFollow = false;
		goToHome = 3;
		life = 3;
	}
	
	public virtual void goHome()
	{
		// The slot is cleared and removeAntGoHome called only while the slot's entry is 1. A
		// repeated call therefore skips the removal.
		if(((MayaController)toFollow.GetComponent(typeof(MayaController))).numFollowers[numFollower] == 1)
		{
			((MayaController)toFollow.GetComponent(typeof(MayaController))).numFollowers[numFollower] = 0;
			((MayaController)toFollow.GetComponent(typeof(MayaController))).removeAntGoHome(this.gameObject);
		}
		goToPoint = ((MayaController)toFollow.GetComponent(typeof(MayaController))).safetyPlace.position;
 		goToHome = 1;
		shouldFollow = true;
	}
	
	
	public virtual void Update()
	{
		normalMove();
		animation();
		shouldUpdate = true;
	}
	
	public virtual void FixedUpdate()
	{
		if(shouldUpdate)
			controller.AddForce(moveDirection - controller.velocity, ForceMode.VelocityChange);
		shouldUpdate = false;
	}
	
	public virtual void animation()
	{
		if(moving)
		{
			if(mDistance > 7)
				anim["Move"].speed = 1;
			else if(mDistance > 1)
				anim["Move"].speed = .9f;
			anim.CrossFade("Move",.1f);
		}
		else 
			anim.CrossFade("Idle",.1f);
	}
	
	public virtual void normalMove()
	{
		// For example, numFollower 12 gives row 2 and column 2, so the slot is 3 forward units
		// behind toFollow and centred. Column 0 sits 2 units left, column 4 sits 2 units right.
		int numInFila = numFollower/5;
		int numInColumn = numFollower - (numInFila * 5);
		
		// While going home, goToPoint stays the safety place set by goHome.
		if(goToHome != 1)
			goToPoint = toFollow.position - ((mallaTransform.forward * numInFila) + (mallaTransform.forward * 1))
					+ (( mallaTransform.right * numInColumn * 1) - (mallaTransform.right * 2));
				
		// This is a squared distance, so 7 and 2 are squared thresholds.
		mDistance = (this.transform.position - goToPoint).sqrMagnitude;
		
		if(shouldFollow && mDistance > 7)
		{
			//getting direction to go
			moveDirection =  (goToPoint - transform.position).normalized;
			//asigning speed
			moveDirection *= speed;
			//lets check if our sight its too high or low
			if(goToPoint.y > 0 + this.transform.position.y + .2f)
			{
				gravity = -.1f;
				upDown = 1;
			}
			else if(this.transform.rigidbody.velocity.y <= 0)
			{
				gravity = -5f;
				upDown = -1;
			}
			else
				gravity = -5f;
			moveDirection.y = gravity;
			moving = true;
			slowDown = 1;
		}
		else if (shouldFollow && mDistance > 2)
		{
			moveDirection =  (goToPoint - transform.position).normalized;
			
			// slowDown rises 5 per second inside the near band, dividing speed. The far band
			// resets it to 1.
			slowDown += Time.deltaTime * 5;
			moveDirection *= speed / slowDown;
			
			if(goToPoint.y > 0 + this.transform.position.y + .2f)
			{
				gravity = -.1f;
				upDown = 1;
			}
			else if(this.transform.rigidbody.velocity.y <= 0)
			{
				gravity = -5f;
				upDown = 1;
			}
			else 
				gravity = -5f;
			
			moveDirection.y = gravity;
			
			moving = true;
			
		}
		else if (moving)
		{
			// This branch runs only on the step that stops the follower. It zeroes the velocity
			// and leaves a small downward push.
			this.rigidbody.velocity = new Vector3(0,0,0);
			moveDirection = new Vector3(0,-.1f,0);	
			moving = false;
		}
			
		//calculating rotation if we want.
		Vector3 d = this.rigidbody.velocity;
		d.y =0;
		if(moving && d != Vector3.zero)
		{
			Quaternion rotation = Quaternion.LookRotation(d);
			// The mesh rotates only when it is more than 2 degrees off the horizontal velocity.
			if(Quaternion.Angle(mesh.rotation,rotation) > 2)
				mesh.rotation = Quaternion.Lerp(mesh.rotation, rotation, Time.deltaTime * 10);
		}
		
	}
	
	public virtual void OnCollisionEnter(Collision collision) 
	{
	}
	
	  public virtual void Main () {
	}
}

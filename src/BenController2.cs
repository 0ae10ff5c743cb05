/*
 * Drives a rolling player body from touch-joystick or keyboard input. Each Update turns the input
 * into a camera-relative force and flags it, and the next FixedUpdate applies that force to the
 * Rigidbody. A separate graphic is detached in Start and then follows the body, turns to face the
 * input direction and plays its run animation at a speed tied to velocity. Update also switches
 * between a pitch-scaled rolling sound and a falling sound. sizeUp lets pickups grow the body
 * while shifting the mesh up and the trigger down.
 */
using UnityEngine;

[System.Serializable]
public class BenController2 : MonoBehaviour
{
	// Public members 
	//----------------
	public float speed 			= 5.0f;

	// Private members
	//----------------
	private Rigidbody controller;
	/// <summary>
	/// Update sets this and FixedUpdate clears it, so the stored force is applied at most once per
	/// rendered frame. A physics step with no Update before it applies nothing.
	/// </summary>
	private bool shouldUpdate = false;
	/// <summary>
	/// Holds the force between normalMove and FixedUpdate: the horizontal input scaled by speed,
	/// with y replaced by -mGravity as a constant downward push.
	/// </summary>
	private Vector3 moveDirection = Vector3.zero;
	private float secondSpeed;
	private float mWidht;
	private float mHeight;
	//multiplicador de gravedad
	public float mGravity = 10.0f;
	public Transform benGraphic;
	public Animation benAnim;
	private Vector3 joyDirection;
	public JoyInput mTouchJoy;
    public Transform benMesh;
    public Transform benTrigger;
	private Transform mCamera;
    public AudioSource bolaSound;
    public AudioSource caidaSound;
    /// <summary>
    /// Another component sets this while the player overlaps layer 18. While it is true, the
    /// falling sound is not started.
    /// </summary>
    public bool avoidSound;

    /// <summary>
    /// Each call adds 0.1 to every scale axis and moves the mesh 0.05 up and the trigger 0.05 down
    /// in local space. After Start, scale is 2.1, mesh y is 1.05 and trigger y is -1.05.
    /// </summary>
    public virtual void  sizeUp (){
    	transform.localScale = transform.localScale + new Vector3(0.1f,0.1f,0.1f);
    	float meshY= benMesh.localPosition.y+0.05f;
    	Vector3 meshLocal=benMesh.localPosition;
		meshLocal.y = meshY;
		benMesh.localPosition = meshLocal;
		
		float triggerY= benTrigger.localPosition.y-0.05f;
    	Vector3 triggerLocal=benTrigger.localPosition;
		triggerLocal.y = triggerY;
		benTrigger.localPosition = triggerLocal;
	}

    public virtual void Start (){
		// Update and FixedUpdate both read controller and mCamera, so this must run first.
		controller = (Rigidbody) GetComponent(typeof(Rigidbody));
		moveDirection = transform.position;
		moveDirection.y = 0;
		secondSpeed=speed/80;
		mWidht=Screen.width;
		mHeight=Screen.height;
		
		// Unparenting lets the graphic keep its own rotation, while updateBenGraphic copies only
		// the body's position.
		benGraphic.parent=null;
		mCamera=Camera.mainCamera.transform;
		
		// Scale and the mesh and trigger offsets are reset to fixed values, then grown once
		// through sizeUp.
		transform.localScale=new Vector3(2,2,2);
		
    	Vector3 meshLocal=benMesh.localPosition;
		meshLocal.y = 1;
		benMesh.localPosition = meshLocal;
		
    	Vector3 triggerLocal=benTrigger.localPosition;
		triggerLocal.y = -1;
		benTrigger.localPosition = triggerLocal;
		
		sizeUp();
	}

	public virtual void  Update (){
		normalMove();
		updateBenGraphic();

		shouldUpdate=true;
		
		// A downward speed of 5 or more counts as falling: the rolling sound stops, and the fall
		// sound starts unless avoidSound is set or it is already playing.
		if(controller.velocity.y <= -5)
		{
			bolaSound.Stop();
			if(!avoidSound && !caidaSound.isPlaying) caidaSound.Play();
		}
		else
		{
			// Pitch follows squared speed, so 10 units/s gives 100/200 = 0.5, and from about 14.1
			// units/s it is capped at 1.
			bolaSound.pitch=controller.velocity.sqrMagnitude/200;
			if(bolaSound.pitch>1) bolaSound.pitch=1;
			if(!bolaSound.isPlaying)bolaSound.Play();
		}
			
	}
	
	public virtual void  updateBenGraphic (){
		benGraphic.position=transform.position;
		
		// The run animation plays backwards at squared speed / 100, floored at -1.5. For example,
		// 10 units/s gives -1.0, and 13 units/s gives -1.69, which is clamped to -1.5.
		float finalSpeed = -1.0f*controller.velocity.sqrMagnitude/100;
		if(finalSpeed < -1.5f) finalSpeed = -1.5f;
		benAnim["Run"].speed =finalSpeed;
		

		Quaternion rotDir;
		// With no input the graphic keeps its last heading. Otherwise it lerps toward the input
		// direction at 10 × deltaTime per frame and stops once within 2 degrees.
		if(joyDirection != Vector3.zero)
			{
				rotDir = Quaternion.LookRotation (joyDirection);
				if(Quaternion.Angle (benGraphic.rotation, rotDir)>2)
					benGraphic.rotation = Quaternion.Lerp (benGraphic.rotation, rotDir, Time.deltaTime * 10);

			}
	}
	
	
	
	public virtual void  normalMove (){
		moveDirection.x = mTouchJoy.x;
		moveDirection.z = mTouchJoy.y;
		// Keyboard axes are read only when the touch joystick reports exactly zero on both axes,
		// so touch wins.
		if( moveDirection.x==0 && moveDirection.z==0)
		{
		moveDirection.x = Input.GetAxis("Horizontal");
		moveDirection.z = Input.GetAxis("Vertical");
		}
		
		moveDirection.y=0;
		// Rotating by the camera makes forward input push along the camera's facing. joyDirection
		// keeps only the x/z part, which sets the graphic's heading.
		moveDirection=mCamera.TransformDirection(moveDirection);
		joyDirection.x=moveDirection.x;
		joyDirection.y=0;
		joyDirection.z=moveDirection.z;
			
		moveDirection *= speed;
		
		moveDirection.y = -mGravity;
		
	}


	public virtual void  FixedUpdate (){
		
		if(shouldUpdate)
		{
			controller.AddForce(moveDirection,ForceMode.Force);
		}
		shouldUpdate=false;		
	}

    public virtual void Main (){}
}

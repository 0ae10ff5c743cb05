/*
 * A simpler mover that turns keyboard axes into a force, or, while the left mouse button is held,
 * the cursor's offset from screen centre. FixedUpdate applies that force once per Update, together
 * with a constant downward push of mGravity.
 */
using UnityEngine;

[System.Serializable]
public class BenController3 : MonoBehaviour 
{
	// Public members 
	//----------------
	public float speed = 5.0f;

	// Private members
	//----------------
	private Rigidbody controller;
	private bool shouldUpdate = false;
	private Vector3 moveDirection = Vector3.zero;
	private float secondSpeed;
	private float mWidht;
	private float mHeight;
	//multiplicador de gravedad
	public float mGravity = 10.0f;
	public virtual void  Start (){
		controller = (Rigidbody) GetComponent(typeof(Rigidbody));
		moveDirection = transform.position;
		moveDirection.y = 0;
		secondSpeed=speed/80;
		mWidht=Screen.width;
		mHeight=Screen.height;
		Debug.Log(secondSpeed);
	}

	public virtual void  Update (){
		normalMove();


		shouldUpdate=true;
			
	}
	
	public virtual void  normalMove (){
		moveDirection.x = Input.GetAxis("Horizontal");
		moveDirection.z = Input.GetAxis("Vertical");
		
		if (Input.GetMouseButton(0)) {
			// The cursor offset is mapped to -1..1 per axis: the centre gives 0, and the right
			// edge gives (mWidht - mWidht/2)/mWidht*2 = 1, before scaling by speed.
			moveDirection.x = (Input.mousePosition.x - (mWidht/2))/mWidht*2;
			moveDirection.z = (Input.mousePosition.y - (mHeight/2))/mHeight*2;
		}
			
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

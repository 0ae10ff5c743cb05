/*
 * Turns touches on an on-screen pad into x and y values in -1..1, which BenController2 reads as
 * movement. One finger at a time owns the pad. A touch hitting the pad's collider while it is free
 * claims it. Later frames turn that finger's hit point into axis values and move a knob graphic.
 * Ownership ends when the finger lifts, is cancelled or all touches stop. While no finger drives
 * the pad, resetJoy eases x and y back to zero.
 */
using UnityEngine;

[System.Serializable]
public class JoyInput : MonoBehaviour 
{
	private Collider mCollider;
	/// <summary>
	/// -1 means no finger owns the pad. Otherwise this holds the fingerId of the owning touch.
	/// </summary>
	private int mFinger=-1;
	public Camera cam2d;
	public float increaseValue = 10;
	public Transform movableTrans;
	public float x;
	public float y;
	private float initRendx;
	private float initRendy;
	
	
	public virtual void  Start (){
		mCollider=collider;
		initRendx=0;
		initRendy=0;
	}
	
	public virtual void  Update (){
		int touchCount = Input.touchCount;
		if(touchCount==0)
		{
			resetJoy();
			movableTrans.renderer.enabled=false;
			mFinger = -1;
		}
		else
		for (int i = 0; i < touchCount; i++) 
			{
         		Touch touch = Input.GetTouch(i);
         		
         		//si su indice de mouse estaba activo, y el dedo se esta despegando o se cancela, volvemos a -1
         		if(mFinger == touch.fingerId)
         		if(touch.phase==TouchPhase.Ended||touch.phase==TouchPhase.Canceled )
         		{
         			mFinger = -1;
         			resetJoy();
         			break;
         		}
         		
         		// si no hay ningun dedo o el dedo es el de este trigger
         		if(mFinger == -1 || mFinger == touch.fingerId)
         		{
         			Ray r= cam2d.ScreenPointToRay(touch.position);
					RaycastHit hit = new RaycastHit();
					
					// The ray is tested only against this pad's own collider, up to 100 units from
					// cam2d.
					if(mCollider.Raycast(r,out hit,100))
					{
						// si no hay ningun dedo, cogemos este dedo, si no, checkeamos si hay ese dedo o no
						if(mFinger==-1)
						{
							// The claiming frame only records the finger and stops, so axis values
							// begin updating on the next frame.
							mFinger=touch.fingerId;
							break;
							
						}
						
						Vector3 localTouchVector=transform.InverseTransformPoint(hit.point);
						x=localTouchVector.x*-1;
						y=localTouchVector.y;
						
						if(x>0 && !(initRendx>0)) x=0;
						else
						if(x<0 && !(initRendx<0)) x=0;
						
						if(y>0 && !(initRendy>0)) y=0;
						else
						if(y<0 && !(initRendy<0)) y=0;
						
						// algo como Vector3.Normalize
						x =localTouchVector.x * -3;
						// The local hit offset is scaled by 3 and clamped, with x negated. An
						// offset of 0.2 gives 0.6, and anything beyond about 0.33 reads as full
						// deflection.
						y =localTouchVector.y * 3;
	
						if(x > 1) x = 1;
						if(x < -1) x = -1;
						if(y > 1) y = 1;
						if(y < -1) y = -1;
	
						movableTrans.renderer.enabled=true;
						
						// The knob is placed at 0.4 times each axis, with x negated back to the
						// touch side. A full diagonal lands about 0.57 out, past the 0.4 limit, so
						// it is pulled onto a circle of radius 0.44.
						float mX = x * -0.4f;
						float mY = y * 0.4f;
						
						Vector2 newPos = new Vector2(mX,mY);//aqui se mueve el circulito dentro del joystick circular
						
						Vector3 movLocal=movableTrans.localPosition;
						movLocal.x=mX;
						movLocal.y=mY;
						movableTrans.localPosition=movLocal;
						
						Debug.Log(newPos.sqrMagnitude);
						
						if(newPos.sqrMagnitude>0.4f*0.4f)
						{
							newPos.Normalize();
							newPos *=0.44f;
							movLocal=movableTrans.localPosition;
							movLocal.x=newPos.x;
							movLocal.y=newPos.y;
							movableTrans.localPosition=movLocal;
						}
		     	}
		     	else
         			{
         			// Reaching here means the touch missed the pad. The owning finger keeps
         			// ownership and its last values. Any other miss happens only while the pad is
         			// free, and it decays the axes and hides the knob.
         			if(mFinger==touch.fingerId)
         				{
         					continue;
         				}
         				resetJoy();
         				movableTrans.renderer.enabled=false;
         			}
         			
         		}
         	}
		  }
		 
		  /// <summary>
		  /// Moves each axis toward zero by 2 × increaseValue × deltaTime per call, stopping at
		  /// zero. With the default 10 at 60 fps that is about 0.33 per frame, so full deflection
		  /// returns in three frames.
		  /// </summary>
		  public virtual void  resetJoy (){
		  	if(x>0)
		{
			x-= Time.deltaTime*increaseValue*2;
			if(x<0) x=0;
		}
		else
		if(x<0)
		{
			x+= Time.deltaTime*increaseValue*2;
			if(x>0) x=0;
		}
		
		if(y>0)
		{
			y-= Time.deltaTime*increaseValue*2;
			if(y<0) y=0;
		}
		else
		if(y<0)
		{
			y+= Time.deltaTime*increaseValue*2;
			if(y>0) y=0;
		}	
		}
    public virtual void Main (){}
}

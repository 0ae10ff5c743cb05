/*
 * Drives an on-screen touch joystick. Update does nothing until activeJoy is called. It then takes
 * one finger whose ray from cam2d hits this collider and turns the hit point into the axes x and
 * y, clamped to -1..1. It also moves the knob movableTrans to follow the finger. When that finger
 * lifts or leaves, resetJoy eases both axes back to zero over several frames.
 */
using UnityEngine;

public class JoyInput_Maya : MonoBehaviour {

	private Collider mCollider;

	/// <summary>
	/// Id of the finger that owns the joystick, or -1 when none does; only that touch drives the
	/// axes.
	/// </summary>
	private int mFinger = -1;

	public Camera cam2d;
	public float increaseValue = 10;
	public Transform movableTrans;

	public float x;
	public float y;

	private float initRendx = 0;
	private float initRendy = 0;

	private MayaController mayaC;

	// Use this for initialization
	public void Start () {
		mCollider = collider;

		initRendx = 0;
		initRendy = 0;

		mayaC = ((MayaController)GameObject.FindGameObjectWithTag ("Player").GetComponent (typeof(MayaController)));

		movableTrans.renderer.enabled = false;
		renderer.enabled = false;
	}

	private bool shouldUpdate = false;
	
	public void  activeJoy (){
		shouldUpdate = true;
	}

	public void  desactiveJoy (){
		shouldUpdate = false;
		movableTrans.renderer.enabled = false;
		renderer.enabled = false;
	}

	public void Update ()
	{
		if (!shouldUpdate) return;
		
		int fingerCount = Input.touchCount;
		
		// With no touches, the axes decay instead of snapping to zero, and ownership is released.
		if (fingerCount == 0) {

			resetJoy ();
			movableTrans.renderer.enabled = false;
			renderer.enabled = false;

			mFinger = -1;
		} else {
		

			for (int i=0; i<fingerCount; i++)
			{
				Touch t = Input.GetTouch(i);
				if (mFinger == t.fingerId)
					if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
					{
						// The owning finger lifted; the break skips any remaining touches this
						// frame.
						mFinger = -1;
						resetJoy ();
						break;
					}
				
				if (mFinger == -1 || mFinger == t.fingerId)
				{
					Ray r = cam2d.ScreenPointToRay(t.position);
					RaycastHit hit = new RaycastHit();
				
					if (mCollider.Raycast(r, out hit, 100.0F))
					{						
						if (mFinger == -1)
						{
							// On a new touch, the base is shifted by the hit offset scaled by
							// localScale (x subtracted, y added). The loop then exits, so axes are
							// first computed on the next frame.
							mFinger = t.fingerId;
							Vector3 pos = transform.InverseTransformPoint(hit.point);
							float aux = transform.localPosition.x - pos.x*transform.localScale.x;
							transform.localPosition = new Vector3(aux,transform.localPosition.y,transform.localPosition.z);

							aux = transform.localPosition.y + pos.y*transform.localScale.y;
							transform.localPosition = new Vector3(transform.localPosition.x,aux,transform.localPosition.z);
						
							break;
						}


						Vector3 pos2 = transform.InverseTransformPoint(hit.point);



						// Local x is negated, and both values are tripled before clamping. A hit
						// at local (-0.2, 0.1) gives x = 0.6 and y = 0.3; offsets beyond about
						// 0.33 saturate at 1.
						float mx = pos2.x*-1;
						float my = pos2.y;
						
						if(mx > 0 && x >= 0) x = 0;
						else if(mx < 0 && x <= 0) x = 0;
						
						if(my > 0 && y >= 0) y = 0;
						else if(my < 0 && y <= 0) y = 0;
						
						float thresholdx = 0.1f;
						float thresholdy = 0.05f;
						
						x = mx * 3;
						y = my * 3;

						if(x > 1) x = 1;
						if(x < -1) x = -1;

						if(y > 1) y = 1;
						if(y < -1) y = -1;

						//Desactive the joystick when time are pause;
						if(Time.timeScale == 1)
						if(x != 0 || y != 0)
						{
							movableTrans.renderer.enabled = true;
							renderer.enabled = true;
						}else
						{
							movableTrans.renderer.enabled = false;
							renderer.enabled = false;
						}

						float mMovex = mx*-1f;
						float mMovey = my*1f;

						Vector2 v1 = new Vector2 (mMovex,mMovey);


						movableTrans.localPosition = new Vector3 (mMovex,
						                                           movableTrans.localPosition.y, movableTrans.localPosition.z);
						
						movableTrans.localPosition = new Vector3 (movableTrans.localPosition.x,
						                                          mMovey, movableTrans.localPosition.z);

						// Knob offsets longer than 0.4 (squared 0.16) are rescaled to length 0.44,
						// so a hit at local (0.5, 0) puts the knob at (0.44, 0).
						if (v1.sqrMagnitude > 0.16f) {
						
							v1.Normalize();
							v1 *= 0.44f;
						
							movableTrans.localPosition = new Vector3 (v1.x,
							                                           movableTrans.localPosition.y, movableTrans.localPosition.z);
						
							movableTrans.localPosition = new Vector3 (movableTrans.localPosition.x,
							                                          v1.y, movableTrans.localPosition.z);
						}
					}
					else
					{
						// The owner is still touching but off the collider: the axes decay and the
						// knob hides, but ownership is kept so that sliding back resumes control.
						if(mFinger == t.fingerId)
						{
							resetJoy ();
							movableTrans.renderer.enabled = false;
						}
					}
				}
			}
		}
		
	
	}

	public void  resetJoy ()
	{
		// Each axis steps toward zero by deltaTime*increaseValue*2 and is clamped at zero. With
		// increaseValue 10 and 0.02 s frames the step is 0.4, so 1 reaches 0 in three calls.
		if (x > 0)
		{
			x -= Time.deltaTime*increaseValue*2;
			if (x < 0)
				x = 0;
		} else if (x < 0)
		{
			x += Time.deltaTime*increaseValue*2;
			if (x > 0)
				x = 0;
		}
		
		
		if (y > 0)
		{
			y -= Time.deltaTime*increaseValue*2;
			if (y < 0)
				y = 0;
		} else if (y < 0)
		{
			y += Time.deltaTime*increaseValue*2;
			if (y > 0)
				y = 0;
		}
	}
}

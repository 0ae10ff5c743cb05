/*
 * While the primary button or touch is held, casts a ray from the main camera through the pointer
 * against three lane colliders, up to 1000 units. A hit sets z to -15, 0 or 15 for collider 3, 2
 * or 1, and only the hit lane's renderer is shown. beaController reads z as its steering target.
 */
using UnityEngine;
using UnityScript.Lang;


using Boo.Lang;
[System.Serializable]
public class touchControll : MonoBehaviour
{
	private Camera mCam;
	
	private Collider mCollider;
	
	public Collider mCollider01;
	public Collider mCollider02;
	public Collider mCollider03;
	
	private Renderer mRender01;
	private Renderer mRender02;
	private Renderer mRender03;
	
	public float z;

	
	
	public touchControll ()
	{
	}
	
	public virtual void Start ()
	{
		mCam = Camera.mainCamera;
		mCollider = (GetComponent ("Collider") as Collider);
		// The middle lane is the starting state: z is 0 and only its renderer is visible.
		z = 0.0f;
		
		mRender01 = mCollider01.renderer;
		mRender02 = mCollider02.renderer;
		mRender03 = mCollider03.renderer;
		
		mRender01.enabled = false;
		mRender02.enabled = true;
		mRender03.enabled = false;
		
	}
	public virtual void Update ()
	{
		if (Input.GetMouseButton (0)) {
			
			Vector2 thePoint = (Vector2)Input.mousePosition;
			Ray theRay = mCam.ScreenPointToRay (thePoint);
			RaycastHit hitInfo;
			
			// Colliders are checked in the order 3, 2, 1, so where they overlap the earlier one
			// wins. If none is hit, z and the renderers stay as they were.
			if(mCollider03.Raycast(theRay,out hitInfo,1000)){
				z = -15;
				mRender01.enabled =false;
				mRender02.enabled =false;
				mRender03.enabled =true;
			}else if (mCollider02.Raycast(theRay,out hitInfo,1000)){
				z = 0;
				mRender01.enabled =false;
				mRender02.enabled =true;
				mRender03.enabled =false;
			}else if(mCollider01.Raycast(theRay,out hitInfo,1000)){
				z = 15;
				mRender01.enabled =true;
				mRender02.enabled =false;
				mRender03.enabled =false;
			}
			
		}
		
	}
	
}

/*
 * Turns the object to face the same way as the camera, or the opposite way when inverse is set.
 * With a Renderer, it realigns only while visible. Without one, OnEnable runs mStart, which
 * realigns it every frame for about four seconds.
 */
using UnityEngine;
using System.Collections;

public class FacingCamera : MonoBehaviour {

	public Transform mCamera;
	public bool inverse;
	float mTime;
	Renderer mRender;
	
	public FacingCamera()
	{

	}
	
	
	public virtual void Start () {
		mRender = (Renderer)this.GetComponent(typeof(Renderer));
		if(mCamera == null)
			mCamera = Camera.mainCamera.transform;
	}
	
	public virtual void OnEnable () {
		if(mCamera == null)
			mCamera = Camera.mainCamera.transform;	
		mRender = (Renderer)this.GetComponent(typeof(Renderer));
		if(!mRender)
			StartCoroutine(mStart());
	}
	
	public virtual IEnumerator mStart()
	{
		mTime = 0;
		// mTime adds up frame deltas, so the loop stops once about four seconds have passed.
		while(mTime < 4)
		{
			mUpdate();
			mTime += Time.deltaTime;
			yield return null;
		}
	}
	
	public virtual void Update () {

		if(mRender && mRender.isVisible)
			mUpdate();
	}
	
	public virtual void mUpdate()
	{
		if(!inverse)
			this.transform.forward = mCamera.forward;
		if(inverse)
			this.transform.forward = mCamera.forward * -1;
	}
	
	  public virtual void Main () {
	}
	
}

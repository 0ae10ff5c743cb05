/*
 * Places a marker relative to the camPatrol camera. Within mMaxDistance of the camera it sits at
 * realPosition; beyond that, it is pinned at that distance along the line toward realPosition.
 * While the camera is enabled and active, mUpdate places and turns it each frame. LateUpdate then
 * forces a fixed height.
 */
using UnityEngine;
using System.Collections;
public class deadAntInRadar : MonoBehaviour {
	Camera mCam;
	Vector3 realPosition;
	Transform camPatrol;
	public Renderer mRender;
	Vector3 mDirection;
	float mDistance;
	float mMaxDistance;
	bool mMaxDistanceReady;
	bool ready;
	
	public deadAntInRadar()
	{

	}
	
	public virtual void Start () {
		camPatrol = GameObject.FindGameObjectWithTag("camPatrol").transform;
		setUpPosition(this.transform.position);
		mCam = (Camera)camPatrol.GetComponent(typeof(Camera));
		mMaxDistance = 30;
		StartCoroutine(mUpdate());
	}
	
	public virtual void setUpPosition(Vector3 pos)
	{
		realPosition = pos;
	}
	
	
	public virtual void LateUpdate()
	{
		Vector3 position = this.transform.position;
		position.y = 31.31677f;
		this.transform.position = position;
	}
	
	public virtual IEnumerator mUpdate()
	{
		float currentMaxDistance;
		for(;;)
		{
			if(mCam.enabled && mCam.active)
			{
				currentMaxDistance = mMaxDistance;
				mDirection = camPatrol.position - realPosition;
				mDistance = mDirection.sqrMagnitude;
 				mDirection = mDirection.normalized;
 				// Squared values are compared. For example, a limit of 30 means a squared distance
 				// under 900.
 				if(mDistance < currentMaxDistance * currentMaxDistance)
				{
 					this.transform.position = realPosition;
					// While the marker is in range, the limit shrinks 20 per second back toward
					// its floor of 30.
					mMaxDistance -= Time.deltaTime * 20;
					if(mMaxDistance < 30)
						mMaxDistance = 30;
				}
				else
				{
					
					// The camera position minus the direction times the limit lies on the line
					// from the camera toward realPosition.
					this.transform.position = camPatrol.position + (mDirection * -currentMaxDistance);
					calculateMaxDistance();
 				}
				mDirection.y = 0;
				
				
				
				// mDirection points from realPosition to the camera. Its flattened negative turns
				// the marker to face from the camera toward realPosition.
				this.transform.forward = mDirection * -1;
			}
			yield return null;
		}
	}
	
	public virtual void calculateMaxDistance()
	{
			// The limit grows 20 per second while the marker is visible and shrinks while it is
			// not, never going below 30.
			if(mRender.isVisible)
				mMaxDistance += Time.deltaTime * 20;
			if(!mRender.isVisible)
				mMaxDistance -= Time.deltaTime * 20;
			if(mMaxDistance < 30)
				mMaxDistance = 30;	
	}
	
	  public virtual void Main () {
	}
	
}

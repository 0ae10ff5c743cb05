using UnityEngine;
using System.Collections;

[System.Serializable]
public class adjustGUIButtonsRight : MonoBehaviour
{
	public int rightOrLeft;
	public Renderer mRender;
	public Camera cam;
	/// <summary>
	/// rightOrLeft is 1 or -1 and sets the slide direction.
	/// </summary>
	public adjustGUIButtonsRight()
	{
		rightOrLeft = 1;
	}

	public virtual IEnumerator mStart()
	{
	mRender.enabled = false;
	yield return null;
	// First moves the object out of the camera view at 5 units per second, then back in the other
	// way at 2 until its bounds reach the view again, where it is shown.
	while ( GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(cam), mRender.bounds) )
	{	var pos = transform.position;
		pos.x = pos.x + Time.deltaTime *  5 * rightOrLeft;
		transform.position = pos;
		yield return null;
	}
	yield return null;
	while ( !GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(cam), mRender.bounds) )
	{	var pos = transform.position;
		pos.x = pos.x + Time.deltaTime *  2 * rightOrLeft *  -1;
		transform.position = pos;
		yield return null;
	}
	mRender.enabled = true;
	}

	public virtual void OnEnable()
	{
	StartCoroutine(mStart());
	}

	public virtual void Main()
	{
	}
}

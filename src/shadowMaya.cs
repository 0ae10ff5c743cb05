/*
 * Hides the renderer while a 10-unit downward ray from one unit above the object hits something in
 * the mask below, and shows it again once nothing is hit.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using Boo.Lang;

[Serializable]
public class shadowMaya : MonoBehaviour
{
	public Renderer mRender;
	
	public shadowMaya()
	{
	}
	
	public virtual void Start()
	{
		mRender = (Renderer)GetComponent( typeof( Renderer ) );
	}
	
	public virtual void Update()
	{
		Vector3 origin = transform.position + Vector3.up;
		int layerMask = 2097152;
		RaycastHit hitInfo = default( RaycastHit );
		if ( Physics.Raycast( origin, Vector3.up * -1, out hitInfo, 10, layerMask ) ) {
			mRender.enabled = false;
		} else {
			if ( mRender.enabled != true ) {
				mRender.enabled = true;
			}
		}
	}
	
	public virtual void Main()
	{
	}
	
}

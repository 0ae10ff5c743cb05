using System;
using UnityEngine;
using UnityScript.Lang;


using Boo.Lang;
[System.Serializable]
public class ForceAspectRatio : MonoBehaviour
{
	public float targetAspectWidth;
	public float targetAspectHeight;
	public Camera black_camera;
	
	public ForceAspectRatio ()
	{
		targetAspectWidth = 16.0f;
		targetAspectHeight = 9.0f;
	}
	
	public virtual void Awake ()
	{
		// With the defaults, 16 / 9 ≈ 1.778.
		float targetaspect = targetAspectWidth / targetAspectHeight;
		float windowaspect = (float)Screen.width / (float)Screen.height;
		
		// The 0.01 tolerance keeps screens just under 16:9 at full size. Wider screens are not
		// changed either.
		if (windowaspect + 0.01f >= targetaspect) {
			Debug.Log ("no redimension needed");
			black_camera.enabled = false;
		} else {
			// The visible height is the window aspect over the target aspect. On 4:3 with the
			// defaults that is 1.333 / 1.778 = 0.75 of the screen.
			float myTargetAspect = windowaspect / targetaspect;
			
			Rect rect = camera.rect;
			rect.height = myTargetAspect;
			camera.rect = rect;
			// Centres the viewport vertically: on 4:3, y = (1 - 0.75) / 2 = 0.125.
			float yy = (1.0f - camera.rect.height) / 2.0f;
			Rect rect1 = camera.rect;
			rect1.y = yy;
			camera.rect = rect1;
			// black_camera fills the bars above and below.
			black_camera.enabled = true;
		}
	}
	
}

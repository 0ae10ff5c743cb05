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
		float windowaspect = (float)(Screen.width) / (float)(Screen.height);
		
		// The 0.01 tolerance keeps screens just under 16:9 at full size. Wider screens are not
		// changed either.
		if (windowaspect + 0.01f >= targetaspect) {
			Debug.Log ("no redimension needed");
			black_camera.enabled = false;
		} else {
			// The visible height is the window aspect over 1.77. On 4:3 that is 1.333 / 1.77 ≈
			// 0.753 of the screen.
			float myTargetAspect = Screen.width / (Screen.height * 1.77f);
			
			Rect rect = camera.rect;
			rect.height = myTargetAspect;
			camera.rect = rect;
			// Centres the viewport vertically: on 4:3, y = (1 - 0.753) / 2 ≈ 0.124.
			float yy = ((float)1.0 - camera.rect.height) / ((float)2.0);
			Rect rect1 = camera.rect;
			rect1.y = yy;
			camera.rect = rect1;
			// black_camera fills the bars above and below.
			black_camera.enabled = true;
		}
	}
	
}

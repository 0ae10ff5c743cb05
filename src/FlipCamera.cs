/*
 * Keeps the camera above the Flip character. It always follows the target's x, follows its height
 * only while the target is near the highest point it has reached, and reloads the scene once the
 * target has fallen far below that point.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FlipCamera : MonoBehaviour
{
	public Transform flipTransform;
	
	private float maxY;
	
	public float height;
	
	public FlipCamera()
	{
		height = 5;
	}
	
	
	// Use this for initialization
	public virtual void  Start (){
		
		// These settings are global to physics, so Start re-enables the layer collisions that
		// resetScene and the controller's jumps turn off.
		Physics.IgnoreLayerCollision(18, 8, false);
		Physics.IgnoreLayerCollision(18, 9, false);
		
		// maxY holds the highest target height seen plus the height offset; for example, a peak at
		// y 40 with height 5 gives 45.
		maxY =  flipTransform.position.y + height;;
		this.transform.position = new Vector3(this.transform.position.x, flipTransform.position.y+height,this.transform.position.z);
		this.transform.position = new Vector3(flipTransform.position.x, this.transform.position.y, this.transform.position.z);
		this.transform.LookAt(flipTransform.position);
	}
	
	// Update is called once per frame
	public virtual void  Update (){
		
	}
	
	public virtual void  LateUpdate (){
		
		if(flipTransform.position.y + height >  maxY) maxY = flipTransform.position.y + height;
		this.transform.position = new Vector3(flipTransform.position.x, this.transform.position.y, this.transform.position.z);
		// With maxY at 45, the camera follows vertically while the target is above y 25. It
		// freezes at y 25 or lower, and once the target drops below y 15 (more than 25 under maxY)
		// the scene reloads.
		if(maxY - (flipTransform.position.y + height) < 15)
			this.transform.position = new Vector3(this.transform.position.x, flipTransform.position.y+height, this.transform.position.z);
		
		if(maxY - (flipTransform.position.y + height) > 25)
			StartCoroutine(resetScene());
	}
	/// <summary>
	/// Turns off collisions between layer 18 and layers 8 and 9, waits half a second of scaled
	/// time, then reloads the current scene.
	/// </summary>
	public virtual IEnumerator  resetScene (){
		Physics.IgnoreLayerCollision(18, 8, true);
		Physics.IgnoreLayerCollision(18, 9, true);
		
		yield return new WaitForSeconds(0.5f);
		
		Application.LoadLevel(Application.loadedLevel);
	}
	
}

/*
 * Turns holding a pointer on the on-screen right or left button into a smoothed horizontal
 * direction, xDir, which FlipController reads every frame.
 */
using UnityEngine;

[System.Serializable]
public class InputFlip : MonoBehaviour
{
	
	public Camera mCam;
	public Collider rightCollider;
	public Collider leftCollider;
	public Transform rightMesh;
	public Transform leftMesh;
	public float xDir;
	public float acel;
	
	public InputFlip()
	{
		acel = 1;
	}
	
	// Use this for initialization
	public virtual void  Start (){
		Application.targetFrameRate = 60;
		
	}
	
	// Update is called once per frame
	public virtual void  Update (){
		
		if(Input.GetMouseButton(0))
		{
			Vector2 mouseOrTouchPosition = Input.mousePosition;
			
			RaycastHit hit = new RaycastHit();
			
			Ray ray = mCam.ScreenPointToRay(mouseOrTouchPosition);
			
			// While the pointer is held, xDir moves by acel per second toward the pressed side;
			// right takes priority when both colliders are hit.
			if(rightCollider.Raycast(ray, out hit, 100f))
				xDir += Time.deltaTime*acel;
			else if(leftCollider.Raycast(ray, out hit, 100f))
				xDir -= Time.deltaTime*acel;
			
			// A pressed button shrinks to 0.85 scale as visual feedback.
			if(rightCollider.Raycast(ray, out hit, 100f))
				rightMesh.localScale = new Vector3(0.85f,0.85f,0.85f);
			else
				rightMesh.localScale = new Vector3(1,1,1);
			
			if(leftCollider.Raycast(ray, out hit, 100f))
				leftMesh.localScale = new Vector3(0.85f,0.85f,0.85f);
			else
				leftMesh.localScale = new Vector3(1,1,1);
			
			
			
		}
		else
		{
			leftMesh.localScale = new Vector3(1,1,1);
			rightMesh.localScale = new Vector3(1,1,1);
			
			// On release, xDir decays toward zero at the same rate and snaps to zero if it
			// crosses; for example, with acel 1 it goes from 1 to 0 in one second.
			if(xDir == 0) return;
			
			if(xDir > 0)
			{
				xDir -= Time.deltaTime*acel;
				if(xDir < 0)
					xDir = 0;
				return;
			}
			else if(xDir <0)
			{
				xDir += Time.deltaTime*acel;
				if(xDir > 0)
					xDir = 0;
				return;
			}
		}
		
		// Every release path returns earlier, so the clamp to the range -1 to 1 applies only while
		// the pointer is held.
		xDir = Mathf.Clamp(xDir, -1, 1);
	}
}

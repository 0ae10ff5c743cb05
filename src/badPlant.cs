/*
 * Trigger relay that switches the linked plant's state when layer-18 colliders enter and leave.
 */
using UnityEngine;

[System.Serializable]
public class badPlant : MonoBehaviour
{
	public EnemyControllerBadPlant mPlant;
	
	public virtual void  Start ()
	{	
	}
	
	public virtual void  OnTriggerEnter (Collider other)
	{
		// Entry only moves state 0 to 1, while exit resets any state to 0.
		if (other.gameObject.layer == 18  && mPlant.state == 0 ){
			mPlant.state = 1;
			
		}
		
		
	}
	
	public virtual void  OnTriggerExit (Collider other)
	{
		if (other.gameObject.layer == 18  )
			mPlant.state = 0;
	}
	public virtual void Main(){}
	
}

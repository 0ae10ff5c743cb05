/*
 * Empty component with no fields. Its constructor and Main do nothing.
 */
using UnityEngine;
public class FollowerControllerWorker_old : MonoBehaviour {
	
	public FollowerControllerWorker_old()
	{

	}
	
	  public virtual void Main () {
	}
	
}

/*
 * Empty component with no fields. Its constructor and Main do nothing.
 */
using UnityEngine;
public class FollowerControllerTransporter_old : MonoBehaviour {
	
	public FollowerControllerTransporter_old()
	{

	}
	
	  public virtual void Main () {
	}
	
}

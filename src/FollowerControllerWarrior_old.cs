/*
 * Empty component with no fields. Its constructor and Main do nothing.
 */
using UnityEngine;
public class FollowerControllerWarrior_old : MonoBehaviour {
	
	public FollowerControllerWarrior_old()
	{

	}
	
	  public virtual void Main () {
	}
	
}

/*
 * Empty component. Its constructor and Main do nothing.
 */
using UnityEngine;

public class kText : MonoBehaviour {
	
	public kText()
	{

	}
	
	

	
	  public virtual void Main () {
	}
	
}

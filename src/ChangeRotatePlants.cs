/*
 * The first time a layer-18 collider enters the trigger, reverses Rotar02 on rotate1 and Rotar01
 * on rotate3, and runs Rotar01 forward on rotate2.
 */
using UnityEngine;

[System.Serializable]
public class ChangeRotatePlants : MonoBehaviour {
	
	public Animation rotate1;
	public Animation rotate2;
	public Animation rotate3;
	private bool once= false;
	
	public virtual void Start ()
	{
	}
	
	public virtual void OnTriggerEnter ( Collider other  ){
		
		if (!once && other.gameObject.layer == 18) // = layer maya
		{
			// Set before the speed changes so later layer-18 entries are ignored.
			once = true;
			rotate1["Rotar02"].speed = -1;
			rotate2["Rotar01"].speed = 1;	
			rotate3["Rotar01"].speed = -1;
		}
	}
}

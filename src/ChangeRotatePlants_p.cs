/*
 * The first time a layer-18 collider enters the trigger, reverses the Rotar02_p and Rotar01_p
 * clips on rotate1 and rotate3, and runs Rotar01_p forward on rotate2.
 */
using UnityEngine;

[System.Serializable]
public class ChangeRotatePlants_p : MonoBehaviour {
	
	public Animation rotate1;
	public Animation rotate2;
	public Animation rotate3;
	private bool once = false;
	
	public virtual void Start ()
	{
	}
	
	public virtual void OnTriggerEnter ( Collider other  ){
		
		if (!once && other.gameObject.layer == 18) // = layer maya
		{
			// Latched so the speeds are set only once.
			once = true;
			rotate1["Rotar02_p"].speed = -1;
			rotate2["Rotar01_p"].speed = 1;	
			rotate3["Rotar01_p"].speed = -1;
		}
	}
}

/*
 * Each time a collider on layer 18 enters, adds 10 to the speed of its beaController, so repeated
 * entries add up.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
[System.Serializable]
public class addSpeedBea : MonoBehaviour
{
    
	public virtual void Start ()
	{
	}
	
	public virtual void OnTriggerEnter (Collider other)
	{
		
		if (other.gameObject.layer == 18)
			(other.GetComponent (typeof(beaController)) as beaController).speed = (other.GetComponent (typeof(beaController)) as beaController).speed + 10;
	}
}

/*
 * On the first trigger entry by an object on layer 18, calls unFollowAll on that object's
 * MayaController; after that the component ignores further entries.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
[System.Serializable]
public class UnFollowTrigger : MonoBehaviour
{
	private bool once = false;
	
	public virtual void Start ()
	{
	}
	
	public virtual void OnTriggerEnter (Collider other)
	{
		if (!once && other.gameObject.layer == 18) {
			once = true;
			(other.GetComponent (typeof(MayaController)) as MayaController).unFollowAll ();
		}
	}
	
}

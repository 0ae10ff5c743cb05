/*
 * On the first trigger entry by an object on layer 18, sets clip speeds: rotate1's "Rotar02" and
 * rotate3's "Rotar01" play reversed, and rotate2's "Rotar01" plays forward.
 */
using System;
using UnityEngine;
using UnityScript.Lang;


using Boo.Lang;
[System.Serializable]
public class _ChangeRotatePlants : MonoBehaviour
{
	public Animation rotate1;
	public Animation rotate2;
	public Animation rotate3;
	
	private bool once = false;
	
	public virtual void Start ()
	{
	}
	
	public virtual void OnTriggerEnter (Collider other)
	{
		
		
		if (!once && other.gameObject.layer == 18) {
			once = true;
			rotate1 ["Rotar02"].speed = -1;
			rotate2 ["Rotar01"].speed = 1;
			rotate3 ["Rotar01"].speed = -1;
		}
	}
	
}

/*
 * At start, sets the "Water_Anim01" clip speed to 4 on objects tagged "pTouched" and to 2 on
 * objects tagged "ants". Objects without an Animation are skipped. Only objects found when Start
 * runs are affected.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
[System.Serializable]
public class quadanim : MonoBehaviour
{
	private int par;
	
	public virtual void Start ()
	{
		GameObject[] touchedObjects = GameObject.FindGameObjectsWithTag ("pTouched");
		
		foreach (var currentObj in touchedObjects) {
			if ((currentObj.GetComponent (typeof(Animation)) as Animation)) {
				var mAnimation = (currentObj.GetComponent (typeof(Animation)) as Animation);
				var velocidad = mAnimation["Water_Anim01"];
				velocidad.speed = 4;
			}
		}
		
		GameObject[] antObjects = GameObject.FindGameObjectsWithTag ("ants");
		
		foreach (var currentObj in antObjects) {
			if ((currentObj.GetComponent (typeof(Animation)) as Animation)) {
				var mAnimation = (currentObj.GetComponent (typeof(Animation)) as Animation);
				var velocidad = mAnimation["Water_Anim01"];
				velocidad.speed = 2;
			}
		}
	}
	
	public virtual void Update ()
	{
	}
	
}

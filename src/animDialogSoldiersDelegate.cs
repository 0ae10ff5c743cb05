/*
 * Hides the soldier renderers at start. One second after the PlaceObject delegate fires, it starts
 * the dialog's OnTriggerEnter coroutine with the Player-tagged object's collider, as if that
 * object had entered the trigger.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class animDialogSoldiersDelegate : MonoBehaviour {
		
	public Renderer[] soldiers;
	public PlaceObject mPlaceable;
	public popUpTutorial animDialog;
	
	// Use this for initialization
	public virtual void Start ()
	{
		mPlaceable.@delegate += activateSolidersDialog;
		foreach(Renderer r in soldiers)
			r.enabled = false;
	}
	
	public virtual void activateSolidersDialog ()
	{
		StartCoroutine (waitAndActivateSoldiers());
	}
	
	public virtual IEnumerator waitAndActivateSoldiers ()
	{
		yield return new WaitForSeconds(1);
		
		StartCoroutine(animDialog.OnTriggerEnter(GameObject.FindGameObjectWithTag("Player").collider));
	}
}

/*
 * Waits one second and disables the normal cameras while the sequencer plays, then re-enables them
 * when it stops. A frame later it starts the pop-up's trigger routine with the Player-tagged
 * collider and disables the sequence camera.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class waitSequencerStartPopUp : MonoBehaviour {
	
	public USSequencer mSequence;
	public popUpTutorial popUpTutorial; 
	public Camera uSequenceCam;
	public Camera[] normalCameras;
	
	public virtual IEnumerator Start ()
	{
		yield return new WaitForSeconds(1);
		
		foreach(Camera c in normalCameras)
		{
			c.enabled=false;
		}
		
		while(mSequence.IsPlaying) yield return null;
		
		foreach(Camera c in normalCameras)
		{
			c.enabled=true;
		}
		
		yield return null; // lo digo max de 1 frame en lo que tarda a activarrse 
		StartCoroutine_Auto(this.popUpTutorial.OnTriggerEnter(GameObject.FindGameObjectWithTag("Player").collider));

	   // Turned off only after the normal cameras are back on.
	   uSequenceCam.enabled = false;
	}
	
	public virtual void Update ()
	{
	}
}

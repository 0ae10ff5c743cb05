/*
 * Plays this object's AudioSource once at Start; Update does nothing.
 */
using UnityEngine;

[System.Serializable]
public class ChangeBufferAndPlayAmbient : MonoBehaviour {

	public virtual void Start ()
	{
       ((AudioSource)GetComponent(typeof(AudioSource))).Play();
	}
	
	
	public virtual void Update ()
	{
	}
}

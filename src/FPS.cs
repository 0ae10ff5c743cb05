/*
 * At Start, sets the physics step to 0.03 s and caps a frame's delta at 0.5 s. The frame-rate
 * target of 60 replaces the earlier 600.
 */
using UnityEngine;

public class FPS : MonoBehaviour {
	
	public FPS()
	{

	}
	
	
	public virtual void Start () {
		Time.fixedDeltaTime = 0.03f;
		Time.maximumDeltaTime = 0.5f;
		Application.targetFrameRate = 600;
		
		Debug.Log("Frames a tope android");
		Application.targetFrameRate = 60;
		
	}
	
	public virtual void Update () {	
	}
	
	  public virtual void Main () {
	}
	
}

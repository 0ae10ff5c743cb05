using UnityEngine;
using System.Collections;

/// <summary>
/// A place where transporters put a carried object of kindOfObject. numObjects counts the objects
/// standing on it; activate is set while at least one is there, and @delegate fires each time one is
/// put there.
/// </summary>
[System.Serializable]
public class PlaceObject : MonoBehaviour {
	
	public delegate void PlaceDelegate();
	public PlaceDelegate @delegate = delegate{};
	public int kindOfObject;
	public int numObjects;
	public bool activate;
	
	public virtual void activeMehcanism (){
		numObjects++;
		activate = true;
		@delegate();
	}
	
	public virtual void desactiveMechanism (){
		if(numObjects > 0)
			numObjects--;
		activate = numObjects > 0;
	}
}

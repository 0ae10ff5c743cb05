/*
 * Reveals one bridge piece per object placed through mPlaceableObject and, once minNumTransport is
 * reached, adds a door nav layer to the agents. Start hides the pieces, caches the NavMeshAgents
 * found at that moment and eleven counter sounds, then starts mUpdate, which polls numObjects
 * every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[System.Serializable]
public class ConstructBridge : MonoBehaviour 
{

	public int numTransport ;
	private int lastNumTransport;
	public TextMesh mUpdateText;
	public int minNumTransport=4;
	public GameObject mNavObject;
	public int mNavLayer;
	public GameObject[] mRenders;
	public  PlaceObject  mPlaceableObject;
	NavMeshAgent[]  agents;
	private bool once = false;
	
	private AudioSource [] secretCountSound;
	public virtual void Start()
	{
		mUpdateText.active=false;
		numTransport=0;
		foreach(GameObject mRender in mRenders)
		{
			(mRender.GetComponent(typeof(Renderer)) as Renderer).enabled=true;
			mRender.active=false;
			
		}
	 agents= FindObjectsOfType(typeof(NavMeshAgent)) as NavMeshAgent[];
	StartCoroutine( mUpdate ());
	
	secretCountSound = new AudioSource[11];
		for(int i=0 ; i < 11 ; i++)
			secretCountSound[i] = GameObject.Find("/00GameCamera/Sounds/sc" + i).GetComponent("AudioSource") as AudioSource;


	}
	
	public virtual System.Collections.IEnumerator  mUpdate ()
	{
		while(!once)
		{
			// At most one piece is scheduled per frame, and its index is the previous count, so a
			// count going from 2 to 3 reveals mRenders[2] one second later.
			if(numTransport < mPlaceableObject.numObjects)
				StartCoroutine( waitAndActive(mRenders[numTransport].gameObject));
			numTransport = mPlaceableObject.numObjects;
			
			if(lastNumTransport != numTransport)
			{
				
				// A count of 5 plays sc9, and any other new count plays the sound at its own
				// index.
				if(mPlaceableObject.numObjects ==5)
				{
					secretCountSound[9].Play();
				}
				
				else
					secretCountSound[numTransport].Play();
			}

			lastNumTransport = numTransport;
			
			// Setting once ends the loop, so agents found in Start get the door layer only once.
			if(numTransport >= minNumTransport && mNavObject)
			{

				string doorName = "Door";
				if(mNavLayer < 10)
					doorName += "0" + mNavLayer;
				else
					doorName += "" + mNavLayer;
				
				foreach ( NavMeshAgent agent  in agents) 
				{
					if(agent.active)
						StartCoroutine( waitAndMask(agent));
				}
				
				once = true;
				
			}
			yield return null;
		}
	}
	
	
	public virtual System.Collections.IEnumerator  waitAndMask ( NavMeshAgent agent )
	{
		// The layer name is zero-padded to two digits: mNavLayer 7 gives "Door07" and 12 gives
		// "Door12".
		string doorName = "Door";
					if(mNavLayer < 10)
						doorName += "0" + mNavLayer;
					else
						doorName += "" + mNavLayer;
		  agent.Resume();
          // OR adds the door layer bit while keeping the existing walkable layers, and the agent
          // is stopped again after 0.01 seconds.
          agent.walkableMask = (1 << NavMesh.GetNavMeshLayerFromName(doorName)) | agent.walkableMask;
			 
			 yield return new WaitForSeconds(0.01f);
          agent.Stop(true);	
	}
	
	public virtual System.Collections.IEnumerator  waitAndActive ( GameObject mRender )
	{
		yield return new WaitForSeconds(1);
		mRender.active=true;
		(mRender.GetComponent(typeof(Renderer)) as Renderer).enabled=true;			
		
	}
}

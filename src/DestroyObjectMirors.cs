/*
 * Opens a door navmesh layer in a single step once isReady becomes true. Start poses the mirror
 * animations at their last frame; the first Update that sees isReady disables the collider and
 * renderers and, when mNavObject is set, adds the door layer to each active agent, plays the
 * mirrors backward and plays sc9.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DestroyObjectMirors : MonoBehaviour {
	public bool isReady;
	private bool once;
	public Collider mCollider;
	public GameObject mNavObject;
	public int mNavLayer;
	public GameObject[] mRenders;
	private NavMeshAgent[] agents;
	public Animation[] mirrorAnims;
	
	public virtual void Start () {
		agents = FindObjectsOfType(typeof(NavMeshAgent)) as NavMeshAgent[];
		// Sampling at normalizedTime 1 and then stopping holds each mirror at its final pose.
		foreach(Animation aMir in mirrorAnims){
			aMir["Take 001"].normalizedTime = 1;
			aMir.Sample();
			aMir.Stop();
		}
	}
	
	public virtual void Update () {
		// The once flag makes this a one-shot even if isReady is set again later.
		if(!once && isReady){
			isReady = false;
			once = true;
			mCollider.active = false;
			foreach(GameObject aRend in mRenders){
				aRend.active = false;
			}
			if(mNavObject){
				foreach(NavMeshAgent agent in agents){
					if(agent.active){
						StartCoroutine(waitAndMask(agent));
					}
				}
				foreach(Animation aMir in mirrorAnims){
					aMir["Take 001"].normalizedTime = 1;
					// Starting at the end with speed -1 plays the clip in reverse.
					aMir["Take 001"].speed = -1;
					aMir.Play();
					
				}
				
				(GameObject.Find("00GameCamera/Sounds/sc9").GetComponent(typeof(AudioSource)) as AudioSource).Play();
			}
		}
	}
	
	public virtual IEnumerator waitAndMask(NavMeshAgent agent){
		var doorName = "Door";
		if(mNavLayer < 10)
			doorName += "0"+mNavLayer;
		else
			doorName += ""+mNavLayer;
		agent.Resume();
		
		agent.walkableMask = 1 << NavMesh.GetNavMeshLayerFromName(doorName) |agent.walkableMask;
		yield return new WaitForSeconds(0.01f);
		agent.Stop(true);
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// The place for a mirror: mMirror is the mirror put there, lightDistance the length of its beam. A mirror
/// standing here shines on past the next place (mLightState 1) until every mirror place holds its mirror;
/// then each beam ends at the next mirror (mLightState 2) and the obstacle in mirrors is ready to open.
/// </summary>
[System.Serializable]
public class PlaceObjectMirror : MonoBehaviour {
	
	public FollowerObjectTransportNavMeshMirror mMirror;
	public float lightDistance;
	public DestroyObjectMirors mirrors;
	
	public virtual void Update (){
		// A mirror the ants carry off again leaves its place.
		if(mMirror && mMirror.followState == 1)
			mMirror = null;
		bool allPlaced = true;
		foreach(PlaceObjectMirror aPlace in FindObjectsOfType(typeof(PlaceObjectMirror)) as PlaceObjectMirror[]){
			if(!aPlace.mMirror || aPlace.mMirror.followState == 2)
				allPlaced = false;
		}
		if(mMirror)
			mMirror.mLightState = allPlaced ? 2 : 1;
		// Set while the beams hold, so that triggerAppearEnemies_mirrors still sees it after the
		// obstacle has cleared it once.
		if(allPlaced && mirrors)
			mirrors.isReady = true;
	}
}

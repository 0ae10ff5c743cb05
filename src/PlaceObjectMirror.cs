using UnityEngine;
using System.Collections;

/// <summary>
/// The place for a mirror: mMirror is the mirror put there, lightDistance the length of its beam.
/// </summary>
[System.Serializable]
public class PlaceObjectMirror : MonoBehaviour {
	
	public FollowerObjectTransportNavMeshMirror mMirror;
	public float lightDistance;
}

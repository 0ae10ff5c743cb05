/*
 * Base for worker followers: it holds the navmesh agent, the object to destroy, the destroy state
 * and the slot index, which starts at -1.
 */
using UnityEngine;
using System;

[Serializable]
public class FollowerControllerWorker : FollowerController {
	
	[HideInInspector]
	public NavMeshAgent agent;
	
	[HideInInspector]
	public Transform destroyObject;
	
	protected bool alreadyAdded;
	
	[HideInInspector]
	public int destroyState;
	
	[HideInInspector]
	public int indexOnObject;
	
	public FollowerControllerWorker() {
		indexOnObject = -1;
	}
	
	public virtual void restartDestroyState() {
	}
	
	public virtual void goToDestroyObjet(GameObject mObject) {
	}
	
	public virtual void restartStateWithoutDeleting() {
	}
}

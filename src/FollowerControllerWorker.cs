using UnityEngine;
using System;

/// <summary>
/// Worker ant. Its destroy-task hooks are empty overrides.
/// </summary>
[Serializable]
public class FollowerControllerWorker : FollowerController {
	
	[HideInInspector]
	public UnityEngine.NavMeshAgent agent;
	
	[HideInInspector]
	public UnityEngine.Transform destroyObject;
	
	protected bool alreadyAdded;
	
	[HideInInspector]
	public int destroyState;
	
	[HideInInspector]
	public int indexOnObject;
	
	public FollowerControllerWorker() {
		// -1 means the ant is not registered on any object.
		indexOnObject = -1;
	}
	
	public override void restartDestroyState() {
	}
	
	public override void goToDestroyObjet(UnityEngine.GameObject mObject) {
	}
	
	public override void restartStateWithoutDeleting() {
	}
}

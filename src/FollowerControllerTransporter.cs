/*
 * Transporter base adds the NavMeshAgent, the transport state (0 free, 1 walking to an object, 2
 * attached), the target object and the slot index on it. Its reset and go-to-object hooks are
 * empty here.
 */
using UnityEngine;

[System.Serializable]
public class FollowerControllerTransporter : FollowerController
{
    [HideInInspector]
    public NavMeshAgent agent;

    public int transportState = 0;

    [HideInInspector]
    public Transform transportObject;

    protected float sqrDistanceToObject = 10f;

    [HideInInspector]
    public FollowerObjectTransport folowerObject;

    protected bool alreadeyAdded = false;

    [HideInInspector]
    public int indexOnObject = -1;

    public virtual void restartTransporterState()
    {
    }

    public virtual void restartStateWithoutDeleting()
    {
    }

    public virtual void goToTransportObjet(GameObject mObject)
    {
    }
}

/*
 * Warrior counterpart of the transporter: it stores the enemy target, an added flag, the attack
 * state and the slot index. Its reset and go-to-enemy hooks are empty here.
 */
using UnityEngine;

[System.Serializable]
public class FollowerControllerWarrior : FollowerController
{

    protected Transform enemyObject;
    protected bool alreadyAdded = false;

    protected int atackWarriorState = 0;

    [HideInInspector]
    public int indexOnObject = -1;

    public virtual void restartStateWithoutDeleting()
    {

    }

    public virtual void restartWarriorState()
    {

    }

    public virtual void goToEnemyObjet(GameObject mObject)
    {

    }

}

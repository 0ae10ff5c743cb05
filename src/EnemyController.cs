/*
 * Base enemy that holds up to 25 attached FollowerControllerWarrior objects in numbered slots and
 * returns each one to the player's MayaController when it is released. Start has to run first,
 * because it creates the slot arrays and looks up the agent and the MayaController.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnemyController : MonoBehaviour {
	
	protected UnityEngine.NavMeshAgent agent;

    protected bool shouldFollow;
	protected Transform toFollowPlace;

    public float speed = 1;
    protected Vector3 moveDirection;
    protected float gravity = -10;
	
    protected Vector3 goToPoint;
    protected int numWarriors;
    protected int atckState;

    protected FollowerControllerWarrior[] warriorArray;
    /// <summary>
    /// 1 marks a used slot in warriorArray and 0 a free one; numWarriors counts the 1s.
    /// </summary>
    protected int[] numWarriorIndex;

    public float MaxLife = 3;
    [HideInInspector] public float currentLife;

    protected MayaController mayaController;
	
	// Use this for initialization
	public virtual  void Start () {
        warriorArray = new FollowerControllerWarrior[25];
        numWarriorIndex = new int[25];

        for (int i = 0; i < 25; i++)
            numWarriorIndex[i] = 0;

        moveDirection = new Vector3(0, 0, 0);
        atckState = AttackState.NormalMove;

        agent = (UnityEngine.NavMeshAgent)GetComponent(typeof(UnityEngine.NavMeshAgent));
		agent.speed = speed;

        currentLife = MaxLife;

        // Needs an object tagged "Player" that has a MayaController, or this line throws.
        mayaController = (MayaController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController));
	}

    /// <summary>
    /// Only lowers currentLife; nothing in this base class acts on it reaching zero.
    /// </summary>
    public virtual void  damage() {
        currentLife -= 1;
    }

    /// <summary>
    /// Takes the lowest free slot and stores its number in indexOnObject, which is the value
    /// removeWarrior expects; with all 25 slots used the warrior is not added.
    /// </summary>
    public virtual void addWarrior(FollowerControllerWarrior mTransporter) {

        for (int i = 0; i < 25; i++)
        {
            if (numWarriorIndex[i] == 0)
            {

                numWarriorIndex[i] = 1;
                mTransporter.indexOnObject = i;
                warriorArray[i] = mTransporter;

                numWarriors += 1;

                break;
            }
        }
    }

    /// <summary>
    /// The slot must hold a warrior. The warrior is reset at once, but it rejoins the player only
    /// after waitAndCallAgain's 0.1 s delay, and only if its shouldFollow is still false then.
    /// </summary>
    public virtual void removeWarrior(int indexOfWarrior) {
        FollowerControllerWarrior mTransporter = warriorArray[indexOfWarrior];
        
        warriorArray[indexOfWarrior].restartStateWithoutDeleting();
        warriorArray[indexOfWarrior] = null;

        numWarriorIndex[indexOfWarrior] = 0;

        numWarriors -= 1;

        if (numWarriors < 0)
            numWarriors = 0;

        StartCoroutine(waitAndCallAgain(mTransporter));
    }

    public virtual IEnumerator waitAndCallAgain(FollowerControllerWarrior mWarrior)
    {
        yield return new WaitForSeconds(0.1f);

        if (!mWarrior.shouldFollow)
        {
            mayaController.addWarrior(mWarrior);
            mWarrior.shouldFollow = true;
        }

        yield return null;
    }

    // Update is called once per frame
	public virtual void Update () {
		normalMove();
	}

    public virtual void normalMove() {
        
    }
}

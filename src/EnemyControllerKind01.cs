/*
 * Patrolling enemy that moves a NavMeshAgent between randomly chosen waypoints and chases
 * followers. With enemyState 0 it patrols through normalMove, which also calls checkForAnts every
 * frame and switches to 1 once mAnt is set. In state 1, goToAnt closes in, deals one Damage on
 * arrival and returns to patrol after 1 second. Every distance test uses the squared distance, so
 * the threshold 7 means about 2.65 units. At zero life the enemy releases every warrior and
 * deactivates itself.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnemyControllerKind01 : EnemyController {

    public Transform mesh;
    public Animation anim;

    public Transform[] points;
    public int currentPoint = 0;
    private float mDistance = 100;
    private bool moving = false;

    private float slowDown = 1;

    private int enemyState = 0;

    public Transform mAnt;

    public TextMesh mText;

    // Use this for initialization
	public override void Start () {
        // Waypoints are detached so they stay fixed in the world instead of moving with the enemy.
        for (int i = 0; i < points.Length; i++)
            points[i].parent = null;

        // Random.Range with ints excludes the upper bound, so any index from 0 to points.Length -
        // 1 can be the first target.
        currentPoint = Random.Range(0, points.Length);

        warriorArray = new FollowerControllerWarrior[25];
        numWarriorIndex = new int[25];

        for (int i = 0; i < 25; i++)
            numWarriorIndex[i] = 0;

        moveDirection = new Vector3(0, 0, 0);
        atckState = AttackState.NormalMove;

        agent = (UnityEngine.NavMeshAgent)GetComponent(typeof(UnityEngine.NavMeshAgent));
        Debug.Log(speed);
        agent.speed = speed;
        // normalMove and goToAnt move the agent only while this is true.
        shouldFollow = true;

        currentLife = MaxLife;

        mayaController = (MayaController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController));
	}

    public override void addWarrior(FollowerControllerWarrior mTransporter)
    {
        anim.cullingType = AnimationCullingType.AlwaysAnimate;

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

    public override void removeWarrior(int indexOfWarrior)
    {
        FollowerControllerWarrior mTransporter = warriorArray[indexOfWarrior];

        warriorArray[indexOfWarrior].restartStateWithoutDeleting();
        warriorArray[indexOfWarrior] = null;

        numWarriorIndex[indexOfWarrior] = 0;

        numWarriors -= 1;

        if (numWarriors < 0)
            numWarriors = 0;

        // Started on mayaController because Update deactivates this object right after releasing
        // warriors at death, which would stop a coroutine on this enemy before its 0.1 s delay
        // ended.
        mayaController.StartCoroutine(waitAndCallAgain(mTransporter));
    }

    public override IEnumerator waitAndCallAgain(FollowerControllerWarrior mWarrior)
    {
        yield return new WaitForSeconds(0.1f);

        if (!mWarrior.shouldFollow)
        {
            mayaController.addWarrior(mWarrior);
            mWarrior.shouldFollow = true;
        }
    }
	
	// Update is called once per frame
	public override void Update () {
        if (enemyState == 0)
            normalMove();
        else if (enemyState == 1)
        {
            anim.cullingType = AnimationCullingType.AlwaysAnimate;
            goToAnt();
        }

        animation();

        mText.text = string.Empty + currentLife;

        if (currentLife <= 0)
        {
            for (int i = 0; i < 25; i++)
            {
                if (numWarriorIndex[i] == 1)
                    removeWarrior(i);
            }

            this.gameObject.active = false;
        }
	}
	
    /// <summary>
    /// run plays at speed 0.5 when the squared distance is above 7 and at 0.3 between 1 and 7; at 1
    /// or less it keeps its last speed.
    /// </summary>
    public virtual void animation() {
        if (moving)
        {
            if (mDistance <= 7)
            {
                if (mDistance > 1)
                    anim["run"].speed = 0.3f;
            }
            else
                anim["run"].speed = 0.5f;

            anim.CrossFade("run", 0.1f);
        }
        else
            anim.CrossFade("idle", 0.1f);
    }

    public virtual void goToAnt()
    {
        if (mAnt == null)
            return;

        goToPoint = mAnt.position;
        mDistance = (this.transform.position - goToPoint).sqrMagnitude;

        // Chases while the squared distance is above 7: 3 units away gives 9, so the agent keeps
        // moving, while 2 units gives 4, so the hit lands.
        if (shouldFollow && mDistance > 7)
        {
            agent.speed = speed;
            moving = true;
            slowDown = 1;
            agent.Resume();
            agent.destination = goToPoint;
        }
        else if (mAnt)
        {
            ((FollowerController)mAnt.GetComponent(typeof(FollowerController))).Damage();
            // Clearing mAnt makes goToAnt do nothing until WaitAndNextAntOrMove sets patrol again
            // after 1 s.
            mAnt = null;
            agent.Stop(true);
            StartCoroutine(WaitAndNextAntOrMove());
        }

        // Only the mesh turns, toward the horizontal velocity, and it stops within 2 degrees.
        Vector3 direcao = agent.velocity;
        direcao.y = 0;

        if (moving && direcao != new Vector3(0, 0, 0))
        {
            Quaternion targetRotation = Quaternion.LookRotation(direcao);
            if (Quaternion.Angle(mesh.rotation, targetRotation) > 2)
                mesh.rotation = Quaternion.Lerp(mesh.rotation, targetRotation, Time.deltaTime * 10);
        }
    }

    public virtual void checkForAnts()
    {
        // Order of choice: attached warriors first, in slot order; then followers with goToHome 0
        // on layer 12 within 15 units; then on layers 11, 12 or 13 within 7 units. mAnt ends null
        // only if all three come up empty.
        if (numWarriors > 0)
        {
            for (int i = 0; i < 25; i++)
            {
                if (numWarriorIndex[i] == 1)
                {
                    mAnt = (Transform)warriorArray[i].GetComponent(typeof(Transform));
                    return;
                }
            }
        }

        Collider[] hit = null;
        var layer = 0;

        layer = 1 << 12;
        hit = Physics.OverlapSphere(transform.position, 15f, layer);
        for (int i = 0; i < hit.Length; i++)
        {
            if (hit[i].gameObject.GetComponent(typeof(FollowerController)))
            {
                FollowerController mFollower = (FollowerController)hit[i].gameObject.GetComponent(typeof(FollowerController));

                if (mFollower.goToHome == 0)
                {
                    mAnt = (Transform)hit[i].gameObject.GetComponent(typeof(Transform));
                    return;
                }
            }
        }

        layer = 1 << 11 | 1 << 12 | 1 << 13;
        hit = Physics.OverlapSphere(transform.position, 7f, layer);
        for (int i = 0; i < hit.Length; i++)
        {
            if (hit[i].gameObject.GetComponent(typeof(FollowerController)))
            {
                FollowerController mFollower = (FollowerController)hit[i].gameObject.GetComponent(typeof(FollowerController));

                if (mFollower.goToHome == 0)
                {
                    mAnt = (Transform)hit[i].gameObject.GetComponent(typeof(Transform));
                    return;
                }
            }
        }

        mAnt = null;
    }

    public override void normalMove()
    {
        goToPoint = points[currentPoint].position;
        mDistance = (this.transform.position - goToPoint).sqrMagnitude;

        // Full speed while the squared distance is above 7. Between 2 and 7, slowDown grows by 5
        // per second, so after 0.2 s the agent runs at half speed; at 2 or less the enemy stops.
        if (shouldFollow && mDistance > 7)
        {
            agent.speed = speed;
            moving = true;
            slowDown = 1;
            agent.Resume();
            agent.destination = goToPoint;
        }
        else if (shouldFollow && mDistance > 2)
        {
            slowDown += Time.deltaTime * 5;
            agent.speed = speed / slowDown;
            moving = true;
            agent.Resume();
            agent.destination = goToPoint;
        }
        else if (moving)
        {
            // The moving check lets this branch run once per arrival, so only one waitAndMove
            // starts.
            agent.Stop(true);
            moving = false;
            StartCoroutine(waitAndMove());
        }
        
        Vector3 direcao = agent.velocity;
        direcao.y = 0;

        if (moving && direcao != new Vector3(0, 0, 0))
        {
            Quaternion targetRotation = Quaternion.LookRotation(direcao);
            if (Quaternion.Angle(mesh.rotation, targetRotation) > 2)
                mesh.rotation = Quaternion.Lerp(mesh.rotation, targetRotation, Time.deltaTime * 10);
        }

        // Runs on every patrol frame, so a target found mid-route cuts the patrol short.
        checkForAnts();

        if (mAnt)
            enemyState = 1;
    }

    public virtual IEnumerator WaitAndNextAntOrMove()
    {
        yield return new WaitForSeconds(1);
        enemyState = 0;
    }

    public virtual IEnumerator waitAndMove()
    {
        yield return new WaitForSeconds(2);
        // Rerolls until the index changes; with a single waypoint the loop is skipped and the same
        // point stays the target.
        var mPoint = currentPoint;

        while (mPoint == currentPoint && points.Length > 1)
            currentPoint = Random.Range(0, points.Length);
    }
}

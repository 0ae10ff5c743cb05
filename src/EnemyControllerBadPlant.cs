/*
 * Stationary plant enemy run by the integer state field, which Update reads each frame. In state
 * 1, checkForAnts looks for a follower whose goToHome is 0 and switches to 3. State 3 runs the
 * attack coroutine, which deals damage in the middle of the Attack clip and sets state 2, and
 * waitAndAlert then returns to 1 after 3 seconds. damage forces state 4, and waitAndReset later
 * restores searching. When currentLife reaches zero, the plant releases its warriors, calls
 * AddTime on the game manager, enters state 5 and deactivates once the Dead clip has nearly ended.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnemyControllerBadPlant : EnemyController {
    public Animation mAnimation;

    public int state = 0; //0 = nao está atacando, 1 = procurando por formigas, 2 = esperando depois do ataque 3 = atacando, 4 = levar dano, 5 = morto

    protected Transform mAnt;
    /// <summary>
    /// Set to 2 when checkForAnts finds a target and to 0 when it finds none.
    /// </summary>
    private int kindOfAnt; //0 = nenhum, 2 = peregrina (habildiade normal)
    /// <summary>
    /// True from the first frame of an attack until the hit lands or damage interrupts it; it
    /// blocks a second attack coroutine and makes orientation face the target.
    /// </summary>
    private bool isAttacking;
    /// <summary>
    /// Keeps waitAndAlert to a single running copy, although Update starts it every frame in state
    /// 2.
    /// </summary>
    private bool isWaitingAndAlert;
    private bool isDamaging;

    public TextMesh mText01;
    public TextMesh mText02;

    private Transform mayaTransform;
    private Transform antTransform;

    // Use this for initialization
	public override void Start () {
        // Same setup as the base Start, plus a cached player Transform that orientation turns
        // toward.
        warriorArray = new FollowerControllerWarrior[25];
        numWarriorIndex = new int[25];

        for (int i = 0; i < 25; i++)
            numWarriorIndex[i] = 0;

        moveDirection = new Vector3(0, 0, 0);
        atckState = AttackState.NormalMove;

        agent = (UnityEngine.NavMeshAgent)GetComponent(typeof(UnityEngine.NavMeshAgent));
        agent.speed = speed;

        currentLife = MaxLife;

        mayaController = (MayaController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController));
        mayaTransform = (Transform)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Transform));
	}

    public override void addWarrior(FollowerControllerWarrior mTransporter)
    {
        // Set before the slot search, so it applies even when all 25 slots are full.
        mAnimation.cullingType = AnimationCullingType.AlwaysAnimate;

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
        
        // Runs on this plant, which stays active until waitAndDead finishes, so the 0.1 s delay
        // can complete.
        StartCoroutine(waitAndCallAgain(mTransporter));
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
    public override void Update()
    {
        // Returning first keeps the death branch below from running again once state 5 is set.
        if (state == 5)
            return;
        
        animation();

        if (state == 0)
            isAttacking = false;
        else if (state == 1)
        {
            isAttacking = false;
            checkForAnts();
        }
        else if (state == 3)
            StartCoroutine(waitEndAnimAndDamageNormalAnt());
        else if (state == 2)
            StartCoroutine(waitAndAlert());

        orientation();

        // The life text is refreshed only while the first label is being rendered.
        if (mText01.renderer.isVisible)
        {
            mText01.text = string.Empty + currentLife;
            mText02.text = string.Empty + currentLife;
        }
            
        if (currentLife <= 0)
        {
            // Every occupied slot is released before death, so those warriors return to the
            // player.
            for (int i = 0; i < 25; i++)
            {
                if (numWarriorIndex[i] == 1)
                    removeWarrior(i);
            }

            ((GameManagerTest)GameObject.FindGameObjectWithTag("GameManager").GetComponent(typeof(GameManagerTest))).AddTime();

            state = 5;
            StartCoroutine(waitAndDead());
        }
    }

    /// <summary>
    /// Faces the player while idle between attacks. While attacking, or while the Attack clip's
    /// normalizedTime is not zero, it faces antTransform if one is set and otherwise keeps the
    /// agent's velocity direction. Turning stops within 2 degrees of the target, and each frame
    /// covers about deltaTime times 10 of the remaining rotation.
    /// </summary>
    public virtual void orientation()
    {
        Vector3 direcao = agent.velocity;

        if (!isAttacking && mAnimation["Attack"].normalizedTime == 0)
            direcao = mayaTransform.position - this.transform.position;
        else if (antTransform)
            direcao = antTransform.position - this.transform.position;

        // Flattening keeps the plant upright; a target straight above or below gives zero, and the
        // plant does not turn.
        direcao.y = 0;

        if (direcao != Vector3.zero)
        {
            Quaternion targetRotation = Quaternion.LookRotation(direcao);
            if (Quaternion.Angle(transform.rotation, targetRotation) > 2)
                this.transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * 10);
        }
    }

    public virtual IEnumerator waitAndAlert()
    {
        if (isWaitingAndAlert)
            yield break;

        isWaitingAndAlert = true;

        yield return new WaitForSeconds(3);

        // Moves on only if nothing changed the state during the 3 s wait, for example damage
        // setting it to 4.
        if (state == 2)
            state = 1;

        isWaitingAndAlert = false;
    }

    public virtual IEnumerator waitAndDead()
    {
        mAnimation.CrossFade("Dead", 0.1f);

        // Waits until the Dead clip is 90% through before deactivating the object.
        while (mAnimation["Dead"].normalizedTime < 0.9f)
        {
            yield return null;
        }

        this.gameObject.active = false;
    }

    public virtual IEnumerator waitEndAnimAndDamageNormalAnt()
    {
        if (isAttacking)
            yield break;

        Collider[] hit = null;
        var layer = 0;

        // Scans layers 10, 11 and 13 within 10 units; the last follower found with goToHome 0
        // becomes antTransform, which is used only for facing.
        layer = 1 << 10 | 1 << 11 | 1 << 13;
        hit = Physics.OverlapSphere(transform.position, 10f, layer);
        for (int i = 0; i < hit.Length; i++)
        {
            if (hit[i].gameObject.GetComponent(typeof(FollowerController)))
            {
                FollowerController mFollower = (FollowerController)hit[i].gameObject.GetComponent(typeof(FollowerController));

                if (mFollower.goToHome == 0)
                    antTransform = mFollower.transform;
            }
        
        }

        mAnimation.CrossFade("Attack", 0.1f);

        isAttacking = true;
        ((AudioSource)mAnimation.transform.GetComponent(typeof(AudioSource))).Play();

        // Polls once per frame; if state leaves 3, as it does when damage sets 4, the loop ends
        // and no damage is dealt.
        while (state == 3)
        {
            // The hit lands while the Attack clip is between 40% and 60% of its length: each
            // follower in range with goToHome 0 takes Damage three times, then state 2 starts the
            // 3 s cooldown.
            if (state == 3 && mAnimation["Attack"].normalizedTime > 0.4f && mAnimation["Attack"].normalizedTime < 0.6f)
            {
                //damage and get another ant
                Collider[] hit02 = null;
                var layer02 = 0;

                layer02 = 1 << 10 | 1 << 11 | 1 << 13;
                hit02 = Physics.OverlapSphere(transform.position, 10f, layer02);
                for (int i = 0; i < hit02.Length; i++)
                {
                    if (hit02[i].gameObject.GetComponent(typeof(FollowerController)))
                    {
                        FollowerController mFollower = (FollowerController)hit02[i].gameObject.GetComponent(typeof(FollowerController));

                        if (mFollower.goToHome == 0)
                        {
                            antTransform = mFollower.transform;
                            ((FollowerController)hit02[i].GetComponent(typeof(FollowerController))).Damage();
                            ((FollowerController)hit02[i].GetComponent(typeof(FollowerController))).Damage();
                            ((FollowerController)hit02[i].GetComponent(typeof(FollowerController))).Damage();
                        }
                    }            
                }

                state = 2;
                isAttacking = false;
                yield break;
            }
        
            yield return null;
        }
    }

    public virtual void checkForAnts()
    {
        Collider[] hit = null;
        var layer = 0;

        // Looks on layers 11 and 12 within 8 units and targets the first follower whose goToHome
        // is 0; the attack itself scans again with its own radius and layers.
        layer = 1 << 12 | 1 << 11;
        hit = Physics.OverlapSphere(transform.position, 8f, layer);
        for (int i = 0; i < hit.Length; i++)
        {
            if (hit[i].gameObject.GetComponent(typeof(FollowerController)))
            {
                FollowerController mFollower = (FollowerController)hit[i].gameObject.GetComponent(typeof(FollowerController));

                if (mFollower.goToHome == 0)
                {
                    mAnt = (Transform)hit[i].gameObject.GetComponent(typeof(Transform));
                    kindOfAnt = 2;
                    state = 3;
                    return;
                }
            }
        }

        // Reached only when this frame's scan found no target, so the previous target is cleared.
        kindOfAnt = 0;
        mAnt = null;
    }

    /// <summary>
    /// Interrupts any attack; after 1 s waitAndReset sends the plant back to searching unless it is
    /// idle or dead.
    /// </summary>
    public override void damage()
    {
        currentLife -= 1;

        isDamaging = true;
        isAttacking = false;
        state = 4;
        StartCoroutine(waitAndReset());
    }

    public virtual IEnumerator waitAndReset()
    {
        yield return new WaitForSeconds(1);
        // Each damage call starts its own timer, so the earliest one to finish clears isDamaging,
        // even if a later hit came in meanwhile.
        isDamaging = false;
        if (state != 0 && state != 5)
            state = 1;
    }

    public virtual void animation()
    {
        // While damaged, Damaged and Damaged02 take turns, each switching to the other after 80%
        // of its length; if neither is playing, Damaged starts.
        if (isDamaging)
        {
            if (mAnimation.IsPlaying("Damaged") && mAnimation["Damaged"].normalizedTime > 0.8f)
                mAnimation.CrossFade("Damaged02", 0.1f);
            else if (mAnimation.IsPlaying("Damaged02")&& mAnimation["Damaged02"].normalizedTime > 0.8f)
                mAnimation.CrossFade("Damaged", 0.1f);
            else if (!mAnimation.IsPlaying("Damaged") && !mAnimation.IsPlaying("Damaged02"))
                mAnimation.CrossFade("Damaged", 0.1f);
            
            return;
        }
        
        // Only states 0 and 1 pick a clip here; Attack and Dead are started by their coroutines
        // and left alone.
        if (state == 0)
            mAnimation.CrossFade("Idle02", 0.1f);
        else if (state == 1)
            mAnimation.CrossFade("Idle", 0.1f);
    }
}

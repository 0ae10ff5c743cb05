/// <summary>
/// Runs a stinger enemy as a state machine on enemyState: stand-by 10 moves toward debugTransform
/// facing the player, decision 0 picks a charge 2, a rest window 1 or a tutorial pause 101 or 102,
/// a landed charge returns to 10, and a crash into a breakable rock stuns it in 3, the only state
/// where damage() costs life. State changes other than death call RestartState right after,
/// clearing shared timers. The charge runs in the AttackMaya coroutine, whose wind-up ends when
/// animation() moves atackAnim from 1 to 2. At zero life it releases its warriors, and goOut lowers
/// two doors and flies the mesh away.
/// </summary>
[System.Serializable]
public class EnemyStinger : EnemyController
{
    /// <summary>
    /// The Stinger child found in Start. Facing and the exit flight rotate and move this child,
    /// while the navmesh agent moves the root.
    /// </summary>
    protected UnityEngine.Transform mesh;
    protected UnityEngine.Animation anim;
    private float mDistance;
    private bool moving;
    private float slowDown;
    /// <summary>
    /// State code read by Update and animation(): 10 stand-by, 0 decision, 2 charge, 1 rest window,
    /// 3 stunned, 101 and 102 tutorial pauses, 99 leaving. animation() also has a Damaged pose for
    /// -1.
    /// </summary>
    protected int enemyState;
    protected int kindOfAnt;
    protected UnityEngine.Transform mAnt;
    public UnityEngine.TextMesh mText;
    private UnityEngine.TextMesh mText2;

    private UnityEngine.Transform attackTransform;
    /// <summary>
    /// Per-state timer in seconds, shared by goToMaya, windowTime, tutoState02 and damagedState.
    /// RestartState sets it to 0, and goToMaya parks it at -1 once the charge has begun.
    /// </summary>
    private float mTimeAttack;
    private float mRandTime;
    /// <summary>
    /// Charge phase: 0 not started, 1 winding up with Load_Attack, 2 charging. AttackMaya sets 1
    /// and animation() sets 2. A hit, a crash or the stand-by animation puts it back to 0.
    /// </summary>
    private int atackAnim;

    /// <summary>
    /// Nonzero after the first goOut run, which lets the per-frame restarts in state 99 return at
    /// once.
    /// </summary>
    private float goOutTime;

    private bool isAttacking;
    /// <summary>
    /// Set by damage() while stunned, so that animation() plays Damaged before returning to
    /// StunLoop.
    /// </summary>
    private bool isDamaging;
    private bool antLooking;

    /// <summary>
    /// Charges started since the last reset. goToMaya adds one per charge, and _normalMove rests
    /// after three.
    /// </summary>
    private int numOfAttacks;

    private UnityEngine.ParticleSystem particleAttack;

    public bool isCheckingMaya;
    public bool foundMaya;
    private UnityEngine.Collider mayaCollider;
    private UnityEngine.Collider[] antColliders;
    /// <summary>
    /// Seconds spent in stand-by or in tutorial 01. Its zero value marks the first stand-by frame.
    /// </summary>
    private float state10Time;
    /// <summary>
    /// True for three seconds after a landed hit. During that time animation() shows After_Attack
    /// over every state except 99 and -1.
    /// </summary>
    private bool isWaitForAttack;

    private UnityEngine.AudioSource flySound;
    public UnityEngine.Transform debugTransform;
    /// <summary>
    /// Charge time in seconds, counted only in phase 2. It allows re-aiming at the player during
    /// the first 0.3 s and the wall stop only after 1 s.
    /// </summary>
    private float timeToCheck;
    private bool onceDamage;
    /// <summary>
    /// Busy follower the charge is steered toward. checkForBusyAnt refreshes it on each charge
    /// frame and sets it to null when there is none.
    /// </summary>
    private UnityEngine.Transform mBusyAnt;
    private UnityEngine.AudioSource enemyHit1;
    private UnityEngine.AudioSource enemyHit2;
    private UnityEngine.AudioSource enemyHit3;

    [UnityEngine.HideInInspector]
    public bool tuto01Finish;
    [UnityEngine.HideInInspector]
    public bool tuto02Finish;
    /// <summary>
    /// Landed hits, counted from both charges and damage() outside the stun. The first tutorial
    /// needs at least one.
    /// </summary>
    private int numAtacksSuccesull;
    /// <summary>
    /// Rest windows entered. The second one, if life is still full, opens tutorial 02. Stand-by
    /// allows tutorial 01 only before the second.
    /// </summary>
    private int numWindowTimeState;
    /// <summary>
    /// Life recorded on entering a stun, so damagedState can tell when the player has landed a hit.
    /// </summary>
    private int lifeBeforeAttack;

    public EnemyStinger() : base()
    {
        this.mDistance = 100f;
        this.slowDown = 1f;
        // Takes whatever currentLife holds at construction. damagedState records it again on each
        // stun, so this is only a starting value.
        lifeBeforeAttack = (int) this.currentLife;
    }

    public virtual System.Collections.IEnumerator waitForAttack()
    {
        // Only one wait runs at a time. A second start while the flag is up returns at once, so
        // the three seconds count from the first landed hit.
        if (this.isWaitForAttack)
        {
            yield break;
        }
        this.isWaitForAttack = true;
        yield return new UnityEngine.WaitForSeconds(3.0f);
        this.isWaitForAttack = false;
    }

    public override void Start()
    {
        this.goOutTime = 0;
        // Children are looked up by name. Start needs children hit1, hit2, hitSound, Stinger,
        // Stamp and flySound, an object tagged Player, and an mText whose first child has a
        // TextMesh.
        enemyHit1 = (UnityEngine.AudioSource)this.transform.Find("hit1").GetComponent(typeof(UnityEngine.AudioSource));
        enemyHit2 = (UnityEngine.AudioSource)this.transform.Find("hit2").GetComponent(typeof(UnityEngine.AudioSource));
        enemyHit3 = (UnityEngine.AudioSource)this.transform.Find("hitSound").GetComponent(typeof(UnityEngine.AudioSource));
        this.mayaController = (MayaController)UnityEngine.GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController));
        this.mayaCollider = (UnityEngine.Collider)UnityEngine.GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(UnityEngine.Collider));
        this.mesh = (UnityEngine.Transform)this.transform.Find("Stinger").GetComponent(typeof(UnityEngine.Transform));
        this.anim = (UnityEngine.Animation)this.transform.Find("Stinger").GetComponent(typeof(UnityEngine.Animation));
        // Attack plays once per cross-fade instead of looping.
        this.anim["Attack"].wrapMode = UnityEngine.WrapMode.Once;
        this.particleAttack = (UnityEngine.ParticleSystem)this.transform.Find("Stamp").GetComponent(typeof(UnityEngine.ParticleSystem));
        // Twenty-five warrior slots. numWarriorIndex marks each slot 1 when taken and 0 when free.
        this.warriorArray = new FollowerControllerWarrior[25];
        this.numWarriorIndex = new int[25];
        for (int i = 0; i < 25; i++)
        {
            this.numWarriorIndex[i] = 0;
        }
        this.agent = (UnityEngine.NavMeshAgent)this.GetComponent(typeof(UnityEngine.NavMeshAgent));
        this.agent.speed = this.speed;
        this.currentLife = this.MaxLife;
        this.particleAttack.Stop();
        // Non-looping, so isStopped turns true after one burst and boomParticle can fire again.
        this.particleAttack.loop = false;
        this.flySound = (UnityEngine.AudioSource)this.transform.Find("flySound").GetComponent(typeof(UnityEngine.AudioSource));
        this.attackTransform = UnityEngine.GameObject.FindGameObjectWithTag("Player").transform;
        this.mText2 = (UnityEngine.TextMesh)this.mText.transform.GetChild(0).GetComponent(typeof(UnityEngine.TextMesh));
        // Begins in stand-by, so the first charge comes after five seconds there.
        this.enemyState = 10;
        this.RestartState();
    }

    public override void Update()
    {
        // Exactly one state handler runs per frame. A handler that changes the state leaves the
        // new handler for the next frame.
        if (this.enemyState == 101)
        {
            this.tutoState01();
        }
        else if (this.enemyState == 102)
        {
            this.tutoState02();
        }
        else if (this.enemyState == 10)
        {
            this.standByState();
        }
        else if (this.enemyState == 0)
        {
            this._normalMove();
        }
        else if (this.enemyState == 1)
        {
            this.windowTime();
        }
        else if (this.enemyState == 3)
        {
            this.damagedState();
        }
        else if (this.enemyState == 2)
        {
            this.goToMaya();
        }
        else if (this.enemyState == 99)
        {
            // Starts goOut every frame while in 99. The goOutTime guard makes every run after the
            // first return at once.
            StartCoroutine_Auto(this.goOut());
        }
        // Runs after the state step, so a state set this frame already picks its clip, and the
        // charge wind-up advances here.
        this.animation();
        this.mText.text = "" + this.currentLife;
        this.mText2.text = "" + this.currentLife;
        // Checked every frame after death. It clears only occupied slots and forces 99 over
        // whatever state a handler set.
        if (this.currentLife <= 0)
        {
            for (int i = 0; i < 25; i++)
            {
                if (this.numWarriorIndex[i] == 1)
                {
                    removeWarrior(i);
                }
            }
            this.enemyState = 99;
        }
    }

    public virtual System.Collections.IEnumerator goOut()
    {
        if (this.goOutTime > 0)
        {
            yield break;
        }
        // Adding deltaTime marks the run as started before the first yield.
        this.goOutTime = this.goOutTime + UnityEngine.Time.deltaTime;
        // The agent is switched off so it no longer drives the root while the mesh rises.
        this.agent.enabled = false;
        this.anim.CrossFade("Idle", 0.1f);
        // A lerp toward 4 with rate deltaTime closes that fraction of the gap each frame. From y 0
        // the loop ends near y 3 after about ln 4, roughly 1.4 seconds, without waiting for the
        // unreachable 4.
        while (this.mesh.localPosition.y < 3)
        {
            UnityEngine.Vector3 meshPosition = this.mesh.localPosition;
            meshPosition.y = UnityEngine.Mathf.Lerp(this.mesh.localPosition.y, 4f, 1 * UnityEngine.Time.deltaTime);
            this.mesh.localPosition = meshPosition;
            yield return null;
        }
        yield return new UnityEngine.WaitForSeconds(1f);
        // The shadow is reparented so it follows the mesh on the flight out.
        this.transform.Find("Shadow").parent = this.mesh;
        ((UnityEngine.Collider)UnityEngine.GameObject.Find("Navigation01/Collider").GetComponent(typeof(UnityEngine.Collider))).enabled = false;
        ((UnityEngine.Collider)UnityEngine.GameObject.Find("Navigation02/Collider").GetComponent(typeof(UnityEngine.Collider))).enabled = false;
        UnityEngine.Transform door01 = UnityEngine.GameObject.Find("Door01").transform;
        UnityEngine.Transform door02 = UnityEngine.GameObject.Find("Door02").transform;
        ((UnityEngine.AudioSource)UnityEngine.GameObject.Find("Navigation01").GetComponent(typeof(UnityEngine.AudioSource))).Play();
        // Both doors sink toward -3 and stop past -2. The loop watches door01 only, so door02
        // moves by the same fractions from its own start.
        while (door01.position.y > -2)
        {
            UnityEngine.Vector3 door01Position = door01.position;
            door01Position.y = UnityEngine.Mathf.Lerp(door01.position.y, -3f, 5 * UnityEngine.Time.deltaTime);
            door01.position = door01Position;
            UnityEngine.Vector3 door02Position = door02.position;
            door02Position.y = UnityEngine.Mathf.Lerp(door02.position.y, -3f, 5 * UnityEngine.Time.deltaTime);
            door02.position = door02Position;
            yield return null;
        }
        // Every active agent gets the Door00 layer added to its walkable mask through waitAndMask.
        UnityEngine.NavMeshAgent[] agents =
            UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.NavMeshAgent)) as UnityEngine.NavMeshAgent[];
        for (int i = 0; i < agents.Length; i++)
        {
            if (agents[i].active)
            {
                StartCoroutine_Auto(waitAndMask(agents[i]));
            }
        }
        this.anim.CrossFade("Attack", 0.1f);
        // Flies the mesh forward along its local z. A lerp toward 90 at rate 0.5 ends past 80,
        // which from z 0 takes about 2 ln 9, roughly 4.4 seconds.
        while (this.mesh.localPosition.z < 80)
        {
            UnityEngine.Vector3 meshPosition = this.mesh.localPosition;
            meshPosition.z = UnityEngine.Mathf.Lerp(this.mesh.localPosition.z, 90f, 0.5f * UnityEngine.Time.deltaTime);
            this.mesh.localPosition = meshPosition;
            yield return null;
        }
    }

    public virtual void standByState()
    {
        // Speed is tripled so the stinger moves quickly to debugTransform, while the mesh keeps
        // turning toward the player.
        this.agent.speed = this.speed * 3;
        this.moving = true;
        this.agent.Resume();
        this.agent.destination = this.debugTransform.position;
        UnityEngine.Vector3 lookDirection = this.attackTransform.position - this.transform.position;
        lookDirection.y = 0;
        if (this.moving && lookDirection != UnityEngine.Vector3.zero)
        {
            UnityEngine.Quaternion rot = UnityEngine.Quaternion.LookRotation(lookDirection);
            // Turning stops within 2 degrees. The lerp fraction is 10 times deltaTime, about a
            // sixth of the remaining angle per frame at 60 frames per second.
            if (UnityEngine.Quaternion.Angle(this.mesh.rotation, rot) > 2)
            {
                this.mesh.rotation = UnityEngine.Quaternion.Lerp(this.mesh.rotation, rot, UnityEngine.Time.deltaTime * 10f);
            }
        }
        // state10Time is zero only on the first stand-by frame after RestartState, so the first
        // tutorial pop-up can only start on entry. It needs at least one landed hit, fewer than
        // two rest windows and the tutorial not yet finished.
        if (!this.tuto01Finish && this.numAtacksSuccesull >= 1 && this.state10Time == 0 && this.numWindowTimeState < 2)
        {
            this.enemyState = 101;
            RestartState();
            // Calls the trigger's OnTriggerEnter directly with the player's collider, running it
            // as a coroutine to open the first tutorial dialog.
            StartCoroutine_Auto(
                ((popUpTutorial)UnityEngine.GameObject.Find("AnimDialog01/Trigger").GetComponent(typeof(popUpTutorial)))
                    .OnTriggerEnter(UnityEngine.GameObject.FindGameObjectWithTag("Player").collider));
        }
        else
        {
            this.state10Time = this.state10Time + UnityEngine.Time.deltaTime;
            // Five seconds of stand-by lead to the decision state, with the charge counter cleared
            // so a full set of three charges follows.
            if (this.state10Time >= 5)
            {
                this.numOfAttacks = 0;
                this.enemyState = 0;
                UnityEngine.Debug.Log("state 0");
                RestartState();
            }
        }
    }

    public virtual void tutoState01()
    {
        // Keeps the stand-by movement and facing while the first tutorial is open. It leaves only
        // once tuto01Finish is true.
        this.agent.speed = this.speed * 3;
        this.moving = true;
        this.agent.Resume();
        this.agent.destination = this.debugTransform.position;
        UnityEngine.Vector3 lookDirection = this.attackTransform.position - this.transform.position;
        lookDirection.y = 0;
        if (this.moving && lookDirection != UnityEngine.Vector3.zero)
        {
            UnityEngine.Quaternion rot = UnityEngine.Quaternion.LookRotation(lookDirection);
            if (UnityEngine.Quaternion.Angle(this.mesh.rotation, rot) > 2)
            {
                this.mesh.rotation = UnityEngine.Quaternion.Lerp(this.mesh.rotation, rot, UnityEngine.Time.deltaTime * 10f);
            }
        }
        this.state10Time = this.state10Time + UnityEngine.Time.deltaTime;
        if (this.tuto01Finish)
        {
            this.numOfAttacks = 0;
            this.enemyState = 0;
            UnityEngine.Debug.Log("state 0");
            RestartState();
        }
    }

    public virtual void tutoState02()
    {
        // Nothing counts until tuto02Finish is true. After that, 15 seconds pass before stand-by.
        if (!this.tuto02Finish)
        {
            return;
        }
        if (this.mTimeAttack < 15)
        {
            this.mTimeAttack = this.mTimeAttack + UnityEngine.Time.deltaTime;
        }
        else
        {
            this.enemyState = 10;
            RestartState();
        }
    }

    public virtual void windowTime()
    {
        // Rest window after three charges: nine seconds in the After_Attack pose, then stand-by.
        if (this.mTimeAttack < 9)
        {
            this.mTimeAttack = this.mTimeAttack + UnityEngine.Time.deltaTime;
        }
        else
        {
            this.enemyState = 10;
            RestartState();
        }
    }

    public virtual void damagedState()
    {
        // The first stun frame records life and starts the timer at deltaTime, so this branch runs
        // once per stun.
        if (this.mTimeAttack == 0)
        {
            this.lifeBeforeAttack = (int) this.currentLife;
            this.mTimeAttack = this.mTimeAttack + UnityEngine.Time.deltaTime;
        }
        else
        {
            // The seven-second countdown is held until the player has cost at least one life, so a
            // stinger that is not hit stays stunned.
            if (this.currentLife >= this.lifeBeforeAttack)
            {
                return;
            }
            if (this.mTimeAttack < 7)
            {
                this.mTimeAttack = this.mTimeAttack + UnityEngine.Time.deltaTime;
            }
            else
            {
                // When the stun ends, every attached warrior is released back to the player before
                // stand-by.
                for (int i = 0; i < 25; i++)
                {
                    if (this.numWarriorIndex[i] == 1)
                    {
                        removeWarrior(i);
                    }
                }
                this.isDamaging = false;
                this.enemyState = 10;
                RestartState();
            }
        }
    }

    public virtual void goToMaya()
    {
        // For the first half second the agent is stopped and the mesh turns to the player, about
        // 30 frames at 60 frames per second.
        if (this.mTimeAttack < 0.5f && this.mTimeAttack >= 0)
        {
            this.agent.Stop(true);
            this.mTimeAttack = this.mTimeAttack + UnityEngine.Time.deltaTime;
            UnityEngine.Vector3 lookDirection = this.attackTransform.position - this.transform.position;
            lookDirection.y = 0;
            if (this.moving && lookDirection != UnityEngine.Vector3.zero)
            {
                UnityEngine.Quaternion rot = UnityEngine.Quaternion.LookRotation(lookDirection);
                if (UnityEngine.Quaternion.Angle(this.mesh.rotation, rot) > 2)
                {
                    this.mesh.rotation = UnityEngine.Quaternion.Lerp(this.mesh.rotation, rot, UnityEngine.Time.deltaTime * 10f);
                }
            }
        }
        else if (this.mTimeAttack >= 0.1f)
        {
            this.numOfAttacks++;
            this.mTimeAttack = -1;
            StartCoroutine_Auto(AttackMaya());
        }
    }

    public virtual System.Collections.IEnumerator AttackMaya()
    {
        // horizontalVel is the facing target: the vector to the player during the wind-up, and the
        // agent velocity during the charge.
        UnityEngine.Vector3 horizontalVel = default(UnityEngine.Vector3);
        UnityEngine.Vector3 attackDirection = (this.attackTransform.position - this.transform.position).normalized;
        // The destination stays one unit ahead along attackDirection, so the agent keeps running
        // along that line instead of reaching a fixed point.
        UnityEngine.Vector3 mGoToPoint = this.transform.position + attackDirection;
        // The charge keeps running only while the state stays 2. Any state change from the hit or
        // the crash checks ends it at once, even when the state is back at 2 by the next frame.
        while (this.enemyState == 2)
        {
            mGoToPoint = this.transform.position + attackDirection;
            // The wind-up starts on the first frame. The change to phase 2 comes from animation()
            // when Load_Attack is 80 percent through.
            if (this.atackAnim == 0)
            {
                this.atackAnim = 1;
            }
            if (this.atackAnim == 1)
            {
                this.agent.Stop(true);
                horizontalVel = this.attackTransform.position - this.transform.position;
            }
            if (this.atackAnim == 2)
            {
                // Charge speed is five times the base speed.
                this.agent.speed = this.speed * 5;
                this.moving = true;
                this.agent.Resume();
                this.agent.destination = mGoToPoint;
                this.timeToCheck = this.timeToCheck + UnityEngine.Time.deltaTime;
                this.mBusyAnt = this.checkForBusyAnt();
                this.checkDistanceToMayaAndAttack(mGoToPoint);
                // Leaves before re-aiming when the hit or crash checks have just changed the
                // state.
                if (this.enemyState != 2)
                {
                    yield break;
                }
                horizontalVel = this.agent.velocity;
            }
            horizontalVel.y = 0;
            if (horizontalVel != UnityEngine.Vector3.zero)
            {
                UnityEngine.Quaternion rot = UnityEngine.Quaternion.LookRotation(horizontalVel);
                if (UnityEngine.Quaternion.Angle(this.mesh.rotation, rot) > 2)
                {
                    this.mesh.rotation = UnityEngine.Quaternion.Lerp(this.mesh.rotation, rot, UnityEngine.Time.deltaTime * 10f);
                }
            }
            // The charge homes on the player only during the first 0.3 seconds of phase 2, then
            // holds its line.
            if (this.timeToCheck < 0.3f)
            {
                attackDirection = (this.attackTransform.position - this.transform.position).normalized;
            }
            // A busy follower found this frame overrides the player as the heading, on every frame
            // it is still found.
            if (this.mBusyAnt)
            {
                attackDirection = (this.mBusyAnt.position - this.transform.position).normalized;
            }
            yield return null;
        }
    }

    public virtual UnityEngine.Transform checkForBusyAnt()
    {
        // Layers 11 and 12 give mask 2048 | 4096 = 6144. The sphere of radius 500 searches far
        // beyond the nearby area.
        int layer_numWorking = 11;
        int layer_Enemies = 12;
        int bitmask_numWorking = 1 << layer_numWorking;
        int bitmask_Enemies = 1 << layer_Enemies;
        int mask = bitmask_numWorking | bitmask_Enemies;
        UnityEngine.Collider[] antColliders = UnityEngine.Physics.OverlapSphere(this.transform.position, 500, mask);
        for (int i = 0; i < antColliders.Length; i++)
        {
            if ((FollowerController)antColliders[i].gameObject.GetComponent(typeof(FollowerController)))
            {
                FollowerController mFollowerController = (FollowerController)antColliders[i].gameObject.GetComponent(typeof(FollowerController));
                UnityEngine.NavMeshPath path = new UnityEngine.NavMeshPath();
                this.agent.CalculatePath(((UnityEngine.Transform)antColliders[i].gameObject.GetComponent(typeof(UnityEngine.Transform))).position, path);
                // Followers reachable only by a partial path are skipped. The first remaining one
                // that is busy and not heading home is returned, in the order OverlapSphere lists
                // them.
                if (path.status == UnityEngine.NavMeshPathStatus.PathPartial)
                {
                    this.mAnt = null;
                }
                else
                {
                    if (mFollowerController.isBusy == 1 && mFollowerController.goToHome == 0)
                    {
                        return antColliders[i].gameObject.transform;
                    }
                }
            }
        }
        return null;
    }

    public virtual void checkDistanceToMayaAndAttack(UnityEngine.Vector3 toPoint)
    {
        bool hit = false;
        // Squared distances are compared, so the threshold of 10 means about 3.16 units. When a
        // busy follower is targeted, its distance replaces the player's.
        float mDistance = (this.transform.position - this.attackTransform.position).sqrMagnitude;
        if (mBusyAnt)
        {
            mDistance = (this.transform.position - this.mBusyAnt.position).sqrMagnitude;
        }
        if (mDistance < 10)
        {
            // The player is damaged only when inside that range herself, and the impact effect and
            // camera shake play once per hit.
            if ((this.transform.position - this.attackTransform.position).sqrMagnitude < 10 && (MayaController)this.attackTransform.GetComponent(typeof(MayaController)))
            {
                ((MayaController)this.attackTransform.GetComponent(typeof(MayaController))).Damage();
                this.boomParticle();
                this.StartCoroutine_Auto(((MayaCamera)UnityEngine.Camera.mainCamera.GetComponent(typeof(MayaCamera))).doShake());
                hit = true;
            }
            // Layers 11, 12 and 13 make mask 14336, gathered within radius 5 of the stinger.
            int layer_numWorking = 11;
            int layer_Enemies = 12;
            int layer_Extra = 13;
            int bitmask_numWorking = 1 << layer_numWorking;
            int bitmask_Enemies = 1 << layer_Enemies;
            int bitmask_Extra = 1 << layer_Extra;
            int mask = bitmask_numWorking | bitmask_Enemies | bitmask_Extra;
            UnityEngine.Collider[] antColliders = UnityEngine.Physics.OverlapSphere(this.transform.position, 5, mask);
            for (int i = 0; i < antColliders.Length; i++)
            {
                if ((FollowerController)antColliders[i].gameObject.GetComponent(typeof(FollowerController)))
                {
                    FollowerController mFollowerController = (FollowerController)antColliders[i].gameObject.GetComponent(typeof(FollowerController));
                    // Each follower in range that is not heading home takes three Damage calls
                    // from one hit.
                    if (mFollowerController.goToHome == 0)
                    {
                        ((FollowerController)antColliders[i].GetComponent(typeof(FollowerController))).Damage();
                        ((FollowerController)antColliders[i].GetComponent(typeof(FollowerController))).Damage();
                        ((FollowerController)antColliders[i].GetComponent(typeof(FollowerController))).Damage();
                        if (!hit)
                        {
                            this.boomParticle();
                            this.StartCoroutine_Auto(((MayaCamera)UnityEngine.Camera.mainCamera.GetComponent(typeof(MayaCamera))).doShake());
                        }
                        hit = true;
                    }
                }
            }
        }
        if (hit)
        {
            // A landed hit counts toward the first tutorial, starts the three-second After_Attack
            // pose and returns to stand-by.
            numAtacksSuccesull++;
            StartCoroutine_Auto(waitForAttack());
            atackAnim = 0;
            this.agent.Stop(true);
            this.enemyState = 10;
            UnityEngine.Debug.Log("state 10");
            RestartState();
        }
        else
        {
            // The rays start one unit behind the stinger and run 4 units along the charge,
            // covering from one unit behind to three ahead.
            UnityEngine.Vector3 rayOrigin = this.transform.position - (toPoint - this.transform.position).normalized;
            int layer_staticOverlap = 9;
            int bitmask_staticOverlap = 1 << layer_staticOverlap;
            UnityEngine.RaycastHit mHit = new UnityEngine.RaycastHit();
            // Static layer 9 sends the charge back to the decision state, but only after one
            // second of charging.
            if (timeToCheck > 1 && UnityEngine.Physics.Raycast(rayOrigin, toPoint - rayOrigin, out mHit, 4, bitmask_staticOverlap))
            {
                atackAnim = 0;
                this.agent.Stop(true);
                enemyState = 0;
                RestartState();
                timeToCheck = 0;
            }
            int layer_canDestroy = 17;
            int bitmask_canDestroy = 1 << layer_canDestroy;
            // Layer 17 holds breakable objects. A hit stuns the stinger and starts waitForDisable
            // on the struck collider's parent. If both rays hit in one call, this branch runs
            // second and the state ends at 3.
            if (UnityEngine.Physics.Raycast(rayOrigin, toPoint - rayOrigin, out mHit, 4, bitmask_canDestroy))
            {
                UnityEngine.Debug.Log("choque");
                this.boomParticle();
                enemyHit1.Stop();
                enemyHit2.Stop();
                // boomParticle may have just started hit1 or hit2. Both are stopped so only
                // hitSound is heard.
                enemyHit3.Play();
                atackAnim = 0;
                this.agent.Stop(true);
                StartCoroutine_Auto(((Stinger_DestroyRoca)mHit.collider.transform.parent.GetComponent(typeof(Stinger_DestroyRoca))).waitForDisable());
                StartCoroutine_Auto(((MayaCamera)UnityEngine.Camera.mainCamera.GetComponent(typeof(MayaCamera))).doShake());
                this.enemyState = 3;
                RestartState();
                timeToCheck = 0;
            }
        }
    }

    public virtual void waitToEndBoom()
    {
        this.boomParticle();
    }

    public override void damage()
    {
        UnityEngine.Debug.Log("damage");
        // Only while stunned does the stinger lose life, one point per call, and it flags
        // isDamaging for the Damaged clip.
        if (this.enemyState == 3)
        {
            this.currentLife -= 1;
            this.isDamaging = true;
        }
        else
        {
            // Outside the stun, a hit makes it strike followers within radius 5, using the same
            // mask and triple Damage as a charge hit.
            int layer_numWorking = 11;
            int layer_Enemies = 12;
            int layer_Extra = 13;
            int bitmask_numWorking = 1 << layer_numWorking;
            int bitmask_Enemies = 1 << layer_Enemies;
            int bitmask_Extra = 1 << layer_Extra;
            int mask = bitmask_numWorking | bitmask_Enemies | bitmask_Extra;
            UnityEngine.Collider[] antColliders = UnityEngine.Physics.OverlapSphere(this.transform.position, 5, mask);
            bool hit = false;
            for (int i = 0; i < antColliders.Length; i++)
            {
                if ((FollowerController)antColliders[i].gameObject.GetComponent(typeof(FollowerController)))
                {
                    FollowerController mFollowerController = (FollowerController)antColliders[i].gameObject.GetComponent(typeof(FollowerController));
                    if (mFollowerController.goToHome == 0)
                    {
                        ((FollowerController)antColliders[i].GetComponent(typeof(FollowerController))).Damage();
                        ((FollowerController)antColliders[i].GetComponent(typeof(FollowerController))).Damage();
                        ((FollowerController)antColliders[i].GetComponent(typeof(FollowerController))).Damage();
                        hit = true;
                    }
                }
            }
            if (hit)
            {
                // These counterattacks also count as landed hits for the first tutorial.
                this.numAtacksSuccesull++;
                boomParticle();
                this.StartCoroutine_Auto(((MayaCamera)UnityEngine.Camera.mainCamera.GetComponent(typeof(MayaCamera))).doShake());
            }
        }
    }

    public virtual void animation()
    {
        // Checks run in priority order: leaving, state -1, the post-hit wait, then each state. The
        // first match picks the clip for this frame.
        if (this.enemyState == 99)
        {
            return;
        }
        if (this.enemyState == -1)
        {
            this.anim.CrossFade("Damaged", 0.1f);
        }
        else
        {
            if (this.isWaitForAttack)
            {
                this.anim.CrossFade("After_Attack", 0.1f);
            }
            else
            {
                if (this.enemyState == 10)
                {
                    // Stand-by stops the impact effect and clears the charge phase.
                    this.particleAttack.Stop();
                    atackAnim = 0;
                    this.anim.CrossFade("Idle", 0.1f);
                }
                else
                {
                    if (this.enemyState == 1)
                    {
                        this.anim.CrossFade("After_Attack", 0.1f);
                    }
                    else
                    {
                        if (this.enemyState == 3)
                        {
                            // Stun is started once per stun state, because RestartState clears
                            // onceDamage. It is followed by StunLoop after 90 percent, or by
                            // Damaged while a hit is being shown, and StunLoop again after it.
                            if (!this.onceDamage && !this.anim.IsPlaying("Stun") &&
                                 !this.anim.IsPlaying("StunLoop"))
                            {
                                this.anim.CrossFade("Stun", 0.1f);
                                this.onceDamage = true;
                            }
                            else
                            {
                                if (this.isDamaging)
                                {
                                    this.anim.CrossFade("Damaged", 0.1f);
                                    if (this.anim["Damaged"].normalizedTime > 0.9f)
                                    {
                                        this.isDamaging = false;
                                        this.anim.CrossFade("StunLoop", 0.1f);
                                    }
                                }
                                else
                                {
                                    if (this.anim["Stun"].normalizedTime > 0.9f)
                                    {
                                        this.anim.CrossFade("StunLoop", 0.1f);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (this.atackAnim == 1)
                            {
                                // Load_Attack runs at 2.5 times speed. Passing 80 percent moves
                                // the charge into phase 2.
                                this.anim["Load_Attack"].speed = 2.5f;
                                this.anim.CrossFade("Load_Attack", 0.1f);
                                if (this.anim["Load_Attack"].normalizedTime > 0.8f)
                                {
                                    this.atackAnim = 2;
                                }
                                this.isDamaging = false;
                            }
                            else
                            {
                                if (this.atackAnim == 2)
                                {
                                    this.anim.CrossFade("Attack", 0.1f);
                                    this.isDamaging = false;
                                }
                                else
                                {
                                    this.anim.CrossFade("Idle", 0.1f);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public virtual void boomParticle()
    {
        // Fires only after the previous burst has finished, which also limits the hit sound to one
        // per burst.
        if (this.particleAttack.isStopped)
        {
            // Picks hit1 or hit2 with equal chance.
            if (UnityEngine.Random.value > 0.5f)
            {
                enemyHit1.Play();
            }
            else
            {
                enemyHit2.Play();
            }
            // Detached from the stinger so the burst stays where it was placed, 1.3 units ahead of
            // the mesh facing.
            this.particleAttack.transform.parent = null;
            this.particleAttack.transform.position = this.transform.position;
            this.particleAttack.transform.position = this.particleAttack.transform.position + this.mesh.forward * 1.3f;
            if (this.particleAttack.isStopped)
            {
                this.particleAttack.Play();
            }
        }
    }

    public virtual System.Collections.IEnumerator lookAt(UnityEngine.Vector3 mLookAt)
    {
        // mLookAt is used as a direction, not a point. The mesh turns until within 2 degrees, and
        // a zero horizontal direction ends the coroutine at once.
        UnityEngine.Vector3 horizontalVel = mLookAt;
        horizontalVel.y = 0;
        if (horizontalVel != UnityEngine.Vector3.zero)
        {
            UnityEngine.Quaternion rot = UnityEngine.Quaternion.LookRotation(horizontalVel);
            while (UnityEngine.Quaternion.Angle(this.mesh.rotation, rot) > 2)
            {
                this.mesh.rotation =
                    UnityEngine.Quaternion.Lerp(this.mesh.rotation, rot, UnityEngine.Time.deltaTime * 10f);
                yield return null;
            }
        }
    }

    public virtual void _normalMove()
    {
        // Decision state, held for one frame: after three charges it rests, otherwise it charges
        // again.
        if (this.numOfAttacks >= 3)
        {
            this.numOfAttacks = 0;
            mTimeAttack = 0;
            this.numWindowTimeState++;
            // The second rest window with the stinger still at full life opens the second tutorial
            // instead of a plain rest.
            if (this.currentLife == MaxLife && numWindowTimeState == 2)
            {
                StartCoroutine_Auto(
                    ((popUpTutorial)UnityEngine.GameObject.Find("AnimDialog02/Trigger").GetComponent(typeof(popUpTutorial)))
                        .OnTriggerEnter(UnityEngine.GameObject.FindGameObjectWithTag("Player").collider));
                enemyState = 102;
                RestartState();
            }
            else
            {
                enemyState = 1;
                RestartState();
            }
        }
        else
        {
            this.enemyState = 2;
            RestartState();
        }
    }

    public virtual void RestartState()
    {
        this.antLooking = true;
        // Clears the per-state timers so that the next state's timing starts from zero.
        mTimeAttack = 0;
        timeToCheck = 0;
        this.state10Time = 0;
        // The int overload returns 2, 3, 4 or 5.
        mRandTime = UnityEngine.Random.Range(2, 6);
        moving = true;
        isAttacking = false;
        onceDamage = false;
        this.foundMaya = false;
    }

    public override void addWarrior(FollowerControllerWarrior mTransporter)
    {
        // Fills the lowest free slot. When all 25 are taken, the warrior is not recorded and
        // numWarriors is unchanged.
        for (int i = 0; i < 25; i++)
        {
            if (this.numWarriorIndex[i] == 0)
            {
                this.numWarriorIndex[i] = 1;
                mTransporter.indexOnObject = i;
                warriorArray[i] = mTransporter;
                this.numWarriors = this.numWarriors + 1;
                break;
            }
        }
    }

    public override void removeWarrior(int indexOfWarrior)
    {
        // The warrior is kept so it can be handed back after its slot is cleared.
        FollowerControllerWarrior mWarriorTemp = warriorArray[indexOfWarrior];
        warriorArray[indexOfWarrior].restartStateWithoutDeleting();
        warriorArray[indexOfWarrior] = null;
        numWarriorIndex[indexOfWarrior] = 0;
        this.numWarriors = this.numWarriors - 1;
        // The count is clamped so that extra removals cannot drive it negative.
        if (this.numWarriors < 0)
        {
            this.numWarriors = 0;
        }
        StartCoroutine_Auto(waitAndCallAgain(mWarriorTemp));
    }

    public override System.Collections.IEnumerator waitAndCallAgain(FollowerControllerWarrior mWarrior)
    {
        // After a tenth of a second the warrior goes to the player's controller, unless it is
        // already following.
        yield return new UnityEngine.WaitForSeconds(0.1f);
        if (!mWarrior.shouldFollow)
        {
            this.mayaController.addWarrior(mWarrior);
            mWarrior.shouldFollow = true;
        }
    }

    public virtual System.Collections.IEnumerator waitAndMask(UnityEngine.NavMeshAgent agent)
    {
        // The agent is resumed briefly and stopped again after 0.01 seconds, each step only while
        // the agent is enabled.
        string doorName = "Door00";
        if (agent.enabled)
        {
            agent.Resume();
        }
        // Shift binds before OR, so this adds the Door00 bit to the existing mask.
        agent.walkableMask = 1 << UnityEngine.NavMesh.GetNavMeshLayerFromName(doorName) | agent.walkableMask;
        yield return new UnityEngine.WaitForSeconds(0.01f);
        if (agent.enabled)
        {
            agent.Stop(true);
        }
    }
}

/*
 * Drives an enemy through three numbered states, and Update dispatches on enemyState each frame: 0
 * patrols between randomly chosen points, 1 strikes a target found by checkForAnts, and 2 closes
 * in on the player object found by checkForMaya. The state methods and coroutines share the flags
 * moving, atackAnim, isAttacking, isDamaging and mTimeAttack. After each dispatch, animation()
 * reads them to pick Attack, Damaged, Run or Idle. Damage and the particle burst happen only in
 * time windows of the Attack clip. Every state change goes through RestartState, which resets the
 * shared flags and stops all coroutines on this object. Warriors attached through addWarrior fill
 * 25 slots and are handed back to the player controller when released or when this enemy dies.
 */
using System;
using Boo.Lang;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class EnemyControllerKind04 : EnemyController
{
    /// <summary>
    /// The model child whose rotation is turned to face movement; the root transform is not rotated
    /// here.
    /// </summary>
    protected Transform mesh;
    protected Animation anim;
    public Transform[] points;
    protected int currentPoint;
    /// <summary>
    /// Holds a squared distance: to the patrol point in normalMove, or to the target in goToAnt.
    /// animation() compares it with 7 and 1 to choose the run speed.
    /// </summary>
    private float mDistance = 100f;
    private bool moving;
    private float slowDown = 1f;
    /// <summary>
    /// 0 patrol, 1 strike a target, 2 go for the player; every change of it here is followed by
    /// RestartState.
    /// </summary>
    protected int enemyState;
    /// <summary>
    /// Set by checkForAnts: 1 when the target is an attached warrior, 2 when it is a busy follower
    /// nearby, 0 when there is none.
    /// </summary>
    protected int kindOfAnt;
    protected Transform mAnt;
    public TextMesh mText;
    private Transform mayaTransform;
    /// <summary>
    /// Seconds spent waiting in state 2 before the charge; -1 marks that AttackMaya is already
    /// running, so goToMaya starts it only once.
    /// </summary>
    private float mTimeAttack;
    private float mRandTime;
    private bool atackAnim;
    /// <summary>
    /// Guards the strike coroutines, which are started every frame in state 1, so only the first
    /// proceeds until RestartState clears it.
    /// </summary>
    private bool isAttacking;
    private bool isDamaging;
    /// <summary>
    /// When true, goToWarriorAnt starts a single lookAt and clears it; RestartState sets it again.
    /// </summary>
    private bool antLooking;
    private ParticleSystem particleAttack;
	
    public override void Start()
    {
        mesh = transform.Find("Enemy_Wasp_Fat").GetComponent<Transform>();
        anim = transform.Find("Enemy_Wasp_Fat").GetComponent<Animation>();
        particleAttack = transform.Find("Stamp").GetComponent<ParticleSystem>();
		// Detaching the patrol points keeps them fixed in the world instead of moving with this
		// enemy.
		for (int i = 0; i < points.Length; ++i)
        {
            points[i].parent = null;
        }

        // Random.Range with int arguments excludes the upper bound, so this picks an index from 0
        // to points.Length - 1.
        currentPoint = UnityEngine.Random.Range(0, points.Length);
        // Slot table: numWarriorIndex[i] is 1 when warriorArray[i] holds an attached warrior and 0
        // when the slot is free; 25 is the capacity every loop here uses.
        warriorArray = new FollowerControllerWarrior[25];
        numWarriorIndex = new int[25];
		for(int i = 0; i < 25; ++i)
        {
            numWarriorIndex[i] = 0;
        }

        moveDirection = new Vector3(0, 0, 0);
        atckState = AttackState.NormalMove;
        agent = (UnityEngine.NavMeshAgent)GetComponent(typeof(UnityEngine.NavMeshAgent));
        Debug.Log(speed);
        agent.speed = speed;
        shouldFollow = true;
        currentLife = MaxLife;
        mTimeAttack = 0;
        // Integer Range excludes 6, so the wait before a charge is a whole number from 2 to 5
        // seconds.
        mRandTime = UnityEngine.Random.Range(2, 6);
        particleAttack.Stop();
        particleAttack.loop = false;
        mayaController = (MayaController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController));
    }

    public override void addWarrior(FollowerControllerWarrior mTransporter)
    {
        // With AlwaysAnimate the clips keep advancing off-screen, which matters because strike
        // timing is read from the Attack clip's normalized time.
        anim.cullingType = AnimationCullingType.AlwaysAnimate;
		// Takes the first free slot and stores its index on the warrior, so removeWarrior can free
		// it later; with all 25 slots taken the warrior is not recorded.
		for(int i = 0; i < 25; ++i)
        {
            if(numWarriorIndex[i] == 0)
            {
                numWarriorIndex[i] = 1;
                mTransporter.indexOnObject = i;
                this.warriorArray[i] = mTransporter;
                this.numWarriors += 1;
                break;
            }
        }
    }

    public override void removeWarrior(int indexOfWarrior)
    {
        FollowerControllerWarrior mWarrior = this.warriorArray[indexOfWarrior];
        this.warriorArray[indexOfWarrior].restartStateWithoutDeleting();
        this.warriorArray[indexOfWarrior] = null;
        this.numWarriorIndex[indexOfWarrior] = 0;
        this.numWarriors -= 1;
        
        if(this.numWarriors < 0)
        {
            this.numWarriors = 0;
        }
	        
        // Run on mayaController, the coroutine survives StopAllCoroutines in RestartState and the
        // deactivation of this object on death.
        mayaController.StartCoroutine(waitAndCallAgain(mWarrior));
    }

    public override IEnumerator waitAndCallAgain(FollowerControllerWarrior mWarrior)
    {
        yield return new WaitForSeconds(0.1f);
        // Only a warrior whose shouldFollow is still false after the 0.1 s wait is re-added, and
        // it is then marked as following.
        if(!mWarrior.shouldFollow)
        {
            this.mayaController.addWarrior(mWarrior);
            mWarrior.shouldFollow = true;
        }
    }

    public override void Update()
    {
        if(enemyState == 0)
        {
            normalMove();
        }
        else if(enemyState == 1)
        {
            anim.cullingType = AnimationCullingType.AlwaysAnimate;
            if(kindOfAnt == 1)
            {
                goToWarriorAnt();
            } 

            if(kindOfAnt == 2)
            {
                goToAnt();
            }
            
        }
        else if(enemyState == 2)
        {
            anim.cullingType = AnimationCullingType.AlwaysAnimate;
            goToMaya();
        }

        // Runs after the state step, so it sees the flags set this frame.
        animation();

        mText.text = (string.Empty + this.currentLife);
        // On death each occupied slot is released first, so the warriors go back to the player
        // before this object is deactivated.
        if(this.currentLife <= 0)
        {
			for(int i = 0; i < 25; ++i)
            {
                if(this.numWarriorIndex[i] == 1)
                {
                    removeWarrior(i);
                }
            }

            ((GameManagerTest)GameObject.FindGameObjectWithTag("GameManager").GetComponent(typeof(GameManagerTest))).AddTime();
            gameObject.active = false;
        }
    }

    public virtual void checkDistanceToMayaAndAttack()
    {
        // Squared distance: under 5 means within about 2.24 units.
        float mDistanceMaya = (transform.position - mayaTransform.position).sqrMagnitude;
        if(mDistanceMaya < 5)
        {
            ((MayaController)mayaTransform.GetComponent(typeof(MayaController))).Damage();
        }
    }

    public override void damage()
    {
        currentLife -= 1;
        isDamaging = true;
    }

    /// <summary>
    /// Picks one clip per frame in priority order: attack, damage, run, idle. While attacking,
    /// isDamaging is cleared every frame, so a hit taken mid-attack never plays Damaged afterwards.
    /// </summary>
    public virtual void animation()
    {
        if(atackAnim)
        {
            anim.CrossFade("Attack", 0.1f);

            // The burst fires between 40% and 60% of the clip; boomParticle acts only when the
            // system is stopped, so a burst already playing is not restarted.
            if(anim["Attack"].normalizedTime > 0.4f && anim["Attack"].normalizedTime < 0.6f)
            {
                boomParticle();
            }

            if(enemyState == 2)
            {
                if(anim["Attack"].normalizedTime > 0.4f && anim["Attack"].normalizedTime < 0.6f)
                {
                    checkDistanceToMayaAndAttack();
                    boomParticle();
                }
            }

            // Near the end of the clip the attack flag drops and the next frame falls through to
            // the lower-priority clips.
            if(anim["Attack"].normalizedTime > 0.9f)
            {
                atackAnim = false;
                particleAttack.Stop();
            }

            isDamaging = false;


        }
        else if(isDamaging)
        {

            anim.CrossFade("Damaged", 0.1f);

            if(anim["Damaged"].normalizedTime > 0.9f)
            {
                isDamaging = false;
            }

        }
        else if(moving)
        {
            
            // Squared distance above 7 (about 2.65 units) gives half run speed and above 1 gives
            // 0.3; at 1 or less, the last speed set is kept.
            if(mDistance > 7)
            {
                anim["Run"].speed = 0.5f;
            } 
            else if(mDistance > 1)
            {
                anim["Run"].speed = 0.3f;
            }
            anim.CrossFade("Run", 0.1f);

        } 
        else
        {

            anim.CrossFade("Idle", 0.1f);

        }
    }

    public virtual void boomParticle()
    {
        // Detaches the particle so it stays where it was fired, then places it 1.3 units ahead
        // along the mesh's facing.
        if(this.particleAttack.isStopped)
        {
            this.particleAttack.transform.parent = null;
            this.particleAttack.transform.position = transform.position;
            this.particleAttack.transform.position = this.particleAttack.transform.position + mesh.forward * 1.3f;

            if(particleAttack.isStopped)
            {
                particleAttack.Play();
            }
        }
    }

    /// <summary>
    /// Each frame in state 2, a target ant takes priority. Otherwise the enemy stands still and
    /// turns toward the player while mTimeAttack counts up to mRandTime, then it starts the charge.
    /// </summary>
    public virtual void goToMaya()
    {
        checkForAnts();
        if(mAnt)
        {
            this.enemyState = 1;
            RestartState();
        } 
        else if(this.mTimeAttack < mRandTime && this.mTimeAttack >= 0)
        {
            agent.Stop(true);
            this.mTimeAttack += Time.deltaTime;
            // Aims from positions rather than agent velocity because the agent has just been
            // stopped.
            var horizontalVel = mayaTransform.position - transform.position;
            horizontalVel.y = 0;

            if(moving)
            {
                if(horizontalVel != Vector3.zero)
                {
                    var rot = Quaternion.LookRotation(horizontalVel);

                    if(Quaternion.Angle(this.mesh.rotation, rot) > 2)
                    {
                        this.mesh.rotation = Quaternion.Lerp(this.mesh.rotation, rot, Time.deltaTime * 10);
                    }
                }
            }
        }
        else if(this.mTimeAttack >= this.mRandTime)
        {
            // -1 fails both earlier tests, so no branch starts the charge again until RestartState
            // sets the timer back to 0.
            mTimeAttack = -1;
            StartCoroutine(AttackMaya());
        }
    }

    /// <summary>
    /// Charges at three times speed toward the spot where the player stood when the charge began;
    /// the destination is not updated while the charge runs.
    /// </summary>
    public virtual IEnumerator AttackMaya()
    {
        Debug.Log("AttackMaya");
        Vector3 mGoToPoint = this.mayaTransform.position;
        agent.speed = speed * 3;
        this.moving = true;
        agent.Resume();
        agent.destination = mGoToPoint;
        float mDistanceMaya = (transform.position - mGoToPoint).sqrMagnitude;
		
        // Squared thresholds: the loop ends within about 3.16 units (10), and the attack animation
        // starts inside about 6.32 units (40).
        while(mDistanceMaya > 10)
        {
            mDistanceMaya = (transform.position - mGoToPoint).sqrMagnitude;
            if(mDistanceMaya < 40)
            {
                this.atackAnim = true;
            }

            var horizontalVel = this.agent.velocity;
            horizontalVel.y = 0;
            if(this.moving)
            {
                if(horizontalVel != Vector3.zero)
                {
                    var rot = Quaternion.LookRotation(horizontalVel);
                    if(Quaternion.Angle(this.mesh.rotation, rot) > 2)
                    {
                        this.mesh.rotation = Quaternion.Lerp(this.mesh.rotation, rot, Time.deltaTime * 10);
                    }
                }
            }

            yield return null;
        }

        agent.Stop(true);
        this.mRandTime = UnityEngine.Random.Range(2, 6);
        // Picks a patrol point other than the current one; this loop ends only when points holds
        // at least two entries. After 1 s the enemy returns to patrol.
        int lastPoint = this.currentPoint;
        while(lastPoint == this.currentPoint)
        {
            this.currentPoint = UnityEngine.Random.Range(0, this.points.Length);
        }

        yield return new WaitForSeconds(1);
        this.enemyState = 0;
        RestartState();
    }

    /// <summary>
    /// Called every frame in state 1 with an attached warrior: it turns toward it once and stops.
    /// The isAttacking guard lets only the first of the per-frame coroutines act.
    /// </summary>
    public virtual void goToWarriorAnt()
    {
        if(antLooking)
        {
            StartCoroutine(lookAt(mAnt.position - transform.position));
            antLooking = false;
        }

        agent.Stop(true);
        StartCoroutine(waitEndAnimAndDamage());
    }

    /// <summary>
    /// Chases a busy follower at triple speed; when the target is gone, it falls back to patrol.
    /// </summary>
    public virtual void goToAnt()
    {
        if(mAnt == null)
        {
            this.enemyState = 0;
            RestartState();
            return;
        }
        agent.speed = speed * 3;
        agent.Resume();
        agent.destination = mAnt.position;
        var horizontalVel = agent.velocity;
        horizontalVel.y = 0;
        
        if(moving)
        {
            
            if(horizontalVel != Vector3.zero)
            {
                var rot = Quaternion.LookRotation(horizontalVel);
                if(Quaternion.Angle(mesh.rotation, rot) > 2)
                {
                    mesh.rotation = Quaternion.Lerp(mesh.rotation, rot, Time.deltaTime * 10);
                }
            }
        } 

        // Squared 7 is about 2.65 units; inside it the agent stops and a strike is requested each
        // frame, gated by isAttacking.
        mDistance = (transform.position - mAnt.position).sqrMagnitude;
        if(mDistance <= 7 && mAnt != null)
        {
            agent.Stop(true);
            StartCoroutine(waitEndAnimAndDamageNormalAnt());
        }
    }

    public virtual IEnumerator waitEndAnimAndDamageNormalAnt()
    {
        if(!isAttacking)
        {
            isAttacking = true;
            Debug.Log("end Wait");
            atackAnim = true;

            // Waits while still in state 1 until the Attack clip reaches its 40 to 60% hit window.
            while(!(enemyState == 1 && anim["Attack"].normalizedTime > 0.4f && anim["Attack"].normalizedTime < 0.6f))
            {
                yield return null;
            }

            anim["Attack"].speed = 1;
            int layer = 14336;
            // Every FollowerController under the layer mask within 5 units whose goToHome is 0
            // receives Damage three times.
            Collider[] hit = Physics.OverlapSphere(transform.position, 5, layer);
			
			for(int a = 0; a < hit.Length; ++a)
            {
                if((FollowerController)hit[a].gameObject.GetComponent(typeof(FollowerController)))
                {
                    FollowerController mFollower = (FollowerController)hit[a].gameObject.GetComponent(typeof(FollowerController));
                    if(mFollower.goToHome == 0)
                    {
                        ((FollowerController)hit[a].GetComponent(typeof(FollowerController))).Damage();
                        ((FollowerController)hit[a].GetComponent(typeof(FollowerController))).Damage();
                        ((FollowerController)hit[a].GetComponent(typeof(FollowerController))).Damage();
                    }
                }
            }

            this.enemyState = 0;
            RestartState();
        }
    }

    public virtual IEnumerator waitEndAnimAndDamage()
    {
        if(!isAttacking)
        {
            isAttacking = true;
            // After 3 s the attack starts. From its 10 to 30% window the clip plays at a tenth of
            // its speed until it reaches 30 to 40%, then runs at normal speed into the hit window.
            yield return new WaitForSeconds(3);
            Debug.Log("end Wait");
            atackAnim = true;

            while(true)
            {
                if(this.enemyState == 1 && anim["Attack"].normalizedTime > 0.1f && anim["Attack"].normalizedTime < 0.3f)
                {
                    break;
                }

                yield return null;
            }

            anim["Attack"].speed = 0.1f;

            while(true)
            {
                if(this.enemyState == 1 && anim["Attack"].normalizedTime > 0.3f && anim["Attack"].normalizedTime < 0.4f)
                {
                    break;
                }

                yield return null;
            }

            anim["Attack"].speed = 1;

            while(true)
            {
                if(this.enemyState == 1 && anim["Attack"].normalizedTime > 0.4f && anim["Attack"].normalizedTime < 0.6f)
                {
                    break;
                }

                yield return null;
            }

            anim["Attack"].speed = 1;
            int layer = 14336;
            Collider[] hit = Physics.OverlapSphere(transform.position, 5, layer);
			
			for(int a = 0; a < hit.Length; ++a)
            {
                if((FollowerController)hit[a].gameObject.GetComponent(typeof(FollowerController)))
                {
                    FollowerController mFollower = (FollowerController)hit[a].gameObject.GetComponent(typeof(FollowerController));
                    if(mFollower.goToHome == 0)
                    {
                        ((FollowerController)hit[a].GetComponent(typeof(FollowerController))).Damage();
                        ((FollowerController)hit[a].GetComponent(typeof(FollowerController))).Damage();
                        ((FollowerController)hit[a].GetComponent(typeof(FollowerController))).Damage();
                    }
                }
            }

            this.enemyState = 0;
            RestartState();
        }
    }

    /// <summary>
    /// Turns the mesh to the horizontal direction over several frames; a purely vertical or zero
    /// vector leaves it as it is.
    /// </summary>
    public virtual IEnumerator lookAt(Vector3 mLookAt)
    {
        var horizontalVel = mLookAt;
        horizontalVel.y = 0;
        if(horizontalVel != Vector3.zero)
        {
            var rot = Quaternion.LookRotation(horizontalVel);
			// Each frame closes deltaTime*10 of the remaining angle, about 17% at 60 fps, and the
			// loop stops within 2 degrees.
			while(Quaternion.Angle(mesh.rotation, rot) > 2)
			{
                mesh.rotation = Quaternion.Lerp(mesh.rotation, rot, Time.deltaTime * 10);
				yield return null;
			}
        }
    }

    /// <summary>
    /// Takes the first hit in a 6-unit sphere whose MayaController is not isDamaging. It clears the
    /// result when only a partial nav path reaches it, and no other hit is tried after that one.
    /// </summary>
    public virtual void checkForMaya()
    {
        int layer = 262144;
        Collider[] hit = Physics.OverlapSphere(transform.position, 6, layer);
		
        for(int a = 0; a < hit.Length; ++a)
        {
            if(!((MayaController)hit[a].gameObject.GetComponent(typeof(MayaController))).isDamaging)
            {
                this.mayaTransform = (Transform)hit[a].gameObject.GetComponent(typeof(Transform));

                var path = new NavMeshPath();
                agent.CalculatePath(mayaTransform.position, path);
                if(path.status == NavMeshPathStatus.PathPartial)
                {
                    mayaTransform = null;
                }

                return;
            }
        }

        this.mayaTransform = null;
    }

    /// <summary>
    /// An attached warrior in the lowest occupied slot wins outright. Otherwise it scans 13 units
    /// for a follower with isBusy 1 and goToHome 0 that has a full nav path.
    /// </summary>
    public virtual void checkForAnts()
    {
        int a;
        if(this.numWarriors > 0)
        {
            for (a = 0; a < 25; ++a)
            {
                if(this.numWarriorIndex[a] == 1)
                {
                    this.mAnt = (Transform)warriorArray[a].GetComponent(typeof(Transform));
                    kindOfAnt = 1;
                    return;
                }
            }				
        }
        
        int layer = 6144;
        Collider[] hit = Physics.OverlapSphere(transform.position, 13, layer);
		
        for(a = 0; a < hit.Length; ++a)
        {
            if((FollowerController)hit[a].gameObject.GetComponent(typeof(FollowerController)))
            {
                FollowerController mFollower = (FollowerController)hit[a].gameObject.GetComponent(typeof(FollowerController));
                var path = new NavMeshPath();
                agent.CalculatePath(((Transform)hit[a].gameObject.GetComponent(typeof(Transform))).position, path);
                // A partial path rules out that follower, and the scan moves on to the next hit.
                if(path.status == NavMeshPathStatus.PathPartial)
                {
                    mAnt = null;
                }
                else if(mFollower.isBusy == 1 && mFollower.goToHome == 0)
                {
                    this.mAnt = (Transform)hit[a].gameObject.GetComponent(typeof(Transform));
                    kindOfAnt = 2;
                    return;
                    
                }
            }
        }

        // Nothing qualified, so both the kind and the target are cleared.
        kindOfAnt = 0;
        this.mAnt = null;
    }

    /// <summary>
    /// Walks to the current patrol point and slows in the last stretch; when it arrives it pauses,
    /// then picks another point. It also watches for ants first and the player second.
    /// </summary>
    public override void normalMove()
    {
        this.goToPoint = points[currentPoint].position;
        mDistance = (transform.position - goToPoint).sqrMagnitude;
        if(shouldFollow && mDistance > 7)
        {
            agent.speed = speed;
            moving = true;
            this.slowDown = 1;
            agent.Resume();
            agent.destination = goToPoint;
        }
        else if(shouldFollow && mDistance > 2)
        {
            // slowDown starts at 1 and rises 5 per second, dividing the speed; after 0.2 s it is
            // 2, so the speed is halved.
            slowDown += Time.deltaTime * 5;
            agent.speed = speed / slowDown;
            moving = true;
            agent.Resume();
            agent.destination = goToPoint;
        }
        else if(moving)
        {
            // Arrival: moving gates this branch, so the agent stops and waitAndMove starts only
            // once per arrival.
            agent.Stop(true);
            moving = false;
            StartCoroutine(waitAndMove());
        }

        var horizontalVel = agent.velocity;
        horizontalVel.y = 0;
        if(moving)
        {
            if(horizontalVel != Vector3.zero)
            {
                var rot = Quaternion.LookRotation(horizontalVel);
                if(Quaternion.Angle(mesh.rotation, rot) > 2)
                {
                    mesh.rotation = Quaternion.Lerp(mesh.rotation, rot, Time.deltaTime * 10);
                }
            }
        }

        // Ants are checked before the player, so a target ant wins when both are in range.
        checkForAnts();
        if(mAnt)
        {
            this.enemyState = 1;
            RestartState();
        } 
        else
        {
            checkForMaya();
            if(mayaTransform)
            {
                this.enemyState = 2;
                RestartState();
            }
        }
    }

    /// <summary>
    /// Waits 1 s, then returns to patrol through RestartState.
    /// </summary>
    public virtual IEnumerator WaitAndNextAntOrMove()
    {
        yield return new WaitForSeconds(1);
        this.enemyState = 0;
        RestartState();
    }

    /// <summary>
    /// After 2 s it picks a different point and sets moving, so normalMove resumes travel on the
    /// next frame.
    /// </summary>
    public virtual IEnumerator waitAndMove()
    {
        yield return new WaitForSeconds(2);
        int lastPoint = this.currentPoint;
		while(lastPoint == this.currentPoint)
		{
 			currentPoint = UnityEngine.Random.Range(0,points.Length);
		}
		
        moving = true;
    }

    /// <summary>
    /// Called on every state change. StopAllCoroutines also ends the coroutine that called it, and
    /// each coroutine here calls it as its final step.
    /// </summary>
    public virtual void RestartState()
    {
        antLooking = true;
        mTimeAttack = 0;
        mRandTime = UnityEngine.Random.Range(2, 6);
        moving = true;
        isAttacking = false;
        anim.Stop("Attack");
        StopAllCoroutines();
    }

    public virtual void Main()
    {
    }
}

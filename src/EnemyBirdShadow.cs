/*
 * Runs a boss bird as a state machine driven by the integer birdState. Update starts the coroutine
 * for the current state every frame. Each coroutine runs its body only while its timer is still
 * zero, and RestartState clears all the timers whenever the state changes. The normal cycle is
 * idle, move between patrol points, then attack: a dive that either damages followers and the
 * player or, if a fruit lies beneath it and nothing was hit, stuns the bird. From stun, damage()
 * moves the bird on, and the fourth damage triggers the ending sequence. Tutorial states hold the
 * bird in place until an outside script sets the matching finish flag.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnemyBirdShadow : EnemyController
{
    /// <summary>
    /// Ordinary states are 0 to 4. The tutorial states use 101 to 103 so they can never collide
    /// with them.
    /// </summary>
    const int BIRD_IDLE_STATE = 0;
    const int BIRD_MOVE_STATE = 1;
    const int BIRD_ATTACK_STATE = 2;
    const int BIRD_STUN_STATE = 3;
    const int BIRD_DAMAGE_STATE = 4;
    const int BIRD_TUTO_STATE_01 = 101;
    const int BIRD_TUTO_STATE_02 = 102;
    const int BIRD_TUTO_STATE_03 = 103;

    /// <summary>
    /// Stays -1 from Start until _Start sets idle one second later, so for that second Update
    /// matches no branch and the bird does nothing.
    /// </summary>
    public int birdState; //idle,move,attack,stun,damage
    /// <summary>
    /// These timers also act as "already running" latches. A coroutine state adds Time.deltaTime
    /// before its first yield, which makes every later per-frame start skip its body.
    /// </summary>
    float idleTime;
    float moveTime;
    float attackTime;
    float stunTime;
    float damageTime;
    Transform mesh;
    Transform birdMesh;
    Animation anim;

    /// <summary>
    /// Patrol destinations. Start unparents them so they stay fixed in the world while the bird
    /// moves.
    /// </summary>
    public Transform[] points;
    private int currentPoint;
    Transform mayaTransform;
    GameObject sphereRender;
    public GameObject plantaNace;
    public GameObject spot;
    /// <summary>
    /// Number of planted objects currently alive. Attacks spawn one only while this is below 2, and
    /// addSpot gives a slot back.
    /// </summary>
    int numPlantaNace;
    /// <summary>
    /// The fruit picked by checkFruit, or replaced by checkDistance when one lies within 5 units.
    /// stunState destroys its parent object.
    /// </summary>
    Transform mFruit;
    /// <summary>
    /// Set by checkDistance when any follower or the player was hit. A dive counts as a miss only
    /// while this stays false.
    /// </summary>
    bool isEffectiveAttack;
    /// <summary>
    /// Counter that gives each lookAt call an id, so only the newest turn keeps rotating.
    /// </summary>
    int numLookAt;

    /// <summary>
    /// Counts calls to damage() that were accepted. Once it reaches 4, idleState plays the ending
    /// instead of idling.
    /// </summary>
    public int numAttacks;
    Material mShadowMat, radarColor;
    /// <summary>
    /// Latch so the ending runs once, even though Update starts a new idleState coroutine every
    /// frame.
    /// </summary>
    bool onceEnd;
    
    //sounds
    AudioSource attackSound, fly1Sound, fly2Sound;
    AudioSource okSound, failSound;

    //tutorial
    [HideInInspector]
    public bool tuto01Finish;
    [HideInInspector]
    public bool tuto02Finish;
    [HideInInspector]
    public bool tuto03Finish;

    /// <summary>
    /// Failure and success counters that decide when each tutorial popup appears. Setting one to
    /// -999 keeps its popup from triggering again.
    /// </summary>
    int numFails, numFails02;
    int numOks;

    // Use this for initialization
    public override void Start()
    {
        // One slot per carrier. numWarriorIndex holds 1 for a used slot and 0 for a free one.
        warriorArray = new FollowerControllerWarrior[25];
        numWarriorIndex = new int[25];
        for (int i = 0; i < 25; i++)
            numWarriorIndex[i] = 0;

        mayaController = (MayaController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController));
        agent = (NavMeshAgent)GetComponent(typeof(NavMeshAgent));
        agent.speed = speed;

        
        mesh = transform.FindChild("Shadow");
        birdMesh = transform.FindChild("Owl");
        // Starts the visible bird at ground height. The idle and tutorial states raise it from
        // here.
        birdMesh.localPosition = new Vector3(birdMesh.localPosition.x, 0, birdMesh.localPosition.z);
        anim = (Animation)birdMesh.GetComponent(typeof(Animation));
        anim.cullingType = AnimationCullingType.AlwaysAnimate;
        
        sphereRender = transform.FindChild("Sphere_CallRender").gameObject;
        sphereRender.active = false;

        for (int i = 0; i < points.Length; i++)
            points[i].parent = null;
        // The integer Random.Range excludes the upper bound, so the index always falls within
        // points.
        currentPoint = Mathf.RoundToInt(Random.Range(0, points.Length));

        mayaTransform = GameObject.FindGameObjectWithTag("Player").transform;

        birdState = -1;
        StartCoroutine(_Start());
        // The collider is turned on only in stunState and off again after damage.
        collider.enabled = false;

        mShadowMat = ((Renderer)transform.FindChild("Shadow/Owl_Shadow").GetComponent(typeof(Renderer))).material;
        radarColor = ((Renderer)transform.FindChild("Owl_Shadow_patrol").GetComponent(typeof(Renderer))).material;

        //sound fx
        attackSound = (AudioSource)transform.Find("sBirdAttack").GetComponent(typeof(AudioSource));
        okSound = (AudioSource)transform.Find("sOk").GetComponent(typeof(AudioSource));
        failSound = (AudioSource)transform.Find("sFail").GetComponent(typeof(AudioSource));
        fly1Sound = (AudioSource)transform.Find("sBirdfly1").GetComponent(typeof(AudioSource));
        fly2Sound = (AudioSource)transform.Find("sBirdfly2").GetComponent(typeof(AudioSource));
        
    }

    /// <summary>
    /// Delays the first idle by one second, then clears the timers so idleState starts counting
    /// from zero.
    /// </summary>
    public virtual IEnumerator _Start()
    {
        yield return new WaitForSeconds(1);

        birdState = BIRD_IDLE_STATE;
        StartCoroutine(RestartState());
    }
 
    /// <summary>
    /// Runs up to its yield straight away, so the timers are zero on the same frame the state
    /// changes. Without this, the next state's "time &lt;= 0" guard would block it. It also resets
    /// the shadow and radar colours to the neutral blue-grey.
    /// </summary>
    public virtual IEnumerator RestartState()
    {
        idleTime = 0;
        moveTime = 0;
        attackTime = 0;
        stunTime = 0;
        damageTime = 0;
        mShadowMat.color = new Color(0.5f, 0.5f, 0.6f, 1);
        radarColor.color = new Color(0.5f, 0.5f, 0.6f, 1);

        yield return null;
    }

    // Update is called once per frame
    public override void Update()
    {
        // Coroutine states are started every frame. Only the first start of a state does work,
        // because of its timer guard. Plain methods run in full each frame.
        if (birdState == BIRD_TUTO_STATE_01)
            tutoState01();
        else if (birdState == BIRD_TUTO_STATE_02)
            tutoState02();
        else if (birdState == BIRD_TUTO_STATE_03)
            tutoState03();
        else if (birdState == BIRD_IDLE_STATE)
            StartCoroutine(idleState());
        else if (birdState == BIRD_MOVE_STATE)
            StartCoroutine(moveState());
        else if (birdState == BIRD_ATTACK_STATE)
            StartCoroutine(attackState());
        else if (birdState == BIRD_STUN_STATE)
            StartCoroutine(stunState());
        else if (birdState == BIRD_DAMAGE_STATE)
            StartCoroutine(damageState());
    }

    /// <summary>
    /// Holds the bird still, playing Idle and rising one unit per second, until tuto01Finish is set
    /// from outside. Then it resumes the patrol.
    /// </summary>
    public virtual void tutoState01()
    {
        agent.Stop();
        anim.CrossFade("Idle", 0.1f);
        idleTime += Time.deltaTime;

        float newY = birdMesh.localPosition.y + 1 * Time.deltaTime;
        Vector3 pos = birdMesh.localPosition;
        pos.y = newY;
        birdMesh.localPosition = pos;

        if (tuto01Finish)
        {
            birdState = BIRD_MOVE_STATE;
            StartCoroutine(RestartState());
        }
    }

    public virtual void tutoState02()
    {
        agent.Stop();
        anim.CrossFade("Idle", 0.1f);
        idleTime += Time.deltaTime;

        float newY = birdMesh.localPosition.y + 1 * Time.deltaTime;
        Vector3 pos = birdMesh.localPosition;
        pos.y = newY;
        birdMesh.localPosition = pos;

        if (tuto02Finish)
        {
            birdState = BIRD_MOVE_STATE;
            StartCoroutine(RestartState());
        }
    }

    public virtual void tutoState03()
    {
        agent.Stop();
        anim.CrossFade("Idle", 0.1f);
        idleTime += Time.deltaTime;

        float newY = birdMesh.localPosition.y + 1 * Time.deltaTime;
        Vector3 pos = birdMesh.localPosition;
        pos.y = newY;
        birdMesh.localPosition = pos;

        if (tuto03Finish)
        {
            birdState = BIRD_MOVE_STATE;
            StartCoroutine(RestartState());
        }
    }

    /// <summary>
    /// Unlike the other coroutine states, this one has no timer guard. Its else branch never
    /// yields, so it behaves as a per-frame method.
    /// </summary>
    public virtual IEnumerator idleState()
    {
        if (numAttacks >= 4)
        {
            // Every frame starts another coroutine that waits here, so onceEnd is what limits the
            // ending to one run.
            yield return new WaitForSeconds(2);

            if (!onceEnd)
            {
                onceEnd = true;
                ((Camera)GameObject.Find("00GUIInGameCamera").GetComponent(typeof(Camera))).enabled = false;
                ((Camera)GameObject.Find("00Camera_Patrol").GetComponent(typeof(Camera))).enabled = false;
                GameObject.Find("00GameCamera").transform.GetChild(0).gameObject.active = true;

                ((Renderer)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Renderer))).enabled = true;

                Animation mAnim = (Animation)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Animation));
                // Plays the camera transition backwards from its last frame.
                mAnim["cameraTransitionIN"].normalizedTime = 1;
                mAnim["cameraTransitionIN"].speed = -1;
                mAnim.Play("cameraTransitionIN");

                // Saves progress for the current level, passing cherryTemp plus one.
                GameGlobal.GetInstance().mGameProgress.setLevelStarsAndSavedata(
                Application.loadedLevel, GameGlobal.GetInstance().mGameProgress.cherryTemp + 1);

                yield return new WaitForSeconds(1);

                Application.LoadLevelAsync("99FinalBoss_Bird_CUTSCENE_END");
            }

            yield return null;
        }
        else
        {
            agent.Stop();
            anim.CrossFade("Idle", 0.1f);
            idleTime += Time.deltaTime;

            float newY = birdMesh.localPosition.y + 1 * Time.deltaTime;
            Vector3 pos = birdMesh.localPosition;
            pos.y = newY;
            birdMesh.localPosition = pos;

            // Seven seconds of idle: the bird rises about seven units and then heads off to
            // patrol.
            if (idleTime > 7)
            {
                birdState = BIRD_MOVE_STATE;
                StartCoroutine(RestartState());
            }
        }
    }

    /// <summary>
    /// Plays Damaged for two seconds of accumulated frame time, releases every attached carrier,
    /// then drops back to idle.
    /// </summary>
    public virtual IEnumerator damageState()
    {
        if (damageTime <= 0)
        {
            damageTime += Time.deltaTime;
            anim.CrossFade("Damaged", 0.1f);

            while (damageTime < 2)
            {
                damageTime += Time.deltaTime;
                yield return null;
            }

            for (int i = 0; i < 25; i++)
                if (numWarriorIndex[i] == 1)
                    removeWarrior(i);

            collider.enabled = false;
            birdState = BIRD_IDLE_STATE;
            StartCoroutine(RestartState());
        }
    }

    /// <summary>
    /// Starts the fruit's carriers following again, and after 0.2 seconds removes the fruit.
    /// Nothing here changes birdState, so the bird stays stunned, with its collider on, until
    /// damage() is called.
    /// </summary>
    public virtual IEnumerator stunState()
    {
        if (stunTime <= 0)
        {
            stunTime += Time.deltaTime;
            collider.enabled = true;
            anim.CrossFade("Stun", 0.1f);
            
            ((FollowerObjectTransportNavMeshObstacle)mFruit.parent.gameObject.GetComponent(typeof(FollowerObjectTransportNavMeshObstacle))).unFollowAll_object_callAgain();

            yield return new WaitForSeconds(0.2f);

            Destroy(mFruit.parent.gameObject);
            StartCoroutine(addSpot());
        }
    }

    /// <summary>
    /// Keeps picking random patrol points until at least seven seconds have passed. The time check
    /// only happens after arriving within 2 units of a point, so the patrol can run past seven
    /// seconds. Example: arriving at 6.5 seconds starts one more leg.
    /// </summary>
    public virtual IEnumerator moveState()
    {
        if (moveTime <= 0)
        {
            moveTime += Time.deltaTime;

            while (moveTime < 7)
            {
                // The same point can be picked twice in a row. The remaining-distance wait then
                // ends at once.
                currentPoint = Mathf.RoundToInt(Random.Range(0, points.Length));

                agent.speed = speed;
                agent.acceleration = 100;
                agent.Resume();
                agent.destination = points[currentPoint].position;

                while (agent.remainingDistance > 2)
                {
                    yield return null;
                    moveTime += Time.deltaTime;
                }

                yield return null;
                moveTime += Time.deltaTime;
            }

            birdState = BIRD_ATTACK_STATE;
            StartCoroutine(RestartState());
        }
    }

    /// <summary>
    /// A dive. The bird flashes red for a second, then chases a nearby fruit for about five seconds
    /// or turns toward the player. It drops the mesh to the ground, hits whatever is in range, and
    /// then either becomes stunned or rises back up and returns to patrol.
    /// </summary>
    public virtual IEnumerator attackState()
    {
        if (attackTime <= 0)
        {
            attackTime += Time.deltaTime;

            agent.Stop();
            mShadowMat.color = Color.red;
            radarColor.color = Color.red;
            // WaitForSeconds does not add to attackTime. The chase below therefore gets nearly the
            // full five seconds.
            yield return new WaitForSeconds(1);

            // A fruit is looked for within 15 units. Finding one turns the colours green.
            mFruit = checkFruit();
            if (mFruit)
            {
                mShadowMat.color = Color.green;
                radarColor.color = Color.green;

                if (!fly1Sound.isPlaying)
                    fly1Sound.Play();

                while (attackTime < 5)
                {
                    // sqrMagnitude above 5 means farther than about 2.24 units, so the bird stops
                    // just short of the fruit rather than circling it.
                    if ((transform.position - mFruit.position).sqrMagnitude > 5)
                    {
                        agent.speed = speed * 5;
                        agent.acceleration = 500;
                        agent.Resume();
                        agent.destination = mFruit.position;
                    }
                    else
                        agent.Stop(true);

                    attackTime += Time.deltaTime;
                    yield return null;
                }
                agent.Stop(true);
            }
            else
            {
                yield return new WaitForSeconds(1);
                StartCoroutine(lookAt(mayaTransform.position - transform.position));
            }

            anim["Attack"].normalizedTime = 0;
            anim.Play("Attack");
            // One frame after the attack animation restarts, the mesh snaps down to the ground.
            yield return null;

            float newY = 0;
            Vector3 pos = birdMesh.localPosition;
            pos.y = newY;
            birdMesh.localPosition = pos;

            while (anim["Attack"].normalizedTime < 0.1f)
                yield return null;

            attackSound.Play();
            StartCoroutine(((MayaCamera)Camera.main.GetComponent(typeof(MayaCamera))).doShake());
            StartCoroutine(lookAt(mayaTransform.position - transform.position));
            StartCoroutine(activeSpehreRender());

            //check distances and set warriors damage --
            isEffectiveAttack = false;
            if (checkDistance() && !isEffectiveAttack)
            {
                if (!okSound.isPlaying)
                    okSound.Play();

                birdState = BIRD_STUN_STATE;
                StartCoroutine(RestartState());
                // Leaves the mesh at ground level, because the rise back to 7 below is skipped.
                yield break;
            }
            
            while (anim["Attack"].normalizedTime < 0.6f)
                yield return null;

            anim.CrossFade("Idle", 0.1f);

            newY = 7;
            pos = birdMesh.localPosition;
            pos.y = newY;
            birdMesh.localPosition = pos;

            if (!fly2Sound.isPlaying)
                fly2Sound.Play();

            // A miss: no follower or player was damaged.
            if (!isEffectiveAttack)
            {
                numOks++;

                if (numPlantaNace < 2)
                {
                    if (numPlantaNace == 0)
                        if (!okSound.isPlaying)
                            okSound.Play();

                    numPlantaNace++;

                    //objetivo
                    GameObject plantaNaceClone = (GameObject)Instantiate(plantaNace, mayaTransform.position, transform.rotation);
                    newY = plantaNace.transform.position.y;
                    Vector3 newPos = plantaNaceClone.transform.position;
                    newPos.y = newY;
                    plantaNaceClone.transform.position = newPos;
                    plantaNaceClone.active = true;
                }

                if (!tuto03Finish && !tuto02Finish)
                {
                    // Example: with no damage dealt yet, one plant present and a third miss,
                    // tutorial 3 is shown. numOks then becomes -999 so this cannot fire again.
                    if (numAttacks == 0 && numPlantaNace > 0 && numOks >= 3)
                    {
                        numOks = -999;
                        StartCoroutine(((popUpTutorial)GameObject.Find("AnimDialog03/Trigger").GetComponent(typeof(popUpTutorial))).OnTriggerEnter(GameObject.FindGameObjectWithTag("Player").collider));
                        birdState = BIRD_TUTO_STATE_03;
                        StartCoroutine(RestartState());
                        yield break;
                    }
                }
            }
            else
            {
                // Reads mFruit after checkDistance, so a fruit found within 5 units during the
                // dive also counts as present here.
                if (!mFruit)
                {
                    numFails++;

                    if (!tuto01Finish && !tuto02Finish && !tuto03Finish)
                    {
                        // Tutorial 1 appears on the third hit with no fruit, before any plant
                        // exists. Resetting numFails lets the count start over afterwards.
                        if (numAttacks == 0 && numPlantaNace == 0 && numFails == 3)
                        {
                            StartCoroutine(((popUpTutorial)GameObject.Find("AnimDialog01/Trigger").GetComponent(typeof(popUpTutorial))).OnTriggerEnter(GameObject.FindGameObjectWithTag("Player").collider));
                            birdState = BIRD_TUTO_STATE_01;
                            StartCoroutine(RestartState());
                            numFails = 0;
                            yield break;
                        }
                    }

                    if (!tuto03Finish && !tuto02Finish)
                    {
                        if (numAttacks == 0 && numPlantaNace > 0 && numFails == 2)
                        {
                            numFails = -999;
                            StartCoroutine(((popUpTutorial)GameObject.Find("AnimDialog03/Trigger").GetComponent(typeof(popUpTutorial))).OnTriggerEnter(GameObject.FindGameObjectWithTag("Player").collider));
                            birdState = BIRD_TUTO_STATE_03;
                            StartCoroutine(RestartState());
                            yield break;
                        }
                    }
                }
                else
                {
                    // A fruit was nearby but the dive hit followers or the player. The first time
                    // this happens, tutorial 2 appears.
                    numFails02++;

                    if (!tuto02Finish)
                    {
                        if (numFails02 == 1)
                        {
                            StartCoroutine(((popUpTutorial)GameObject.Find("AnimDialog02/Trigger").GetComponent(typeof(popUpTutorial))).OnTriggerEnter(GameObject.FindGameObjectWithTag("Player").collider));
                            birdState = BIRD_TUTO_STATE_02;
                            StartCoroutine(RestartState());
                            yield break;
                        }
                    }
                }

                if (numPlantaNace > 0)
                    if (!failSound.isPlaying)
                        failSound.Play();
            }

            // Goes back to patrol only if nothing else changed the state during the dive's yields,
            // for example damage() switching to the damage state.
            if (birdState == BIRD_ATTACK_STATE)
            {
                birdState = BIRD_MOVE_STATE;
                StartCoroutine(RestartState());
            }
        }
    }

    /// <summary>
    /// Ignored while the damage state is already running, so one stun yields one count toward the
    /// four that end the fight.
    /// </summary>
    public override void damage()
    {
        if (birdState != BIRD_DAMAGE_STATE)
        {
            numAttacks++;

            birdState = BIRD_DAMAGE_STATE;
            StartCoroutine(RestartState());
        }
    }

    public virtual IEnumerator lookAt(Vector3 mLookAt)
    {
        Vector3 horizontalVel = mLookAt;
        horizontalVel.y = 0;
        // The pre-increment gives this call the newest id. Any earlier turn still running then
        // fails its loop check and stops.
        int lookAtIndex = ++numLookAt;

        // A target straight above or below has no horizontal heading, so no turn is made.
        if (horizontalVel != Vector3.zero)
        {
            Quaternion rot = Quaternion.LookRotation(horizontalVel);

            // Turns until within 2 degrees, or until a newer lookAt takes over. The lerp factor of
            // Time.deltaTime times 20 gives fast easing that depends on frame rate.
            while (lookAtIndex == numLookAt && Quaternion.Angle(transform.rotation, rot) > 2)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, rot, Time.deltaTime * 20);
                yield return null;
            }
        }
    }

    public virtual void animation()
    {

    }

    public virtual void _normalMove()
    {

    }

    /// <summary>
    /// Returns whichever collider the sphere query lists first, or null if there is none.
    /// </summary>
    public virtual Transform checkFruit()
    {
        int layerMask = 16384;
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, 15, layerMask);
        for (int i = 0; i < hitColliders.Length; i++)
            return hitColliders[i].transform;

        return null;
    }

    public virtual bool checkDistance()
    {
        // First pass: each collider on this mask that carries a FollowerController takes three
        // Damage calls per dive.
        int layerMask = 14336;
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, 20, layerMask);

        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].gameObject.GetComponent(typeof(FollowerController)))
            {
                ((FollowerController)hitColliders[i].GetComponent(typeof(FollowerController))).Damage();
                ((FollowerController)hitColliders[i].GetComponent(typeof(FollowerController))).Damage();
                ((FollowerController)hitColliders[i].GetComponent(typeof(FollowerController))).Damage();
                isEffectiveAttack = true;
            }
        }

        layerMask = 262144;
        hitColliders = Physics.OverlapSphere(transform.position, 20, layerMask);

        for (int i = 0; i < hitColliders.Length; i++)
        {
            // Every collider on this mask is read as a MayaController. One that is already in
            // isDamaging is skipped, so a dive damages the player at most once in that state.
            if (!((MayaController)hitColliders[i].gameObject.GetComponent(typeof(MayaController))).isDamaging)
            {
                mayaTransform = (Transform)hitColliders[i].gameObject.GetComponent(typeof(Transform));

                ((MayaController)mayaTransform.GetComponent(typeof(MayaController))).Damage();

                isEffectiveAttack = true;
            }
        }

        // A return of true means a fruit lies within 5 units of the dive; that fruit becomes mFruit,
        // the one a stun uses up. The earlier checks still apply their damage whatever the result.
        layerMask = 16384;
        hitColliders = Physics.OverlapSphere(transform.position, 5, layerMask);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            mFruit = hitColliders[i].transform;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Shows the call sphere for one second after each dive lands.
    /// </summary>
    public virtual IEnumerator activeSpehreRender()
    {
        sphereRender.active = true;
        yield return new WaitForSeconds(1);
        sphereRender.active = false;
    }

    /// <summary>
    /// Gives a plant slot back, so attacks can spawn another plant. It then plays the spot effect
    /// on the ground under the bird, at triple speed, and hides it once the animation ends.
    /// </summary>
    public virtual IEnumerator addSpot()
    {
        numPlantaNace--;
        spot.active = true;
        spot.transform.position = transform.position;
        float newY = 0;
        Vector3 newPos = spot.transform.position;
        newPos.y = newY;
        spot.transform.position = newPos;

        Animation mAnim = (Animation)spot.GetComponentInChildren(typeof(Animation));
        mAnim["spot"].normalizedTime = 0;
        mAnim["spot"].speed = 3;
        mAnim.Play("spot");
        while (mAnim.isPlaying)
        {
            yield return null;
        }
        spot.active = false;
    }

    /// <summary>
    /// Fills the first free slot out of 25 and records that index on the carrier for removeWarrior.
    /// When all slots are taken, the carrier is not added and numWarriors is unchanged.
    /// </summary>
    public override void addWarrior(FollowerControllerWarrior mTransporter)
    {
        for (int i = 0; i < 25; i++)
        {
            if (numWarriorIndex[i] == 0)
            {
                numWarriorIndex[i] = 1;
                mTransporter.indexOnObject = i;
                
                warriorArray[i] = mTransporter;
                numWarriors++;
                break;
            }
        }
    }

    /// <summary>
    /// The count is clamped at zero so repeated removals cannot push it negative.
    /// </summary>
    public override void removeWarrior(int indexOfWarrior)
    {

        FollowerControllerWarrior mWarrior = warriorArray[indexOfWarrior];
        warriorArray[indexOfWarrior].restartStateWithoutDeleting();
        
        warriorArray[indexOfWarrior] = null;
        numWarriorIndex[indexOfWarrior] = 0;
        numWarriors--;
        if (numWarriors < 0)
            numWarriors = 0;

        // Hands the carrier back to the player a little later.
        StartCoroutine(waitAndCallAgain(mWarrior));
    }

    public override IEnumerator waitAndCallAgain(FollowerControllerWarrior mWarrior)
    {
        yield return new WaitForSeconds(0.1f);

        // Re-adds the carrier to the player only if it is not already following, so it is never
        // registered twice.
        if (!mWarrior.shouldFollow)
        {
            mayaController.addWarrior(mWarrior);
            mWarrior.shouldFollow = true;
        }
    }
}

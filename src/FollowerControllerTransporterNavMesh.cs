/*
 * NavMesh-driven follower that follows the player, carries objects, rides platforms and retreats
 * when damaged. Update picks one mode per frame: goHomeMove while goToHome is 1, toObjectMove for
 * transportState 1, inObject for 2, and otherwise normalMove. Each mode is followed by animation.
 * Nothing runs while the agent is disabled or the follower is on a platform. The MayaController on
 * the "Player"-tagged object supplies follow points and receives the follower back when a
 * transport fails. goHome points the follower three units behind itself, and waitToLive ends the
 * retreat after two seconds.
 */
using UnityEngine;

[System.Serializable]
public class FollowerControllerTransporterNavMesh : FollowerControllerTransporter
{
    protected Vector3 mPositionInObject;
    private FollowerObjectTransport mFollowerObjectTransport;

    public override void Start()
    {
        // Detached from any spawn parent so that the agent moves it in world space.
        transform.parent = null;
        mesh = (Transform)transform.Find("Ant").GetComponent(typeof(Transform));
        mRender = (Renderer)mesh.Find("Ant_Low").GetComponent(typeof(Renderer));
        anim = (Animation)mesh.GetComponent(typeof(Animation));
        toFollow = (Transform)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Transform));
        mallaTransform = toFollow.Find("Maya");

        agent = (NavMeshAgent)GetComponent(typeof(NavMeshAgent));
        agent.speed = speed;
        // Held still until normalMove resumes the agent for the first follow target.
        agent.Stop(true);
        mMmayaController = (MayaController)toFollow.GetComponent(typeof(MayaController));
        int mCount = 0;

        walkSounds = new AudioSource[11];

        foreach (Transform mSound in transform.Find("Sounds"))
        {
            walkSounds[mCount] = (AudioSource) mSound.GetComponent(typeof(AudioSource));
            mCount++;
        }

        currentWalk = walkSounds[Random.Range(0, mCount)];
        damageSound = (AudioSource)GameObject.Find("00GameCamera/Sounds/antDamage").GetComponent(typeof(AudioSource));
    }

    public override void goHome()
    {

        // A value of 1 in the player's numFollowers slot marks this follower as registered, so it
        // is cleared and removed only once.
        if (((MayaController) toFollow.GetComponent(typeof(MayaController))).numFollowers[numFollower] == 1)
        {
            ((MayaController) toFollow.GetComponent(typeof(MayaController))).numFollowers[numFollower] = 0;
            ((MayaController)toFollow.GetComponent(typeof(MayaController))).removeAntGoHome(gameObject);
        }
        // While walking to an object, the follower was counted in its futureNumTransporters, so
        // that count is taken back.
        if(transportState == 1){

            ((FollowerObjectTransport)transportObject.GetComponent(typeof(FollowerObjectTransport))).futureNumTransporters 
            = ((FollowerObjectTransport)transportObject.GetComponent(typeof(FollowerObjectTransport))).futureNumTransporters - 1;

        }
        // The retreat target is three units behind the direction the mesh faces.
        goToPoint = transform.position - mesh.forward * 3;

        // Only a follower that is not already retreating or reviving adds to damagedAnts and may
        // spawn an alert. The alert is cloned from the PatrolCamera's alertObject, and only when
        // none exists yet.
        if (goToHome == 0)
        {
            ((MayaController)toFollow.GetComponent(typeof(MayaController))).damagedAnts = ((MayaController)toFollow.GetComponent(typeof(MayaController))).damagedAnts + 1;

            if(alertObject == null)
                {
                    alertObject = (GameObject) Instantiate(((PatrolCamera) GameObject.FindGameObjectWithTag("camPatrol").GetComponent(typeof(PatrolCamera))).alertObject, transform.position, transform.rotation);
                    alertObject.active = true;
                }
               
        }
        // restartTransporterState sets goToHome back to 0 and restores normalMat. goToHome = 1 and
        // damageMat must therefore come after it.
        restartTransporterState();
        goToHome = 1;
        shouldFollow = true;
        mRender.material = damageMat;

    }

    public override System.Collections.IEnumerator activePlatform(Transform mPlatform)
    {
        // A follower that is carrying an object (state 2) ignores platforms.
        if(transportState == 2){
            yield break;
        }

        shouldFollow = false;
        // As in goHome, an ant still walking to an object is taken off its expected count.
        if(transportState == 1)
            ((FollowerObjectTransport)transportObject.GetComponent(typeof(FollowerObjectTransport))).futureNumTransporters--;
        restartTransporterState();
        // With the agent disabled, Update returns early and the platform parent moves the follower
        // instead.
        agent.Stop(true);
        transform.parent = mPlatform;
        inPlatform = true;
        agent.enabled = false;
        ((MayaController)toFollow.GetComponent(typeof(MayaController))).removeAntGoHome(gameObject);
        yield return null;
    }

    public override void desactivePlatform()
    {
        // Mirrors activePlatform: a carrying follower was never attached, so nothing is undone.
        if(transportState == 2){
            return;
        }
        transform.parent = null;
        // Turning the agent off and on re-registers it at the spot where the platform left it, and
        // Update runs again.
        agent.enabled = false;
        agent.enabled = true;
        inPlatform = false;
        
    }

    /// <summary>
    /// Like desactivePlatform, but delayed by 0.1 s, without the transport-state check and without
    /// clearing the parent.
    /// </summary>
    public virtual System.Collections.IEnumerator waitAndDesactive()
    {
        yield return new WaitForSeconds(0.1f);
        agent.enabled = false;
        agent.enabled = true;
        inPlatform = false;
    }

    public override void Update()
    {
        if (!agent.enabled)
        {
            return;
        }
        if(inPlatform){
            return;
        }

        // The retreat takes priority over any transport state. isBusy is 1 only while walking to
        // or holding an object.
        if (goToHome == 1)
        {
            goHomeMove();
            animation();
            isBusy = 0;
        }
        else if (transportState == 1)
        {
            toObjectMove();
            animation();
            shouldUpdate = true;
            isBusy = 1;
        } else if (transportState == 2)
        {
            inObject();

            animation();
            shouldUpdate = true;
            isBusy = 1;
        } else {
            normalMove();
            animation();
            isBusy = 0;
        }
    }

    public virtual void FixedUpdate()
    {
    }
    /// <summary>
    /// A carrying follower plays PickMove while the object's own agent moves (squared speed above
    /// 0.1) and Pick otherwise. A moving follower plays Move. An idle one plays Idle when following
    /// and IdleCall when not. A new walk sound is picked only after the previous one finishes.
    /// </summary>
    public override void animation()
    {
        if(transportState == 2 && mFollowerObjectTransport.agent.velocity.sqrMagnitude > 0.1f){
            anim.CrossFade("PickMove", 0.1f);
            if(!currentWalk.isPlaying){
                currentWalk = walkSounds[Random.Range(0, 10)];
                currentWalk.Play();
            }
            return;
        }
        if(transportState == 2){
            anim.CrossFade("Pick", 0.1f);
        } else
        if (moving)
        {
            // mDistance is a squared distance, so Move plays at speed 1 beyond about 2.65 units
            // and at 0.9 beyond 1 unit. Closer than that, the last speed set is kept.
            if (mDistance > 7)
            {
                anim["Move"].speed = 1f;
            } else if (mDistance > 1)
            {
                anim["Move"].speed = 0.9f;
            }
            anim.CrossFade("Move", 0.1f);
            if(!currentWalk.isPlaying){
                currentWalk = walkSounds[Random.Range(0, 10)];
                currentWalk.Play();
            }
            
        }
        else
        {
            if (shouldFollow)
            {
                anim.CrossFade("Idle", 0.1f);
            }
            else
            {
                anim.CrossFade("IdleCall", 0.1f);
            }
        }
    }

    /// <summary>
    /// Crosses an off-mesh link by hand and returns true while doing so. On the first frame
    /// (horizontalVelocity 0) it stores the flat link direction and stops the agent.
    /// horizontalVelocity then acts as the time spent on the link. The drop per second is that time
    /// × mGravity × 1.5, which is 6.75 after 0.5 s with mGravity 9. The forward speed is 1.5 × the
    /// link vector.
    /// </summary>
    public virtual bool offMeshMovement()
    {
        if (agent.isOnOffMeshLink)
        {
            if (horizontalVelocity == 0)
            {
                OffMeshLinkData offMeshData = agent.currentOffMeshLinkData;
                offMesshDir = offMeshData.endPos - offMeshData.startPos;
                offMesshDir.y = 0;
                agent.Stop(true);
            }
            transform.position = new Vector3(transform.position.x, transform.position.y - horizontalVelocity * mGravity * 1.5f * Time.deltaTime, transform.position.z);
            horizontalVelocity += Time.deltaTime;
            transform.position = transform.position + offMesshDir * 1.5f * Time.deltaTime;
            Quaternion newDirection = Quaternion.LookRotation(offMesshDir);
            if (Quaternion.Angle(mesh.rotation, newDirection) > 2)
            {
                mesh.rotation = Quaternion.Lerp(mesh.rotation, newDirection, Time.deltaTime * 10f);
            }
            // A point one unit ahead along the link, from which ground is probed straight down.
            Vector3 mFrontDirection = transform.position + offMesshDir.normalized;
            int mMask = 1 << 8;
            RaycastHit mHit = new RaycastHit();
            // 100 stands for "no ground found within 50 units on layer 8".
            float mDtance = 100;
            if (Physics.Raycast(mFrontDirection, Vector3.up * -1, out mHit, 50, mMask))
            {
                mDtance = mHit.distance;
            }
            // The link can end only after half a second on it, and then only once ground is within
            // 0.6 units or none is found at all.
            if (horizontalVelocity > 0.5f)
            {
                if (mDtance < 0.6f || mDtance == 100)
                {

                    agent.CompleteOffMeshLink();
                    agent.Resume();
                    horizontalVelocity = 0;
                    Debug.Log("onOffMesh exit1 " + mDtance);
                    return false;
                }
            }
            return true;
        }
        else
        {
            horizontalVelocity = 0;
        }
        return false;
    }
    /// <summary>
    /// Skips regular steering while an off-mesh link is being crossed.
    /// </summary>
    public override void normalMove()
    {
        if (offMeshMovement())
        {
            return;
        }

        // Only while not retreating or reviving is the target refreshed from the player's follow
        // point for this follower's index.
        if (goToHome == 0)
        {
            goToPoint = ((MayaController)toFollow.GetComponent(typeof(MayaController))).getFollowPoint(numFollower);
        }

        mDistance = (transform.position - goToPoint).sqrMagnitude;

        // Squared thresholds: full speed beyond about 2.65 units. Between about 1.41 and 2.65
        // units, speed is divided by slowDown, which grows by 5 per second. After 0.2 s slowDown
        // is 2, so the agent runs at half speed. Nearer than that, the agent stops.
        if (shouldFollow && mDistance > 7f)
        {
            agent.speed = speed;
            moving = true;
            slowDown = 1;
            agent.Resume();
            agent.destination = goToPoint;
        }
        else if (shouldFollow && mDistance > 2f)
        {

            agent.speed = speed / slowDown;
            slowDown += Time.deltaTime * 5;
            moving = true;
            agent.Resume();
            agent.destination = goToPoint;
        }
        else if (moving)
        {
            if (goToHome == 1)
            {
                shouldFollow = false;
                goToHome = 3;
                life = 1;
            }
            agent.Stop(true);
            moving = false;
        }
        // The mesh turns toward the flat agent velocity. The 2° dead zone avoids jitter when it is
        // almost aligned.
        Vector3 mVelocita = agent.velocity;
        mVelocita.y = 0;
        if (moving && mVelocita != Vector3.zero)
        {
            Quaternion newDirection = Quaternion.LookRotation(mVelocita);
            if (Quaternion.Angle(mesh.rotation, newDirection) > 2)
            {
                mesh.rotation = Quaternion.Lerp(mesh.rotation, newDirection, Time.deltaTime * 10f);
            }
        }
        // A follower that is not following turns to face world -Z.
        if (!shouldFollow)
        {
            Quaternion backDirection = Quaternion.LookRotation(Vector3.forward * -1);
            if (Quaternion.Angle(mesh.rotation, backDirection) > 2)
            {
                mesh.rotation = Quaternion.Lerp(mesh.rotation, backDirection, Time.deltaTime * 10f);
            }
        }
    }

    /// <summary>
    /// Same approach-and-brake steering as normalMove, but with tighter squared thresholds of 3 and
    /// 1. Here slowDown is raised before it is applied. Reaching the point does not end the
    /// retreat; waitToLive does.
    /// </summary>
    public virtual void goHomeMove()
    {
        mDistance = (transform.position - goToPoint).sqrMagnitude;

        if (shouldFollow && mDistance > 3)
        {
            agent.speed = speed;
            moving = true;
            slowDown = 1;
            agent.Resume();
            agent.destination = goToPoint;
        }
        else if (shouldFollow && mDistance > 1f)
        {

            slowDown += Time.deltaTime * 5;
            agent.speed = speed / slowDown;
            moving = true;
            agent.Resume();
            agent.destination = goToPoint;
        }
        else if (moving)
        {
            agent.Stop(true);
            moving = false;
        }
        Vector3 mVelocita = agent.velocity;
        mVelocita.y = 0;
        if (moving && mVelocita != Vector3.zero)
        {
            Quaternion newDirection = Quaternion.LookRotation(mVelocita);
            if (Quaternion.Angle(mesh.rotation, newDirection) > 2)
            {
                mesh.rotation = Quaternion.Lerp(mesh.rotation, newDirection, Time.deltaTime * 10f);
            }
        }
    }

    /// <summary>
    /// Following stops and Update switches to toObjectMove on the next frame.
    /// </summary>
    public override void goToTransportObjet(GameObject mObject)
    {
        shouldFollow = false;
        transportObject = (Transform) mObject.GetComponent(typeof(Transform));
        mFollowerObjectTransport = (FollowerObjectTransport) transportObject.GetComponent(typeof(FollowerObjectTransport));
        transportState = 1;
    }

    public virtual void toObjectMove()
    {

        // If the target is gone or inactive, the follower is reset without touching the object and
        // handed back to the player.
        if (transportObject == null || transportObject.active == false)
        {
            restartStateWithoutDeleting();
            ((MayaController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController))).addTransporter(this);

            shouldFollow = true;
            return;
        }

        folowerObject = (FollowerObjectTransport)transportObject.GetComponent(typeof(FollowerObjectTransport));

        goToPoint = transportObject.position;
        if (transportState == 1)
        {
            agent.speed = speed;
            agent.Resume();
            agent.destination = goToPoint;
            moving = true;
        }
        else
        {
            agent.Stop(true);
            moving = false;
        }

        // A local value that hides the mDistance field. 100 means "object not detected".
        float mDistance = 100;
        if (alreadeyAdded == false)
        {
            // The ray starts three units behind and one unit above the follower and casts forward
            // ten units on layer 14 only. A hit counts only when the collider's parent is the
            // target. A hit distance under 3.5 therefore means the object is within about half a
            // unit in front.
            Vector3 mFrontDirection = transform.position - mesh.forward * 3;
            mFrontDirection.y = mFrontDirection.y + 1;
            int mMask = 1 << 14;
            RaycastHit mHit = new RaycastHit();

            if (Physics.Raycast(mFrontDirection, mesh.forward, out mHit, 10, mMask) && mHit.transform.parent == transportObject)
            {
                mDistance = mHit.distance;
            }
        }

        // On contact the follower stops, records its squared distance to the object and becomes
        // its child so that it moves with it.
        if (alreadeyAdded == false && transportState == 1 && mDistance < 3.5f)
        {
            sqrDistanceToObject = (transform.position - transportObject.transform.position).sqrMagnitude;
            agent.Stop(true);
            transform.parent = transportObject.transform;

            folowerObject = (FollowerObjectTransport)transportObject.GetComponent(typeof(FollowerObjectTransport));

            // The follower joins only while fewer than minNumTransporters are attached, and only
            // if the object is active and its collider is active and not on layer 1. Otherwise it
            // returns to the player.
            if (folowerObject.numTransporters < folowerObject.minNumTransporters
            && folowerObject.active && folowerObject.mCollider)
            {
                if (folowerObject.mCollider.active == true && folowerObject.mCollider.gameObject.layer != 1)
                {
                    folowerObject.addTransporter((FollowerControllerTransporter)transform.GetComponent(typeof(FollowerControllerTransporter)));

                    alreadeyAdded = true;
                    // State 2 makes Update call inObject and makes animation show the pick poses.
                    transportState = 2;
                    moving = false;
                }
                else
                {
                    restartStateWithoutDeleting();
                    ((MayaController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController))).addTransporter(this);
                    shouldFollow = true;
                }
            }
            else
            {
                restartStateWithoutDeleting();
                ((MayaController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController))).addTransporter(this);
                shouldFollow = true;
            }
        }
        Vector3 mVelocita = agent.velocity;
        mVelocita.y = 0;
        if (moving && mVelocita != Vector3.zero)
        {
            Quaternion newDirection = Quaternion.LookRotation(mVelocita);
            if (Quaternion.Angle(mesh.rotation, newDirection) > 2)
            {
                mesh.rotation = Quaternion.Lerp(mesh.rotation, newDirection, Time.deltaTime * 10f);
            }
        }

    }

    public virtual void inObject()
    {

    }

    /// <summary>
    /// Only a follower that was actually added is removed from the object, at indexOnObject, before
    /// the common reset.
    /// </summary>
    public override void restartTransporterState()
    {
        if (folowerObject && alreadeyAdded)
            folowerObject.removeTransporter(indexOnObject);
        restartStateWithoutDeleting();


    }

    /// <summary>
    /// Returns to the free state: no target, not following, unparented, goToHome 0, normal material
    /// and a stopped agent. The object is not notified, so an attached follower should go through
    /// restartTransporterState instead.
    /// </summary>
    public override void restartStateWithoutDeleting()
    {
        transportState = 0;
        folowerObject = null;
        alreadeyAdded = false;
        shouldFollow = false;
        // Toggling re-registers the agent at its current position after it was parented to an
        // object.
        agent.enabled = false;
        agent.enabled = true;
        transform.parent = null;
        goToHome = 0;
        mRender.material = normalMat;
        agent.Stop(true);
    }

    /// <summary>
    /// Shortens the base 10-second wait to 2 seconds. It also stops following and restores
    /// normalMat, and it sets life to 3 and goToHome to 3.
    /// </summary>
    public override System.Collections.IEnumerator waitToLive()
    {

        yield return new WaitForSeconds(2);
        shouldFollow = false;
        goToHome = 3;
        life = 3;
        mRender.material = normalMat;
    }


}

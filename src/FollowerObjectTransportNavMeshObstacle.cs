/*
 * Makes a NavMesh-driven carriable object wait until enough transporters are attached, then follow
 * the player's "Maya" child and finally walk to a target and deliver itself. Transporters register
 * through addTransporter into a 25-slot array whose occupancy lives in numTransportersIndex, and
 * removeTransporter frees a slot and may later hand the transporter back to the player's
 * MayaController. Update starts normalMove each frame, which drives followState: 0 idle, 1
 * following, 2 heading to a place or blocking point, 3 delivered, with -1 halting it.
 * activePlatform and desactivePlatform move the object onto and off a moving platform, and
 * upRender/downRender lift or lower the visible mesh. Start must run first because it fills every
 * reference the other methods use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;


[Serializable]
public class FollowerObjectTransportNavMeshObstacle : FollowerObjectTransport
{
    protected float sqrMagnitudSize = 10;
    /// <summary>
    /// Agent radius captured in Start and put back on the agent when the object is delivered.
    /// </summary>
    protected float navRadius;
    public bool isForButton;
    public bool isTronco;
    public bool isBloqueo;
    public bool isForStinger;
    
    private MayaController mayaController;
    
    /// <summary>
    /// World position of the "PointToGo" marker child, used as the state-2 destination when
    /// isBloqueo is set.
    /// </summary>
    private Vector3 bloqueoPoint;
    
    /// <summary>
    /// Set once a tronco object is delivered, so Update does nothing from then on.
    /// </summary>
    private bool dontUpate;
    private Transform objectMesh;
    /// <summary>
    /// Resting local height of the "mRender" mesh; upRender lifts it about 0.1 above this and
    /// downRender brings it back.
    /// </summary>
    private float objectMeshOriginal;
    /// <summary>
    /// Guard shared by upRender and downRender: while one runs, a call to either returns at once,
    /// so a lower request made during a lift is dropped.
    /// </summary>
    private bool isUporDown;
    
    public override void Start()
    {
        // Start needs a Player-tagged object with a "Maya" child, plus an "mRender" child, a
        // Rigidbody and a NavMeshAgent on this object.
        toFollow = (Transform) GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Transform));
        mallaTransform = toFollow.Find("Maya");
        objectMesh = (Transform) transform.Find("mRender").GetComponent(typeof(Transform));
        objectMeshOriginal = objectMesh.localPosition.y;
        
        // Slot i is occupied when numTransportersIndex[i] is 1 and free when it is 0.
        transportersArray = new FollowerControllerTransporter[25];
        numTransportersIndex = new int[25];
        for(int i=0;i<25;i++)
        {
            numTransportersIndex[i]=0;
        }
        
        controller = (Rigidbody) GetComponent(typeof(Rigidbody));
        moveDirection = new Vector3(0f,0f,0f);
        followState = 0;
        agent = (NavMeshAgent) GetComponent(typeof(NavMeshAgent));
        agent.speed = speed;
        navRadius = agent.radius;
        
        mUpdateText2 = (TextMesh)mUpdateText.transform.GetChild(0).GetComponent(typeof(TextMesh));
        
        mayaController = (MayaController) GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController));
        // Whether a "PointToGo" child exists decides isBloqueo and overrides the inspector value;
        // the child is deactivated and only its position is kept.
        Transform mPointChild = transform.Find("PointToGo");
        if(mPointChild!=null)
        {
            isBloqueo = true;
            bloqueoPoint = mPointChild.transform.position;
            mPointChild.active = false;
        }
        else
            isBloqueo = false;
        
        // Loads sounds sc0 to sc10; slot 9 marks reaching the minimum and slot 10 is the reminder
        // played by CheckTransporters.
        secretCountSound = new AudioSource[11];
        for(int i=0;i<11;i++)
        {
            secretCountSound[i] = (AudioSource) GameObject.Find("/00GameCamera/Sounds/sc" + i).GetComponent(typeof(AudioSource));
        }
        
        Physics.IgnoreLayerCollision(18, 17, false);
    }// Start
    
    public override void addTransporter(FollowerControllerTransporter mTransporter)
    {
        // The first transporter registers this object with the player's MayaController;
        // removeTransporter unregisters it when the count returns to zero.
        if(numTransporters == 0)
            ((MayaController) toFollow.GetComponent(typeof(MayaController))).addObject((FollowerObjectTransport) GetComponent(typeof(FollowerObjectTransport)));
        // Takes the first free slot and stores its index on the transporter so
        // removeTransporter(i) can find it; with all 25 slots full the transporter is not stored
        // and the count does not change.
        for(int i=0;i<25;i++)
            if(numTransportersIndex[i]==0)
            {
                numTransportersIndex[i]=1;
                mTransporter.indexOnObject = i;
                transportersArray[i] = mTransporter;
                //voice If
                if(numTransporters+1 == minNumTransporters)
                    secretCountSound[9].Play();
                else if(numTransporters < secretCountSound.Length)
                    secretCountSound[numTransporters].Play();
                numTransporters++;
                // Restarting by name cancels any pending check, so only the latest one waits out
                // its second.
                StopCoroutine("CheckTransporters");
                StartCoroutine("CheckTransporters");
                break;
             }
         checkAgentAnts(3);
     }//AddTransporter
         
    public override IEnumerator CheckTransporters()
    {
        bool found = false;
        // While still short of the minimum, looks for any transporter in the scene whose
        // transportState is neither 1 nor 2; if one exists, sc10 plays a second later.
        if(numTransporters<minNumTransporters)
        {
            FollowerControllerTransporter[] mTransporters = (FollowerControllerTransporter[]) FollowerControllerTransporter.FindObjectsOfType(typeof(FollowerControllerTransporter));
            for(int k=0;k<mTransporters.Length;k++)
            if(mTransporters[k].transportState!=1 && mTransporters[k].transportState!=2)
            {
                found = true;
                break;
            }
        }
        yield return new WaitForSeconds(1);
        if(found)
            secretCountSound[10].Play();
    }//IEnumerator
    
    /// <summary>
    /// Releases every transporter without handing it back to the player;
    /// unFollowAll_object_callAgain uses the one-argument overload, which does hand them back.
    /// </summary>
    public override void unFollowAll_object()
    {
        for(int  i=0;i<25;i++)
         if(numTransportersIndex[i]==1)
            removeTransporter(i, false);
    }
    
    public virtual void unFollowAll_object_callAgain()
    {
        for(int  i=0;i<25;i++)
            if(numTransportersIndex[i]==1)
                removeTransporter(i);
    }
    
    /// <summary>
    /// The slot must hold a transporter. Resets it, frees the slot and lowers both counts,
    /// unregisters from the player at zero, clamps negative counts to zero, and always lowers the
    /// mesh.
    /// </summary>
    public virtual FollowerControllerTransporter removeTransporter(int indexOfTranspoerter, bool shouldFollow)
    {
        FollowerControllerTransporter mTransporter = transportersArray[indexOfTranspoerter];
        transportersArray[indexOfTranspoerter].restartStateWithoutDeleting();
        transportersArray[indexOfTranspoerter]=null;
        numTransportersIndex[indexOfTranspoerter]=0;
        numTransporters--;
        futureNumTransporters--;
        if(numTransporters == 0)
        {
            ((MayaController) toFollow.GetComponent(typeof(MayaController))).removeObject(numFollower);
            futureNumTransporters =0;
        }
        if(numTransporters<0)
        {
            numTransporters=0;
            futureNumTransporters =0;
        }
        if(shouldFollow)
            StartCoroutine(waitAndCallAgain(mTransporter));
        StartCoroutine(downRender());
        return mTransporter;
    }//RemoveTransporter()
    
    /// <summary>
    /// Same as the two-argument version with shouldFollow true: the released transporter is always
    /// offered back to the player.
    /// </summary>
    public override FollowerControllerTransporter removeTransporter(int indexOfTranspoerter)
    {
        FollowerControllerTransporter mTransporter = transportersArray[indexOfTranspoerter];
        transportersArray[indexOfTranspoerter].restartStateWithoutDeleting();
        transportersArray[indexOfTranspoerter]=null;
        numTransportersIndex[indexOfTranspoerter]=0;
        numTransporters--;
        futureNumTransporters--;
        if(numTransporters == 0)
        {
            ((MayaController) toFollow.GetComponent(typeof(MayaController))).removeObject(numFollower);
            futureNumTransporters =0;
        }
        if(numTransporters<0)
        {
            numTransporters=0;
            futureNumTransporters =0;
        }
        StartCoroutine(waitAndCallAgain(mTransporter));
        StartCoroutine(downRender());
        return mTransporter;
    }//RemoveTransporter()
    /// <summary>
    /// After 0.1 s, a transporter that is not already following is given back to the player's
    /// controller and marked as following.
    /// </summary>
    public virtual IEnumerator waitAndCallAgain(FollowerControllerTransporter mTransporter)
    {
        yield return new WaitForSeconds(0.1f);
        if(!mTransporter.shouldFollow)
        {
            mayaController.addTransporter(mTransporter);
            mTransporter.shouldFollow = true;
        }
    }//__
    
    		//Update
    public override void Update ()//Update
    {
        // A fresh normalMove starts every frame, so runs that reach a wait inside it can overlap
        // with later ones.
        if(inPlatform)
            return;
        if(!agent.enabled)
            return;
        if(dontUpate)
            return;
        StartCoroutine(normalMove());
        if(mUpdateText.renderer.isVisible)
        {
            // Shows the current count over the minimum, redrawn only while the text is visible.
            mUpdateText.text = string.Empty + this.numTransporters + "\n------\n" + minNumTransporters;
            mUpdateText2.text = string.Empty + this.numTransporters + "\n------\n" + minNumTransporters;
        }
    }//Update()
    
    /// <summary>
    /// Empty here; called with 1 while moving, 2 when stopped or arrived, and 3 after a transporter
    /// is added.
    /// </summary>
    public virtual void checkAgentAnts(int mCase)
    {		
    }//CheckAntsOnPath
    
    /// <summary>
    /// Stops following and steers toward the platform's first child, re-reading its position each
    /// frame, until the horizontal squared distance is at most 1.
    /// </summary>
    public override IEnumerator activePlatform(Transform mPlatform)
    {
        inPlatform = true;
        agent.Stop(true);
        shouldFollow = false;
        followState = 0;
        Vector3 positionWithouY = transform.position;
        positionWithouY.y = 0;
        goToPoint = mPlatform.GetChild(0).transform.position;
        Vector3 goToPointWithoutY = goToPoint;
        goToPointWithoutY.y=0;
        float sqrDistance = (positionWithouY-goToPointWithoutY).sqrMagnitude;
        while(sqrDistance > 1)
        {
            goToPoint = mPlatform.GetChild(0).transform.position;
            agent.speed = speed;
            agent.Resume();
            agent.destination = goToPoint;
            positionWithouY = transform.position;
            positionWithouY.y = 0;
            goToPointWithoutY = goToPoint;
            goToPointWithoutY.y=0;
            sqrDistance = (positionWithouY-goToPointWithoutY).sqrMagnitude;
            yield return null;
        }//while
        // Agent is switched off before parenting to the platform; each transporter is released
        // without re-follow and sent onto the platform, one per frame.
        agent.enabled = false;
        FollowerControllerTransporter mAnt = null;
        for(int i=0;i<25;i++)
        if(numTransportersIndex[i]==1)
        {
            mAnt = removeTransporter(i, false);
            StartCoroutine(mAnt.activePlatform(mPlatform));
            yield return null;
        }//if+for
        // Parents to the platform and then clears waitToMove on the movePlatform of the platform's
        // parent.
        transform.parent = mPlatform;
        ((movePlatform) mPlatform.parent.GetComponent(typeof(movePlatform))).waitToMove = false;
    }//activePlatform
    
    public override void desactivePlatform()
    {
        transform.parent = null;
        // Turning the agent off and on again re-initialises it at its current position after
        // riding the platform.
        agent.enabled = false;
        agent.enabled = true;
        inPlatform = false;
    }//DesactivePlatform()
    
    public virtual IEnumerator waitAndDesactive()
    {
        yield return new WaitForSeconds(0.1f);
        agent.enabled = false;
        agent.enabled = true;
    }//WaitAndDesactive()
    
    /// <summary>
    /// Lerps toward original+0.10 but stops once past +0.09, since a Lerp only approaches its
    /// target and might never reach it.
    /// </summary>
    public virtual IEnumerator upRender()
    {
        if(isUporDown)
            yield break;
        isUporDown = true;
        while(objectMesh.localPosition.y < objectMeshOriginal + 0.09f)
        {
            objectMesh.localPosition = new Vector3(objectMesh.localPosition.x, Mathf.Lerp(objectMesh.localPosition.y, objectMeshOriginal + 0.10f, Time.deltaTime*10), objectMesh.localPosition.z);
            yield return null;
        }
        isUporDown = false;
		
    }//__
    
    public virtual IEnumerator downRender()
    {
        if(isUporDown)
            yield break;
        isUporDown = true;
        while(objectMesh.localPosition.y > objectMeshOriginal)
        {
            // Aims at 0.01 below rest so the loop condition "above rest" is sure to end.
            objectMesh.localPosition = new Vector3(objectMesh.localPosition.x, Mathf.Lerp(objectMesh.localPosition.y, objectMeshOriginal - 0.01f, Time.deltaTime*10), objectMesh.localPosition.z);
            yield return null;
        }
        isUporDown = false;
		
    }//__
    /// <summary>
    /// Per-frame state step; followState -1 ends it immediately.
    /// </summary>
    public override IEnumerator normalMove()
    {
        if(followState == -1)
            yield break;
        // On reaching the minimum: lift the mesh, wait 0.15 s, then follow; the state is
        // re-checked because overlapping runs may have changed it during the wait.
        if(followState == 0 && numTransporters >= minNumTransporters)
        {
            StartCoroutine(upRender());
            yield return new WaitForSeconds(0.15f);
            shouldFollow = true;
            if(followState==0)
                followState = 1;

            
            if(toFollowPlace!=null && toFollowPlace.GetComponent(typeof(PlaceObject)) != null)
                ((PlaceObject) toFollowPlace.GetComponent(typeof(PlaceObject))).desactiveMechanism();
            
        }//if FOLLOW
        
        // Falling below the minimum returns to idle from any state except -1.
        if(numTransporters < minNumTransporters)
        {
            mCollider.enabled = true;
            shouldFollow = false;
            followState = 0;
        }//if(0)
        
        // Blocking objects skip following the player and go straight to their point.
        if(followState == 1 && isBloqueo)
            followState = 2;
        
        // Stinger objects switch to state 2 with StingerPlaceable as target and end this pass.
        if(followState == 1 && isForStinger)
        {
            toPlaceTransport(GameObject.Find("PlaceableObject/StingerPlaceable").transform);
            yield break;
        }
        
        // Even numFollower gives 1 and odd gives -1, choosing a side in the tronco formation.
        int parImpar = 1;
        if(this.numFollower % 2 == 0)
            parImpar = 1;
        else
            parImpar = -1;
        if(this.followState==0)
        {
            goToPoint = transform.position;
            agent.Stop(true);
        }
        if(this.followState == 1 && !this.isTronco)
        {
            // Queue behind Maya: numFollower 2 gives 6 + 4*2 = 14 units behind her facing.
            goToPoint = toFollow.position + this.mallaTransform.forward*-6 + this.mallaTransform.forward *-4 * this.numFollower;
        }
        
        if(this.followState == 1 && this.isTronco)
        {
            // Pairs share a row through integer division: numFollower 3 gives parImpar -1, so 4 +
            // 1*2 = 6 units back and 1.25 to Maya's left.
            goToPoint = toFollow.position + this.mallaTransform.forward*-4 + this.mallaTransform.right *1.25f*parImpar + this.mallaTransform.forward*(this.numFollower/2)*-2;
        }
        
        if(this.followState == 2 && this.isBloqueo)
        {
            goToPoint = this.bloqueoPoint;
        }
        if(this.followState == 2 && !this.isBloqueo)
        {
            goToPoint = this.toFollowPlace.position;
        }
        
        // Distance ignores height, so slopes and mesh offsets don't block arrival.
        Vector3 positionWithouY = transform.position;
        positionWithouY.y = 0;
        Vector3 goToPointWithoutY = goToPoint;
        goToPointWithoutY.y=0;
        float sqrDistance = (positionWithouY-goToPointWithoutY).sqrMagnitude;
        // Counts as arrived within sqrt(0.5), about 0.71 units; only state 2 goes on to delivery,
        // and it moves to 3 so delivery runs once.
        if(!shouldFollow || sqrDistance <= 0.5f)
        {
            checkAgentAnts(2);
            if(followState == 2)
            {
                followState = 3;
                // All transporters are released and offered back to the player, and the agent's
                // original radius is restored.
                for(int i=0;i<25;i++)
                    if(numTransportersIndex[i]==1)
                    {
                        removeTransporter(i);
                    }
                agent.radius = this.navRadius;
                mCollider.enabled = true;
                yield return new WaitForSeconds(0.1f);
                // Blocking objects end here: collider on layer 1 and disabled, counters hidden.
                if(isBloqueo)
                {
                    mCollider.gameObject.layer = 1;
                    mCollider.enabled = false;
                    mUpdateText.renderer.enabled = false;
                    mUpdateText2.renderer.enabled = false;
                    yield break;
                }
                
                if(toFollowPlace!=null && toFollowPlace.GetComponent(typeof(PlaceObject)) != null)
                    ((PlaceObject) toFollowPlace.GetComponent(typeof(PlaceObject))).activeMehcanism();
                
                // Fruit ends the game through the GameManager-tagged object, when one exists.
                GameManagerTest gManager = null;
                if(GameObject.FindGameObjectWithTag("GameManager")!=null)
                {
                    gManager = (GameManagerTest) GameObject.FindGameObjectWithTag("GameManager").GetComponent(typeof(GameManagerTest));
                    if(isFruit)
                        gManager.finishGame = true;
                    if(isFruit)
                        gManager.addCherry();
                    if(isFruit)
                        gManager.StartCoroutine(gManager.finishAlpha());
                }
                // Objects not meant for a button are deactivated one second later.
                if(!isForButton)
                    StartCoroutine(dissapear());
                // The stinger becomes a solid collider on layer 17 and this component is disabled,
                // so Update stops.
                if(isForStinger)
                {
                    mUpdateText.active = false;
                    mUpdateText2.active = false;
                    mCollider.isTrigger = false;
                    mCollider.gameObject.layer = 17;
                    agent.enabled = false;
                    enabled = false;
                }
                // Tronco objects lose their collider and stop updating through dontUpate.
                if(isTronco)
                {
                    mCollider.gameObject.layer=1;
                    mCollider.enabled = false;
                    dontUpate = true;
                }
                // With a Rigidbody present, both this object's collider and the target's are
                // disabled and this component is removed.
                if(transform.GetComponent(typeof(Rigidbody))!=null)
                {
                    Debug.Log("desactive collider");
                    mCollider.enabled = false;
                    ((Collider) toFollowPlace.GetComponent(typeof(Collider))).enabled = false;
                    Destroy(this);
                }
            }
        }
        else
        {
            // Not arrived: re-enable the agent and steer toward goToPoint at the current speed.
            checkAgentAnts(1);
            agent.enabled = true;
            agent.speed = speed;
            agent.Resume();
            agent.destination = goToPoint;
        }
        // Turns slowly toward Maya rather than the destination, only while more than 1 unit from
        // it and more than 2 degrees off.
        Vector3 horizontalVel = mallaTransform.position - transform.position;
        horizontalVel.y = 0;
        if(sqrDistance>1 && horizontalVel != Vector3.zero)
		{
			Quaternion rot = Quaternion.LookRotation(horizontalVel);
            if(Quaternion.Angle(transform.rotation, rot) > 2)
			    transform.rotation = Quaternion.Lerp(transform.rotation, rot, Time.deltaTime*1); 
		}
    }//NormalMove()
    /// <summary>
    /// Deactivates the whole object after a one-second delay.
    /// </summary>
    public override IEnumerator dissapear()
    {
        yield return new WaitForSeconds(1);
        gameObject.active = false;
    }

    /// <summary>
    /// Sets the delivery target and jumps to state 2; the next normalMove heads there.
    /// </summary>
    public override void toPlaceTransport(Transform placeToFollow)
    {
        toFollowPlace = placeToFollow;
        followState = 2;
    }
}

/*
 * Drives the player character: it reads keyboard, on-screen joystick or camera-picked targets,
 * turns them into a per-frame velocity, and keeps a roster of follower ants split into workers,
 * transporters and warriors. Update picks a movement mode (tutorial freeze, damage knockback or
 * normal steering) and sets moveDirection, then FixedUpdate applies it to the Rigidbody. The add
 * methods put followers into the lists and give each a follow slot from numFollowers. The send
 * methods take followers back out and assign them to destroy targets, carried objects or enemies.
 * The numWorkersInMaya, numTransportersInMaya and numWarriorsInMaya counts are re-synced from the
 * list lengths after each roster change, so the lists are the real source of truth.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MayaController : MonoBehaviour
{
    /// <summary>
    /// Looked up from the main camera in Start; normalMove reads and clears its processPoint flag
    /// to take click targets.
    /// </summary>
    protected CameraController mCamController;
    public Transform mesh;
    public Animation anim;
    public float speed;
    protected Rigidbody controller;
    /// <summary>
    /// Set at the end of each Update and cleared in FixedUpdate, so the velocity change is only
    /// applied on physics steps that follow a frame.
    /// </summary>
    protected bool shouldUpdate;
    /// <summary>
    /// Target velocity for the next physics step; the y component carries the gravity or
    /// damage-jump value rather than a direction.
    /// </summary>
    protected Vector3 moveDirection;
    protected float gravity;
    /// <summary>
    /// World-space steering target; keyboard, joystick, camera clicks and button presses all write
    /// it.
    /// </summary>
    protected Vector3 goToPoint;
    /// <summary>
    /// Half the capsule height after Start; normalMove compares the target's y against
    /// transform.position.y minus this value.
    /// </summary>
    protected float heightControler;
    public UnityScript.Lang.Array workersArray;
    public UnityScript.Lang.Array transportersArray;
    public UnityScript.Lang.Array warriorsArray;
    /// <summary>
    /// Ten carried-object slots, indexed the same way as numObjects.
    /// </summary>
    protected FollowerObjectTransport[] transportObjectsArray;
    /// <summary>
    /// Per-slot state for carried objects: 0 free, 1 following, 2 sent to a place by
    /// sendObjectToPlace.
    /// </summary>
    public int[] numObjects;
    /// <summary>
    /// Twenty-five follow slots, 0 free and 1 taken; a follower's numFollower holds the index it
    /// took.
    /// </summary>
    public int[] numFollowers;
    public bool moving;
    /// <summary>
    /// Seconds since the last steering input; below 0.1 moves at full gain, below 0.2 at half, and
    /// at 0.2 or more the character stops.
    /// </summary>
    protected float proccesPointTime;
    public Transform safetyPlace;
    public Renderer mRenderer;
    public bool isDamaging;
    protected bool toButton;
    protected Transform buttonTrans;
    public Transform[] mFollowPoints;
    protected AudioSource flySound;
    /// <summary>
    /// Current fly-loop volume, ramped inside animation and kept between 0 and 1.
    /// </summary>
    protected float flyVolumen;
    protected AudioSource damageSound;
    [HideInInspector]
    public int numWorkersInMaya;
    [HideInInspector]
    public int numTransportersInMaya;
    [HideInInspector]
    public int numWarriorsInMaya;
    /// <summary>
    /// Vertical knockback velocity, started at 15 by Damage and lowered every frame in
    /// damageUpdate.
    /// </summary>
    protected float damageJump;
    protected float damageSpeed;
    [HideInInspector]
    public bool inTutorial;
    public bool isJoyControll;
    public JoyInput_Maya mJoy;
    /// <summary>
    /// Lowered by one whenever a follower whose goToHome equals 3 rejoins through an add method.
    /// </summary>
    public int damagedAnts;
    [HideInInspector]
    public bool summoning;
    [HideInInspector]
    public bool restartSummoning;
    [HideInInspector]
    public bool unfollowing;
    public MayaController()
    {
        // Defaults; heightControler is replaced in Start with half the capsule height.
        speed = 1f;
        heightControler = 2;
    }

    /// <summary>
    /// Returns the world position of the follow-point transform at index mNum; an index outside
    /// mFollowPoints throws.
    /// </summary>
    public virtual Vector3 getFollowPoint(int mNum)
    {
        return mFollowPoints[mNum].position;
    }

    public virtual void Awake()
    {
        // Only runs the scene lookup when nothing was assigned; Start repeats the same lookup
        // unconditionally.
        if (mJoy == null)
            mJoy = (JoyInput_Maya)GameObject.Find("00GUIInGameCamera/00JoyStick").GetComponent(typeof(JoyInput_Maya));
    }

    public virtual void Start()
    {
        // Snaps the character to y = 0.5 before anything else reads its position.
        Vector3 startPosition = transform.position;
        startPosition.y = 0.5f;
        transform.position = startPosition;
        // Plays the Damaged clip at 70% speed whenever it is cross-faded in later.
        anim["Damaged"].speed = 0.7f;
        mCamController = (CameraController)Camera.mainCamera.GetComponent(typeof(CameraController));
        mJoy = (JoyInput_Maya)GameObject.Find("00GUIInGameCamera/00JoyStick").GetComponent(typeof(JoyInput_Maya));
        goToPoint = transform.position;
        // The target starts one unit below the start point, and proccesPointTime 2 is already past
        // the 0.2 threshold, so the first normalMove calls take the stop branch.
        goToPoint.y -= 1;
        proccesPointTime = 2;
        controller = (Rigidbody)GetComponent(typeof(Rigidbody));
        heightControler = ((CapsuleCollider)GetComponent(typeof(CapsuleCollider))).height;
        heightControler /= 2;
        // moveDirection is overwritten by the first Update, so this starting value is only used if
        // FixedUpdate runs before it.
        moveDirection = transform.position;
        moveDirection.y = 0;
        workersArray = new UnityScript.Lang.Array();
        transportersArray = new UnityScript.Lang.Array();
        warriorsArray = new UnityScript.Lang.Array();
        // Allocation sizes must match the 10-slot and 25-slot loops used by the add, send and
        // remove methods.
        transportObjectsArray = new FollowerObjectTransport[10];
        numFollowers = new int[25];
        numObjects = new int[10];
        for (int i = 0; i < 25; i++)
        {
            numFollowers[i] = 0;
        }
        for (int i = 0; i < 10; i++)
        {
            numObjects[i] = 0;
        }

        flySound = (AudioSource)GameObject.Find("/00GameCamera/Sounds/myFly").GetComponent(typeof(AudioSource));
        damageSound = (AudioSource)GameObject.Find("/00GameCamera/Sounds/myDamage").GetComponent(typeof(AudioSource));
    }

    public virtual void addWorker(FollowerController mFollower)
    {
        // A follower whose goToHome is 3 counts as a damaged ant coming back, so the damaged tally
        // drops by one.
        if (((FollowerControllerWorker)mFollower.gameObject.GetComponent(typeof(FollowerControllerWorker))).goToHome == 3)
            damagedAnts--;
        if (mFollower.alertObject != null)
        {
            // Any alert marker over the ant is destroyed and the reference cleared, so the same
            // marker is never destroyed twice.
            UnityEngine.Object.DestroyObject(mFollower.alertObject);
            mFollower.alertObject = null;
        }
        workersArray.Add(mFollower);
        // Detaching from any parent lets the follower move freely in world space while it follows.
        mFollower.transform.parent = null;
        // A worker already headed to a destroy target (destroyState 1) gives back its reserved
        // place on that target before its state is reset.
        if (((FollowerControllerWorker)mFollower.gameObject.GetComponent(typeof(FollowerControllerWorker))).destroyState == 1)
        ((FollowerControllerWorker)mFollower.gameObject.GetComponent(typeof(FollowerControllerWorker))).destroyObject.parent.GetComponent<DestroyObject>().futureNumWorkers = ((FollowerControllerWorker)mFollower.gameObject.GetComponent(typeof(FollowerControllerWorker))).destroyObject.parent.GetComponent<DestroyObject>().futureNumWorkers - 1;
        ((FollowerControllerWorker)mFollower.gameObject.GetComponent(typeof(FollowerControllerWorker))).restartDestroyState();
        // First free slot wins; with all 25 taken the follower keeps whatever numFollower it had
        // before.
        for (int slot = 0; slot < 25; slot++)
        {
            if (numFollowers[slot] == 0)
            {
                numFollowers[slot] = 1;
                mFollower.numFollower = slot;
                break;
            }
        }
        // The counter is then re-read from all three list lengths, so the final values always
        // equal the list sizes.
        numWorkersInMaya++;
        numTransportersInMaya = transportersArray.length;
        numWarriorsInMaya = warriorsArray.length;
        numWorkersInMaya = workersArray.length;
    }

    public virtual void addTransporter(FollowerController mFollower)
    {
        if (((FollowerControllerTransporter)mFollower.gameObject.GetComponent(typeof(FollowerControllerTransporter))).goToHome == 3)
            damagedAnts--;
        if (mFollower.alertObject != null)
        {
            UnityEngine.Object.DestroyObject(mFollower.alertObject);
            mFollower.alertObject = null;
        }
        transportersArray.Add(mFollower);
        // Runs before restartTransporterState, so checkDoors reads the transporter's
        // transportState from before it rejoins.
        checkDoors(mFollower);
        // A transporter reserved for an object (transportState 1) gives its reservation back on
        // that object.
        if (((FollowerControllerTransporter)mFollower.gameObject.GetComponent(typeof(FollowerControllerTransporter))).transportState == 1)
        ((FollowerObjectTransport)((FollowerControllerTransporter)mFollower.gameObject.GetComponent(typeof(FollowerControllerTransporter))).transportObject.GetComponent(typeof(FollowerObjectTransport))).futureNumTransporters = ((FollowerObjectTransport)((FollowerControllerTransporter)mFollower.gameObject.GetComponent(typeof(FollowerControllerTransporter))).transportObject.GetComponent(typeof(FollowerObjectTransport))).futureNumTransporters - 1;
        mFollower.transform.parent = null;
        ((FollowerControllerTransporter)mFollower.gameObject.GetComponent(typeof(FollowerControllerTransporter))).restartTransporterState();
        for (int slot = 0; slot < 25; slot++)
        {
            if (numFollowers[slot] == 0)
            {
                numFollowers[slot] = 1;
                mFollower.numFollower = slot;
                break;
            }
        }
        numTransportersInMaya++;
        numTransportersInMaya = transportersArray.length;
        numWarriorsInMaya = warriorsArray.length;
        numWorkersInMaya = workersArray.length;
    }

    public virtual void addWarrior(FollowerController mFollower)
    {
        // Warriors have no reservation to give back, so unlike workers and transporters only the
        // damaged tally and the alert marker are handled before the reset.
        if (((FollowerControllerWarrior)mFollower.gameObject.GetComponent(typeof(FollowerControllerWarrior))).goToHome == 3)
            damagedAnts--;
        if (mFollower.alertObject != null)
        {
            UnityEngine.Object.DestroyObject(mFollower.alertObject);
            mFollower.alertObject = null;
        }
        warriorsArray.Add(mFollower);
        mFollower.transform.parent = null;
        ((FollowerControllerWarrior)mFollower.gameObject.GetComponent(typeof(FollowerControllerWarrior))).restartWarriorState();
        for (int slot = 0; slot < 25; slot++)
        {
            if (numFollowers[slot] == 0)
            {
                numFollowers[slot] = 1;
                mFollower.numFollower = slot;
                break;
            }
        }
        numWarriorsInMaya++;
        numTransportersInMaya = transportersArray.length;
        numWarriorsInMaya = warriorsArray.length;
        numWorkersInMaya = workersArray.length;
    }

    public virtual void addObject(FollowerObjectTransport mObject)
    {
        // Takes the lowest free object slot; if all ten are in use the object gets no slot and is
        // not stored.
        for (int slot = 0; slot < 10; slot++)
        {
            if (numObjects[slot] == 0)
            {
                numObjects[slot] = 1;
                mObject.numFollower = slot;
                transportObjectsArray[slot] = mObject;
                break;
            }
        }
    }

    /// <summary>
    /// Frees an object slot so addObject can reuse it; the caller passes the object's own slot
    /// number.
    /// </summary>
    public virtual void removeObject(int slot)
    {
        transportObjectsArray[slot] = null;
        numObjects[slot] = 0;
    }

    /// <summary>
    /// Sends workers one at a time, every 0.1 s, until the target's futureNumWorkers reaches
    /// minNumWorkers or the list is empty. On the first pass it skips workers whose NavMesh path is
    /// only partial. If every worker is skipped, the next pass takes the first worker in the list
    /// anyway. Example: minNumWorkers 3, futureNumWorkers 1 and four workers with full paths means
    /// two workers leave 0.1 s apart, and the third loop ends the coroutine because 3 is not below
    /// 3.
    /// </summary>
    public virtual IEnumerator sendWorkerToObject(GameObject mObject)
    {
        FollowerController mWorker = null;
        // The target's own resetFutureNum coroutine is started alongside this one.
        StartCoroutine(mObject.transform.parent.GetComponent<DestroyObject>().resetFutureNum());
        int numOfCalls = 0;
        while (workersArray.length > 0)
        {
            int i = 0;
            FollowerControllerWorker mWorkerEsp;
            while (i < workersArray.length)
            {
                object item = workersArray[i];
                // List items are stored untyped, so each one is coerced to FollowerController
                // before use.
                if (!(item is FollowerController)) item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(FollowerController));
                mWorker = (FollowerController)item;
                mWorkerEsp = (FollowerControllerWorker)mWorker.gameObject.GetComponent(typeof(FollowerControllerWorker));
                // Only the first pass filters by path status; once numOfCalls is non-zero the scan
                // stops at index 0.
                if (numOfCalls == 0)
                {
                    if (mWorkerEsp.agent.pathStatus != NavMeshPathStatus.PathPartial)
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
                i++;
            }
            // Reaching the end means no worker qualified; the counter lets the next pass accept
            // any worker.
            if (i == workersArray.length)
            {
                numOfCalls++;
                if (numOfCalls >= 2)
                    yield break;
            }
            if (i < workersArray.length)
            {
                DestroyObject mDestroy = mObject.transform.parent.GetComponent<DestroyObject>();
                // The reservation is taken before the worker leaves, so a target already at its
                // minimum stops the coroutine without removing anyone.
                if (mDestroy.futureNumWorkers < mDestroy.minNumWorkers)
                {
                    mDestroy.futureNumWorkers = mDestroy.futureNumWorkers + 1;
                }
                else
                {
                    yield break;
                }
                workersArray.RemoveAt(i);
                mWorker.shouldFollow = false;
                // Frees the worker's follow slot so a later add can reuse it.
                numFollowers[mWorker.numFollower] = 0;
                mWorkerEsp = (FollowerControllerWorker)mWorker.gameObject.GetComponent(typeof(FollowerControllerWorker));
                mWorkerEsp.goToDestroyObjet(mObject);
                numWorkersInMaya--;
                numTransportersInMaya = transportersArray.length;
                numWarriorsInMaya = warriorsArray.length;
                numWorkersInMaya = workersArray.length;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Same scheme as sendWorkerToObject, but it reserves futureNumTransporters on the object's
    /// FollowerObjectTransport up to minNumTransporters and calls goToTransportObjet.
    /// </summary>
    public virtual IEnumerator sendTransporterToObject(GameObject mObject)
    {
        FollowerController mTranporter = null;
        int numOfCalls = 0;
        StartCoroutine(((FollowerObjectTransport)mObject.GetComponent(typeof(FollowerObjectTransport))).resetFutureNum());
        while (transportersArray.length > 0)
        {
            int i = 0;
            FollowerControllerTransporter mTranporterEsp;
            while (i < transportersArray.length)
            {
                object item = transportersArray[i];
                if (!(item is FollowerController)) item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(FollowerController));
                mTranporter = (FollowerController)item;
                mTranporterEsp = (FollowerControllerTransporter)mTranporter.gameObject.GetComponent(typeof(FollowerControllerTransporter));
                // As with workers, partial-path transporters are skipped only on the first pass.
                if (numOfCalls == 0)
                {
                    if (mTranporterEsp.agent.pathStatus != NavMeshPathStatus.PathPartial)
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
                i++;
            }
            if (i == transportersArray.length)
            {
                numOfCalls++;
                if (numOfCalls >= 2)
                    yield break;
            }
            if (i < transportersArray.length)
            {
                FollowerObjectTransport transportObject = (FollowerObjectTransport)mObject.GetComponent(typeof(FollowerObjectTransport));
                // With minNumTransporters 2 and futureNumTransporters 0, two transporters leave
                // 0.1 s apart and the third check ends the coroutine.
                if (transportObject.futureNumTransporters < transportObject.minNumTransporters)
                {
                    transportObject.futureNumTransporters = transportObject.futureNumTransporters + 1;
                }
                else
                {
                    yield break;
                }
                transportersArray.RemoveAt(i);
                mTranporter.shouldFollow = false;
                numFollowers[mTranporter.numFollower] = 0;
                mTranporterEsp = (FollowerControllerTransporter)mTranporter.gameObject.GetComponent(typeof(FollowerControllerTransporter));
                mTranporterEsp.goToTransportObjet(mObject);
                numTransportersInMaya--;
                numTransportersInMaya = transportersArray.length;
                numWarriorsInMaya = warriorsArray.length;
                numWorkersInMaya = workersArray.length;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    public virtual bool checkNumWarriors()
    {
        return warriorsArray.length > 0;
    }

    public virtual bool checkNumTransporters()
    {
        return transportersArray.length > 0;
    }

    public virtual bool checkNumWorkers()
    {
        return workersArray.length > 0;
    }

    /// <summary>
    /// Empties the whole warrior list toward one target and returns whether any warrior left. Each
    /// warrior gets a growing start delay: 0.1 s, 0.3 s, 0.5 s and so on, for each warrior in turn.
    /// </summary>
    public virtual bool sendWarriorToEnemy(GameObject mObject)
    {
        bool sentAny = false;
        float delay = 0.1f;
        while (warriorsArray.length > 0)
        {
            // Shift takes from the front, so warriors leave in the order they joined.
            object item = warriorsArray.Shift();
            if (!(item is FollowerController)) item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(FollowerController));
            FollowerController follower = (FollowerController)item;
            follower.shouldFollow = false;
            numFollowers[follower.numFollower] = 0;
            FollowerControllerWarrior warrior = (FollowerControllerWarrior)follower.gameObject.GetComponent(typeof(FollowerControllerWarrior));
            StartCoroutine(yieldSendWarriortoEnemy(warrior, mObject, delay));
            numWarriorsInMaya--;
            sentAny = true;
            numTransportersInMaya = transportersArray.length;
            numWarriorsInMaya = warriorsArray.length;
            numWorkersInMaya = workersArray.length;
            delay += 0.2f;
        }
        return sentAny;
    }

    /// <summary>
    /// Waits the given delay, then hands the target to the warrior.
    /// </summary>
    public virtual IEnumerator yieldSendWarriortoEnemy(FollowerControllerWarrior mWarriorEsp, GameObject mObject, float mTime)
    {
        yield return new WaitForSeconds(mTime);
        mWarriorEsp.goToEnemyObjet(mObject);
    }

    /// <summary>
    /// The component checks run in order transporter, warrior, worker, and the first match decides
    /// which list is changed. An ant taken off its list also frees its follow slot.
    /// </summary>
    public virtual void removeAntGoHome(GameObject mAnt)
    {
        // The total before removal is compared with the total after, so the follow slot is freed
        // only when a list actually shrank.
        int numInMaya = transportersArray.length + warriorsArray.length + workersArray.length;
        if ((bool)(FollowerControllerTransporter)mAnt.GetComponent(typeof(FollowerControllerTransporter)))
        {
            transportersArray.Remove((FollowerControllerTransporter)mAnt.GetComponent(typeof(FollowerControllerTransporter)));
            numTransportersInMaya--;
        }
        else if ((bool)(FollowerControllerWarrior)mAnt.GetComponent(typeof(FollowerControllerWarrior)))
        {
            warriorsArray.Remove((FollowerControllerWarrior)mAnt.GetComponent(typeof(FollowerControllerWarrior)));
            numWarriorsInMaya--;
        }
        else if ((bool)(FollowerControllerWorker)mAnt.GetComponent(typeof(FollowerControllerWorker)))
        {
            workersArray.Remove((FollowerControllerWorker)mAnt.GetComponent(typeof(FollowerControllerWorker)));
            numWorkersInMaya--;
        }
        if (transportersArray.length + warriorsArray.length + workersArray.length < numInMaya)
            numFollowers[((FollowerController)mAnt.GetComponent(typeof(FollowerController))).numFollower] = 0;
        numTransportersInMaya = transportersArray.length;
        numWarriorsInMaya = warriorsArray.length;
        numWorkersInMaya = workersArray.length;
    }

    /// <summary>
    /// Sends at most one carried object to this place: the first slot in state 1 whose object is
    /// following (followState above 0) and matches the place's kindOfObject. That slot moves to
    /// state 2 so the same object is not sent twice.
    /// </summary>
    public virtual void sendObjectToPlace(GameObject mPlace)
    {
        PlaceObject placeObject = (PlaceObject)mPlace.GetComponent(typeof(PlaceObject));
        int kind = placeObject.kindOfObject;
        FollowerObjectTransport transportObject = null;
        for (int slot = 0; slot < 10; slot++)
        {
            if (numObjects[slot] == 1)
            {
                transportObject = transportObjectsArray[slot];
                if (transportObject.followState > 0 && transportObject.kindOfObject == kind)
                {
                    transportObject.toPlaceTransport(mPlace.transform);
                    numObjects[slot] = 2;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Releases every follower at once by clearing shouldFollow on each, then empties all three
    /// lists and frees all 25 follow slots. Object slots in numObjects are left as they are.
    /// </summary>
    public virtual void unFollowAll()
    {
        FollowerController worker;
        IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(workersArray);
        while (enumerator.MoveNext())
        {
            object obj = enumerator.Current;
            if (!(obj is FollowerController)) obj = Boo.Lang.Runtime.RuntimeServices.Coerce(obj, typeof(FollowerController));
            worker = (FollowerController)obj;
            worker.shouldFollow = false;
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator, worker);
        }
        FollowerController transporter;
        IEnumerator enumerator2 = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(transportersArray);
        while (enumerator2.MoveNext())
        {
            object obj2 = enumerator2.Current;
            if (!(obj2 is FollowerController)) obj2 = Boo.Lang.Runtime.RuntimeServices.Coerce(obj2, typeof(FollowerController));
            transporter = (FollowerController)obj2;
            transporter.shouldFollow = false;
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, transporter);
        }
        FollowerController warrior;
        IEnumerator enumerator3 = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(warriorsArray);
        while (enumerator3.MoveNext())
        {
            object obj3 = enumerator3.Current;
            if (!(obj3 is FollowerController)) obj3 = Boo.Lang.Runtime.RuntimeServices.Coerce(obj3, typeof(FollowerController));
            warrior = (FollowerController)obj3;
            warrior.shouldFollow = false;
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator3, warrior);
        }
        workersArray.Clear();
        transportersArray.Clear();
        warriorsArray.Clear();
        numWorkersInMaya = 0;
        numWarriorsInMaya = 0;
        numTransportersInMaya = 0;
        for (int slot = 0; slot < 25; slot++)
        {
            numFollowers[slot] = 0;
        }
        // Every carried object and every destroy target in the scene, not only ones this
        // controller knows, has its pending reservation count zeroed.
        FollowerObjectTransport[] transportObjects = (FollowerObjectTransport[])UnityEngine.Object.FindObjectsOfType(typeof(FollowerObjectTransport));
        for (int i = 0; i < transportObjects.Length; i++)
        {
            transportObjects[i].unFollowAll_object();
            transportObjects[i].futureNumTransporters = 0;
        }
        numTransportersInMaya = transportersArray.length;
        numWarriorsInMaya = warriorsArray.length;
        numWorkersInMaya = workersArray.length;
        genericDestroyObject[] destroyObjects = (genericDestroyObject[])UnityEngine.Object.FindObjectsOfType(typeof(genericDestroyObject));
        for (int i = 0; i < destroyObjects.Length; i++)
        {
            ((DestroyObject)destroyObjects[i]).futureNumWorkers = 0;
        }
    }

    /// <summary>
    /// Once set, normalMove steers toward the button every frame until animation clears toButton
    /// after the Lever clip.
    /// </summary>
    public virtual void goToButton(Transform mButton)
    {
        toButton = true;
        buttonTrans = mButton;
    }

    /// <summary>
    /// Mode priority is tutorial freeze, then damage knockback, then normal steering; animation
    /// always runs afterward.
    /// </summary>
    public virtual void Update()
    {
        if (inTutorial)
        {
            moveDirection = new Vector3(0f, 0f, 0f);
        }
        else if (isDamaging)
        {
            damageUpdate();
        }
        else
        {
            normalMove();
        }
        animation();
        shouldUpdate = true;
    }

    /// <summary>
    /// Freezes the player through the tutorial flag; exitTutorial is what clears it.
    /// </summary>
    public virtual void stopMoving()
    {
        inTutorial = true;
        moveDirection = new Vector3(0f, 0f, 0f);
    }

    public virtual void enterTutorial(Transform mTarget)
    {
        inTutorial = true;
        // Places the character four units in front of the target and turns the mesh to face back
        // toward it.
        transform.position = mTarget.position + mTarget.forward * 4;
        mesh.forward = (mTarget.forward * -1);
        moveDirection = new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// Gives up if no camera controller was found. It lifts the character half a unit and sets the
    /// idle timer to 10 so normalMove stays in its stop branch. After one second it clears pending
    /// clicks and movement again before control returns.
    /// </summary>
    public virtual IEnumerator exitTutorial()
    {
        if (!(bool)mCamController)
            yield break;
        mCamController.processPoint = false;
        float newHeight = transform.position.y + 0.5f;
        Vector3 newPosition = transform.position;
        newPosition.y = newHeight;
        transform.position = newPosition;
        proccesPointTime = 10;
        yield return new WaitForSeconds(1f);
        mCamController.processPoint = false;
        moveDirection = new Vector3(0f, 0f, 0f);
        proccesPointTime = 10;
        inTutorial = false;
    }

    public virtual void FixedUpdate()
    {
        if (shouldUpdate)
        {
            // VelocityChange with the difference to the current velocity sets the body's velocity
            // to moveDirection exactly, regardless of mass.
            controller.AddForce(moveDirection - controller.velocity, ForceMode.VelocityChange);
        }
        shouldUpdate = false;
    }

    /// <summary>
    /// Picks the clip by priority: unfollow drop, then summon, then lever press, then damaged, run
    /// or idle. Each one-shot state stays active until its clip passes 90% normalized time.
    /// </summary>
    public virtual void animation()
    {
        if (unfollowing)
        {
            anim["Drop"].speed = 2f;
            anim.CrossFade("Drop", 0.1f);
            if (anim["Drop"].normalizedTime > 0.9f) unfollowing = false;
        }
        else
        {
            if (restartSummoning && summoning)
            {
                restartSummoning = false;
                // A repeat summon past 20% of the clip rewinds it, so each summon call replays the
                // animation from the start.
                if (anim["Summon"].normalizedTime > 0.2f) anim["Summon"].normalizedTime = 0;
                anim["Summon"].speed = 2f;
                anim.CrossFade("Summon", 0.1f);
            }
            else if (summoning)
            {
                if (anim["Summon"].normalizedTime > 0.9f) summoning = false;
            }
            else
            {
                if (toButton)
                {
                    float sqrDistance = (goToPoint - transform.position).sqrMagnitude;
                    // The Lever clip starts only within about 2.45 units of the target (squared
                    // distance 6).
                    if (sqrDistance < 6)
                        anim.CrossFade("Lever", 0.1f);
                    if (anim["Lever"].normalizedTime > 0.9f)
                        toButton = false;
                }
                else
                {
                    if (isDamaging)
                    {
                        anim.CrossFade("Damaged", 0.1f);
                    }
                    else if (controller.velocity.sqrMagnitude > 5)
                    {
                        anim.CrossFade("Run", 0.1f);
                        flySound.volume = flyVolumen;
                        if (!flySound.isPlaying) flySound.Play();
                        // The fly loop fades in at 1 per second while running and fades out at 2
                        // per second when idle, clamped to the 0 to 1 range.
                        flyVolumen += Time.deltaTime * 1;
                        if (flyVolumen > 1) flyVolumen = 1;
                    }
                    else
                    {
                        anim.CrossFade("Idle", 0.1f);
                        flyVolumen -= Time.deltaTime * 2;
                        flySound.volume = flyVolumen;
                        if (flyVolumen < 0) flyVolumen = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pushes the character backward from its facing with a decaying hop. With speed 1, horizontal
    /// speed starts at 1.25 and reaches 0 after 0.1 s. The vertical value starts at 15 and drops by
    /// 80 per second, reaching 0 after about 0.19 s.
    /// </summary>
    public virtual void damageUpdate()
    {
        moveDirection = mesh.forward * -1;
        moveDirection *= damageSpeed * 50 * 0.025f;
        moveDirection.y = damageJump;
        damageJump -= 80 * Time.deltaTime;
        damageSpeed -= 10 * Time.deltaTime;
        if (damageSpeed < 0) damageSpeed = 0;
        moving = true;
    }

    /// <summary>
    /// Input priority is keyboard, then joystick, then a camera click; a pending button press
    /// overrides all of them. Any input resets proccesPointTime, so continuous input keeps the
    /// character moving, while a single click moves it for only 0.2 s.
    /// </summary>
    public virtual void normalMove()
    {
        Vector3 keyInput = new Vector3();

        keyInput.x = Input.GetAxis("Horizontal");
        keyInput.z = Input.GetAxis("Vertical");
        // The small downward y tilts the 10-unit lookahead target slightly below the character.
        keyInput.y = -0.1f;

        Vector3 joyInput;
        if (keyInput.x > 0.01f || keyInput.x < -0.01f || keyInput.z > 0.01f || keyInput.z < -0.01f)
        {
            goToPoint = transform.position + keyInput * 10;

            mCamController.processPoint = false;
            proccesPointTime = 0;
        }
        else if (isJoyControll)
        {
            joyInput = new Vector3();
            joyInput.x = mJoy.x;
            joyInput.z = mJoy.y;
            joyInput.y = -0.1f;
            goToPoint = transform.position + joyInput * 10;

            mCamController.processPoint = false;
            proccesPointTime = 0;
        }
        else if (mCamController.processPoint)
        {
            mCamController.processPoint = false;

            goToPoint = mCamController.goToPoint;


            proccesPointTime = 0;
        }
        if (toButton)
        {
            goToPoint = buttonTrans.position;

            proccesPointTime = 0;
        }
        if (!toButton)
            proccesPointTime += Time.deltaTime;
        float sqrDistance = (goToPoint - transform.position).sqrMagnitude;
        Vector3 flatVelocity;
        Quaternion lookRotation;
        if (proccesPointTime < 0.1f)
        {
            moveDirection = (goToPoint - transform.position).normalized;

            // Inside a squared distance of 1.5 the horizontal speed is zeroed, which prevents
            // jitter around the target.
            if (sqrDistance < 1.5f)
                sqrDistance = 0;

            // Speed grows with squared distance up to a cap of speed × 2.5. Example: speed 1 with
            // the keyboard held right puts the target at offset (10, −1, 0), squared distance 101,
            // so 5.05 is clamped to 2.5.
            moveDirection *= (Mathf.Clamp(speed * sqrDistance * 0.05f, 0, speed * 50 * 0.05f));

            // A light pull is used when the target is above the capsule bottom. A strong pull is
            // used only when not rising. Otherwise the previous gravity value carries over.
            if (goToPoint.y > transform.position.y - heightControler)
                gravity = -0.05f;
            else if (transform.rigidbody.velocity.y <= 0)
                gravity = -5;
            moveDirection.y = gravity;
            moving = true;

            // Touching the button starts the platform's touchButton coroutine once the character
            // is within a squared distance of 2.
            if (toButton && sqrDistance < 2)
                StartCoroutine(buttonTrans.parent.GetComponent<movePlatform>().touchButton());
        }
        else if (proccesPointTime < 0.2f)
        {
            moveDirection = (goToPoint - transform.position).normalized;

            if (sqrDistance < 1.5f)
                sqrDistance = 0;

            // Second phase between 0.1 and 0.2 s since input: same steering at half the gain and
            // half the cap.
            moveDirection *= (Mathf.Clamp(speed * sqrDistance * 0.025f, 0, speed * 50 * 0.025f));
            if (goToPoint.y > transform.position.y - heightControler)
                gravity = -0.05f;
            else if (transform.rigidbody.velocity.y <= 0)
                gravity = -5;
            moveDirection.y = gravity;
            moving = true;
        }
        else if (proccesPointTime >= 0.2f)
        {
            // Stop phase: the target collapses onto the current position and velocity is zeroed,
            // leaving only a small downward push.
            goToPoint = transform.position;
            if (moving)
            {
                transform.rigidbody.velocity = new Vector3(0, 0, 0);
            }

            moving = false;
            transform.rigidbody.velocity = new Vector3(0, 0, 0);
            moveDirection = new Vector3(0, -0.1f, 0);
        }
        flatVelocity = transform.rigidbody.velocity;
        flatVelocity.y = 0;

        // The mesh turns toward horizontal velocity only when moving fast enough (squared speed
        // over 0.1) and more than 2 degrees off.
        if (moving && flatVelocity != Vector3.zero)
            if (transform.rigidbody.velocity.sqrMagnitude > 0.1f)
            {
                lookRotation = Quaternion.LookRotation(flatVelocity);
                if (Quaternion.Angle(mesh.rotation, lookRotation) > 2)
                    mesh.rotation = Quaternion.Lerp(mesh.rotation, lookRotation, Time.deltaTime * 10);
            }
    }

    public virtual IEnumerator waitAndStop()
    {
        yield return new WaitForSeconds(0.3f);
        transform.rigidbody.velocity = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Ignored while a hit is already in progress, so hits cannot stack. It silences the fly loop,
    /// notifies the game manager and starts the knockback, which ChangeColor ends after two
    /// seconds.
    /// </summary>
    public virtual void Damage()
    {
        if (isDamaging) return;
        if (!damageSound.isPlaying) damageSound.Play();
        flyVolumen = 0;
        flySound.Stop();
        ((GameManagerTest)GameObject.FindGameObjectWithTag("GameManager").GetComponent(typeof(GameManagerTest))).damageTime();
        damageJump = 15;
        damageSpeed = speed;
        isDamaging = true;
        StartCoroutine(ChangeColor());
    }

    public virtual IEnumerator ChangeColor()
    {
        mRenderer.material.SetColor("_Color", Color.red);
        yield return new WaitForSeconds(2);
        mRenderer.material.SetColor("_Color", new Color(1, 1, 1, 1));
        isDamaging = false;
        // Clearing the target and velocity when damage ends keeps normalMove from resuming toward
        // an old point.
        goToPoint = transform.position;
        moveDirection = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Only a transporter with transportState 2 is checked. It casts a ray straight down from one
    /// unit above its carried object, up to 50 units, against layer 9 only. If something is hit,
    /// the object moves four units along the hit transform's right axis, away from the side of the
    /// hit point's local x.
    /// </summary>
    public virtual void checkDoors(FollowerController mFollower)
    {
        if (((FollowerControllerTransporter)mFollower.gameObject.GetComponent(typeof(FollowerControllerTransporter))).transportState == 2)
        {
            FollowerObjectTransport transportObject = (FollowerObjectTransport)((FollowerControllerTransporter)mFollower.gameObject.GetComponent(typeof(FollowerControllerTransporter))).folowerObject.GetComponent(typeof(FollowerObjectTransport));
            Vector3 rayOrigin = transportObject.transform.position + Vector3.up;
            int layerMask = 1 << 9;
            RaycastHit hit = new RaycastHit();

            if (Physics.Raycast(rayOrigin, Vector3.up * -1, out hit, 50, layerMask))
            {
                Debug.Log(hit.transform.InverseTransformPoint(hit.point));
                Debug.Log("Estorbando");
                // The object's component is disabled while its position is changed, then enabled
                // again.
                transportObject.enabled = false;
                if (hit.transform.InverseTransformPoint(hit.point).x > 0)
                    transportObject.transform.position = (transportObject.transform.position + hit.transform.right * 4);
                else
                    transportObject.transform.position = (transportObject.transform.position + hit.transform.right * -4);
                transportObject.enabled = true;
            }
        }
    }

    public virtual void Main()
    {
    }
}

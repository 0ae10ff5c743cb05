/*
 * Gates an object on a count of worker followers: addWorker puts each worker in a 25-slot table
 * and plays a counting sound, and Update shows the count against minNumWorkers. Once the minimum
 * is met, Update hands every worker back to the player's MayaController through removeWorker and
 * starts waitForDisable to hide mRenders and sink the animated child. It then turns on
 * transportCollider and mFollower to start the transport stage. Start must run before any worker
 * is added, because it builds the slot table and the sound list.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DestroyObject_Stinger : DestroyObject
{
    public Collider transportCollider;
    public FollowerObjectTransport mFollower;
    override public void Start()
    {

        // Slot table: numWorkersIndex holds 1 for a taken slot and 0 for a free one, and
        // workersArray holds the worker at the same index.
        workersArray = new FollowerControllerWorker[25];
        numWorkersIndex = new int[25];
        for (var i = 0; i < 25; i++)
            numWorkersIndex[i] = 0;
        numWorkers = 0;
        agents = GameObject.FindObjectsOfType(typeof(NavMeshAgent)) as NavMeshAgent[];

        mUpdateText2 = (TextMesh)mUpdateText.transform.GetChild(0).GetComponent(typeof(TextMesh));
        mFollower.mUpdateText2 = (TextMesh)mFollower.mUpdateText.transform.GetChild(0).GetComponent(typeof(TextMesh));
        mayaController = (MayaController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController));

        // Sounds from sc0 upward count arrivals, sc9 marks reaching the minimum, and sc10 is the
        // warning played by CheckWorkers.
        secretCountSound = new AudioSource[11];
        for (var i = 0; i < 11; i++)
            secretCountSound[i] = (AudioSource)GameObject.Find("/00GameCamera/Sounds/sc" + i).GetComponent(typeof(AudioSource));

        zarzaAnim01 = transform.FindChild("FB_Stinger_Raiz_ANIM").transform;
        anim01 = (Animation)zarzaAnim01.GetComponent(typeof(Animation));
        zarzaAnim01.gameObject.active = false;
    }

    override public void addWorker(FollowerControllerWorker mWoker)
    {
        Debug.Log("addWorker " + numWorkers);
        // Takes the first free slot, and if all 25 are taken the worker is not recorded. Example:
        // with minNumWorkers 3, the first two arrivals play sc0 and sc1 and the third plays sc9.
        for (var i = 0; i < 25; i++)
        {
            if (numWorkersIndex[i] == 0)
            {
                numWorkersIndex[i] = 1;
                mWoker.indexOnObject = i;
                workersArray[i] = mWoker;

                if (numWorkers + 1 == minNumWorkers)
                    secretCountSound[9].Play();
                else
                    secretCountSound[numWorkers].Play();

                numWorkers += 1;

                // Restarting the coroutine by name keeps one pending check, so only the latest
                // arrival can trigger the warning.
                StopCoroutine("CheckWorkers");
                StartCoroutine("CheckWorkers");
                break;
            }
        }
    }

    override public IEnumerator CheckWorkers()
	{
        Debug.Log("checkWorker");

        bool playSound = false;

        // The search runs before the wait. The warning plays only if, at the latest arrival, the
        // minimum is not met and some worker has a destroyState other than 1 or 2.
        if (numWorkers < minNumWorkers)
        {
            FollowerControllerWorker[] mWorkers = (FollowerControllerWorker[])Object.FindObjectsOfType(typeof(FollowerControllerWorker));
            foreach (FollowerControllerWorker mWorker in mWorkers)
            {
                if (mWorker.destroyState != 1 && mWorker.destroyState != 2)
                {
                    playSound = true;
                    break;
                }
            }
        }
        

        yield return new WaitForSeconds(1);

        if (playSound)
            secretCountSound[10].Play();

	}
    override public void removeWorker(int indexOfWorker)
    {
        FollowerControllerWorker tempWorker = workersArray[indexOfWorker];
        workersArray[indexOfWorker].restartStateWithoutDeleting();
        workersArray[indexOfWorker] = null;
        numWorkersIndex[indexOfWorker] = 0;
        // Both counters are clamped at zero so that extra removals cannot leave them negative.
        numWorkers -= 1;
        futureNumWorkers -= 1;
        if (numWorkers < 0)
        {
            numWorkers = 0;
            futureNumWorkers = 0;
        }
        StartCoroutine(waitAndCallAgain(tempWorker));
        
    }
    /// <summary>
    /// After a short delay, a worker that is not already following is given back to the player's
    /// controller.
    /// </summary>
    override public IEnumerator waitAndCallAgain(FollowerControllerWorker mWorker)
    {
        yield return new WaitForSeconds(0.1f);
        if (mWorker.shouldFollow == false)
        {
            mayaController.addWorker(mWorker);
            mWorker.shouldFollow = true;
        }
    }

    override public IEnumerator waitForDisable()
	{
        zarzaAnim01.gameObject.active = true;
        anim01["Take 001"].speed = 0.25f;
        anim01.Play("Take 001");

        foreach (GameObject mRender in mRenders)
            mRender.active = false;



        // After half a second the child moves down 0.4 units per second until it has dropped 2
        // units, which takes about five seconds, and is then hidden.
        float amountY = 0;
		
		yield return new WaitForSeconds (0.5f);
		
		while(amountY > -2)
		{
			zarzaAnim01.localPosition = new Vector3(zarzaAnim01.localPosition.x, zarzaAnim01.localPosition.y - Time.deltaTime * 0.4f, zarzaAnim01.localPosition.z);
			amountY -= Time.deltaTime * 0.4f;
			yield return null;
		}
        zarzaAnim01.gameObject.active = false;

	}
    override public void Update()
	{
        mUpdateText.text          = string.Empty + numWorkers + "\n------\n" + minNumWorkers;
        mUpdateText2.text         = string.Empty + numWorkers + "\n------\n" + minNumWorkers;
        mFollower.mUpdateText.text  = string.Empty +  mFollower.numTransporters + "\n------\n" + mFollower.minNumTransporters;
        mFollower.mUpdateText2.text = string.Empty + mFollower.numTransporters + "\n------\n" + mFollower.minNumTransporters;

        // Fires once: removeWorker lowers the count for each worker, and the reset to zero keeps
        // the next frame from starting the sink again.
        if (numWorkers >= minNumWorkers)
		{
            mUpdateText.active = false;
            mCollider.active = false;
            StartCoroutine(waitForDisable());
			
			for (var i = 0 ; i < 25;i++)
			{
				if (numWorkersIndex[i] == 1)
					removeWorker(i);
			}
            numWorkers = 0;

            transportCollider.active = true;
            mFollower.enabled = true;
        }


	}

    override public IEnumerator waitAndMask(NavMeshAgent agent)
    {


        // Builds a two-digit layer name, so mNavLayer 7 gives Door07 and 12 gives Door12. It adds
        // that layer to the agent's walkable mask and lets the agent move for 0.01 seconds before
        // stopping it.
        string doorName = "Door";

        if (mNavLayer < 10)
            doorName = doorName + "0" + mNavLayer;
        else
            doorName = doorName + mNavLayer;

        agent.Resume();
        agent.walkableMask = (1 << NavMesh.GetNavMeshLayerFromName(doorName)) | agent.walkableMask;
        yield return new WaitForSeconds(0.01f);
        agent.Stop(true);
    }
}

/*
 * Counts follower workers assigned to a blocking object and, once the count reaches minNumWorkers,
 * clears the obstacle. addWorker fills one of 25 slots and plays a count sound; Update redraws the
 * "count / minimum" text and, when the threshold is met, frees every slot through removeWorker,
 * starts the waitForDisable sink animation and opens a door navmesh layer on each active
 * NavMeshAgent via waitAndMask. Freed workers are handed back to the player's MayaController after
 * a short delay. Start must run before addWorker, because it builds the slot tables and sound
 * list.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DestroyObject : genericDestroyObject
{
	/// <summary>
	/// workersArray and numWorkersIndex are parallel 25-slot tables: a flag of 1 marks a slot whose
	/// workersArray entry holds a worker whose indexOnObject equals that slot.
	/// </summary>
	protected FollowerControllerWorker[] workersArray;
	protected int[] numWorkersIndex;
	[HideInInspector]
	public int numWorkers;
	public TextMesh mUpdateText;
	protected TextMesh mUpdateText2;
	public int minNumWorkers = 4;
	public Collider mCollider;
	public GameObject mNavObject;
	public int mNavLayer;
	public GameObject[] mRenders;
	protected NavMeshAgent[] agents;
	protected MayaController mayaController;
	protected int  waitForDestroy;
	public int futureNumWorkers;
	public AudioSource[] secretCountSound;
	protected Transform zarzaAnim01, zarzaAnim02;
	protected Animation anim01,anim02;
	public bool isTeclaBoss;

	public override void Start(){

		//This function let me destroy things :)	
		workersArray = new FollowerControllerWorker[25];
		numWorkersIndex = new int[25];
		for(var i = 0; i < 25; i++){
			numWorkersIndex[i] = 0;
		}
		numWorkers = 0;
		agents = FindObjectsOfType(typeof(NavMeshAgent)) as NavMeshAgent[];
		mUpdateText2 = (TextMesh)mUpdateText.transform.GetChild(0).GetComponent (typeof(TextMesh));
		mayaController = (MayaController)GameObject.FindGameObjectWithTag ("Player").GetComponent (typeof(MayaController));
		
		if(!isTeclaBoss){
			var mSize = 7;
			Vector3 colliderScale = mCollider.transform.localScale;
			colliderScale.x = mSize;
			mCollider.transform.localScale = colliderScale;
		}

		//Secret Count
		secretCountSound = new AudioSource[11];
		// Loads sc0 through sc10; addWorker plays one clip per new worker, and CheckWorkers plays
		// sc10.
		for(var j =0; j < 11; j++)
			secretCountSound[j] = (AudioSource)GameObject.Find("/00GameCamera/Sounds/sc"+j).GetComponent (typeof(AudioSource));
		
		zarzaAnim01 = transform.FindChild("Zarza_Anim01").transform;
		zarzaAnim02 = transform.FindChild("Zarza_Anim02").transform;
		anim01 = (Animation)zarzaAnim01.GetComponent(typeof(Animation));
		anim02 = (Animation)zarzaAnim02.GetComponent(typeof(Animation));

		// Both animated children stay hidden until waitForDisable shows them.
		zarzaAnim01.gameObject.active = false;
		zarzaAnim02.gameObject.active = false;
	}
	/// <summary>
	/// Takes the first free slot and plays the clip indexed by the count before the add, except the
	/// worker that reaches the minimum plays sc9; with minNumWorkers 4, adds play sc0, sc1, sc2,
	/// then sc9.
	/// </summary>
	public virtual void addWorker(FollowerControllerWorker mWoker){
		var wLen = 25;
		for(var i = 0; i < wLen; i ++){
			if(numWorkersIndex[i] == 0){
				numWorkersIndex[i] = 1;
				mWoker.indexOnObject = i;
				workersArray[i] = mWoker;
				if(numWorkers + 1 == minNumWorkers){
					//it's getting full!
					secretCountSound[9].Play();
				}else{
					secretCountSound[numWorkers].Play();
				}
				
				numWorkers += 1;
				//check if we need to start this coroutine
				StopCoroutine("CheckWorkers");
				StartCoroutine("CheckWorkers");	
				break;
			}
		}
	}
	/// <summary>
	/// After a delay scaled by the minimum (4 workers gives 1 second), futureNumWorkers is zeroed
	/// if the object is still not full.
	/// </summary>
	public virtual IEnumerator resetFutureNum(){
		yield return new WaitForSeconds(minNumWorkers * 0.25f);
		if(numWorkers < minNumWorkers)
			futureNumWorkers = 0;
	}
	/// <summary>
	/// The scan happens before the wait: while the object is still short, the sc10 clip plays if
	/// any worker has a destroyState other than 1 or 2.
	/// </summary>
	public virtual IEnumerator CheckWorkers(){
		bool found = false;
		if(numWorkers < minNumWorkers){
			var mWorkers = FindObjectsOfType(typeof(FollowerControllerWorker));
			var mLength = mWorkers.Length;
			
			for(var i = 0; i < mLength; i ++){
				var actWorker  = mWorkers[i] as FollowerControllerWorker;
				if(actWorker.destroyState != 1 && actWorker.destroyState != 2){
					found =true;
					break;
				}
			}
		}
		yield return new WaitForSeconds(1);
		if(found){
			secretCountSound[10].Play();
		}
	}
	/// <summary>
	/// Resets the worker, frees its slot and lowers both counters, clamping them at zero together;
	/// the worker is re-added to the player one tenth of a second later.
	/// </summary>
	public virtual void removeWorker(int indexOfWorker){
		FollowerControllerWorker mWorker = workersArray[indexOfWorker];
		workersArray[indexOfWorker].restartStateWithoutDeleting();
		workersArray[indexOfWorker] = null;
		numWorkersIndex[indexOfWorker] = 0;
		numWorkers -= 1;
		futureNumWorkers -=1;
		if(numWorkers < 0){
			numWorkers =0;
			futureNumWorkers = 0;
		}
		StartCoroutine(waitAndCallAgain(mWorker));
	}
	/// <summary>
	/// The delay lets the worker's reset settle, and the shouldFollow check prevents re-adding a
	/// worker that is already following.
	/// </summary>
	public virtual IEnumerator waitAndCallAgain(FollowerControllerWorker mWorker){
		yield return new WaitForSeconds(0.1f);

		if(!mWorker.shouldFollow){
			mayaController.addWorker(mWorker);
			mWorker.shouldFollow = true;
		}
	
	}
	/// <summary>
	/// Shows both children and plays their animation at double speed, hides mRenders, and after
	/// half a second sinks both children.
	/// </summary>
	public virtual IEnumerator waitForDisable(){
		//enable the zarza floor thingies
		zarzaAnim01.gameObject.active = true;
		zarzaAnim02.gameObject.active = true;
		anim01["Take 001"].speed = 2;
		anim02["Take 001"].speed = 2;
		anim01.Play("Take 001");
		anim02.Play("Take 001");
		foreach(GameObject aRend in mRenders){
			aRend.active = false;
		}
		float amountY = 0;
		yield return new WaitForSeconds(0.5f);
		// Sinking runs at 0.4 units per second until 2 units are covered, about 5 seconds, after
		// which both children are hidden.
		while(amountY > -2){
			Vector3 pos01 = zarzaAnim01.localPosition;
			pos01.y = zarzaAnim01.localPosition.y - Time.deltaTime * 0.4f;
			zarzaAnim01.localPosition = pos01;
			Vector3 pos02 = zarzaAnim02.localPosition;
			pos02.y = zarzaAnim02.localPosition.y - Time.deltaTime * 0.4f;
			zarzaAnim02.localPosition = pos02;
			amountY -= Time.deltaTime *0.4f;
			yield return null;
		}
		zarzaAnim01.gameObject.active = false;
		zarzaAnim02.gameObject.active = false;
	}
	/// <summary>
	/// The text only redraws while visible; the second TextMesh is the first child of mUpdateText.
	/// </summary>
	public override void Update(){
		if(mUpdateText.renderer.isVisible){
			mUpdateText.text = ""+numWorkers+ "\n------\n"+minNumWorkers;
			mUpdateText2.text = ""+numWorkers+ "\n------\n"+minNumWorkers;
		}
	
		// Runs once per fill: removeWorker lowers numWorkers for each slot and it is then set to
		// 0, so later frames skip this until workers are added again.
		if(numWorkers >= minNumWorkers){
			mUpdateText.active = false;
			//take away ALL THE WORKERS!!!
			(transform.Find("Navigation").GetComponent(typeof(AudioSource)) as AudioSource).Play();
			
			mCollider.active = false;
			StartCoroutine(waitForDisable());
			for(var i = 0 ; i < 25; i++){
				if(numWorkersIndex[i] == 1){
					removeWorker(i);
				}
			}
			numWorkers = 0;
			if(mNavObject){
				foreach(NavMeshAgent agent in agents){
					if(agent.active){
						StartCoroutine(waitAndMask(agent));
					}
				}
				
				// For the boss, mNavLayer picks the TecklaManager flag: 4 sets isDoor00, 1
				// isDoor01, 2 isDoor02, 3 isDoor03; then its navmesh update starts.
				if(isTeclaBoss && GameObject.FindGameObjectWithTag("thecklaM")){
				if(mNavLayer == 4){
						(GameObject.FindGameObjectWithTag("thecklaM").GetComponent(typeof(TecklaManager)) as TecklaManager).isDoor00 = true;
				}
				if(mNavLayer == 1){
					(GameObject.FindGameObjectWithTag("thecklaM").GetComponent(typeof(TecklaManager)) as TecklaManager).isDoor01 = true;
				}
				if(mNavLayer == 2){
					(GameObject.FindGameObjectWithTag("thecklaM").GetComponent(typeof(TecklaManager)) as TecklaManager).isDoor02 = true;
				}
				if(mNavLayer == 3){
					(GameObject.FindGameObjectWithTag("thecklaM").GetComponent(typeof(TecklaManager)) as TecklaManager).isDoor03 = true;
				}
					StartCoroutine((GameObject.FindGameObjectWithTag("thecklaM").GetComponent(typeof(TecklaManager)) as TecklaManager).updateActiveNavMesh());
				}
			}
		}
	}
	/// <summary>
	/// Pads the layer number to two digits (3 gives "Door03", 12 gives "Door12"), adds that layer's
	/// bit to the agent's walkable mask while resumed, then stops it after 0.01 seconds.
	/// </summary>
	public virtual IEnumerator waitAndMask(NavMeshAgent agent){
		var doorName = "Door";
		if(mNavLayer < 10)
			doorName += "0"+mNavLayer;
		else
			doorName += ""+mNavLayer;
		agent.Resume();
		agent.walkableMask = 1 << NavMesh.GetNavMeshLayerFromName(doorName) |agent.walkableMask;
		yield return new WaitForSeconds(0.01f);
		agent.Stop(true);
	}
}

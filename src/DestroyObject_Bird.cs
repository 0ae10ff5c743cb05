/*
 * Variant of the worker-counting obstacle that uses a single animated child and, when filled,
 * drops fallBallTransport instead of opening navmesh layers. Start repeats the base setup without
 * the collider scaling and keeps the transport hidden and physics-frozen. Update redraws the text
 * every frame, then on reaching the minimum frees every worker, runs the sink animation and starts
 * fallNormalRock, which lets the transport fall until it is near ground on layer 8 and then turns
 * it into a NavMeshAgent.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DestroyObject_Bird : DestroyObject {
	public GameObject fallBallTransport;
	
	/// <summary>
	/// Base Start is not called, so the collider scale is left unchanged here.
	/// </summary>
	public override void Start () {
		(fallBallTransport.GetComponent(typeof(Rigidbody)) as Rigidbody).isKinematic = true;
		(fallBallTransport.GetComponent(typeof(NavMeshAgent)) as NavMeshAgent).enabled = false;
		fallBallTransport.active = false;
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
		
		//Secret Count
		secretCountSound = new AudioSource[11];
		for(var j =0; j < 11; j++)
			secretCountSound[j] = (AudioSource)GameObject.Find("/00GameCamera/Sounds/sc"+j).GetComponent (typeof(AudioSource));
		
		// Only zarzaAnim01 is used; zarzaAnim02 and anim02 stay unassigned in this class.
		zarzaAnim01 = transform.FindChild("Planta_Fruto_Pega/Bird_Planta_Rota").transform;
		anim01 = (Animation)zarzaAnim01.GetComponent(typeof(Animation));
		zarzaAnim01.gameObject.active = false;
	}
	public override void addWorker(FollowerControllerWorker mWoker){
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
	public override IEnumerator CheckWorkers(){
		var found = false;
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
	public override void removeWorker(int indexOfWorker){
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
	public override IEnumerator waitAndCallAgain(FollowerControllerWorker mWorker){
		yield return new WaitForSeconds(0.1f);
		if(!mWorker.shouldFollow){
			mayaController.addWorker(mWorker);
			mWorker.shouldFollow = true;
		}
	}
	public override IEnumerator waitForDisable(){
		//enable the zarza floor thingies
		zarzaAnim01.gameObject.active = true;
		// The animation plays at a tenth of normal speed instead of double.
		anim01["Take 001"].speed = 0.1f;
		
		anim01.Play("Take 001");
		
		foreach(GameObject aRend in mRenders){
			aRend.active = false;
		}
		float amountY = 0;
		yield return new WaitForSeconds(0.5f);
		while(amountY > -2){
			Vector3 pos01 = zarzaAnim01.localPosition;
			pos01.y = zarzaAnim01.localPosition.y - Time.deltaTime * 0.4f;
			zarzaAnim01.localPosition = pos01;
			amountY -= Time.deltaTime *0.4f;
			yield return null;
		}
		zarzaAnim01.gameObject.active = false;
	}
	/// <summary>
	/// Unlike the base class, the text is written without a visibility check.
	/// </summary>
	public override void Update(){
		mUpdateText.text = ""+numWorkers+ "\n------\n"+minNumWorkers;
		mUpdateText2.text = ""+numWorkers+ "\n------\n"+minNumWorkers;
		if(numWorkers >= minNumWorkers){
			mUpdateText.active = false;
			mCollider.active = false;
			StartCoroutine(waitForDisable());
			for(var i = 0 ; i < 25; i++){
				if(numWorkersIndex[i] == 1){
					removeWorker(i);
				}
			}
			numWorkers = 0;
			// The guard inside fallNormalRock stops a second drop if the object is filled again.
			StartCoroutine(fallNormalRock());
		}
	}
	public override IEnumerator waitAndMask(NavMeshAgent agent){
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
	/// <summary>
	/// Activates the transport and lets its rigidbody fall, checking each frame how far below it
	/// the layer-8 surface is.
	/// </summary>
	public virtual IEnumerator fallNormalRock(){
		if(fallBallTransport.active){yield break;}
		fallBallTransport.active = true;
		
		(fallBallTransport.GetComponent(typeof(Rigidbody)) as Rigidbody).isKinematic = false;
		
		// Starting at 10000 guarantees at least one raycast; frames with no hit within 50 units
		// keep the previous distance, so the loop continues.
		float mDistance = 10000;
		while(mDistance > 3){
	        Vector3 origin = fallBallTransport.transform.position;
	        // Only colliders on layer 8 count as ground.
	        var layerMask = 1 << 8;
			RaycastHit hitInfo;
	        if (Physics.Raycast(origin, Vector3.up  * -1 , out hitInfo, 50 ,layerMask)){
	               mDistance = hitInfo.distance;
	        }
			yield return null;
		}
		
		(fallBallTransport.GetComponent(typeof(Rigidbody)) as Rigidbody).isKinematic = true;
		(fallBallTransport.GetComponent(typeof(NavMeshAgent)) as NavMeshAgent).enabled = true;
		Destroy(fallBallTransport.GetComponent(typeof(Rigidbody)) as Rigidbody);
	}
}

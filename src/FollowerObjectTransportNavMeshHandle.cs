/*
 * Moves a handle-like object on a NavMesh from a start point to a finish point and back, driving
 * an animation clip from its state. Once enough transporters are attached, it plays its own sound
 * and enters state 4, heading for the finish. On arrival it releases them all; each is handed back
 * to the player 0.1 seconds later through waitAndCallAgain. It then returns to the start in state
 * 5 at timeSpeed and stops in state 0. While parented to a platform, Update does nothing.
 * activePlatform passes the transporters on to the platform, and desactivePlatform restores the
 * agent.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;
using System;

[System.Serializable]
public class FollowerObjectTransportNavMeshHandle : FollowerObjectTransport {
	protected float sqrMagnitudSize = 10;
	protected float navRadius;
	public bool isForButton = false;
	public Transform finishTransform;
	public Transform startTransform;
	/// <summary>
	/// Both endpoints are read once in Start, so moving those transforms later does not change the
	/// route.
	/// </summary>
	private Vector3 finishPoint;
	private Vector3 startPoint;
	public Animation mAnimation;
	private MayaController mayaController;
	public float timeSpeed;

	/// <summary>
	/// Detaches the object and its animation from their parents so they no longer move with them.
	/// ClampForever makes the clip hold its last frame instead of wrapping.
	/// </summary>
	public override void Start () {
		toFollow = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
		mallaTransform = toFollow.Find("Maya");

		transportersArray = new FollowerControllerTransporter[25];
		numTransportersIndex = new int[25];
		for(int i = 0; i < 25; i ++)numTransportersIndex[i] = 0;

		controller = this.GetComponent<Rigidbody>();
		moveDirection = new Vector3(0,0,0);
		followState = 0;

		agent = GetComponent<NavMeshAgent>();
		agent.speed = speed;
		navRadius = agent.radius;
		
		transform.parent = null;
		
		startPoint = startTransform.position;
		finishPoint = finishTransform.position;
		
		//aniation
		mAnimation.gameObject.transform.parent = null;
		mAnimation.Play();
		mAnimation["Take 001"].wrapMode = WrapMode.ClampForever;

		mayaController = GameObject.FindGameObjectWithTag("Player").GetComponent<MayaController>();
		
		secretCountSound = new AudioSource[11];
		for(int i = 0; i < 11; i ++){
			secretCountSound[i] = GameObject.Find("/00GameCamera/Sounds/sc" + i).GetComponent<AudioSource>();
		}
	}

	/// <summary>
	/// Claims the first free slot of 25. The add that reaches minNumTransporters plays sc9; earlier
	/// adds play the sound indexed by the count before adding.
	/// </summary>
	public override void addTransporter(FollowerControllerTransporter mTransporter) {
		//primer añadi, lo añado a la lista
		if(this.numTransporters == 0){
			toFollow.GetComponent<MayaController>().addObject(GetComponent<FollowerObjectTransport>());
		}
		//busco uno de los slot libres
		for(int i = 0; i < 25; i ++){
			if(numTransportersIndex[i] == 0){
				numTransportersIndex[i] = 1;
				mTransporter.indexOnObject = i;
				transportersArray[i] = mTransporter;
				if(this.numTransporters + 1 == minNumTransporters){
					secretCountSound[9].Play();
				} else if(this.numTransporters < secretCountSound.Length){
					secretCountSound[this.numTransporters].Play();
				}

				this.numTransporters ++;
				StopCoroutine("CheckTransporters");
				StartCoroutine("CheckTransporters");
				break;

			}
		}

		checkAgentAnts(3);
	}

	public override IEnumerator CheckTransporters() {
		bool found = false;
		if(this.numTransporters < minNumTransporters){
			FollowerControllerTransporter[] mTransporters = FindObjectsOfType(typeof(FollowerControllerTransporter)) as FollowerControllerTransporter[];
			foreach(FollowerControllerTransporter t in mTransporters){
				if(t.transportState != 1 && t.transportState != 2 ){
					found = true;
					break;
				}
			}
		}
		yield return new WaitForSeconds(1);
		if(found == true){
			secretCountSound[10].Play();
		}
	}
	
	/// <summary>
	/// Releases every attached transporter without scheduling its return to the player.
	/// </summary>
	public override void unFollowAll_object() {
		for(int i = 0; i < 25; i++){
			if(numTransportersIndex[i] == 1){
				removeTransporter(i, false);
			}
		}
	}
	
	/// <summary>
	/// Returns the released transporter. When the count hits zero, the future count is also reset.
	/// The transporter rejoins the player only when shouldFollow is true.
	/// </summary>
	public virtual FollowerControllerTransporter removeTransporter(int indexOfTranspoerter, bool shouldFollow) {
		FollowerControllerTransporter mTransporter = transportersArray[indexOfTranspoerter];
		transportersArray[indexOfTranspoerter].restartStateWithoutDeleting();
		transportersArray[indexOfTranspoerter] = null;
		numTransportersIndex[indexOfTranspoerter] = 0;
		this.numTransporters --;
		futureNumTransporters --;
		if(this.numTransporters == 0){
			toFollow.GetComponent<MayaController>().removeObject(numFollower);
			futureNumTransporters = 0;
		}
		if(this.numTransporters < 0){
			this.numTransporters = 0;
			futureNumTransporters = 0;
		}

		if(shouldFollow){
			StartCoroutine(waitAndCallAgain(mTransporter));
		}
		return mTransporter;
	}
	
	/// <summary>
	/// Always schedules the released transporter to rejoin the player.
	/// </summary>
	public override FollowerControllerTransporter removeTransporter(int indexOfTranspoerter) {
		FollowerControllerTransporter mTransporter = transportersArray[indexOfTranspoerter];
		transportersArray[indexOfTranspoerter].restartStateWithoutDeleting();
		transportersArray[indexOfTranspoerter] = null;
		numTransportersIndex[indexOfTranspoerter] = 0;
		this.numTransporters --;
		futureNumTransporters --;
		if(this.numTransporters == 0){
			toFollow.GetComponent<MayaController>().removeObject(numFollower);
			futureNumTransporters = 0;
		}
		if(this.numTransporters < 0){
			this.numTransporters = 0;
			futureNumTransporters = 0;
		}

		StartCoroutine(waitAndCallAgain(mTransporter));
		return mTransporter;
	}
	
	/// <summary>
	/// After 0.1 seconds, only a transporter that is still not following is re-added and marked
	/// following, so one already reclaimed is not added twice.
	/// </summary>
	public virtual IEnumerator waitAndCallAgain(FollowerControllerTransporter mTransporter) {
		yield return new WaitForSeconds(0.1f);
		if(mTransporter.shouldFollow == false){
			mayaController.addTransporter(mTransporter);
			mTransporter.shouldFollow = true;
		}

	}

	/// <summary>
	/// Movement, animation and the label all pause while the object rides a platform.
	/// </summary>
	public override void Update () {
		if(inPlatform == false){
			StartCoroutine(normalMove());
			animation();
			if(mUpdateText.renderer.isVisible){
				mUpdateText.text = string.Empty + this.numTransporters + "\n------\n" + minNumTransporters;
			}
		}
	}

	/// <summary>
	/// With agent speed 5, state 4 plays the clip forward at 1.0 and state 5 plays it at -1.0 back
	/// toward the start. State 0 holds it at its first frame.
	/// </summary>
	public virtual void animation() {
		if(followState == 0){
			mAnimation["Take 001"].speed= 0;
			mAnimation["Take 001"].normalizedTime = 0;
		} else if(followState == 4){
			mAnimation.Play();
			mAnimation["Take 001"].speed= 0.2f * agent.speed;
		} else if(followState == 5){
			mAnimation.Play();
			mAnimation["Take 001"].speed= -0.2f * agent.speed;
		}
	}
	
	public virtual void checkAgentAnts(int mCase) {
	}
	
	/// <summary>
	/// There is no yield, so the whole body runs at call time and the empty enumerator only fills
	/// the return type. Each released transporter is scheduled to rejoin the player and also runs
	/// its own platform routine.
	/// </summary>
	public override IEnumerator activePlatform(Transform mPlatform) {
		agent.Stop(true);
		shouldFollow = false;
		followState = 0;
		FollowerControllerTransporter transporter;
		for(int i = 0; i < 25; i++){
			if(this.numTransportersIndex[i] == 1){
				transporter = removeTransporter(i);
				StartCoroutine(transporter.activePlatform(mPlatform));
			}
		}
		transform.parent = mPlatform;
		inPlatform = true;
		return UnityRuntimeServices.EmptyEnumerator;
	}

	/// <summary>
	/// Clearing inPlatform lets Update resume movement.
	/// </summary>
	public override void desactivePlatform () {
		transform.parent = null;
		inPlatform = false;
		StartCoroutine(waitAndDesactive());
	}

	/// <summary>
	/// Turning the agent off and on 0.1 seconds later restarts it from where the platform left the
	/// object.
	/// </summary>
	public virtual IEnumerator waitAndDesactive() {
		yield return new WaitForSeconds(0.1f);
		agent.enabled = false;
		agent.enabled = true;
	}

	public override IEnumerator normalMove() {

		// With enough transporters, the outward trip starts after a one-second wait. The object's
		// sound plays only on entering state 4.
		if(this.numTransporters >= minNumTransporters && followState != 4){//Si soy EL OBJETO
			yield return new WaitForSeconds(1);
			shouldFollow = true;
			if(followState != 4){
				followState = 4;
				GetComponent<AudioSource>().Play();
			}
		}
		
		int parImpar = 1;
		if(numFollower % 2 == 0){
			parImpar = 1;
		} else {
			parImpar = -1;
		}
		
		if(followState == 0){
			goToPoint = this.transform.position;
			agent.Stop(true);
		}
		if(followState == 4){
			agent.Resume();
			goToPoint = finishPoint;
		}
		if(followState == 5){
			agent.Resume();
			goToPoint = startPoint;
		}

		
		Vector3 positionWithouY = this.transform.position;
		positionWithouY.y = 0;
		Vector3 goToPointWithoutY = goToPoint;
		goToPointWithoutY.y = 0;
		
		if(shouldFollow){
			// Comparing against 0.01 squared means the object moves while more than 0.1 units
			// away, ignoring height.
			if((positionWithouY - goToPointWithoutY).sqrMagnitude > 0.01f){
				checkAgentAnts(1);
				agent.enabled = true;
				agent.speed = speed;
				if(followState == 5){
					// The return trip uses timeSpeed instead of speed.
					agent.speed = timeSpeed;
				}
				agent.Resume();
				agent.destination = goToPoint;
				yield break;
			}
		}
		// At the finish, state 5 starts with shouldFollow kept true and every transporter
		// released, so the return runs empty. Back at the start, the object stops in state 0,
		// ready for a new group. Both arrivals switch mCollider on.
		if(followState == 4){
			shouldFollow = true;
			followState = 5;
			for(int i = 0; i < 25; i ++){
				if(numTransportersIndex[i] == 1){
					removeTransporter(i);
				}
			}
			mCollider.enabled = true;
		} else if(followState == 5){
			mCollider.enabled = true;
			shouldFollow = false;
			followState = 0;
			agent.Stop(true);
		}


	}
	
	public override IEnumerator dissapear() {
		yield return new WaitForSeconds(1);
		this.gameObject.active = false;
	}
	
	public override void toPlaceTransport(Transform placeToFollow) {
		toFollowPlace = placeToFollow;
		followState = 2;
	}
}

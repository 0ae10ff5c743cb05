/*
 * Carries an object along a NavMesh once enough transporters are attached to it. addTransporter
 * puts each one in the first free slot of 25, adds the object to the player's MayaController list
 * on the first add, plays a count sound and calls checkAgentAnts. Update starts normalMove every
 * frame, which picks a target from followState. In state 0 the target is the object's own
 * position; in state 1 it is a formation spot beside the player; in state 2 it is a placed target.
 * On reaching a state-2 target, it releases every transporter and sets state 3.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class FollowerObjectTransportNavMesh : FollowerObjectTransport {
	protected float sqrMagnitudSize = 10;

	/// <summary>
	/// Needs the Player-tagged object, its child "Maya", a Rigidbody, a NavMeshAgent and the eleven
	/// sound objects sc0 to sc10 to exist in the scene. The child's axes orient the formation.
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

		secretCountSound = new AudioSource[11];
		for(int i = 0; i < 11; i ++){
			secretCountSound[i] = GameObject.Find("/00GameCamera/Sounds/sc" + i).GetComponent<AudioSource>();
		}
	}

	/// <summary>
	/// Sound example: with minNumTransporters 5, adds made at counts 0 to 3 play sc0 to sc3, and
	/// the add that makes five plays sc9. If all 25 slot flags are 1, the transporter isn't stored,
	/// but checkAgentAnts still runs.
	/// </summary>
	public override void addTransporter(FollowerControllerTransporter mTransporter) {
		//primer añadi, lo añado a la lista
		if(this.numTransporters == 0){
			Debug.Log("Add new object");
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
				// Stopping the check first means only the check started by the latest add can play
				// its sound.
				StopCoroutine("CheckTransporters");
				StartCoroutine("CheckTransporters");
				break;

			}
		}

		// Case 3 sets the transporters' agents to the opposite of the object's agent.
		checkAgentAnts(3);
	}

	/// <summary>
	/// Whether to play the sound is decided before the wait. It counts only while the object is
	/// short of transporters and some transporter in the scene has a state other than 1 or 2. In
	/// that case sc10 plays one second later.
	/// </summary>
	public override IEnumerator CheckTransporters() {
		Debug.Log("checkTransporter");
		bool found = false;
		if(this.numTransporters < minNumTransporters){
			FollowerControllerTransporter[] mTransporters = FindObjectsOfType(typeof(FollowerControllerTransporter)) as FollowerControllerTransporter[];
			foreach(FollowerControllerTransporter t in mTransporters){
				if(t.transportState != 1 && t.transportState != 2){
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
	/// The count is clamped at zero. When it reaches zero, the object is removed from the player's
	/// list by numFollower. Always returns null.
	/// </summary>
	public override FollowerControllerTransporter removeTransporter(int indexOfTranspoerter) {
		transportersArray[indexOfTranspoerter].restartStateWithoutDeleting();
		
		transportersArray[indexOfTranspoerter] = null;
		numTransportersIndex[indexOfTranspoerter] = 0;
		this.numTransporters --;
		futureNumTransporters --;
		if(this.numTransporters == 0){
			toFollow.GetComponent<MayaController>().removeObject(numFollower);
		}
		if(this.numTransporters < 0){this.numTransporters = 0;}
		return null;
	}

	/// <summary>
	/// Each frame's normalMove recomputes the target and agent state. The label shows current over
	/// required transporters only while rendered.
	/// </summary>
	public override void Update () {
		StartCoroutine(normalMove());
		if(mUpdateText.renderer.isVisible){
			mUpdateText.text = string.Empty + this.numTransporters + "\n------\n" + minNumTransporters;
		}
	}

	/// <summary>
	/// Keeps the transporters' agents opposite to the object's agent. Case 1 turns them off and
	/// case 2 turns them on, each only if the object's agent is in the checked state at call time.
	/// </summary>
	public virtual void checkAgentAnts(int mCase) {
		//Desactiva los Agentes cuando se para
		if(mCase == 1 && agent.enabled == false){
			for(int i = 0; i < 25; i++){
				if(numTransportersIndex[i] == 1){
					transportersArray[i].agent.enabled = false;
				}
			}
		}
		//Activa los Agentes cuando empieza
		if(mCase == 2 && agent.enabled){
			for(int i = 0; i < 25; i ++){
				if(numTransportersIndex[i] == 1){
					transportersArray[i].agent.enabled = true;
				}
			}
		}
		if(mCase == 3){
			Debug.Log("Add Transport");
			if(agent.enabled == false){
				Debug.Log("Agent parado");
				for(int i = 0; i < 25; i++){
					if(numTransportersIndex[i] == 1){
						transportersArray[i].agent.enabled = true;
					}
				}				
			} else if(agent.enabled){
				Debug.Log("Agent Moviendose");
				for(int i = 0; i < 25; i ++){
					if(numTransportersIndex[i] == 1){
						transportersArray[i].agent.enabled = false;
						Debug.Log("desactivande agent");
					}
				}
			}
		}
	}

	public override IEnumerator normalMove() {

		// Reaching the required count moves state 0 to state 1 after a one-second wait in this
		// run.
		if(followState == 0 && this.numTransporters >= minNumTransporters){//Si soy EL OBJETO
			yield return new WaitForSeconds(1);
			shouldFollow = true;
			followState = 1;

		}
		
		if(this.numTransporters < minNumTransporters){
			shouldFollow = false;
			followState = 0;
		}

		// Even numFollower values stand right of the child's axis and odd ones left, with each
		// pair five units further back. For example, numFollower 3 gives right × -3 plus forward ×
		// 1 × -5.
		int parImpar = 1;
		if(numFollower % 2 == 0){
			parImpar = 1;
		} else {
			parImpar = -1;
		}
		
		if(followState == 0){
			goToPoint = this.transform.position;
		}
		if(followState == 1){
			goToPoint = toFollow.position + mallaTransform.right * 3 * parImpar + mallaTransform.forward * (numFollower / 2) * -5;
		}
		if(followState == 2){
			goToPoint = toFollowPlace.position;
		}
		
		Vector3 positionWithouY = this.transform.position;
		positionWithouY.y = 0;
		Vector3 goToPointWithoutY = goToPoint;
		goToPointWithoutY.y = 0;
		
		// Comparing against 0.25 squared means the object only moves while more than 0.5 units
		// away, ignoring height.
		if(shouldFollow){
			if((positionWithouY - goToPointWithoutY).sqrMagnitude > 0.25f){
				checkAgentAnts(1);
				agent.enabled = true;
				agent.speed = speed;
				agent.Resume();
				agent.destination = goToPoint;
				yield break;
			}
		}
		checkAgentAnts(2);
		agent.enabled = false;
		// Arriving in state 2 sets state 3 and releases each transporter, so the release happens
		// once per placement.
		if(followState == 2){
			followState = 3;
			for(int i = 0; i < 25; i ++){
				if(numTransportersIndex[i] == 1){
					removeTransporter(i);
				}
			}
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

/*
 * Moves a follower with a NavMeshAgent toward a slot in a formation behind toFollow. Start copies
 * speed into the agent. Each Update first computes the slot and drives the agent, then picks the
 * Move or Idle animation from the moving flag and distance that step left.
 */
using UnityEngine;
public class FollowerControllerNavMesh : FollowerController {
	protected NavMeshAgent agent;
	   
	public FollowerControllerNavMesh()
	{

	}
	
	  public override void Start () {
		base.Start();
		agent = (NavMeshAgent)this.GetComponent(typeof(NavMeshAgent));
		agent.speed = speed;
		
 	}
	
	
	public override void Update()
	{
		normalMove();
		animation();
	}
	
	public virtual void FixedUpdate()
	{
	}
	
	public override void animation()
	{
		if(moving)
			{
				if(mDistance > 7)
					anim["Move"].speed = 1;
				else if(mDistance > 1)
					anim["Move"].speed = .9f;
				anim.CrossFade("Move",.1f);
			}
			else 
				anim.CrossFade("Idle",.1f);
	}
	
	public override void normalMove()
	{
		// The formation has rows of five. For example, numFollower 7 gives row 1 and column 2, so
		// the slot is 2 forward units behind toFollow with a right offset of 0. Columns 0 to 4
		// span −2 to +2 to the right.
		int numInFila = numFollower/5;
		int numInColumn = numFollower - (numInFila * 5);
		
		goToPoint = toFollow.position - ((mallaTransform.forward * numInFila) + (mallaTransform.forward * 1))
				+ (( mallaTransform.right * numInColumn * 1) - (mallaTransform.right * 2));
				
		// This is a squared distance, so thresholds 7 and 2 compare against squared lengths.
		mDistance = (this.transform.position - goToPoint).sqrMagnitude;
		
		if(shouldFollow && mDistance > 7)
		{
			agent.speed = speed;
			moving = true;
			slowDown = 1;
			agent.Resume();
			agent.destination = goToPoint;
		}
		else if (shouldFollow && mDistance > 2)
		{
			// Within the near band, slowDown grows 5 per second and divides speed. It goes back to
			// 1 when the follower is far again.
			slowDown += Time.deltaTime * 5;
			 agent.speed = speed/ slowDown;
			
			moving = true;
			agent.Resume();
			agent.destination = goToPoint;
 		}
		else if (moving)
		{
			agent.Stop(true);
			moving = false;
		}
			
		//calculating rotation if we want.
		Vector3 d = agent.velocity;
		d.y =0;
		if(moving && d != Vector3.zero)
		{
			Quaternion rotation = Quaternion.LookRotation(d);
			// The mesh turns only when it is more than 2 degrees off the direction of travel.
			if(Quaternion.Angle(mesh.rotation,rotation) > 2)
				mesh.rotation = Quaternion.Lerp(mesh.rotation, rotation, Time.deltaTime * 10);
		}
		
	}
	

	}

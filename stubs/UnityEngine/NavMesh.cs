// Stand-in for the engine's navigation: an agent walks straight toward its destination at its speed, turning
// at its angular speed; paths are always complete; layer names come from src/ProjectSettings/NavMeshLayers.txt.
using System;

namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	// There are no off-mesh links: agents walk straight.
	public struct OffMeshLinkData
	{
		public Vector3 startPos { get { return Vector3.zero; } }
		public Vector3 endPos { get { return Vector3.zero; } }
	}

	public sealed class NavMeshPath
	{
		internal NavMeshPathStatus pathStatus = NavMeshPathStatus.PathInvalid;

		public NavMeshPathStatus status { get { return pathStatus; } }
	}

	public static class NavMesh
	{
		static string[] layers;

		public static int GetNavMeshLayerFromName(string layerName)
		{
			if (layers == null) layers = Engine.ProjectSetting("NavMeshLayers.txt");
			return Array.IndexOf(layers, layerName);
		}
	}

	public class NavMeshAgent : Behaviour
	{
		Vector3 target;
		bool hasTarget;
		bool stopped;
		// Degrees a second the agent turns toward its way, the engine's default.
		float angularSpeed = 120f;

		public float speed { get; set; } = 3.5f;
		public float acceleration { get; set; } = 8f;
		public float radius { get; set; } = 0.5f;
		public int walkableMask { get; set; } = -1;
		public Vector3 velocity { get; set; }

		public Vector3 destination
		{
			get { return hasTarget ? target : transform.position; }
			set { target = value; hasTarget = true; }
		}

		public float remainingDistance
		{
			get { return hasTarget ? Flat(target - transform.position).magnitude : 0f; }
		}

		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
		public bool isOnOffMeshLink { get { return false; } }
		public OffMeshLinkData currentOffMeshLinkData { get { return new OffMeshLinkData(); } }

		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			path.pathStatus = NavMeshPathStatus.PathComplete;
			return true;
		}

		public void CompleteOffMeshLink() { }
		public void Stop() { Stop(false); }

		public void Stop(bool stopUpdates)
		{
			stopped = true;
			velocity = Vector3.zero;
		}

		public void Resume() { stopped = false; }

		static Vector3 Flat(Vector3 v) { v.y = 0; return v; }

		// Enabled again, an agent is placed on the nav mesh: on the highest top of the still scenery
		// under it (a body that fell and was made kinematic above the ground lands on it).
		internal override void EnabledChanged()
		{
			if (!enabled) return;
			Vector3 p = transform.position;
			float top = float.NegativeInfinity;
			foreach (Collider c in Physics.LiveColliders())
			{
				Bounds b = c.bounds;
				if (c.isTrigger || c.transform.Root() == transform.Root() || Physics.Moving(c)) continue;
				if (p.x >= b.min.x && p.x <= b.max.x && p.z >= b.min.z && p.z <= b.max.z && b.max.y <= p.y + 0.5f && b.max.y > top) top = b.max.y;
			}
			if (top > float.NegativeInfinity) transform.position = new Vector3(p.x, top, p.z);
		}

		internal override void Advance(float deltaTime)
		{
			if (!enabled || stopped || !hasTarget || deltaTime <= 0) return;
			Vector3 toTarget = Flat(target - transform.position);
			float step = speed * deltaTime;
			if (toTarget.magnitude <= step)
			{
				transform.position = transform.position + toTarget;
				velocity = Vector3.zero;
				return;
			}
			Vector3 direction = toTarget.normalized;
			velocity = direction * speed;
			transform.position = transform.position + direction * step;
			Quaternion way = Quaternion.LookRotation(direction);
			float angle = Quaternion.Angle(transform.rotation, way), most = angularSpeed * deltaTime;
			transform.rotation = angle <= most ? way : Quaternion.Lerp(transform.rotation, way, most / angle);
		}
	}
}

// Stand-in for the PlayHaven ads / more-games service, which can't be had: it shows nothing and records
// what was asked of it.
using UnityEngine;

namespace PlayHaven
{
	public class PlayHavenContentRequester : MonoBehaviour
	{
		public int preFetchCount;
		public int requestCount;

		public void PreFetch()
		{
			preFetchCount++;
			Debug.Log("[PlayHaven] prefetch");
		}

		public void Request()
		{
			requestCount++;
			Debug.Log("[PlayHaven] request");
		}
	}
}

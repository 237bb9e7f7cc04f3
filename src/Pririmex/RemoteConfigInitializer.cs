/*
 * Awake runs Fetch, which only writes start and end log lines; FetchRemoteConfigComplete logs a
 * task's outcome from its state.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace Pririmex
{
	public class RemoteConfigInitializer : MonoBehaviour
	{
		public RemoteConfigEvent fetchCompleteEvent;

		private void Awake()
		{
			Fetch();
		}

		public void Fetch()
		{
            Debug.Log("[RemoteConfigInitializer] Fetch Start");

            Debug.Log("[Firebase] FirebaseRemoteConfig.FetchAsync");
            Debug.Log("[RemoteConfigInitializer] Fetch End");
        }

		private void FetchRemoteConfigComplete(Task fetchTask)
		{
            Debug.Log("[Firebase] fetchComplete");
			// Canceled and faulted are tested first because IsCompleted is also true for those
			// tasks, so the last branch means success.
			if (fetchTask.IsCanceled)
			{
				Debug.Log("[Firebase] Fetch canceled.");
			}
			else if (fetchTask.IsFaulted)
			{
				Debug.Log("[Firebase] Fetch encountered an error.");
			}
			else if (fetchTask.IsCompleted)
			{
				Debug.Log("[Firebase] Fetch completed successfully!");
			}
		}
	}
}

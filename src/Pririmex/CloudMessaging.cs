/*
 * Logs a pair of lines on wake, and logs the pause flag each time the app pauses or resumes.
 */
using UnityEngine;

namespace Pririmex
{
	public class CloudMessaging : MonoBehaviour
	{
		private void Awake()
		{
			Debug.Log("[CloudMessaging] Awake start");
			Debug.Log("[CloudMessaging] Awake end");
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			Debug.Log("OnApplicationPause pauseStatus=" + pauseStatus);
		}
	}
}

// Stand-in for the Unity Cloud bug-reporting SDK: a client that is only configured, and the monitor base class that logs a trigger.
using UnityEngine;

namespace Unity.Cloud.BugReporting.Components
{
	public class BugReportingClient
	{
	}
}

namespace Unity.Cloud.BugReporting.Plugin
{
	public static class UnityBugReporting
	{
		public static Unity.Cloud.BugReporting.Components.BugReportingClient CurrentClient { get; private set; }

		public static void Configure()
		{
			CurrentClient = new Unity.Cloud.BugReporting.Components.BugReportingClient();
			Debug.Log("UnityBugReporting: configured");
		}
	}
}

public class BugReportingMonitor : MonoBehaviour
{
	public void Trigger()
	{
		Debug.Log("UnityBugReporting: bug report triggered by " + GetType().Name);
	}
}

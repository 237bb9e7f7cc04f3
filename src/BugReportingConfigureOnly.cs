/*
 * Configures the Unity Cloud bug reporting client at startup, but only when no client exists yet.
 */
using Unity.Cloud.BugReporting;
using UnityEngine;

public class BugReportingConfigureOnly : MonoBehaviour
{
	void Start()
	{
		if (Unity.Cloud.BugReporting.Plugin.UnityBugReporting.CurrentClient == null)
		{
			Unity.Cloud.BugReporting.Plugin.UnityBugReporting.Configure();
		}
	}
}

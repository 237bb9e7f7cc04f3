// Game events for analytics; with no analytics service here each event is logged.
using UnityEngine;

public class AnalyticsManager : UniqueObject<AnalyticsManager>
{
	protected override void OnAwake()
	{
	}

	public void Send(string eventName, int value1 = -1, int value2 = -1)
	{
		Debug.Log("AnalyticsManager::Send EventName=" + eventName + " value1=" + value1 + " value2=" + value2);
	}
}

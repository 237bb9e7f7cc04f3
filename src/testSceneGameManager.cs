/*
 * Saves the time through the object named TimeManager on pause or quit. On resume it loads that
 * time, shows the measured background seconds on the Text named sleepSecText and tells ExecManager
 * to load. All three objects are found by name.
 */
using UnityEngine;
using UnityEngine.UI;


public class testSceneGameManager : MonoBehaviour
{
	private void Start()
	{

	}

	private void Update()
	{

	}

	private void OnApplicationQuit()
	{
		GameObject.Find("TimeManager").SendMessage("Save");
	}


	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus == false)
		{
			GameObject.Find("TimeManager").SendMessage("Load");
			GameObject.Find("sleepSecText").GetComponent<Text>().text = "バックグラウンドにいた秒数 : " + GameObject.Find("TimeManager").GetComponent<TimeManager>().GetSleepSec().ToString();
			GameObject.Find("ExecManager").SendMessage("Load");
		}

		if (pauseStatus)
		{
			GameObject.Find("TimeManager").SendMessage("Save");
		}
	}

}

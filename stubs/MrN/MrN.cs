// Stand-in for the MrN ad and privacy-consent SDK: logs each request and reports every reward video as watched.
using System;
using UnityEngine;

public class MrN
{
	static MrN instance;

	public static MrN GetInstance()
	{
		if (instance == null)
		{
			instance = new MrN();
		}
		return instance;
	}

	public void ShowRewardAD(string placement, Action onRewarded)
	{
		Engine.Print("MrN: ShowRewardAD " + placement + " (video watched)");
		onRewarded?.Invoke();
	}

	public void Login()
	{
		Engine.Print("MrN: Login");
	}

	public void ShowYinsi()
	{
		Engine.Print("MrN: ShowYinsi");
	}
}

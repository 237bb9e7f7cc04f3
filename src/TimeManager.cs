/*
 * Measures the real time between Save and Load through PlayerPrefs, so the game can tell how long
 * it spent in the background. In debug builds the enum settings speed things up: gameSpeed is
 * forced into Time.timeScale every frame, and backgroundTime multiplies the measured seconds.
 */
using System;
using UnityEngine;

//現在時刻やゲーム時間、バックグラウンド時間を管理する。

public class TimeManager : UniqueObject<TimeManager>
{
	private double sleepSec;

	[Serializable]
	public enum BackgroundTime
	{
		通常                = 1,
		バックグラウンドでの１秒を１分   = 60,
		バックグラウンドでの１秒を１時間 = 3600,
		バックグラウンドでの１秒を１日   = 3600 * 24,
	}

	public BackgroundTime backgroundTime = BackgroundTime.通常;

	[Serializable]
	public enum GameSpeed
	{
		通常        = 1,
		ゲーム中の１秒を5秒  = 5,
		ゲーム中の１秒を10秒 = 10,
		ゲーム中の１秒を30秒 = 30,
		ゲーム中の１秒を60秒 = 60,
		ゲーム中の１秒を90秒 = 90,
	}
	public GameSpeed gameSpeed = GameSpeed.通常;

	protected override void OnAwake()
	{
		if (Debug.isDebugBuild == true)
		{
			Time.timeScale = (float)gameSpeed;
		}
	}

	private void Start()
	{
		if (Debug.isDebugBuild == true)
		{
			Time.timeScale = (float)gameSpeed;
		}
	}

	// Update is called once per frame
	private void Update()
	{
		if (Debug.isDebugBuild == true)
		{
			Time.timeScale = (float)gameSpeed;
		}
	}

	public long GetNowTime()
	{
		return DateTime.Now.Ticks;
	}

	public double GetElapseSec(long from)
	{
		//1秒は10,000,000tick
		double totalSec = (DateTime.Now.Ticks - from) / 10000000.0;

		if (Debug.isDebugBuild == true)
		{
			return totalSec * (int)backgroundTime;
		}

		return totalSec;
	}

	public double GetSleepSec()
	{
		return sleepSec;
	}

	public void Save()
	{
		// The key includes the GameObject name, so Save and Load must run on objects with the same
		// name.
		PlayerPrefs.SetString(name + "time", GetNowTime().ToString());
	}


	public void Load()
	{
		if (PlayerPrefs.HasKey(name + "time"))
		{
			long t = Convert.ToInt64(PlayerPrefs.GetString(name + "time"));
			sleepSec = GetElapseSec(t);
			sleepSec = Mathf.Max(0, (float)sleepSec);
		}
	}
}

// Scene "main", the core: start and resume (M1), the day clock and the night (M2), the back key to the title (M13).
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Main-scene tests: a fresh start and resume, the day clock, the night leading into the next day,
/// and the back key to the title.
/// </summary>
public class MainSceneTests
{
	/// <summary>
	/// Reads the number text of one section of the top bar.
	/// </summary>
	static string Top(string section) => Play.Find("Canvas-top/DocumentRoot/" + section + "/TEXT_num").GetComponent<Text>().text;

	[Fact]
	public void M1_FreshSaveShowsStartNumbersAndRestartResumes()
	{
		// A plain Play, not Played, so the save is fresh and the tutorial is still on.
		using var p = new Play();
		p.Enter();
		Assert.Equal(("300", "0", "1"), (Top("SECTION_coin"), Top("SECTION_ticket"), Top("SECTION_magicalClock")));
		Assert.Equal("8/1", DayManager.instance.dayText.text);
		Assert.True(GameManager.instance.isTutorial);
		GameManager.instance.isTutorial = false;
		GameManager.instance.AddCoin(55);
		GameManager.instance.AddLotteryTicket(3);
		// Restart quits, which saves, so the resumed numbers must be 300 + 55 coins and 0 + 3
		// tickets, still on the first day.
		p.Restart();
		p.Enter();
		Assert.Equal(("355", "3", "1"), (Top("SECTION_coin"), Top("SECTION_ticket"), Top("SECTION_magicalClock")));
		Assert.Equal("8/1", DayManager.instance.dayText.text);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void M2_WaitingMovesTheClock()
	{
		using var p = Play.Played();
		float remain = DayManager.instance.GetRemainTime();
		Quaternion needle = DayManager.instance.timeNeedle.rectTransform.rotation;
		p.Wait(60);
		// A 60-second wait must take 60 seconds off the remaining time, within 1 second either
		// way.
		Assert.InRange(remain - DayManager.instance.GetRemainTime(), 59f, 61f);
		Assert.NotEqual(needle.eulerAngles.z, DayManager.instance.timeNeedle.rectTransform.rotation.eulerAngles.z);
	}

	[Fact]
	public void DayEndsInTheNightThenTheNextDay()
	{
		using var p = Play.Played();
		DayManager.instance.GotoNight();
		p.Wait(1);
		Assert.True(DayManager.instance.GetIsNightEvent());
		Assert.NotNull(Play.Find("Canvas-nightEvent/ViewObserver_NightEvent/SECTION_clock"));
		// The night's windows are cleared by their close button, or by a tap when none is open,
		// for at most 40 rounds until the dawn text appears.
		for (int i = 0; i < 40 && Play.Find("SECTION_dawnText") == null; i++)
		{
			string close = new[] { "Canvas-story", "Canvas-memory", "Canvas-itemPopup" }.Select(c => c + "/DocumentRoot/BUTTON_close").FirstOrDefault(b => Play.Find(b) != null);
			if (close != null) p.Click(close);
			else p.host.Tap();
			p.Wait(1);
		}
		Assert.NotNull(Play.Find("SECTION_dawnText"));
		p.Wait(1.5f);
		Assert.Equal("8/2", DayManager.instance.dayText.text);
		p.host.Tap();
		p.Wait(1);
		Assert.Null(Play.Find("Canvas-nightEvent"));
		Assert.Equal(2, DayManager.instance.GetDay());
		Assert.False(DayManager.instance.GetIsNightEvent());
		// The new day starts with a full day's remaining time again, above 7000.
		Assert.True(DayManager.instance.GetRemainTime() > 7000);
	}

	[Fact]
	public void M13_BackKeyOpensBackToTitleWhichSavesAndResumes()
	{
		using var p = Play.Played();
		GameManager.instance.AddCoin(70);
		p.host.Key(KeyCode.Escape);
		p.Click("Canvas-backTitle/DocumentRoot/BUTTON_title");
		p.Wait(1);
		Assert.Equal("top", SceneManager.GetActiveScene().name);
		// Going back to the title saves the coins (300 + 70), and entering again shows them.
		Assert.Equal(370, PlayerPrefs.GetInt("gameManager_nowCoin"));
		p.Enter();
		Assert.Equal("370", Top("SECTION_coin"));
	}
}

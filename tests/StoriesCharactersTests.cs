// Scene "main": the character book and story replay (M10), the endings (M11), the magical clock (M12) and the rules they rest on.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests of the character book and story replay, the last night's endings, the magical clock's
/// turn-back, and the ten clocks given once each loop.
/// </summary>
public class StoriesCharactersTests
{
	const string List = "Canvas-character/DocumentRoot/SECTION_list/ScrollView/Viewport/Content/", Page = "Canvas-character/SECTION_popup/DocumentRoot/";
	const string Letter = "Canvas-ending/SECTION_ending/ScrollView/Viewport/Content/BUTTON_letter", Use = "Canvas-top/DocumentRoot/SECTION_magicalClock/BUTTON_use";
	/// <summary>
	/// Close buttons of the windows the night can open; the first one found is pressed.
	/// </summary>
	static readonly string[] Closes = { "Canvas-story/DocumentRoot/BUTTON_close", "Canvas-memory/DocumentRoot/BUTTON_close", "Canvas-itemPopup/DocumentRoot/BUTTON_close" };

	static int Clocks => GameManager.instance.nowMagicClock;

	// The last day's night (the debug function), played through its windows until the ending's letter shows.
	static void LastNight(Play p)
	{
		// Jumps to the last day's night, then clears a window or taps, for at most 60 rounds,
		// until the letter shows.
		DayManager.instance.DebugSkipEndDay();
		for (int i = 0; i < 60 && !Play.Find(Letter); i++)
		{
			p.Wait(1);
			string close = Closes.FirstOrDefault(c => Play.Find(c));
			if (close != null) p.Click(close); else p.host.Tap();
		}
		p.Wait(2);
	}

	// The top bar's clock count pressed (the "went out" notice of a trip that started meanwhile is tapped away first).
	static void UseClock(Play p)
	{
		// The trip notice is tapped away only when present, since a stray tap would otherwise land
		// elsewhere.
		if (Play.Find("Canvas-information")) p.host.Tap();
		p.Click(Use);
		// Six seconds lets the turn-back finish.
		p.Wait(6);
	}

	[Fact]
	public void M10_TheBookListsCharactersAndThePageReplaysAStory()
	{
		using var p = Play.Played();
		StoryManager.instance.OnIsGet(0);
		p.Click("ViewObserver_GlobalIcon/DocumentRoot/BUTTON_character");
		Transform[] nodes = Play.Find(List).GetComponentsInChildren<Transform>().Where(t => t.name == "node(Clone)").ToArray();
		// One node per story sheet, in the same order as charaInfoList. Locked characters show
		// "???", and the new mark follows isNew.
		Assert.Equal(StoryManager.instance.storyDataParamList.sheets.Count, nodes.Length);
		for (int i = 0; i < nodes.Length; i++)
		{
			Assert.Equal(CharacterManager.instance.charaInfoList[i].isLock, nodes[i].GetChild(2).GetChild(0).GetComponent<Text>().text == "???");
			Assert.Equal(CharacterManager.instance.isNew[i], nodes[i].Find("IMAGE_cmn_new").gameObject.activeSelf);
		}
		p.Click(List + "node(Clone)/BUTTON_detail");
		// With story 0 owned, the first page shows one of five stories. The normal-end button
		// stays off until an ending has been seen.
		Assert.Equal(("そーすけ", "1/5"), (Play.Text(Page + "TEXT_name"), Play.Text(Page + "TEXT_storyNum")));
		Assert.False(Play.Find(Page + "BUTTON_normalEnd").GetComponent<Button>().interactable);
		p.Click(Page + "ScrollView/Viewport/Content/node(Clone)/BUTTON_story");
		p.Wait(2);
		Assert.Equal(("そーすけ", "そーすけの話1。"), (Play.Text("Canvas-story/DocumentRoot/SECTION_window/TEXT_talker"), Play.Text("Canvas-story/DocumentRoot/SECTION_window/TEXT_message")));
		p.host.Tap();
		p.Wait(2);
		Assert.Equal("おばあちゃん", Play.Text("Canvas-story/DocumentRoot/SECTION_window/TEXT_talker"));
		p.Click(Closes[0]);
		Assert.False(Play.Find("Canvas-story"));
		Assert.True(Play.Find(Page + "TEXT_name"));
		// Opened again, the page's picture keeps one animation.
		p.Click(Page + "BUTTON_close");
		p.Click(List + "node(Clone)/BUTTON_detail");
		// Reopening must not add a second SpriteAnimation to the picture.
		Assert.Single(Play.Find(Page + "image_chara").GetComponents<SpriteAnimation>());
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void M11_TheLastNightEndsTheLoopAndTheNextStartGivesTenClocks()
	{
		using var p = Play.Played();
		LastNight(p);
		// Without the extra collections or story 207, the ending letter is number 2.
		Assert.Equal("手紙（エンディング2）", Play.Text("Canvas-ending/SECTION_ending/ScrollView/Viewport/Content/SECTION_letter/TEXT_letter"));
		p.Click(Letter);
		p.Wait(4);
		Assert.True(Play.Find("Canvas-ending/SECTION_ending/IMAGE_congratulations"));
		p.host.Tap();
		p.Wait(3);
		Assert.Equal("top", SceneManager.GetActiveScene().name);
		p.Enter();
		// The loop restarts at day 1 with loopCount 1, and the clocks are 1 + 10 = 11.
		Assert.Equal((1, 1), (DayManager.instance.loopCount, DayManager.instance.GetDay()));
		Assert.True(Play.Find("ViewObserver_GlobalIcon/SECTION_magicalClockAdd"));
		Assert.Equal("11", Play.Text("Canvas-top/DocumentRoot/SECTION_magicalClock/TEXT_num"));
		p.host.Tap();
		p.Click("ViewObserver_GlobalIcon/DocumentRoot/BUTTON_character");
		p.Click(List + "node(Clone)/BUTTON_detail");
		// The seen ending can now be replayed from the book.
		p.Click(Page + "BUTTON_normalEnd");
		p.Wait(7);
		Assert.Equal("手紙（エンディング2）", Play.Text("Canvas-ending/SECTION_ending/ScrollView/Viewport/Content/SECTION_letter/TEXT_letter"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void M12_TheClockOnTheTopBarTurnsBackADay()
	{
		using var p = Play.Played();
		// On day 5 one clock turns back to 8/4 and leaves 0. With none left, pressing again stays
		// on day 4 and brings no night.
		DayManager.instance.SetDay(5);
		p.Wait(30);
		UseClock(p);
		Assert.Equal(("8/4", 0), (DayManager.instance.dayText.text, Clocks));
		p.host.Tap();
		p.Wait(1);
		Assert.Equal((4, "0"), (DayManager.instance.GetDay(), Play.Text("Canvas-top/DocumentRoot/SECTION_magicalClock/TEXT_num")));
		Assert.False(Play.Find("Canvas-nightEvent"));
		UseClock(p);
		Assert.Equal((4, false), (DayManager.instance.GetDay(), (bool)Play.Find("Canvas-nightEvent")));
		Assert.Empty(Engine.exceptions);
	}

	[Theory]
	[InlineData(true, false, 0)]
	[InlineData(true, true, 2)]
	public void TheLastNightPicksTheEndingFromCollectionsAndStoriesHeld(bool collections, bool story207, int ending)
	{
		using var p = Play.Played();
		// The Theory's ending is an index counted from 0, and the letter shows it plus 1.
		if (collections) CollectionManager.instance.collectionCount[29] = CollectionManager.instance.collectionCount[30] = 1;
		if (story207) StoryManager.instance.OnIsGet(207);
		LastNight(p);
		Assert.Equal("手紙（エンディング" + (ending + 1) + "）", Play.Text("Canvas-ending/SECTION_ending/ScrollView/Viewport/Content/SECTION_letter/TEXT_letter"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TheTenClocksComeOncePerLoop()
	{
		using var p = Play.Played();
		DayManager.instance.loopCount = 1;
		// loopCount 1 and the saved flag make the next start give ten clocks: 1 + 10 = 11. The
		// second restart stays at 11, so the grant isn't repeated.
		SaveManager.instance.Write("AddMagicalClock", true);
		p.Restart();
		p.Enter();
		Assert.Equal(11, Clocks);
		p.host.Tap();
		p.Restart();
		p.Enter();
		Assert.Equal((11, 1), (Clocks, DayManager.instance.loopCount));
		Assert.False(Play.Find("ViewObserver_GlobalIcon/SECTION_magicalClockAdd"));
	}
}

// Scene "main": trips and their results (M7), the map (M8), the tutorial (M3) and the trip rules they rest on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TripsMapTests
{
	/// <summary>
	/// Path prefixes for the bag window, the map popup and the place section of the map.
	/// </summary>
	const string Bag = "Canvas-bag/DocumentRoot/", Popup = "Canvas-mapPopup/DocumentRoot/", Map = "Canvas-map/DocumentRoot/SECTION_place/";
	/// <summary>
	/// Item ids the tests pack or count; slots 4 and 5 take the destination items, so (School,
	/// Home) draws the hill and then home, while (School, School) draws the hill twice.
	/// </summary>
	const int School = 24, Home = 22, Bicycle = 11, Skates = 38, Insect = 8, Sister = 15, Lunch = 2;

	/// <summary>
	/// True when the hierarchy path resolves to an object.
	/// </summary>
	static bool Shown(string path) => Play.Find(path) != null;
	/// <summary>
	/// Maps each event id of the current trip to the PLACE column of its parameter row, in trip
	/// order.
	/// </summary>
	static string[] Places => OdekakeManager.instance.odekakeEventList.Select(e => OdekakeManager.instance.odekakeEventParamList.param[e].PLACE).ToArray();

	// Packs the bag through its window: slot 0 gets the first food, the other slots the given items (bought or won before).
	static void Pack(Play p, params (int slot, int item)[] items)
	{
		// Adds the items to the stock first, grouped by id so a repeated id gets its full count:
		// (4, School), (5, School) adds 2 of School.
		foreach (var g in items.GroupBy(i => i.item)) ItemManager.instance.AddItem(g.Key, g.Count());
		p.Click("ViewObserver_GlobalIcon/DocumentRoot/BUTTON_bag");
		// Only the slot is clicked; the item equipped is whichever node the popup path resolves
		// to, so each slot's popup must offer the intended item.
		foreach (int slot in new[] { 0 }.Concat(items.Select(i => i.slot)))
		{
			p.Click(Bag + "BUTTON_item" + slot);
			p.Click("Canvas-bagPopup/DocumentRoot/ScrollView/Viewport/Content/node(Clone)/BUTTON_equip");
		}
		// The second click on the bag button closes the window again.
		p.Click("ViewObserver_GlobalIcon/DocumentRoot/BUTTON_bag");
	}

	static void GoOut(Play p)
	{
		// Polls in ten-second steps, at most 300 seconds, until the boy is out, then asserts he is
		// and that the went-out notice is shown.
		for (int i = 0; i < 30 && !OdekakeManager.instance.isOut(); i++) p.Wait(10);
		Assert.True(OdekakeManager.instance.isOut());
		Assert.True(Shown("Canvas-information/DocumentRoot/SECTION_wentOut"));
	}

	static void ComeBack(Play p)
	{
		p.host.Tap();
		// Waits one second past the trip's remaining time, so the return has fired when the
		// comeBack notice is checked.
		p.Wait(OdekakeManager.instance.GetRemainTime() + 1);
		Assert.False(OdekakeManager.instance.isOut());
		Assert.True(Shown("Canvas-information/DocumentRoot/SECTION_comeBack"));
	}

	// Plays the result chain as a player does: close buttons where the window has one, taps elsewhere. Returns the windows it met, one entry a step.
	static List<string> Result(Play p)
	{
		var seen = new List<string>();
		// Runs at least once (i == 0) even if the result is already marked ended, then keeps going
		// while it has not ended or the put-back window is still shown, capped at 60 steps.
		for (int i = 0; i < 60 && (!OdekakeResultManager.instance.isResultEnd || Shown("Canvas-putBackItem") || i == 0); i++)
		{
			// A window shown over several steps is recorded once per step, so callers either make
			// a set of it or count entries.
			foreach (string w in new[] { "Canvas-informationMemory", "Canvas-memory", "Canvas-story", "Canvas-slideCollection", "Canvas-itemPopup", "Canvas-reward", "Canvas-putBackItem" }) if (Shown(w)) seen.Add(w);
			// Takes the first of these three windows whose close button is shown; any other window
			// is advanced by a tap.
			string close = new[] { "Canvas-memory", "Canvas-story", "Canvas-itemPopup" }.Select(w => w + "/DocumentRoot/BUTTON_close").FirstOrDefault(Shown);
			if (close != null) p.Click(close); else p.host.Tap();
			p.Wait(1);
		}
		Assert.True(OdekakeResultManager.instance.isResultEnd);
		return seen;
	}

	[Fact]
	public void M7_APackedBagSendsTheBoyOutAndHisResultChainIsKept()
	{
		using var p = Play.Played();
		// Day 3, with the first stories at home and Don's first read: grandma's second story is left at home (a lunch box), the hill's left give a collection.
		DayManager.instance.SetDay(3);
		// Marks story 1 of each of these four characters as got, so the trip can move on to their
		// following stories.
		foreach (string c in new[] { "おばあちゃん", "父さん", "おばちゃん", "ドン" })
			StoryManager.instance.OnIsGet(CharacterManager.instance.GetCharaId(c), StoryManager.instance.GetStoryIndexFromID(CharacterManager.instance.GetCharaId(c), 1));
		Pack(p, (2, Sister), (4, School), (5, Home));
		// Slot 0 holds food id 0, slots 1 and 3 stay empty (-1), and the three packed items sit in
		// slots 2, 4 and 5.
		Assert.Equal(new[] { 0, -1, Sister, -1, School, Home }, BagManager.instance.bagItemList.Select(b => b.id));
		GoOut(p);
		// Going out empties every slot of the bag.
		Assert.All(BagManager.instance.bagItemList, b => Assert.Equal(-1, b.id));
		Assert.Equal(new[] { "学校の裏山", "家" }, Places.Take(2));
		// Coins and lunch boxes before the return, compared after the result chain.
		int coins = GameManager.instance.nowCoin, lunch = ItemManager.instance.GetItemNumberFromID(Lunch);
		ComeBack(p);
		Assert.True(Shown("Canvas-BG_Char/Mago"));
		HashSet<string> seen = Result(p).ToHashSet();
		Assert.Subset(seen, new HashSet<string> { "Canvas-informationMemory", "Canvas-memory", "Canvas-story", "Canvas-slideCollection", "Canvas-itemPopup", "Canvas-reward", "Canvas-putBackItem" });
		// The chain adds exactly one lunch box.
		Assert.Equal(lunch + 1, ItemManager.instance.GetItemNumberFromID(Lunch));
		Assert.True(GameManager.instance.nowCoin > coins);
		Assert.Equal(GameManager.instance.nowCoin.ToString(), Play.Text("Canvas-top/DocumentRoot/SECTION_coin/TEXT_num"));
		// The packed sister item is still held once after the trip.
		Assert.Equal(1, ItemManager.instance.GetItemNumberFromID(Sister));
		Assert.Empty(Engine.exceptions);
		// Snapshots from before the restart; each must come back from the save.
		int[] collections = CollectionManager.instance.collectionCount.ToArray(), events = OdekakeManager.instance.odekakeEventList.ToArray();
		var stories = OdekakeManager.instance.storyEventParam.Where(s => s != null).Select(s => (s.CHARA, s.STORY_ID)).ToArray();
		p.Restart();
		p.Enter();
		Assert.Equal(collections, CollectionManager.instance.collectionCount);
		// At least one collection has a count of exactly 1.
		Assert.Contains(1, collections);
		Assert.All(events, e => Assert.True(OdekakeManager.instance.isView[e]));
		Assert.All(stories, s => Assert.True(StoryManager.instance.IsGet(s.CHARA, s.STORY_ID)));
		Assert.Contains(("おばあちゃん", 2), stories);
		Assert.False(OdekakeManager.instance.isOut());
	}

	[Fact]
	public void M8_TheMapShowsTheBoyOutThenAPlacesPopupAndItsMemories()
	{
		using var p = Play.Played();
		// Two school items send the trip to the hill twice.
		Pack(p, (4, School), (5, School));
		GoOut(p);
		p.host.Tap();
		p.Click("ViewObserver_GlobalIcon/DocumentRoot/BUTTON_map");
		// While the boy is out, his marker shows at place02 and not at home (place00), and place04
		// shows no icon.
		Assert.True(Shown(Map + "place02/image_mago"));
		Assert.False(Shown(Map + "place00/image_mago"));
		Assert.False(Shown(Map + "place04/image_icon"));
		p.Click("ViewObserver_GlobalIcon/DocumentRoot/BUTTON_map");
		ComeBack(p);
		Result(p);
		p.Click("ViewObserver_GlobalIcon/DocumentRoot/BUTTON_map");
		// After the result a slide window may be shown; up to five taps, three seconds apart,
		// clear it.
		for (int i = 0; i < 5 && Shown("Canvas-slideLand"); i++) { p.host.Tap(); p.Wait(3); }
		Assert.True(Shown(Map + "place00/image_mago"));
		p.Click(Map + "place02/image_icon");
		// The hill's popup opens on its first memory page, page 1 of 8.
		Assert.Equal(("学校の裏山", "学校の裏山の説明。", "1/8", "学校の裏山の思い出1"), (Play.Text(Popup + "TEXT_placeName"), Play.Text(Popup + "TEXT_description"), Play.Text(Popup + "TEXT_page"), Play.Text(Popup + "TEXT_memoryName")));
		// One of the six collection images in the popup shows sprite collectionSmall10.
		Assert.Contains(Enumerable.Range(0, 6), i => Play.Find(Popup + "SECTION_collection/image_collection" + i)?.GetComponent<Image>().sprite.name == "collectionSmall10");
		p.Click(Popup + "BUTTON_right");
		Assert.Equal("2/8", Play.Text(Popup + "TEXT_page"));
		// The carousel's frames slide back to the places they were set up at.
		p.Wait(0.5f);
		var carousel = Play.Get<ViewObserver_MapPopup>();
		// After turning a page and waiting, each frame's local position equals the one recorded in
		// initScrollOmoidePos.
		Assert.Equal(carousel.initScrollOmoidePos, carousel.scrollOmoideButtonBg.Select(b => b.transform.localPosition));
		p.Click(Popup + "BUTTON_left");
		Assert.Equal("1/8", Play.Text(Popup + "TEXT_page"));
		// memory2 holds the current page's memory, so it opens the memory named on page 1.
		p.Click(Popup + "SECTION_memory/mask/scrollGrpObj/memoryBg2/memory2");
		Assert.Equal("学校の裏山の思い出1", Play.Text("Canvas-memory/DocumentRoot/TEXT_title"));
		p.Click("Canvas-memory/DocumentRoot/BUTTON_close");
		Assert.False(Shown("Canvas-memory"));
		// With the hill's events completed, its popup shows rank sprite map_rank1.
		Assert.Equal("map_rank1", Play.Find(Popup + "image_iconBg").GetComponent<Image>().sprite.name);
		p.Click(Popup + "image_closeTapField");
		Assert.False(Shown("Canvas-mapPopup"));
		// A found place with no completed event: its popup shows rank 0, not the rank of the popup before.
		string found = Enumerable.Range(0, 13).Select(i => Map + "place" + i.ToString("D2")).First(m => Shown(m + "/image_name") && OdekakeManager.instance.GetCompleteCount(Play.Text(m + "/image_name/TEXT_name")) == 0);
		p.Click(found + "/image_icon");
		Assert.Equal("map_rank0", Play.Find(Popup + "image_iconBg").GetComponent<Image>().sprite.name);
		p.Click(Popup + "image_closeTapField");
		// A second click on the map button closes the map.
		p.Click("ViewObserver_GlobalIcon/DocumentRoot/BUTTON_map");
		Assert.False(Shown("Canvas-map"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void M3_TheTutorialLeadsFromTheHelpPageToFreePlay()
	{
		// A new game entered without Played starts in the tutorial with the help page shown.
		using var p = new Play();
		p.Enter();
		Assert.True(GameManager.instance.isTutorial);
		Assert.True(Shown("Canvas-help/help"));
		p.host.Tap();
		p.Wait(1);
		Assert.True(Shown("Canvas-story"));
		// Taps, at most 20 times, until the story window shows its close button.
		for (int i = 0; i < 20 && !Shown("Canvas-story/DocumentRoot/BUTTON_close"); i++) { p.host.Tap(); p.Wait(1); }
		p.Click("Canvas-story/DocumentRoot/BUTTON_close");
		p.Wait(1);
		var tutorial = Play.Get<TutorialManager>();
		// Taps on the screen and clicks on the tutorial's tap button, in this order, bring the
		// tutorial to state 10.
		foreach (string step in new[] { "tap", "tap", "BUTTON_tap", "tap", "BUTTON_tap", "BUTTON_tap", "BUTTON_tap", "tap", "tap" })
		{
			if (step == "tap") p.host.Tap(); else p.Click("Canvas-tutorial/" + step);
			p.Wait(1);
		}
		Assert.Equal(10, tutorial.state);
		Assert.False(OdekakeManager.instance.isOut());
		// At state 10 the boy is not out and the trip holds only event 73.
		Assert.Equal(new List<int> { 73 }, OdekakeManager.instance.odekakeEventList);
		for (int i = 0; i < 10 && tutorial.state < 11; i++) { p.host.Tap(); p.Wait(1); }
		Assert.True(Shown("Canvas-tutorial/SECTION_11"));
		p.Click("Canvas-memory/DocumentRoot/BUTTON_close");
		p.Wait(1);
		p.host.Tap();
		p.Wait(1);
		Assert.Equal("これで準備はおしまい。", Play.Text("Canvas-tutorial/SECTION_13/TEXT_message"));
		// Up to five taps finish the tutorial.
		for (int i = 0; i < 5 && GameManager.instance.isTutorial; i++) { p.host.Tap(); p.Wait(1); }
		Assert.False(GameManager.instance.isTutorial);
		Assert.False(Shown("Canvas-tutorial"));
		Assert.Empty(Engine.exceptions);
		// After a restart the tutorial and its help page do not return, and event 73 stays viewed.
		p.Restart();
		p.Enter();
		Assert.False(GameManager.instance.isTutorial);
		Assert.False(Shown("Canvas-help/help"));
		Assert.True(OdekakeManager.instance.isView[73]);
	}

	[Fact]
	public void TheDrawGoesToTheBagsDestinationAndMeetsTheEventItsItemsAllow()
	{
		using var p = Play.Played();
		Pack(p, (2, Insect), (4, School), (5, School));
		GoOut(p);
		Assert.Equal(new[] { "学校の裏山", "学校の裏山" }, Places.Take(2));
		// With the insect item in slot 2, the two events drawn for the hill are 11 and 14.
		Assert.Equal(new[] { 11, 14 }, OdekakeManager.instance.odekakeEventList.Take(2));
	}

	[Fact]
	public void OneSpeedItemHalvesTheTripAndTwoQuarterIt()
	{
		foreach (int n in new[] { 1, 2 })
		{
			using var p = Play.Played();
			// Each pass plays a new game: n = 1 packs only the bicycle, n = 2 adds the skates in
			// slot 3.
			Pack(p, new[] { (2, Bicycle), (3, Skates) }.Take(n).ToArray());
			GoOut(p);
			// The trip's minutes are summed over its places; with 40 minutes, one speed item gives
			// 40 / 2 * 60 = 1200 as the duration, two give 40 / 4 * 60 = 600.
			int minutes = OdekakeManager.instance.placeList.Sum(PlaceManager.instance.GetPlaceTime);
			Assert.Equal(minutes / (n == 1 ? 2 : 4) * 60, OdekakeManager.instance.execManagerScript.nowParam.duration);
		}
	}

	[Fact]
	public void AnEventsCollectionAndStoryAreRecordedOnce()
	{
		using var p = Play.Played();
		Pack(p, (4, School), (5, School));
		GoOut(p);
		// Collection 9 is among the trip's story collections before the return.
		Assert.Contains(9, OdekakeManager.instance.storyCollectionId);
		ComeBack(p);
		Result(p);
		// After the first trip, collection 9 counts 1 and story 1 of カッちゃん is got.
		Assert.Equal(1, CollectionManager.instance.collectionCount[9]);
		Assert.True(StoryManager.instance.IsGet("カッちゃん", 1));
		Pack(p, (4, School), (5, School));
		GoOut(p);
		// The same items again no longer draw collection 9 or that story, so its count stays 1.
		Assert.DoesNotContain(9, OdekakeManager.instance.storyCollectionId);
		Assert.DoesNotContain(OdekakeManager.instance.storyEventParam, s => s != null && s.CHARA == "カッちゃん" && s.STORY_ID == 1);
		ComeBack(p);
		Result(p);
		Assert.Equal(1, CollectionManager.instance.collectionCount[9]);
	}

	[Fact]
	public void ATripInterruptedByQuittingGoesOnFromTheSave()
	{
		using var p = Play.Played();
		Pack(p, (4, School), (5, School));
		GoOut(p);
		p.host.Tap();
		// One minute into the trip.
		p.Wait(60);
		List<int> events = OdekakeManager.instance.odekakeEventList.ToList();
		// Event list and remaining time before the restart, to compare with the loaded trip.
		float left = OdekakeManager.instance.GetRemainTime();
		p.Restart();
		p.Enter();
		Assert.True(OdekakeManager.instance.isOut());
		Assert.False(Shown("Canvas-BG_Char/Mago"));
		Assert.Equal(events, OdekakeManager.instance.odekakeEventList);
		// The loaded remaining time may have dropped by up to ten seconds during the restart.
		Assert.InRange(OdekakeManager.instance.GetRemainTime(), left - 10, left);
		p.Wait(left + 1);
		Assert.True(Shown("Canvas-information/DocumentRoot/SECTION_comeBack"));
		Assert.Contains("Canvas-memory", Result(p));
		Assert.True(OdekakeManager.instance.isView[11]);
		// A second trip, quit as the boy comes back: the chain starts again with the same coins and tickets, its stories, and a reward window a place.
		Pack(p, (4, Home), (5, Home));
		GoOut(p);
		ComeBack(p);
		// Coins and tickets at the moment of return, before any result window has run.
		var wallet = (GameManager.instance.nowCoin, GameManager.instance.nowLotteryTicket);
		// Each story slot as CHARA followed by STORY_ID; a null slot gives an empty string, so the
		// next assert checks that slot 1 holds a story.
		string[] stories = OdekakeManager.instance.storyEventParam.Select(s => s?.CHARA + s?.STORY_ID).ToArray();
		int places = OdekakeManager.instance.odekakeEventList.Count;
		Assert.NotEmpty(stories[1]);
		p.Restart();
		p.Enter();
		Assert.Equal(wallet, (GameManager.instance.nowCoin, GameManager.instance.nowLotteryTicket));
		Assert.Equal(stories, OdekakeManager.instance.storyEventParam.Select(s => s?.CHARA + s?.STORY_ID));
		// One reward window per place of the trip, counted across the replayed chain.
		Assert.Equal(places, Result(p).Count(w => w == "Canvas-reward"));
	}
}

// Scene "main": options and help (M14), sharing a memory (M15), the debug menu (M16), and the ad reward and VIP rules they rest on.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests of the options and help, memory sharing, every debug-menu entry, the video reward and VIP.
/// Most tests start in the debug build.
/// </summary>
public class MenusDebugTests
{
	const string Opt = "Canvas-option/DocumentRoot/", Dbg = "Canvas-Debug/DocumentRoot/", Icons = "ViewObserver_GlobalIcon/DocumentRoot/";

	/// <summary>
	/// A press held 3.1 seconds must reveal the debug button; clicking it then opens the entry
	/// list.
	/// </summary>
	static void OpenDebugMenu(Play p)
	{
		p.host.Hold(3.1f);
		Assert.NotNull(Play.Find(Dbg + "BUTTON_debug"));
		p.Wait(5);
		p.Click(Dbg + "BUTTON_debug");
	}

	// The list's nodes are clones of one name: the entry is pressed as the n-th of them.
	static void Entry(Play p, string label)
	{
		const string buttons = Dbg + "ScrollView/Viewport/Content/debug-node(Clone)/BUTTON_execute";
		// FindIndex gives -1 when no entry has the label; +1 makes that 0, which fails the assert
		// with the label as its message. "#n" picks the n-th match, counting from 1.
		int n = Engine.FindAll(buttons).ToList().FindIndex(b => b.transform.parent.GetComponent<debugFunctionViewObserver>().refDescriptionText.text == label) + 1;
		Assert.True(n > 0, label);
		p.Click(buttons + "#" + n);
	}

	/// <summary>
	/// True when any line of text currently on the screen contains the given text.
	/// </summary>
	static bool Shows(string text) => Host.ScreenLines().Any(l => l.Contains(text));
	static GameManager Gm => GameManager.instance;

	[Fact]
	public void M14_TheFifthIconOpensTheOptionsAndTheHelpPagesThenCloses()
	{
		using var p = Play.Played();
		Assert.Null(Play.Find("Canvas-Debug"));
		// The option icon toggles the window, and its label changes while the window is open.
		p.Click(Icons + "BUTTON_option");
		Assert.Equal("もどる", Play.Text(Icons + "BUTTON_option/TEXT_name"));
		p.Click(Icons + "BUTTON_option");
		Assert.Null(Play.Find("Canvas-option"));
		Assert.Equal("オプション", Play.Text(Icons + "BUTTON_option/TEXT_name"));
		p.Click(Icons + "BUTTON_option");
		// Pressing on turns the music off. The saved flag is read into a variable that starts
		// true, so reading false proves the save holds false.
		p.Click(Opt + "SECTION_bgm/SECTION_on/BUTTON_on");
		Assert.Equal("", Host.Bgm());
		Assert.NotNull(Play.Find(Opt + "SECTION_bgm/SECTION_off/BUTTON_off"));
		bool bgm = true;
		SaveManager.instance.Read("isBGMPlay", ref bgm);
		Assert.False(bgm);
		p.Click(Opt + "SECTION_help/BUTTON_look");
		HelpManager help = Play.Find("Canvas-option/help(Clone)").GetComponent<HelpManager>();
		Assert.Equal(5, help.zukanPageMax);
		// Five pages take five taps. The closing page shows, then the help object is destroyed
		// within 3 seconds; the comparison with null uses Unity's check for destroyed objects.
		for (int i = 0; i < 5; i++)
		{
			p.Wait(1);
			p.host.Tap();
		}
		p.Wait(1);
		Assert.True(Shows("help6"));
		p.Wait(3);
		Assert.True(help == null);
		Assert.Null(Play.Find("Canvas-story"));
		p.Click(Opt + "BUTTON_privacy");
		Assert.True(p.Logged("open URL " + LocalizeManager.instance.GetString("PrivacyPolicy")));
		p.Click(Opt + "BUTTON_close");
		Assert.Null(Play.Find("Canvas-option"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void M15_TheMemoryShareSavesAPngOfTheScreenAndSharesIt()
	{
		using var p = Play.Played();
		// All memories are unlocked so that memory2 exists on the map popup.
		OdekakeManager.instance.OpenAllOmoide();
		p.Click(Icons + "BUTTON_map");
		p.Click("Canvas-map/DocumentRoot/SECTION_place/place00");
		p.Wait(1);
		p.Click("Canvas-mapPopup/DocumentRoot/SECTION_memory/mask/scrollGrpObj/memoryBg2/memory2");
		p.Click("Canvas-memory/DocumentRoot/BUTTON_sns");
		p.Wait(0.2f);
		// Exactly one share call must be logged. Its last ", "-separated argument is the saved
		// image's path.
		string share = Engine.log.Single(l => l.StartsWith("AndroidJavaObject: jp.co.pririmex.unityplugin.postsns.AbstractSender.execShareWithImage("));
		string file = share.TrimEnd(')').Split(", ").Last();
		Assert.Equal(Application.temporaryCachePath, Path.GetDirectoryName(file));
		byte[] png = File.ReadAllBytes(file);
		// The leading bytes must be the PNG signature.
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
		// Reads the low two bytes of the big-endian width and height in the PNG header, so the
		// check holds only for screen sizes below 65536.
		Assert.Equal((Screen.width, Screen.height), ((png[18] << 8) | png[19], (png[22] << 8) | png[23]));
		Assert.Contains(LocalizeManager.instance.GetString("SNS_SHARE_TEXT"), share);
		File.Delete(file);
	}

	[Fact]
	public void M16_AHeldPressShowsTheDebugMenuAndItsEntriesDoWhatTheySay()
	{
		// The debug build still hides the debug button until the press is held.
		using var p = Play.Played(true);
		Assert.Null(Play.Find(Dbg + "BUTTON_debug"));
		OpenDebugMenu(p);
		Assert.Equal(21, Object.FindObjectsOfType<debugFunctionViewObserver>().Length);
		Entry(p, "VIP : ON");
		// The store answers unpaid by default, so this entry leaves VIP off.
		Assert.True(p.Logged("Store: purchase vip not paid"));
		Assert.False(VIPManager.instance.isVip);
		var before = (Gm.nowMagicClock, Gm.nowCoin, Gm.nowLotteryTicket);
		Entry(p, "魔法の時計追加");
		Entry(p, "お金増やす");
		Entry(p, "くじ引き券追加");
		// The three add entries give +100 clocks, +10000 coins and +100 tickets, and the top bar
		// shows the new coin total.
		Assert.Equal((before.nowMagicClock + 100, before.nowCoin + 10000, before.nowLotteryTicket + 100), (Gm.nowMagicClock, Gm.nowCoin, Gm.nowLotteryTicket));
		Assert.Equal(Gm.nowCoin.ToString(), Play.Text("Canvas-top/DocumentRoot/SECTION_coin/TEXT_num"));
		foreach (string open in new[] { "全会話解放", "全キャラ解放", "全場所解放", "全思い出解放", "コレクションを全て追加" }) Entry(p, open);
		Entry(p, "オートデバッグ");
		p.Wait(0.5f);
		Assert.True(debugManager.instance.isAutoPlay);
		Assert.Equal("会話 : " + StoryManager.instance.GetAllStoryNum() + " / " + StoryManager.instance.GetAllStoryNum(), Play.Text(Dbg + "SECTION_autoPlay/TEXT_StoryComp"));
		Assert.Equal("キャラ : " + CharacterManager.instance.GetNamedCharaNum() + " / " + CharacterManager.instance.GetNamedCharaNum() + " ", Play.Text(Dbg + "SECTION_autoPlay/TEXT_CharComp"));
		Assert.Equal("コレクション : " + CollectionManager.instance.GetCollectionMax() + " / " + CollectionManager.instance.GetCollectionMax(), Play.Text(Dbg + "SECTION_autoPlay/TEXT_CollectionComp"));
		Assert.Equal("おでかけ : " + OdekakeManager.instance.GetAllOdekakeNum() + " / " + OdekakeManager.instance.GetAllOdekakeNum() + " ", Play.Text(Dbg + "SECTION_autoPlay/TEXT_OdekakeComp"));
		PlaceManager places = PlaceManager.instance;
		// After the unlocks every place is visitable, except places whose LOTTERY is -1.
		Assert.All(Enumerable.Range(0, places.visitableList.Length), i => Assert.True(places.visitableList[i] || places.workParamList.param[i].LOTTERY == -1));
		Entry(p, "オートデバッグ");
		Assert.False(debugManager.instance.isAutoPlay);
		Assert.Null(Play.Find(Dbg + "SECTION_autoPlay"));
		Entry(p, "動画再生");
		Assert.True(p.Logged("MrN: ShowRewardAD AD1 (video watched)"));
		Assert.NotEmpty(Object.FindObjectsOfType<CoinMove>());
		Entry(p, "10倍速");
		p.Wait(0.1f);
		Assert.Equal(10f, Time.timeScale);
		Entry(p, "60倍速");
		p.Wait(0.1f);
		Assert.Equal(60f, Time.timeScale);
		// Clicking the debug button again closes the entry list.
		p.Click(Dbg + "BUTTON_debug");
		Assert.Null(Play.Find(Dbg + "ScrollView"));
	}

	[Fact]
	public void M16_TheDayEntriesMoveTheCalendarAndTheEndingEntriesShowTheirEnding()
	{
		using var p = Play.Played(true);
		OpenDebugMenu(p);
		// The skip brings on the night. The loop then clears its windows, for at most 30 rounds,
		// until the day number changes.
		Entry(p, "一日の終わり頃にスキップ");
		p.Wait(1);
		Assert.NotNull(Play.Find("Canvas-nightEvent"));
		p.Click(Dbg + "BUTTON_debug");
		for (int i = 0; i < 30 && DayManager.instance.GetDay() == 1; i++)
		{
			// Unity's implicit bool conversion on Find chooses the first close button that is
			// present.
			string close = new[] { "Canvas-story", "Canvas-memory", "Canvas-itemPopup" }.Select(c => c + "/DocumentRoot/BUTTON_close").FirstOrDefault(c => Play.Find(c));
			if (close != null) p.Click(close); else p.host.Tap();
			p.Wait(2);
		}
		Assert.Equal("8/2", Play.Text("Canvas-top/DocumentRoot/SECTION_clock/TEXT_day"));
		p.Click(Dbg + "BUTTON_debug");
		// Going back to yesterday morning takes 8/2 to 8/1.
		Entry(p, "昨日の朝に戻る");
		Assert.Equal("8/1", Play.Text("Canvas-top/DocumentRoot/SECTION_clock/TEXT_day"));
		p.Wait(20);
		float left = DayManager.instance.GetRemainTime();
		Entry(p, "今日の朝に戻る");
		// After 20 seconds have passed, going back to this morning restores at least 19 of them,
		// and the day stays 1.
		Assert.True(DayManager.instance.GetRemainTime() > left + 19);
		Assert.Equal(1, DayManager.instance.GetDay());
		for (int i = 0; i < 3; i++)
		{
			// The i-th ending entry is named by a full-width digit, and each must put its
			// localized ending text on screen within 5 seconds.
			Entry(p, "エンディング" + "１２３"[i]);
			p.Wait(5);
			Assert.True(Shows(LocalizeManager.instance.GetString("ENDING0" + (i + 1))));
		}
		Entry(p, "最終日の終わり頃にスキップ");
		p.Wait(1);
		Assert.Equal("8/31", Play.Text("Canvas-top/DocumentRoot/SECTION_clock/TEXT_day"));
		Assert.NotNull(Play.Find("Canvas-nightEvent"));
	}

	[Fact]
	public void M16_TheDeleteButtonClearsTheSave()
	{
		using var p = Play.Played(true);
		OpenDebugMenu(p);
		Assert.True(PlayerPrefs.HasKey("gameManager_nowCoin"));
		// Deleting removes the saved keys at once. The notice shows, then is gone within 3.5
		// seconds.
		p.Click(Dbg + "ScrollView/BUTTON_deleteSave");
		Assert.False(PlayerPrefs.HasKey("gameManager_nowCoin"));
		Assert.False(PlayerPrefs.HasKey("dayManager_day"));
		Assert.True(Shows("セーブデータを削除しました"));
		p.Wait(3.5f);
		Assert.False(Shows("セーブデータを削除しました"));
	}

	[Fact]
	public void TheVideoRewardAtHomeIsCoinsOrTickets()
	{
		using var p = Play.Played(true);
		OpenDebugMenu(p);
		bool coins = false, tickets = false;
		// Each reward is random, so up to 40 videos are played until both a coin reward and a
		// ticket reward have been seen.
		for (int i = 0; i < 40 && !(coins && tickets); i++)
		{
			var before = (Gm.nowCoin, Gm.nowLotteryTicket);
			Entry(p, "動画再生");
			CoinMove[] drops = Object.FindObjectsOfType<CoinMove>();
			bool ticket = drops[0].isLotteryTicket;
			Assert.All(drops, d => Assert.Equal(ticket, d.isLotteryTicket));
			// All drops of one reward are the same kind: 4 to 7 tickets or 25 to 49 coins.
			Assert.InRange(drops.Length, ticket ? 4 : 25, ticket ? 7 : 49);
			p.Wait(3);
			// Each ticket drop adds one ticket and each coin drop adds coinValue coins. For
			// example, 30 coin drops with coinValue 10 give +300.
			Assert.Equal(ticket ? (before.nowCoin, before.nowLotteryTicket + drops.Length) : (before.nowCoin + drops.Length * ConstantParam.instance.GetIntValue("coinValue"), before.nowLotteryTicket), (Gm.nowCoin, Gm.nowLotteryTicket));
			coins |= !ticket;
			tickets |= ticket;
		}
		Assert.True(coins && tickets);
	}

	[Fact]
	public void TheVideoRewardOnATripIsAQuickReturn()
	{
		using var p = Play.Played(true);
		// The bag's first item is equipped, then the test waits up to 400 seconds for a trip to
		// begin.
		p.Click(Icons + "BUTTON_bag");
		p.Click("Canvas-bag/DocumentRoot/BUTTON_item0");
		p.Click("Canvas-bagPopup/DocumentRoot/ScrollView/Viewport/Content/node(Clone)/BUTTON_equip");
		p.Click(Icons + "BUTTON_bag");
		for (int i = 0; i < 40 && !OdekakeManager.instance.isOut(); i++) p.Wait(10);
		Assert.True(AdManager.instance.isQuickReturn);
		OpenDebugMenu(p);
		Entry(p, "動画再生");
		// During a trip the video reward ends the trip and drops nothing.
		Assert.False(OdekakeManager.instance.isOut());
		Assert.Empty(Object.FindObjectsOfType<CoinMove>());
		Assert.True(Shows("そーすけがおでかけから帰ってきました"));
	}

	// The VIP purchase as a player makes it (the debug entry VIP : ON calls VIPManager.BuyVip), the store answering paid for this test alone; the list is closed again.
	static void BuyVip(Play p)
	{
		OpenDebugMenu(p);
		// The store answers paid only inside try, and finally sets it back to unpaid even when the
		// entry fails.
		Billing.Store.answer = id => true;
		try { Entry(p, "VIP : ON"); }
		finally { Billing.Store.answer = id => false; }
		Assert.True(VIPManager.instance.isVip);
		p.Click(Dbg + "BUTTON_debug");
	}

	[Fact]
	public void APaidStorePurchaseMakesThePlayerVipUntilTheDebugEntryTurnsItOff()
	{
		using var p = Play.Played(true);
		Assert.NotEqual("∞", Play.Text("Canvas-top/DocumentRoot/SECTION_magicalClock/TEXT_num"));
		BuyVip(p);
		Assert.Equal("∞", Play.Text("Canvas-top/DocumentRoot/SECTION_magicalClock/TEXT_num"));
		// VIP survives a restart on the same save, and only the debug entry turns it off.
		p.Restart(true);
		p.Enter();
		Assert.True(VIPManager.instance.isVip);
		OpenDebugMenu(p);
		Entry(p, "VIP : OFF");
		Assert.False(VIPManager.instance.isVip);
	}

	[Fact]
	public void VipMultipliesAVisitorsDropsAndKeepsTheMagicalClocks()
	{
		using var p = Play.Played(true);
		BuyVip(p);
		// Waits up to 100 seconds for a visitor to appear.
		for (int i = 0; i < 20 && Play.Find("Canvas-BG_Char/Root/Chara(Clone)") == null; i++) p.Wait(5);
		Chara c = Play.Find("Canvas-BG_Char/Root/Chara(Clone)").GetComponent<Chara>();
		int drop = CharacterManager.instance.charaParamList.param[c.myCharaId].DROP_COIN_NUM;
		p.Click("Canvas-BG_Char/Root/Chara(Clone)");
		CoinMove[] drops = Object.FindObjectsOfType<CoinMove>();
		// Under VIP, tapping a visitor drops either 5 tickets or 10 times its DROP_COIN_NUM in
		// coins.
		Assert.Equal(drops[0].isLotteryTicket ? 5 : drop * 10, drops.Length);
		int clocks = Gm.nowMagicClock;
		p.Click("Canvas-top/DocumentRoot/SECTION_magicalClock/BUTTON_use");
		Assert.True(DayManager.instance.isBackDate);
		// Under VIP the turn-back uses no clock, and the clock item isn't sold in the shop.
		Assert.Equal(clocks, Gm.nowMagicClock);
		Assert.False(ItemManager.instance.IsInShop(ItemManager.instance.itemParamList.param.FindIndex(i => i.CATEGORY == "MAGICALCLOCK")));
	}
}

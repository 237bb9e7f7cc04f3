// Scene "main": the lottery (M9) and the rules it rests on: tickets spent once a draw, the box, a pending prize kept in the save.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Lottery tests driven as a player would play them, through clicks and taps on object paths. Each
/// test starts from a save that is past the tutorial.
/// </summary>
public class KujiTests
{
	/// <summary>
	/// Path prefixes for the lottery window and its prize popup; child names are appended to them
	/// for Click, Find and Text.
	/// </summary>
	const string Kuji = "Canvas-kuji/DocumentRoot/", Popup = "Canvas-kujiPopup/DocumentRoot/";

	/// <summary>
	/// Every prize entry in the popup is a clone with the same name, so entries are collected by
	/// that name across the scene; the result is empty while no popup is open.
	/// </summary>
	static GameObject[] Nodes() => UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == "node(Clone)").Select(t => t.gameObject).ToArray();

	// Opens the window from the stall (closing the first-time help), presses the lottery button and picks a stick: returns the rank drawn.
	static int Draw(Play p, int stick = 3)
	{
		// The stall is clicked only while the window is closed, so draws made back to back in one
		// loop reuse the open window.
		if (Play.Find("Canvas-kuji") == null) p.Click("Uncle_Aunt");
		p.Wait(0.2f);
		if (Play.Find("Canvas-kujiHelp") != null) p.Click("Canvas-kujiHelp/DocumentRoot/BUTTON_close");
		p.Click(Kuji + "BUTTON_lottery");
		p.Click(Kuji + "SECTION_stick/stick" + stick + "/image_stick" + stick);
		// Two seconds lets the stick's reveal finish before the drawn rank is read.
		p.Wait(2);
		return KujiManager.instance.getKujiId;
	}

	// Taps to the prize popup, picks its first prize, taps the obtain window away: returns the prize row.
	static Entity_KujiPrizeParam.Param Choose(Play p)
	{
		// The first tap leaves the draw result and opens the prize popup. The second tap closes
		// the obtain window, so the next Draw starts from the stall.
		p.host.Tap();
		// buttonIndex of the first node indexes the whole prize parameter list, not the list of
		// nodes.
		var row = KujiManager.instance.kujiPrizeParamList.param[Play.Get<ViewObserver_KujiPopup>().nodeInfoList[0].buttonIndex];
		p.Click(Popup + "SECTION_list/Content/node(Clone)/BUTTON_select");
		p.host.Tap();
		return row;
	}

	[Fact]
	public void M9_TheStallSaysWhatIsMissingThenADrawGivesAChosenPrize()
	{
		using var p = Play.Played();
		// With 4 tickets the stall only comments, with 6 inside a color tag, and offers neither
		// the window nor the comment button. A draw costs 10 (25 drops to 15 below), and 10 minus
		// 4 is 6.
		GameManager.instance.AddLotteryTicket(4);
		p.Click("Uncle_Aunt");
		Assert.Contains(">6</color>", Play.Find("CharaCommentRoot/CharaComment(Clone)").GetComponentInChildren<Text>().text);
		Assert.Null(Play.Find("Canvas-kuji"));
		Assert.Null(Play.Find("Uncle_Aunt/SECTION_comment/BUTTON_comment"));

		// 4 + 21 = 25 tickets, enough for two draws, so the comment button is now present.
		GameManager.instance.AddLotteryTicket(21);
		p.Click("Uncle_Aunt/SECTION_comment/BUTTON_comment");
		p.Wait(0.2f);
		Assert.NotNull(Play.Find("Canvas-kujiHelp"));
		p.Click("Canvas-kujiHelp/DocumentRoot/BUTTON_close");
		Assert.Equal("25", Play.Text(Kuji + "TEXT_ticketNum"));
		p.Click(Kuji + "BUTTON_lottery");
		Assert.Equal(5, Enumerable.Range(1, 5).Count(i => Play.Find(Kuji + "BUTTON_select" + i) != null));
		p.Click(Kuji + "SECTION_stick/stick2/image_stick2");
		// The ticket cost is taken as soon as a stick is picked, before the reveal: 25 - 10 = 15.
		Assert.Equal(15, GameManager.instance.nowLotteryTicket);
		int rank = KujiManager.instance.getKujiId;
		p.Wait(1.5f);
		// Ranks are 0-based and the shown names are 1-based: rank 0 shows sprite kuji_rank1, and
		// the talk text starts with 1.
		Assert.Equal("kuji_rank" + (rank + 1), Play.Find(Kuji + "image_rank").GetComponent<Image>().sprite.name);
		// The picked stick must end upright, within 1 degree.
		Assert.Equal(0f, Vector3.Angle(Vector3.up, Play.Find(Kuji + "SECTION_stick/stick2").transform.up), 1);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Confetti>());
		Assert.StartsWith((rank + 1) + "等", Play.Text(Kuji + "TEXT_talk"));

		p.host.Tap();
		Assert.StartsWith((rank + 1) + "等", Play.Text(Popup + "TEXT_comment"));
		// The prize rows of the drawn rank, formatted as name×count like the node labels. Subset
		// lets the popup show more entries than these.
		var prizes = KujiManager.instance.kujiPrizeParamList.param.Where(r => r.PRIZE_ID == rank).Select(r => ItemManager.instance.GetItemName(r.ITEM_ID) + "×" + r.ITEM_NUM);
		Assert.Subset(prizes.ToHashSet(), Nodes().Select(n => n.transform.GetChild(3).GetChild(0).GetComponent<Text>().text).ToHashSet());
		var row = KujiManager.instance.kujiPrizeParamList.param[Play.Get<ViewObserver_KujiPopup>().nodeInfoList[0].buttonIndex];
		int before = ItemManager.instance.GetItemNumberFromID(row.ITEM_ID);
		// Expected cap: the magical clock maximum, the consumable maximum, or 1 for other items.
		// For example, 0 held and ITEM_NUM 3 of a non-consumable gives min(3, 1) = 1.
		int max = ItemManager.instance.isMagicalClock(row.ITEM_ID) ? ConstantParam.instance.GetIntValue("magicalClockMax") : ItemManager.instance.IsComsume(row.ITEM_ID) ? ConstantParam.instance.GetIntValue("itemMax") : 1;
		p.Click(Popup + "SECTION_list/Content/node(Clone)/BUTTON_select");
		Assert.Equal(Math.Min(before + row.ITEM_NUM, max), ItemManager.instance.GetItemNumberFromID(row.ITEM_ID));
		Assert.Equal(ItemManager.instance.GetItemName(row.ITEM_ID) + "×" + row.ITEM_NUM, Play.Text("Canvas-kujiObtain/DocumentRoot/TEXT_name"));
		p.host.Tap();
		Assert.Null(Play.Find("Canvas-kujiPopup"));
		// Choosing a prize costs nothing: the top bar still shows 15.
		Assert.Equal("15", Play.Text("Canvas-top/DocumentRoot/SECTION_ticket/TEXT_num"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ThePrizeLeftUnchosenIsOfferedAgainAfterARestartWithoutSpendingAgain()
	{
		using var p = Play.Played();
		GameManager.instance.AddLotteryTicket(10);
		// 10 tickets pay for exactly one draw, and no prize is chosen before the restart.
		int rank = Draw(p, 5);
		p.host.Tap();
		Assert.NotNull(Play.Find(Popup + "TEXT_comment"));
		p.Restart();
		p.Enter();
		// After the restart the pending prize is offered again and the ticket count stays at 0,
		// neither charged again nor refunded.
		Assert.Equal(0, GameManager.instance.nowLotteryTicket);
		Assert.Equal(rank, KujiManager.instance.getKujiId);
		Assert.StartsWith((rank + 1) + "等", Play.Text(Popup + "TEXT_comment"));
		Assert.NotEmpty(Nodes());
		Choose(p);
		// Choosing clears the pending flag, so the following restart opens no popup.
		Assert.False(KujiManager.instance.isPresentSelect);
		Assert.Equal(0, GameManager.instance.nowLotteryTicket);
		p.Restart();
		p.Enter();
		Assert.Null(Play.Find("Canvas-kujiPopup"));
	}

	[Fact]
	public void TheBoxGivesEachRankAsOftenAsItsRateThenIsRefilledAndIsKeptInTheSave()
	{
		using var p = Play.Played();
		int[] rate = Play.Get<ViewObserver_Kuji>().prizeRate;
		// draws is the box size, the sum of the per-rank rates.
		int need = ConstantParam.instance.GetIntValue("needLotteryTicketNum"), draws = rate.Sum();
		// Tickets for one draw more than the box holds, so the last draw comes from a refilled
		// box.
		GameManager.instance.AddLotteryTicket((draws + 1) * need);
		var drawn = new System.Collections.Generic.List<int>();
		System.Collections.Generic.List<int> box = null;
		for (int i = 0; i < draws + 1; i++)
		{
			// A restart halfway through checks that the box's contents survive the save.
			if (i == draws / 2)
			{
				p.Restart();
				p.Enter();
			}
			int tickets = GameManager.instance.nowLotteryTicket;
			drawn.Add(Draw(p, i % 5 + 1));
			// Snapshot taken once, after the first draw. After the loop it must list, in order,
			// the ranks of the first `draws` draws.
			box ??= Play.Get<BoxGacha>().box.ToList();
			Assert.Equal(tickets - need, GameManager.instance.nowLotteryTicket);
			Choose(p);
		}
		Assert.Equal(box, drawn.Take(draws));
		// Each rank r appears rate[r] times. For example, rate {1, 3} gives a box of 4 holding
		// rank 0 once and rank 1 three times.
		Assert.Equal(rate, Enumerable.Range(0, rate.Length).Select(r => box.Count(x => x == r)));
		// Exactly (draws + 1) * need tickets were spent, leaving none.
		Assert.Equal(0, GameManager.instance.nowLotteryTicket);
	}
}

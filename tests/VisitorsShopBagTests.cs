// Scene "main": visitors and their coins (M4), the shop (M5), the bag (M6) and the item rules they rest on.
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class VisitorsShopBagTests
{
	/// <summary>
	/// Path prefixes for the shop window, its list rows and the bag window.
	/// </summary>
	const string Shop = "Canvas-itemShop/DocumentRoot/", ShopNode = Shop + "ScrollView/Viewport/Content/node(Clone)/", Bag = "Canvas-bag/DocumentRoot/";

	/// <summary>
	/// Number of the item with this id that the player holds.
	/// </summary>
	static int Have(int id) => ItemManager.instance.GetItemNumberFromID(id);
	/// <summary>
	/// Every object named node(Clone) whose root is the named canvas, i.e. the rows of that
	/// canvas's list.
	/// </summary>
	static GameObject[] Nodes(string canvas) => Object.FindObjectsOfType<Transform>().Where(t => t.name == "node(Clone)" && t.root.name == canvas).Select(t => t.gameObject).ToArray();

	static Chara Visitor(Play p)
	{
		// Waits at most 100 seconds, in five-second steps, for a visitor; if none comes,
		// GetComponent is called on null and the test fails.
		for (int i = 0; i < 20 && Play.Find("Canvas-BG_Char/Root/Chara(Clone)") == null; i++) p.Wait(5);
		return Play.Find("Canvas-BG_Char/Root/Chara(Clone)").GetComponent<Chara>();
	}

	[Fact]
	public void M4_AVisitorComesAndATapDropsCoinsOrATicketIntoTheTopBar()
	{
		using var p = Play.Played();
		Chara c = Visitor(p);
		int coins = GameManager.instance.nowCoin, tickets = GameManager.instance.nowLotteryTicket;
		// The visitor's coin drop count from its parameter row.
		int drop = CharacterManager.instance.charaParamList.param[c.myCharaId].DROP_COIN_NUM;
		p.Click("Canvas-BG_Char/Root/Chara(Clone)");
		Assert.NotEmpty(Play.Find("CharaCommentRoot/CharaComment(Clone)").GetComponentInChildren<Text>().text);
		// A click starts at least one CoinMove parented to Canvas-coin.
		Assert.Contains(Object.FindObjectsOfType<CoinMove>(), m => m.transform.parent.name == "Canvas-coin");
		p.Wait(2);
		Assert.Empty(Object.FindObjectsOfType<CoinMove>());
		// Unity compares a destroyed object equal to null, so this checks that the visitor is
		// gone.
		Assert.True(c == null);
		var got = (GameManager.instance.nowCoin - coins, GameManager.instance.nowLotteryTicket - tickets);
		// A tap gives either coins or one ticket, never both: with a drop count of 3 and a
		// coinValue of 10, got must be (30, 0) or (0, 1).
		Assert.True(got == (drop * ConstantParam.instance.GetIntValue("coinValue"), 0) || got == (0, 1), got.ToString());
		Assert.Equal(GameManager.instance.nowCoin.ToString(), Play.Text("Canvas-top/DocumentRoot/SECTION_coin/TEXT_num"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void DropsStillInFlightAtQuitAreCounted()
	{
		using var p = Play.Played();
		Visitor(p);
		int coins = GameManager.instance.nowCoin, tickets = GameManager.instance.nowLotteryTicket;
		p.Click("Canvas-BG_Char/Root/Chara(Clone)");
		int flying = Object.FindObjectsOfType<CoinMove>().Length;
		// The first drop's kind stands for all drops in flight.
		bool ticket = Object.FindObjectsOfType<CoinMove>().First().isLotteryTicket;
		p.Restart();
		p.Enter();
		// After the restart, each drop still in flight is counted as landed: a ticket each, or
		// coinValue coins each.
		Assert.Equal(ticket ? (coins, tickets + flying) : (coins + flying * ConstantParam.instance.GetIntValue("coinValue"), tickets), (GameManager.instance.nowCoin, GameManager.instance.nowLotteryTicket));
	}

	[Fact]
	public void ANewCharacterSlidesIn()
	{
		using var p = Play.Played();
		// Listing character 9 and then adding it unlocks the character and shows the new-person
		// notice, which closes within about seven seconds.
		CharacterManager.instance.AddCharacterList(9);
		CharacterManager.instance.AddCharacter();
		p.Wait(1);
		Assert.Equal("新しい人物", Play.Text("Canvas-slideWindow/DocumentRoot/TEXT_info"));
		Assert.False(CharacterManager.instance.IsLock(9));
		p.Wait(6);
		Assert.Null(Play.Find("Canvas-slideWindow"));
	}

	[Fact]
	public void AVisitorsFramesKeepTheirSpansWhereTheLocaleWritesDecimalCommas()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// de-DE writes 0.5 as "0,5"; the finally block restores the caller's culture so the other
		// tests do not run under it.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			using var p = Play.Played();
			// The first frame span of the first animation must be read as 0.5.
			Assert.Equal(0.5f, SpriteManager.instance.animDataList[0].spanList[0]);
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void M5_ShopListsATabsItemsAndBuyingOneTakesItsPrice()
	{
		using var p = Play.Played();
		// A new item from this character marks the shop button and the TOOL tab as new.
		ItemManager.instance.AddNewItem("おねえちゃん");
		Assert.NotNull(Play.Find("BUTTON_shop/IMAGE_cmn_new"));
		p.Click("ViewObserver_GlobalIcon/DocumentRoot/BUTTON_shop");
		Assert.NotNull(Play.Find(Shop + "BUTTON_tabTOOL/image_new"));
		// The FOOD tab lists one row for each FOOD row of the item table that is in the shop.
		Assert.Equal(ItemManager.instance.itemParamList.param.Where((r, i) => r.TYPE == "FOOD" && ItemManager.instance.IsInShop(i)).Count(), Nodes("Canvas-itemShop").Length);
		Assert.Equal("おにぎり", Play.Text(ShopNode + "name/TEXT_name"));
		Assert.Equal("1", Play.Text(ShopNode + "num/TEXT_num"));
		p.Click(ShopNode + "BUTTON_buy");
		// Played starts with 300 coins and one of item 0, so one buy at 50 leaves 250 coins and 2
		// held.
		Assert.Equal((250, 2), (GameManager.instance.nowCoin, Have(0)));
		Assert.Equal(("2", "250"), (Play.Text(ShopNode + "num/TEXT_num"), Play.Text(Shop + "TEXT_coin")));
		Assert.Equal("+1", Play.Find("Canvas-itemShop/ViewObserver_ItemShop/BuyText(Clone)").GetComponent<Text>().text);
		p.Click(Shop + "BUTTON_tabTOOL");
		Assert.Null(Play.Find(Shop + "BUTTON_tabTOOL/image_new"));
		// Child 3 of a row holds its name text and child 4 its count.
		Assert.Contains(Nodes("Canvas-itemShop"), n => n.transform.GetChild(3).GetComponentInChildren<Text>().text == "手紙");
		p.Click(Shop + "BUTTON_tabSECRET");
		GameObject clock = Nodes("Canvas-itemShop").Single(n => n.transform.GetChild(3).GetComponentInChildren<Text>().text == "魔法の時計");
		// The magic clock's row shows the clocks held, nowMagicClock.
		Assert.Equal(GameManager.instance.nowMagicClock.ToString(), clock.transform.GetChild(4).GetComponentInChildren<Text>().text);
		p.Click("ViewObserver_GlobalIcon/DocumentRoot/BUTTON_shop");
		Assert.Null(Play.Find("Canvas-itemShop"));
	}

	[Fact]
	public void ShortOfCoinsTheBuyButtonIsCovered()
	{
		using var p = Play.Played();
		p.Click("ViewObserver_GlobalIcon/DocumentRoot/BUTTON_shop");
		// Six buys at 50 take 300 coins to 0 and item 0 from 1 to 7; the seventh changes nothing.
		for (int i = 0; i < 6; i++) p.Click(ShopNode + "BUTTON_buy");
		Assert.Equal((0, 7), (GameManager.instance.nowCoin, Have(0)));
		Assert.NotNull(Play.Find(ShopNode + "cover_noMoney"));
		p.Click(ShopNode + "BUTTON_buy");
		Assert.Equal((0, 7), (GameManager.instance.nowCoin, Have(0)));
	}

	[Fact]
	public void ItemCountsStopAtItemMax()
	{
		using var p = Play.Played();
		// Adding 500 stops at itemMax, which the buy assert below pins at 99.
		ItemManager.instance.AddItem(0, 500);
		Assert.Equal(ConstantParam.instance.GetIntValue("itemMax"), Have(0));
		p.Click("ViewObserver_GlobalIcon/DocumentRoot/BUTTON_shop");
		// At the cap the buy button is disabled, and clicking it leaves the 300 coins.
		Assert.False(Play.Find(ShopNode + "BUTTON_buy").GetComponent<Button>().interactable);
		p.Click(ShopNode + "BUTTON_buy");
		Assert.Equal((300, 99), (GameManager.instance.nowCoin, Have(0)));
		// The magical clock's row goes by the clocks held, not by the first item held.
		p.Click(Shop + "BUTTON_tabSECRET");
		GameObject clock = Nodes("Canvas-itemShop").Single(n => n.transform.GetChild(3).GetComponentInChildren<Text>().text == "魔法の時計");
		// Child 7 of the clock's row is its buy button.
		Assert.True(clock.transform.GetChild(7).GetComponent<Button>().interactable);
	}

	[Fact]
	public void M6_EquipAnOwnedItemThenRemoveIt()
	{
		using var p = Play.Played();
		p.Click("ViewObserver_GlobalIcon/DocumentRoot/BUTTON_bag");
		p.Click(Bag + "BUTTON_item0");
		Assert.Equal("食べ物を選んでね。", Play.Text("Canvas-bagPopup/DocumentRoot/TEXT_info"));
		// The food popup lists one row for each kind of food held.
		Assert.Equal(ItemManager.instance.GetHaveItem(ItemManager.type.FOOD), Nodes("Canvas-bagPopup").Length);
		p.Click("Canvas-bagPopup/DocumentRoot/ScrollView/Viewport/Content/node(Clone)/BUTTON_equip");
		Assert.Null(Play.Find("Canvas-bagPopup"));
		// Equipping takes the item from the stock: held count 1 becomes 0 and slot 0 holds id 0.
		Assert.Equal((0, 0), (BagManager.instance.GetEquipItemId(0), Have(0)));
		Assert.Equal("item01", Play.Find(Bag + "BUTTON_item0/image_item").GetComponent<RawImage>().texture.name);
		p.Click(Bag + "BUTTON_item0");
		Assert.Equal("おにぎり", Play.Text("Canvas-bagRemove/DocumentRoot/TEXT_name"));
		p.Click("Canvas-bagRemove/DocumentRoot/BUTTON_remove");
		// Removing puts it back: slot 0 is empty (-1) and the count is 1 again.
		Assert.Equal((-1, 1), (BagManager.instance.GetEquipItemId(0), Have(0)));
		Assert.Equal("bag_item_empty", Play.Find(Bag + "BUTTON_item0/image_item").GetComponent<RawImage>().texture.name);
	}

	[Fact]
	public void ASlotWithNoOwnedItemOfItsTypeSaysSoAndTheMonologueChanges()
	{
		using var p = Play.Played();
		p.Click("ViewObserver_GlobalIcon/DocumentRoot/BUTTON_bag");
		p.Click(Bag + "BUTTON_item2");
		// Slot 2 with no suitable item held opens no popup, only the information text.
		Assert.Null(Play.Find("Canvas-bagPopup"));
		Assert.Equal("入れられるアイテムがありません。", Play.Text("Canvas-bag/Infomation(Clone)/TEXT_info"));
		p.Wait(2);
		Assert.True(Play.Find(Bag + "bubble_mago").transform.localScale.x > 0.9f);
		p.Click(Bag + "image_mago");
		// A tap on the boy shrinks the bubble below half scale and changes its text to the
		// monologue.
		Assert.True(Play.Find(Bag + "bubble_mago").transform.localScale.x < 0.5f);
		Assert.StartsWith("ひとりごと", Play.Text(Bag + "bubble_mago/line1/TEXT_forecast"));
	}

	[Fact]
	public void ANonConsumableStaysOwnedAndFillsOnlyOneSlotOfItsPair()
	{
		using var p = Play.Played();
		p.Click("ViewObserver_GlobalIcon/DocumentRoot/BUTTON_shop");
		p.Click(Shop + "BUTTON_tabTOOL");
		p.Click(ShopNode + "BUTTON_buy");
		// The first TOOL row costs 200 of the 300 coins and gives item 8, shown as unlimited and
		// sold.
		Assert.Equal((100, 1), (GameManager.instance.nowCoin, Have(8)));
		Assert.Equal("∞", Play.Text(ShopNode + "num/TEXT_num"));
		Assert.NotNull(Play.Find(ShopNode + "cover_sold"));
		p.Click("ViewObserver_GlobalIcon/DocumentRoot/BUTTON_bag");
		p.Click(Bag + "BUTTON_item2");
		p.Click("Canvas-bagPopup/DocumentRoot/ScrollView/Viewport/Content/node(Clone)/BUTTON_equip");
		// Equipping item 8 in slot 2 does not take it from the stock, unlike food.
		Assert.Equal((8, 1), (BagManager.instance.GetEquipItemId(2), Have(8)));
		p.Click(Bag + "BUTTON_item3");
		// Slot 3, the other slot of the pair, opens no popup, shows the information window and
		// stays empty.
		Assert.Null(Play.Find("Canvas-bagPopup"));
		Assert.NotNull(Play.Find("Canvas-bag/Infomation(Clone)"));
		Assert.Equal(-1, BagManager.instance.GetEquipItemId(3));
	}
}

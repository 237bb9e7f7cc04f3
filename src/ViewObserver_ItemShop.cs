/*
 * Runs a shop panel that lists the items of the selected tab as rows and buys them for coins. Tab
 * buttons call TapTabButton, which updates the tab visuals and "new" badges and then calls SetNode
 * to destroy and rebuild one row per item, each cloned from copyObj. A row's buy button calls
 * TapBuyButton, which adds the item, charges its price, rebuilds the rows and, after a short
 * delay, spawns a fading, growing copy of the pressed button. In debug builds with auto-play on,
 * Update picks a random tab and then either closes the panel or buys a random eligible item.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ViewObserver_ItemShop : MonoBehaviour
{
	/// <summary>
	/// Pairs a spawned row with its count label; nodeInfoList keeps these in display order so a
	/// row's buttonIndex can find it again.
	/// </summary>
	[Serializable]
	public class NodeInfo
	{
		public GameObject nodeObj;

		public Text itemNumText;
	}

	public Material alphaEffectMaterial;

	public Text nowCoinText;

	public Button[] tabButton;

	public Sprite selectedImage;

	public Sprite unselectedImage;

	/// <summary>
	/// Set by casting the tab index to ItemManager.type, so the order of tabButton must match the
	/// enum order; it persists across disables so OnEnable reopens the last tab.
	/// </summary>
	private ItemManager.type nowTabType;

	public ScrollRect scrollRect;

	[SerializeField]
	public List<NodeInfo> nodeInfoList = null;

	public GameObject copyObj;

	public GameObject buyTextPrefab;

	public GameObject[] newObjList;

	/// <summary>
	/// Carries the pressed row's index from TapBuyButton to DelayedCall, because Invoke cannot pass
	/// arguments.
	/// </summary>
	private int nowbuttonIndex;

	private void Start()
	{
		// The template row stays hidden; only its clones are activated in SetNode.
		copyObj.SetActive(false);
		for (int i = 0; i < tabButton.Length; i++)
		{
			// A per-iteration copy, so each listener captures its own index instead of the loop
			// variable's final value.
			int tabidx = i;
			tabButton[tabidx].onClick.AddListener(delegate
			{
				TapTabButton(tabidx);
			});
			// A separate pointer-up trigger plays the GameManager button motion independently of
			// the click handler.
			EventTrigger eventTrigger = tabButton[tabidx].gameObject.AddComponent<EventTrigger>();
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerUp;
			entry.callback.AddListener(delegate(BaseEventData eventData)
			{
				UniqueObject<GameManager>.instance.TapDownButtonMove(tabButton[tabidx].gameObject, 1f);
			});
			eventTrigger.triggers.Add(entry);
		}
	}

	private void Update()
	{
		if (UnityEngine.Debug.isDebugBuild && UniqueObject<debugManager>.instance.isAutoPlay && UniqueObject<debugManager>.instance.canAutoAction())
		{
			UniqueObject<debugManager>.instance.resetActionWait();
			// The integer Random.Range excludes its upper bound, so only tabs 0 to 2 are picked.
			TapTabButton(UnityEngine.Random.Range(0, 3));
			UniqueObject<RandomEntry>.instance.Init();
			for (int i = 0; i < UniqueObject<ItemManager>.instance.itemParamList.param.Count; i++)
			{
				// Candidates are shop items of the current tab that are not the magical clock, are
				// affordable, and are either multi-use (USENUM not -1) or not yet owned.
				if (UniqueObject<ItemManager>.instance.IsInShop(i, true) && !UniqueObject<ItemManager>.instance.isMagicalClock(i) && UniqueObject<ItemManager>.instance.itemParamList.param[i].TYPE == nowTabType.ToString() && UniqueObject<GameManager>.instance.nowCoin >= UniqueObject<ItemManager>.instance.itemParamList.param[i].PRICE && (UniqueObject<ItemManager>.instance.itemParamList.param[i].USENUM != -1 || !UniqueObject<ItemManager>.instance.IsGetItem(i)))
				{
					UniqueObject<RandomEntry>.instance.Add(i, 1);
				}
			}
			// With a one-in-two chance the panel closes even when candidates exist.
			if (UnityEngine.Random.Range(0, 2) < 1)
			{
				base.transform.parent.gameObject.SetActive(false);
			}
			else if (UniqueObject<RandomEntry>.instance.Count() > 0)
			{
				// A buttonIndex of -1 skips the delayed button effect, since no row was pressed.
				TapBuyButton(UniqueObject<RandomEntry>.instance.Get(), -1, Vector3.zero);
			}
			else
			{
				base.transform.parent.gameObject.SetActive(false);
			}
		}
	}

	private void OnEnable()
	{
		GetComponent<MenuViewUtility>().SetCloseButtonAction(delegate
		{
			OnClose();
		});
		// isInit keeps the scroll position and suppresses the button sound when the panel reopens.
		TapTabButton((int)nowTabType, true);
	}

	private void OnClose()
	{
		// Closing goes through the object found by this exact name, so it must exist in the scene.
		GameObject.Find("ViewObserver_GlobalIcon").GetComponent<GlobalViewObserver>().OnClick(1);
	}

	private void TapTabButton(int index, bool isInit = false)
	{
		for (int i = 0; i < tabButton.Length; i++)
		{
			if (index == i)
			{
				tabButton[i].transform.GetChild(0).gameObject.GetComponent<Image>().sprite = selectedImage;
				tabButton[i].transform.GetChild(1).gameObject.GetComponent<Text>().color = UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.White);
				tabButton[i].transform.GetChild(1).gameObject.GetComponent<Text>().gameObject.GetComponent<CircleOutline>().enabled = true;
				nowTabType = (ItemManager.type)index;
			}
			else
			{
				tabButton[i].transform.GetChild(0).gameObject.GetComponent<Image>().sprite = unselectedImage;
				tabButton[i].transform.GetChild(1).gameObject.GetComponent<Text>().color = UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.Black);
				tabButton[i].transform.GetChild(1).gameObject.GetComponent<Text>().gameObject.GetComponent<CircleOutline>().enabled = false;
			}
		}
		// Only tab 1 (TOOL, badge newObjList[0]) and tab 2 (SECRET, badge newObjList[1]) have
		// badges. A badge shows while that category has new items and is not the current tab;
		// otherwise it is hidden and the category's new flags are cleared, so opening a tab marks
		// it seen.
		for (int j = 0; j < tabButton.Length; j++)
		{
			switch (j)
			{
			case 1:
				if (UniqueObject<ItemManager>.instance.hasNew(ItemManager.type.TOOL) && nowTabType != ItemManager.type.TOOL)
				{
					newObjList[0].gameObject.SetActive(true);
					continue;
				}
				newObjList[0].gameObject.SetActive(false);
				UniqueObject<ItemManager>.instance.deleteNew(ItemManager.type.TOOL);
				continue;
			default:
				continue;
			// Breaking out of the switch, rather than continuing, runs the SECRET badge code
			// below.
			case 2:
				break;
			}
			if (UniqueObject<ItemManager>.instance.hasNew(ItemManager.type.SECRET) && nowTabType != ItemManager.type.SECRET)
			{
				newObjList[1].gameObject.SetActive(true);
				continue;
			}
			newObjList[1].gameObject.SetActive(false);
			UniqueObject<ItemManager>.instance.deleteNew(ItemManager.type.SECRET);
		}
		if (!isInit)
		{
			scrollRect.verticalNormalizedPosition = 1f;
			UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
		}
		SetNode();
		// Runs after the flags above may have been cleared, so the global new mark reflects them.
		UniqueObject<GameManager>.instance.RefreshNewMark();
	}

	private void SetNode()
	{
		nowCoinText.text = UniqueObject<GameManager>.instance.nowCoin.ToString();
		if (nodeInfoList.Count != 0)
		{
			for (int j = 0; j < nodeInfoList.Count; j++)
			{
				// Destroy takes effect at the end of the frame, but the list is cleared at once,
				// so only new rows are referenced afterwards.
				UnityEngine.Object.Destroy(nodeInfoList[j].nodeObj);
			}
		}
		nodeInfoList.Clear();
		// Counts only created rows, so it equals the row's position in nodeInfoList, while i is
		// the item id.
		int index = 0;
		for (int i = 0; i < UniqueObject<ItemManager>.instance.itemParamList.param.Count; i++)
		{
			if (UniqueObject<ItemManager>.instance.IsInShop(i, true) && UniqueObject<ItemManager>.instance.itemParamList.param[i].TYPE == nowTabType.ToString())
			{
				GameObject nodeObj = UnityEngine.Object.Instantiate(copyObj, copyObj.transform.parent);
				nodeObj.SetActive(true);
				nodeInfoList.Add(new NodeInfo
				{
					nodeObj = nodeObj,
					itemNumText = nodeObj.transform.GetChild(5).GetChild(0).GetComponent<Text>()
				});
				nodeObj.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = UniqueObject<ItemManager>.instance.GetDescriptionName(i);
				nodeObj.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = UniqueObject<ItemManager>.instance.GetItemName(i);
				bool isItemMax = false;
				bool hasItem = false;
				// Finds the owned slot for item i. A consumable shows its slot count, the magical
				// clock shows GameManager.nowMagicClock and matches the first slot whatever its
				// id, and other owned items show ∞. If itemMax were 10 and 10 were held, the count
				// turns red and the button is disabled.
				for (int j = 0; j < UniqueObject<ItemManager>.instance.GetHaveItem(); j++)
				{
					if (UniqueObject<ItemManager>.instance.GetItemID(j) == i || UniqueObject<ItemManager>.instance.isMagicalClock(i))
					{
						if (UniqueObject<ItemManager>.instance.IsComsume(UniqueObject<ItemManager>.instance.GetItemID(j)) || UniqueObject<ItemManager>.instance.isMagicalClock(i))
						{
							if (!(UniqueObject<ItemManager>.instance.isMagicalClock(UniqueObject<ItemManager>.instance.GetItemID(j)) || UniqueObject<ItemManager>.instance.isMagicalClock(i)))
							{
								nodeObj.transform.GetChild(4).GetChild(0).GetComponent<Text>().text = UniqueObject<ItemManager>.instance.GetItemNumber(j).ToString();
							}
							else
							{
								nodeObj.transform.GetChild(4).GetChild(0).GetComponent<Text>().text = UniqueObject<GameManager>.instance.nowMagicClock.ToString();
							}
							if (UniqueObject<ItemManager>.instance.GetItemNumberFromID(i) >= UniqueObject<ConstantParam>.instance.GetIntValue("itemMax"))
							{
								nodeObj.transform.GetChild(4).GetChild(0).GetComponent<Text>().color = UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.Red);
								isItemMax = true;
							}
							else
							{
								nodeObj.transform.GetChild(4).GetChild(0).GetComponent<Text>().color = UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.Black);
							}
						}
						else
						{
							nodeObj.transform.GetChild(4).GetChild(0).GetComponent<Text>().text = "∞";
						}
						hasItem = true;
						break;
					}
				}
				// No owned slot matched, including the magical clock when nothing is held, so the
				// count shows 0.
				if (!hasItem)
				{
					nodeObj.transform.GetChild(4).GetChild(0).GetComponent<Text>().text = 0.ToString();
				}
				nodeObj.transform.GetChild(6).GetChild(0).GetComponent<Text>().text = UniqueObject<ItemManager>.instance.itemParamList.param[i].PRICE.ToString();
				Button button = nodeObj.transform.GetChild(7).GetComponent<Button>();
				// Copied per row so each buy listener captures its own id and index.
				int itemId = i;
				int buttonIndex = index;
				button.onClick.AddListener(delegate
				{
					TapBuyButton(itemId, buttonIndex, button.transform.position);
				});
				// A non-interactable Button does not raise onClick, so this listener gives the
				// cancel sound for maxed-out rows.
				nodeObj.transform.GetChild(7).gameObject.AddComponent<ContentClickListener>().action = delegate
				{
					if (!button.interactable)
					{
						UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_CANSEL);
					}
				};
				index++;
				// Affordability only toggles overlay child 8 and the price colour; the button is
				// disabled only by isItemMax.
				if (UniqueObject<GameManager>.instance.nowCoin >= UniqueObject<ItemManager>.instance.itemParamList.param[i].PRICE)
				{
					nodeObj.transform.GetChild(8).gameObject.SetActive(false);
					nodeObj.transform.GetChild(6).GetChild(0).GetComponent<Text>().color = UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.Black);
				}
				else
				{
					nodeObj.transform.GetChild(8).gameObject.SetActive(true);
					nodeObj.transform.GetChild(6).GetChild(0).GetComponent<Text>().color = UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.Red);
				}
				if (isItemMax)
				{
					button.interactable = false;
				}
				nodeObj.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = UniqueObject<ItemManager>.instance.GetSprite(i);
				// A single-use item (USENUM -1) that is already owned shows children 9 and 10.
				if (UniqueObject<ItemManager>.instance.itemParamList.param[i].USENUM == -1 && UniqueObject<ItemManager>.instance.IsGetItem(i))
				{
					nodeObj.transform.GetChild(10).gameObject.SetActive(true);
					nodeObj.transform.GetChild(9).gameObject.SetActive(true);
				}
				else
				{
					nodeObj.transform.GetChild(10).gameObject.SetActive(false);
					nodeObj.transform.GetChild(9).gameObject.SetActive(false);
				}
			}
		}
	}

	private void TapBuyButton(int id, int buttonIndex, Vector3 pos)
	{
		UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUY);
		// The price is charged by passing its negative to AddCoin, and the "+1" text is placed at
		// a fixed offset from the button.
		UniqueObject<ItemManager>.instance.AddItem(id, 1);
		UniqueObject<GameManager>.instance.AddCoin(-UniqueObject<ItemManager>.instance.itemParamList.param[id].PRICE);
		UnityEngine.Object.Instantiate(buyTextPrefab, base.transform).GetComponent<BuyText>().SetMove(pos + new Vector3(-85f, -20f, 0f), "+1");
		// Rebuilding refreshes the coin text, counts, colours and max state after the purchase.
		SetNode();
		if (buttonIndex != -1)
		{
			nowbuttonIndex = buttonIndex;
			// DelayedCall reads nodeInfoList after the rebuild; with the tab unchanged, the same
			// index points to the new row for this item.
			Invoke("DelayedCall", 0.05f);
		}
	}

	private void DelayedCall()
	{
		// Clones the button's first child under the row's grandparent so it is not part of the
		// row, then copies its world position.
		GameObject buttonEffect = UnityEngine.Object.Instantiate(nodeInfoList[nowbuttonIndex].nodeObj.transform.GetChild(7).GetChild(0).gameObject, nodeInfoList[nowbuttonIndex].nodeObj.transform.parent.parent);
		Image image = buttonEffect.GetComponent<Image>();
		buttonEffect.transform.position = nodeInfoList[nowbuttonIndex].nodeObj.transform.GetChild(7).GetChild(0).position;
		// Removing the Button and the raycast target keeps the copy from taking clicks.
		UnityEngine.Object.Destroy(buttonEffect.GetComponent<Button>());
		image.raycastTarget = false;
		image.material = alphaEffectMaterial;
		// Fades alpha to 0 over 1 s while scaling to 1.2 over 1 s, then destroys the copy when the
		// fade completes.
		DOTween.ToAlpha(() => buttonEffect.GetComponent<Image>().color, delegate(Color color)
		{
			buttonEffect.GetComponent<Image>().color = color;
		}, 0f, 1f).OnComplete(delegate
		{
			UnityEngine.Object.Destroy(buttonEffect);
		});
		buttonEffect.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 1f);
	}
}

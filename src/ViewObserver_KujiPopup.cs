/*
 * Lists the items a drawn prize id can give and lets the player take one. Init destroys the
 * previous rows, sets the rank text and image, then clones the hidden template copyObj for each
 * matching prize row. Each clone's button calls TapSelectButton with that row's index, which opens
 * the obtain panel, grants the item and clears KujiManager's isPresentSelect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ViewObserver_KujiPopup : MonoBehaviour
{
	public GameObject copyObj = null;

	[System.Serializable]
	public class NodeInfo
	{
		public GameObject nodeObj;
		public int buttonIndex;
	}

	/// <summary>
	/// Tracks the clones made by the last Init so the next Init can destroy them. buttonIndex is
	/// the row index in kujiPrizeParamList.param.
	/// </summary>
	[SerializeField]
	public List<NodeInfo> nodeInfoList;

	public ViewObserver_KujiObtain kujiObtainScript = null;
	public Text commentText = null;
	public GameObject rank1ImageObj = null;
	public GameObject rank2345ImageObj = null;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	private void OnEnable()
	{
		this.GetComponent<MenuViewUtility>().SetCloseButtonAction(this.OnClose);
	}

	private void OnClose()
	{
		UniqueObject<GameManager>.instance.ShowBackTitleWindow();
	}

	public void Init(int prizeId)
	{
		UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.GATYA_GET);
		// The template is hidden and clones copy that state, which is why each clone is activated
		// explicitly below.
		copyObj.SetActive(false);

		//昔の削除
		if (nodeInfoList.Count != 0)
		{
			for (int i = 0; i < nodeInfoList.Count; i++)
			{
				// Destroy takes effect at the end of the frame, but the list is cleared at once,
				// so it holds only the new clones.
				Destroy(nodeInfoList[i].nodeObj);
			}
		}
		nodeInfoList.Clear();


		// The rank shown is prizeId + 1, so id 0 reads as 1 and gets the rank-1 image.
		commentText.text = Utils.ReplaceString(
			UniqueObject<LocalizeManager>.instance.GetString("KujiPopup_TEXT_comment1_text_comment1"),
			(prizeId + 1).ToString());


		if (prizeId == 0)
		{
			//１位
			rank1ImageObj.gameObject.SetActive(true);

			rank2345ImageObj.gameObject.SetActive(false);
		}
		else
		{
			//それ以外
			rank1ImageObj.gameObject.SetActive(false);

			rank2345ImageObj.gameObject.SetActive(true);
		}

		for (int i = 0; i < UniqueObject<KujiManager>.instance.kujiPrizeParamList.param.Count; i++)
		{
			if (UniqueObject<KujiManager>.instance.kujiPrizeParamList.param[i].PRIZE_ID
				== prizeId)
			{
				// A row is listed only when its item is in the shop, per IsInShop with false, or
				// isMagicalClock holds while the player is not VIP.
				if (UniqueObject<ItemManager>.instance.IsInShop(UniqueObject<KujiManager>.instance.kujiPrizeParamList.param[i].ITEM_ID, false)
					|| (UniqueObject<ItemManager>.instance.isMagicalClock(UniqueObject<KujiManager>.instance.kujiPrizeParamList.param[i].ITEM_ID)
						&& !UniqueObject<VIPManager>.instance.isVip)
					)
				{
					GameObject nodeObj = GameObject.Instantiate(copyObj, copyObj.transform.parent);
					nodeObj.SetActive(true);

					NodeInfo info = new NodeInfo();
					info.nodeObj = nodeObj;
					info.buttonIndex = i;
					nodeInfoList.Add(info);

					// The template layout is positional: child 1 holds the icon, 2 the
					// description, 3 the name×count, 4 the owned count and 6 the button.
					nodeObj.transform.GetChild(2).GetChild(0).GetComponent<Text>().text =
						UniqueObject<ItemManager>.instance.GetDescriptionName(UniqueObject<KujiManager>.instance.kujiPrizeParamList.param[i].ITEM_ID);

					nodeObj.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = UniqueObject<ItemManager>.instance.GetItemName(UniqueObject<KujiManager>.instance.kujiPrizeParamList.param[i].ITEM_ID) +
																															   "×" + UniqueObject<KujiManager>.instance.kujiPrizeParamList.param[i].ITEM_NUM;

					if (UniqueObject<ItemManager>.instance.IsComsume(UniqueObject<KujiManager>.instance.kujiPrizeParamList.param[i].ITEM_ID))
					{
						// Consumable items show the owned count, red from itemMax upward and black
						// below it. Other items show ∞.
						nodeObj.transform.GetChild(4).GetChild(0).GetComponent<Text>().text =
							UniqueObject<ItemManager>.instance.GetItemNumberFromID(UniqueObject<KujiManager>.instance.kujiPrizeParamList.param[i].ITEM_ID
							).ToString();
						//アイテム上限越えてたら赤字で表示
						if (UniqueObject<ItemManager>.instance.GetItemNumberFromID(UniqueObject<KujiManager>.instance.kujiPrizeParamList.param[i].ITEM_ID
						) >= UniqueObject<ConstantParam>.instance.GetIntValue("itemMax"))
						{

							nodeObj.transform.GetChild(4).GetChild(0).GetComponent<Text>().color = UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.Red);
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


					//ボタンアレベントと画像入れる
					Button selectButton = nodeObj.transform.GetChild(6).GetComponent<Button>();

					// Copies i so each listener grants its own row.
					int index_ = i;
					selectButton.onClick.AddListener(() =>
					{
						TapSelectButton(index_);
					});

					nodeObj.transform.GetChild(6).gameObject.AddComponent<ContentClickListener>();

					nodeObj.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = UniqueObject<ItemManager>.instance.GetSprite(UniqueObject<KujiManager>.instance.kujiPrizeParamList.param[i].ITEM_ID);

				}
			}
		}

	}

	/// <summary>
	/// Opens the obtain panel for the row and grants ITEM_NUM of its item at once. Closing that
	/// panel also hides this popup.
	/// </summary>
	void TapSelectButton(int index)
	{
		UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);

		kujiObtainScript.transform.parent.gameObject.SetActive(true);

		kujiObtainScript.Init(index);

		UniqueObject<ItemManager>.instance.AddItem(UniqueObject<KujiManager>.instance.kujiPrizeParamList.param[index].ITEM_ID, UniqueObject<KujiManager>.instance.kujiPrizeParamList.param[index].ITEM_NUM);


		UniqueObject<KujiManager>.instance.isPresentSelect = false;

	}

}

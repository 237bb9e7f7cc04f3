/*
 * Builds the list of owned items of one slot type and equips the chosen one into the bag slot
 * tapped on ViewObserver_Bag. OpenEquipWindow destroys old rows, then clones copyObj for each
 * owned item of the type, except non-consumables already in bagScript.nonComsumeEquipItemId. Each
 * clone's button passes its owned-list index to TapEquipButton. That method puts the item into
 * BagManager at bagScript.tapButtonNumber, consumes one, refreshes the bag screen and closes the
 * popup. In debug auto-play, Update taps a random row.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ViewObserver_BagPopup : MonoBehaviour
{

	public GameObject copyObj;

	public ViewObserver_Bag bagScript;
	public ViewObserver_BagRemove bagRemoveScript;

	public Text popupWidowInfoText;

	[System.Serializable]
	public class NodeInfo
	{
		public GameObject nodeObj;
		public int buttonIndex;
	}
	[SerializeField]
	public List<NodeInfo> nodeInfoList;

	public GameObject closeButtonObj;

	private void Start()
	{
		EventTrigger closeTrigger = closeButtonObj.AddComponent<EventTrigger>();
		EventTrigger.Entry closeEntry = new EventTrigger.Entry();
		closeEntry.eventID = EventTriggerType.PointerDown;
		closeEntry.callback.AddListener((eventData) => {
			UniqueObject<GameManager>.instance.TapDownButtonMove(closeButtonObj, 1);
		});
		closeTrigger.triggers.Add(closeEntry);
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		// Every row gets weight 1 in RandomEntry, so each is equally likely; a -1 result is
		// skipped.
		if (Debug.isDebugBuild && UniqueObject<debugManager>.instance.isAutoPlay && UniqueObject<debugManager>.instance.canAutoAction())
		{
			UniqueObject<debugManager>.instance.resetActionWait();
			UniqueObject<RandomEntry>.instance.Init();
			for (int i = 0; i < nodeInfoList.Count; i++)
			{
				UniqueObject<RandomEntry>.instance.Add(nodeInfoList[i].buttonIndex, 1);
			}

			int pickupNumber = UniqueObject<RandomEntry>.instance.Get();
			if (pickupNumber != -1)
			{
				TapEquipButton(pickupNumber);
			}
		}
	}

	/// <summary>
	/// 装備ウィンドウを開く
	/// </summary>
	public void OpenEquipWindow(ItemManager.type setType)
	{
		// The template stays hidden so it never shows as a row of its own; clones are switched on.
		copyObj.SetActive(false);
		if(nodeInfoList.Count != 0)
        {
			for (int i = 0; i < nodeInfoList.Count; i++)
            {
                Destroy(nodeInfoList[i].nodeObj);
            }
        }
		nodeInfoList.Clear();
		// The info text key is built from the enum name of the slot type.
		popupWidowInfoText.text = UniqueObject<LocalizeManager>.instance.GetString("BagPopup_TEXT_info_text_info_" + setType.ToString());
		// i runs over owned items; GetItemID(i) turns it into an item id.
		for (int i = 0; i < UniqueObject<ItemManager>.instance.GetHaveItem(); i++)
		{
			bool isAlreadyEquipped = false;
			// Consumables are stored as -1 in that array, so they are never filtered out here.
			for(int j = 0; j < bagScript.nonComsumeEquipItemId.Length; j++)
            {
				if(bagScript.nonComsumeEquipItemId[j] == UniqueObject<ItemManager>.instance.GetItemID(i))
                {
					isAlreadyEquipped = true;
				}
            }
			if (isAlreadyEquipped)
			{
				continue;
			}
			// The item's TYPE string is parsed into the enum; Enum.Parse throws if the string
			// names no member.
			if ((ItemManager.type)System.Enum.Parse(typeof(ItemManager.type), UniqueObject<ItemManager>.instance.itemParamList.param[UniqueObject<ItemManager>.instance.GetItemID(i)].TYPE) == setType)
			{
				GameObject nodeObj = Instantiate(copyObj, copyObj.transform.parent);
				nodeObj.SetActive(true);
				nodeInfoList.Add(new NodeInfo() { nodeObj = nodeObj, buttonIndex = i });
				nodeObj.transform.GetChild((int)BagPopupEquipButtonNodeNumber.DESCRIPTION_NODE).GetChild(0).GetComponent<Text>().text = UniqueObject<ItemManager>.instance.GetDescriptionName(UniqueObject<ItemManager>.instance.GetItemID(i));
				nodeObj.transform.GetChild((int)BagPopupEquipButtonNodeNumber.NAME_NODE).GetChild(0).GetComponent<Text>().text = UniqueObject<ItemManager>.instance.GetItemName(UniqueObject<ItemManager>.instance.GetItemID(i));
				// Consumables show their count, red at or above the itemMax constant and black
				// below it. Non-consumables show ∞.
				if (UniqueObject<ItemManager>.instance.IsComsume(UniqueObject<ItemManager>.instance.GetItemID(i)))
				{
					nodeObj.transform.GetChild((int)BagPopupEquipButtonNodeNumber.HAVENUM_NODE).GetChild(0).GetComponent<Text>().text = UniqueObject<ItemManager>.instance.GetItemNumber(i).ToString();

					if (UniqueObject<ItemManager>.instance.GetItemNumber(i) >= UniqueObject<ConstantParam>.instance.GetIntValue("itemMax"))
                    {
						nodeObj.transform.GetChild((int)BagPopupEquipButtonNodeNumber.HAVENUM_NODE).GetChild(0).GetComponent<Text>().color = UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.Red);
					}
                    else
                    {
						nodeObj.transform.GetChild((int)BagPopupEquipButtonNodeNumber.HAVENUM_NODE).GetChild(0).GetComponent<Text>().color = UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.Black);
					}
				}
				else
				{
					nodeObj.transform.GetChild((int)BagPopupEquipButtonNodeNumber.HAVENUM_NODE).GetChild(0).GetComponent<Text>().text = "∞"; ;
				}
				Button button = nodeObj.transform.GetChild((int)BagPopupEquipButtonNodeNumber.BUTTON).GetComponent<Button>();
				// Copy of i so each button keeps its own row index.
				int index = i;
				button.onClick.AddListener(() => { TapEquipButton(index); });
				nodeObj.transform.GetChild((int)BagPopupEquipButtonNodeNumber.ITEM_IMAGE_DIFUSION).GetChild(0).GetComponent<Image>().sprite = UniqueObject<ItemManager>.instance.GetSprite(UniqueObject<ItemManager>.instance.GetItemID(i));
				nodeObj.transform.GetChild((int)BagPopupEquipButtonNodeNumber.BUTTON).gameObject.AddComponent<ContentClickListener>();
			}
		}
	}

	/// <summary>
	/// 装備ボタンを押したとき
	/// </summary>
	public void TapEquipButton(int index)
	{
        //バックにアイテムをセット
        //UI変更
        //アイテムを1減らす
        //ウィンドウを閉める
        UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
        // The item is put into the bag before one is consumed. SetEquipItem runs afterwards so the
        // slot picture and the filter see the new state.
        UniqueObject<BagManager>.instance.Add(bagScript.tapButtonNumber, UniqueObject<ItemManager>.instance.GetItemID(index));
		UniqueObject<ItemManager>.instance.ConsumeItem(UniqueObject<ItemManager>.instance.GetItemID(index));
		bagScript.SetEquipItem(bagScript.tapButtonNumber);
		transform.parent.gameObject.SetActive(false);
	}
}

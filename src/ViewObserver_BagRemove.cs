/*
 * Shows the item in a filled bag slot and lets the player take it out or close the window. Init
 * fills in the sprite and name for bagScript's tapped slot. Remove returns one of the item to the
 * inventory, clears the slot, closes the window and refreshes the bag screen. Close only closes
 * the window. Escape closes it while this menu level is on top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ViewObserver_BagRemove : MonoBehaviour
{
    //取り外すアイテム
    public Image itemImage;
    //アイテムの名前
    public Text itemNameText;
    //アイテムを取り外すボタン
    public Button removButton;
    //閉じるためのボタン
    public Button closeButton;
    //取り外すようにスクリプト
    public ViewObserver_Bag bagScript;

	private void Start()
	{
        // Taps do the work; the pointer-down triggers below only play the press motion.
        closeButton.onClick.AddListener(TapCloseButton);
        removButton.onClick.AddListener(TapRemoveButton);
		EventTrigger removTrigger = removButton.gameObject.AddComponent<EventTrigger>();
		EventTrigger.Entry removEntry = new EventTrigger.Entry();
		removEntry.eventID = EventTriggerType.PointerDown;
		removEntry.callback.AddListener((eventData) => {
			UniqueObject<GameManager>.instance.TapDownButtonMove(removButton.gameObject, 1);
		});
		removTrigger.triggers.Add(removEntry);

		EventTrigger closeTrigger = closeButton.gameObject.AddComponent<EventTrigger>();
		EventTrigger.Entry closeEntry = new EventTrigger.Entry();
		closeEntry.eventID = EventTriggerType.PointerDown;
		closeEntry.callback.AddListener((eventData) => {
			UniqueObject<GameManager>.instance.TapDownButtonMove(closeButton.gameObject, 1);
		});
		closeTrigger.triggers.Add(closeEntry);
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
    {
		if (Debug.isDebugBuild && UniqueObject<debugManager>.instance.isAutoPlay && UniqueObject<debugManager>.instance.canAutoAction())
		{
			UniqueObject<debugManager>.instance.resetActionWait();
			// An int Random.Range excludes the upper bound, so this picks 0 or 1: remove or close
			// with equal odds.
			switch (Random.Range(0, 2))
			{
				case 0:
					TapRemoveButton();
					break;
				case 1:
					TapCloseButton();
					break;
			}
		}
		// The IsTop check keeps Escape from closing this window while another menu is above it.
		if (Input.GetKeyUp(KeyCode.Escape) && UniqueObject<MenuStatusManager>.instance.IsTop(GetComponent<MenuViewUtility>().level))
		{
			TapCloseButton();
		}
	}

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(int buttonindex)
    {
        itemImage.sprite = UniqueObject<ItemManager>.instance.GetSprite(UniqueObject<BagManager>.instance.GetEquipItemId(buttonindex));
        itemNameText.text = UniqueObject<ItemManager>.instance.GetItemName(UniqueObject<BagManager>.instance.GetEquipItemId(buttonindex));
    }

    /// <summary>
    /// 外すボタンを押したとき
    /// </summary>
    private void TapRemoveButton()
    {
        // An empty slot returns nothing to the inventory, but Remove is still called.
        if(UniqueObject<BagManager>.instance.GetEquipItemId(bagScript.tapButtonNumber) != -1)
        {
            UniqueObject<ItemManager>.instance.AddItem(UniqueObject<BagManager>.instance.GetEquipItemId(bagScript.tapButtonNumber), 1);
        }
        UniqueObject<BagManager>.instance.Remove(bagScript.tapButtonNumber);
        transform.parent.gameObject.SetActive(false);
        //取り外しのみのため初期化を呼んでない
        bagScript.SetEquipItem(bagScript.tapButtonNumber);
        UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
    }

    /// <summary>
    /// 閉じるボタンを押したとき
    /// </summary>
    private void TapCloseButton()
    {
        transform.parent.gameObject.SetActive(false);
        UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_CANSEL);
    }
}

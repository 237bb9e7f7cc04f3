/*
 * Shows the item and count of one prize row picked in the popup. Any mouse press hides this panel,
 * and disabling it also hides the popup's parent, so both close together.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ViewObserver_KujiObtain : MonoBehaviour
{
	public ViewObserver_KujiPopup kujiPopupScript = null;
	public Text nameText = null;
	public Image itemImage = null;



	void Start()
	{

	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);

			transform.parent.gameObject.SetActive(false);
		}
	}

	public void Init(int index)
	{
		// The text is the item name, then ×, then ITEM_NUM, for example name×3.
		nameText.text = UniqueObject<ItemManager>.instance.GetItemName(UniqueObject<KujiManager>.instance.kujiPrizeParamList.param[index].ITEM_ID) +
							   "×" + UniqueObject<KujiManager>.instance.kujiPrizeParamList.param[index].ITEM_NUM;

		itemImage.sprite = UniqueObject<ItemManager>.instance.GetSprite(UniqueObject<KujiManager>.instance.kujiPrizeParamList.param[index].ITEM_ID);


	}

	void OnDisable()
	{

		kujiPopupScript.transform.parent.gameObject.SetActive(false);
	}


}

/*
 * Runs the bag screen. It shows each slot's lock state and equipped item, picks which speech
 * bubbles and figure to show from OdekakeManager.isOut(), and plays pop-in animations with two
 * randomly picked monologue lines. Tapping an empty slot opens the ViewObserver_BagPopup equip
 * list if HasAnotherItem allows it, or shows an information message if not. Tapping a filled slot
 * opens ViewObserver_BagRemove instead. Both windows read tapButtonNumber to find the slot and
 * call SetEquipItem afterwards, which redraws the slot, rebuilds nonComsumeEquipItemId and
 * re-rolls the lines.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ViewObserver_Bag : MonoBehaviour
{
    /// <summary>
    /// One entry per bag slot; index i is used with BagManager.bagItemList[i] and
    /// GetEquipItemId(i), so the array must line up with the bag's slot order.
    /// </summary>
    [SerializeField]
	public EquipButtonInfo[] equipButtonInfo = new EquipButtonInfo[BagManager.SLOT_MAX];

    /// <summary>
    /// Slot index of the last tap, set in TapItemButton before a window opens; the popup and remove
    /// windows use it to know which slot to fill or clear. Stays -1 until the first tap.
    /// </summary>
    [HideInInspector]
    public int tapButtonNumber = -1;

	/// <summary>
	/// Set to -1 for every slot in Start, then rebuilt by SetNonComsumeEquipItem. The popup skips
	/// any owned item whose id appears here, so one non-consumable cannot be equipped in two slots.
	/// </summary>
	public int[] nonComsumeEquipItemId = new int[BagManager.SLOT_MAX];//装備してるアイテムのうち、消耗しないものを保管

    //装備品選択
    public ViewObserver_BagPopup bagPopUpScript;
    //装備品締まう
    public ViewObserver_BagRemove removeScript;
	/// <summary>
	/// Texture taken from slot 0's image in Start and used as the empty-slot picture for every
	/// slot.
	/// </summary>
	private Texture initialBagItemTexture;

	[System.Serializable]
	public class EquipButtonInfo
	{
		public Button equipButton;
		public GameObject lockObj;
		public RawImage itemImage;
		public Text typeText;
	}

	/// <summary>
	/// OnEnable can run before Start on the first enable; this flag keeps SetObj from running
	/// before the placeholder texture is captured and the bubbles are re-parented.
	/// </summary>
	private bool isStart;

	public GameObject informationTextCreatePrefab;

	public Text forecastText1;
	public Text forecastText2;
	public Text forecastText3;
	public Text forecastText4;
    public GameObject forecastObj1;
    public GameObject forecastObj2;
	public GameObject charaObj;
	public GameObject bagObj;
	public GameObject characterObj;
	public GameObject boxObj;
	/// <summary>
	/// The intro sequence and looping bob for forecastObj2; sequence2 and tween2 below do the same
	/// for forecastObj1. SetMonologue kills and replaces all of them.
	/// </summary>
	private Sequence sequence;
	private Tween tween;
	private Sequence sequence2;
	private Tween tween2;
	private Tween characterJumpTween;
	private Tween boxJumpTween;

	/// <summary>
	/// Length in seconds of the bubble move. Update counts animWait down from it and clears
	/// isAnimation when it passes zero.
	/// </summary>
	private const float ANIM_WAIT = 1f;
	private float animWait = ANIM_WAIT;
	private bool isAnimation;

	/// <summary>
	/// 初期化
	/// </summary>
	private void Start()
    {
		// Read before any SetEquipItem call replaces the slot textures.
		initialBagItemTexture = equipButtonInfo[0].itemImage.texture;
		for (int i = 0; i < equipButtonInfo.Length; i++)
        {
			// Copy of the loop counter so each lambda keeps its own slot; capturing i itself would
			// give every listener the final value, equipButtonInfo.Length.
			int index = i;
			equipButtonInfo[i].equipButton.onClick.AddListener(() => { TapItemButton(index); });
			nonComsumeEquipItemId[i] = -1;
			// Pointer-down plays the press motion on the slot's image, button and type text; the
			// actual tap is handled by onClick above.
			EventTrigger trigger = equipButtonInfo[i].equipButton.gameObject.AddComponent<EventTrigger>();
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerDown;
			entry.callback.AddListener((eventData) => {
				UniqueObject<GameManager>.instance.TapDownButtonMove(equipButtonInfo[index].itemImage.gameObject, 1);
				UniqueObject<GameManager>.instance.TapDownButtonMove(equipButtonInfo[index].equipButton.gameObject, 1);
				UniqueObject<GameManager>.instance.TapDownButtonMove(equipButtonInfo[index].typeText.gameObject, 1);
			});
			trigger.triggers.Add(entry);
		}
		//宮のボタンクリック処理
		EventTrigger charaTrigger = charaObj.gameObject.AddComponent<EventTrigger>();
		EventTrigger.Entry charaEntry = new EventTrigger.Entry();
		charaEntry.eventID = EventTriggerType.PointerDown;
		charaEntry.callback.AddListener(OnCharClick);
		charaTrigger.triggers.Add(charaEntry);
		//バッグのボタンクリック処理
		EventTrigger bagTrigger = bagObj.gameObject.AddComponent<EventTrigger>();
		EventTrigger.Entry bagEntry = new EventTrigger.Entry();
		bagEntry.eventID = EventTriggerType.PointerDown;
		bagEntry.callback.AddListener(OnCharClick);
		bagTrigger.triggers.Add(bagEntry);
		SetObj();
		// Re-parents the text holders under the bubble objects so they follow the bubbles' move
		// and scale tweens. Scale is reset to 1 and fixed offsets stack the two lines, for example
		// +9 and -9 around forecastObj2's origin.
		forecastText3.transform.parent.SetParent(forecastObj2.transform);
		forecastText4.transform.parent.SetParent(forecastObj2.transform);
		forecastText3.transform.parent.localScale = new Vector3(1, 1, 1);
		forecastText4.transform.parent.localScale = new Vector3(1, 1, 1);
		forecastText3.transform.parent.localPosition = new Vector3(0.0f, 9.0f, 0.0f); ;
		forecastText4.transform.parent.localPosition = new Vector3(0.0f, -9.0f, 0.0f); ;
		forecastText1.transform.parent.SetParent(forecastObj1.transform);
		forecastText2.transform.parent.SetParent(forecastObj1.transform);
		forecastText1.transform.parent.localScale = new Vector3(1, 1, 1);
		forecastText2.transform.parent.localScale = new Vector3(1, 1, 1);
		forecastText1.transform.parent.localPosition = new Vector3(0.0f, -28.5f, 0.0f); ;
		forecastText2.transform.parent.localPosition = new Vector3(0.0f, -46.5f, 0.0f); ;

		// Set last, so later enables refresh the screen through OnEnable.
		isStart = true;
	}

	private void OnCharClick(BaseEventData data)
	{
		Debug.Log("SetMonologue");
		SetMonologue();
	}

	private void OnBoxClick(BaseEventData data)
	{
		Debug.Log("SetMonologue");
		SetMonologue();
	}

	private void OnEnable()
    {
		// The close action is registered on every enable. SetObj is skipped on the first enable
		// because Start calls it itself.
		GetComponent<MenuViewUtility>().SetCloseButtonAction(OnClose);
		if (!isStart) 
		{
			return;
		}
		SetObj();
    }

    private void OnClose()
    {
		// Closing is passed to the object named "ViewObserver_GlobalIcon" by calling its
		// OnClick(0).
		GameObject.Find("ViewObserver_GlobalIcon").GetComponent<GlobalViewObserver>().OnClick(0);
    }

    /// <summary>
    /// UI上に表示する情報をセットする
    /// </summary>
    private void SetObj()
    {
		// Passes isLoop true for each slot so the monologue is rolled once, at the end, instead of
		// once per slot.
		for (int i = 0; i < equipButtonInfo.Length; i++)
		{
			if (UniqueObject<BagManager>.instance.bagItemList[i].isLock)
			{
				equipButtonInfo[i].lockObj.SetActive(true);
			}
			else
			{
				equipButtonInfo[i].lockObj.SetActive(false);
			}
			SetEquipItem(i, true);
		}
		SetMonologue();
	}

    /// <summary>
    /// アイテムがセットされたとき
    /// </summary>
    /// <param name="index"></param>
    public void SetEquipItem(int index, bool isLoop = false)
    {
		// When out, shows the second bubble pair (texts 3 and 4) and the bag; otherwise shows the
		// first pair and the character. This is redone on every call.
		if (UniqueObject<OdekakeManager>.instance.isOut())
		{
			forecastText1.gameObject.SetActive(false); 
			forecastText2.gameObject.SetActive(false);
			forecastObj1.SetActive(false);
			charaObj.SetActive(false);
			forecastText3.gameObject.SetActive(true);
			forecastText4.gameObject.SetActive(true);
			forecastObj2.SetActive(true);
			bagObj.SetActive(true);
		}
		else
		{
			forecastText1.gameObject.SetActive(true);
			forecastText2.gameObject.SetActive(true);
			forecastObj1.SetActive(true);
			charaObj.SetActive(true);
			forecastText3.gameObject.SetActive(false);
			forecastText4.gameObject.SetActive(false);
			forecastObj2.SetActive(false);
			bagObj.SetActive(false);
		}

		// -1 marks an empty slot, which gets the placeholder texture.
		if (UniqueObject<BagManager>.instance.GetEquipItemId(index) != -1)
        {
			equipButtonInfo[index].itemImage.texture = UniqueObject<ItemManager>.instance.GetTexture(UniqueObject<BagManager>.instance.GetEquipItemId(index));
        }
        else
        {
			equipButtonInfo[index].itemImage.texture = initialBagItemTexture;
        }

		// Runs on every call, so after equipping or removing, the popup's filter matches the new
		// bag contents.
		SetNonComsumeEquipItem();
		if (!isLoop) 
		{
			SetMonologue();
		}
    }

	/// <summary>
	/// Resets both bubbles to scale 0 and replays their pop-in. When that ends, a loop bobs each
	/// bubble 3 units down and back. The character and box jump in place. Then two lines are drawn
	/// from a pool built from the equipped items' categories.
	/// </summary>
	private void SetMonologue()
    {
		isAnimation = true;
		animWait = ANIM_WAIT;
		// Old tweens are killed first so a tap during an animation doesn't leave two tweens on one
		// transform; Kill(false) stops them where they are.
		sequence.Pause();
		sequence.Kill(false);
		tween.Pause();
		tween.Kill(false);
		// For example, forecastObj2 rises from y 110 to 130 over 1 s while scaling 0 to 1 over 0.9
		// s. It then bobs between 130 and 127 every 0.4 s.
		forecastObj2.transform.localPosition = new Vector3(0, 110, 0);
		forecastObj2.transform.localScale = new Vector3(0, 0, 1);
		forecastObj2.transform.rotation = Quaternion.identity;
		sequence = DOTween.Sequence();
		sequence
			.Append(forecastObj2.transform.DOLocalMoveY(130,ANIM_WAIT).SetEase(Ease.OutBack))
			.Join(forecastObj2.transform.DOScale(new Vector3(1, 1, 1),0.9f).SetEase(Ease.OutBack))
			.Join(forecastObj2.transform.DOPunchRotation(new Vector3(0, 0, 5), 0.5f, 10, 1.0f).SetDelay(0.1f));
		sequence.OnComplete(() => 
		{
			// The position is read when the sequence completes, so the bob starts from the final
			// height.
			tween = forecastObj2.transform.DOLocalMoveY(forecastObj2.transform.localPosition.y - 3, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
		});

		sequence2.Pause();
		sequence2.Kill(false);
		tween2.Pause();
		tween2.Kill(false);
		forecastObj1.transform.localPosition = new Vector3(0, 20.5f, 0);
		forecastObj1.transform.localScale = new Vector3(0, 0, 1);
		forecastObj1.transform.rotation = Quaternion.identity;
		sequence2 = DOTween.Sequence();
		sequence2
			.Append(forecastObj1.transform.DOLocalMoveY(40.5f,ANIM_WAIT).SetEase(Ease.OutBack))
			.Join(forecastObj1.transform.DOScale(new Vector3(1, 1, 1),0.9f).SetEase(Ease.OutBack))
			.Join(forecastObj1.transform.DOPunchRotation(new Vector3(0, 0, 5),0.5f,10,1.0f).SetDelay(0.1f));
		sequence2.OnComplete(() => 
		{
			tween2 = forecastObj1.transform.DOLocalMoveY(forecastObj1.transform.localPosition.y - 3, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
		});

		characterJumpTween.Pause();
		characterJumpTween.Kill(false);
		boxJumpTween.Pause();
		boxJumpTween.Kill(false);
		characterObj.transform.localPosition = new Vector3(-9, 89.5f, 0);
		boxObj.transform.localPosition = new Vector3(16.5f, 43.5f, 0);
		// A jump to the object's own position with height 13, one jump in 0.5 s, so it hops and
		// lands where it started.
		characterJumpTween = characterObj.transform.DOLocalJump(characterObj.transform.transform.localPosition, 13, 1, 0.5f).SetEase(Ease.InOutBack);
		boxJumpTween = boxObj.transform.DOLocalJump(boxObj.transform.transform.localPosition, 13, 1, 0.5f).SetEase(Ease.InOutBack);

		//機能UI
		List<string> category = new List<string>();
		List<int> stampNumList = new List<int>();
		category.Clear();
		stampNumList.Clear();
		for (int i = 0; i < UniqueObject<BagManager>.instance.bagItemList.Length; i++)
		{
			if (UniqueObject<BagManager>.instance.GetEquipItemId(i) != -1)
			{
				string tempCategory = UniqueObject<ItemManager>.instance.GetCategory(UniqueObject<BagManager>.instance.GetEquipItemId(i));
				if (!category.Contains(tempCategory))
				{
					category.Add(tempCategory);
				}
			}
		}

		List<int> monologueNumbers;
		monologueNumbers = new List<int>();
		monologueNumbers.Clear();
		//詰み防止具
		monologueNumbers.Add(0);
		monologueNumbers.Add(1);
		monologueNumbers.Add(2);
		monologueNumbers.Add(3);
		//お出かけに合わせて
		for (int i = 0; i < category.Count; i++)
			switch (category[i])
		{
			case "HOME":
				monologueNumbers.Add(4);
				break;
			case "NEAR":
				monologueNumbers.Add(5);
				break;
			case "FAR":
				monologueNumbers.Add(6);
				break;
			case "錦浜サンビーチ":
			case "SEA":
				monologueNumbers.Add(7);
				break;
			case "INSECT":
				monologueNumbers.Add(8);
				break;
			case "入江の秘密基地":
				monologueNumbers.Add(9);
				break;
			case "おねえちゃん":
				monologueNumbers.Add(10);
				break;
			case "友達":
				monologueNumbers.Add(11);
				break;
			case "さやか":
				monologueNumbers.Add(12);
				break;
			case "SPEED":
			case "あまり会ったこと無い人":
			case "NON_VISIT":
				monologueNumbers.Add(13);
				break;
		}
		// Swap shuffle repeated five times; Random.Range with int bounds excludes the upper bound,
		// so newNumber lies in [i, Count-1]. Only the first two entries are used.
		for (int k = 0; k < 5; k++)
        {
			for (int i = 0; i < monologueNumbers.Count; i++)
			{
				int tempNumber = monologueNumbers[i];
				int newNumber = Random.Range(i, monologueNumbers.Count);
				monologueNumbers[i] = monologueNumbers[newNumber];
				monologueNumbers[newNumber] = tempNumber;
			}
		}
        // D2 pads to two digits: 4 becomes "MONOLOGUE04". Both bubble pairs get the same text, so
        // whichever pair is visible shows it.
        forecastText1.text = forecastText3.text = UniqueObject<LocalizeManager>.instance.GetString("MONOLOGUE" + monologueNumbers[0].ToString("D2"));
        forecastText2.text = forecastText4.text = UniqueObject<LocalizeManager>.instance.GetString("MONOLOGUE" + monologueNumbers[1].ToString("D2"));
	}

	/// <summary>
	/// For each slot, stores the item id if the slot is filled with a non-consumable, and -1 if it
	/// is empty or holds a consumable.
	/// </summary>
	private void SetNonComsumeEquipItem()
    {
		for (int i = 0; i < UniqueObject<BagManager>.instance.bagItemList.Length; i++)
		{
			if (UniqueObject<BagManager>.instance.GetEquipItemId(i) != -1)
			{
				if (!UniqueObject<ItemManager>.instance.IsComsume(UniqueObject<BagManager>.instance.GetEquipItemId(i)))
				{
					nonComsumeEquipItemId[i] = UniqueObject<BagManager>.instance.GetEquipItemId(i);
				}
				else
				{
					nonComsumeEquipItemId[i] = -1;
				}
			}
			else
			{
				nonComsumeEquipItemId[i] = -1;
			}
		}
	}

	private void Update()
	{
		// Counts down the animation window set by SetMonologue.
		if (isAnimation)
		{
			animWait -= Time.deltaTime;
			if (animWait < 0)
			{
				isAnimation = false;
			}
		}
		// Debug auto-play acts only while neither the popup nor the remove window is open.
		if (Debug.isDebugBuild &&
			UniqueObject<debugManager>.instance.isAutoPlay &&
			!bagPopUpScript.transform.parent.gameObject.activeInHierarchy &&
			!removeScript.transform.parent.gameObject.activeInHierarchy &&
			UniqueObject<debugManager>.instance.canAutoAction())
		{
			UniqueObject<debugManager>.instance.resetActionWait();
			// Length+1 outcomes: the extra value, equal to Length, means "back" and closes the
			// screen. A locked slot also closes it.
			int randNum = Random.Range(0, equipButtonInfo.Length + 1);
			if (randNum == (equipButtonInfo.Length))
			{
				//戻る
				transform.parent.gameObject.SetActive(false);
			}
			else
			{
				if (!UniqueObject<BagManager>.instance.bagItemList[randNum].isLock)
				{
					TapItemButton(randNum);
				}
				else
				{
					transform.parent.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// アイテム選択時に呼ぶ関数
	/// </summary>
	public void TapItemButton(int index)
	{
		// Empty slot: open the equip list, or refuse with a message. Filled slot: open the remove
		// window for it.
		if (UniqueObject<BagManager>.instance.GetEquipItemId(index) == -1)
		{
			if (!HasAnotherItem(index))
			{
				UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_CANSEL);
				// The information object is created under the parent and shows the
				// INFORMATION_TEXT_01 string.
				GameObject informationObj = Instantiate(informationTextCreatePrefab, transform.parent);
				informationObj.GetComponent<Infomation>().SetText(UniqueObject<LocalizeManager>.instance.GetString("INFORMATION_TEXT_01"));
				return;
			}

			UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
			bagPopUpScript.transform.parent.gameObject.SetActive(true);
			bagPopUpScript.OpenEquipWindow(UniqueObject<BagManager>.instance.bagItemList[index].type);
			// Set after the list opens; the popup reads it only when a row is tapped.
			tapButtonNumber = index;
		}
		else
		{
			UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
			tapButtonNumber = index;
			removeScript.transform.parent.gameObject.SetActive(true);
			removeScript.Init(index);
		}   
	}

    /// <summary>
    /// 同じ種類のアイテムを選択するか?
    /// </summary>
    /// <returns></returns>
    private bool HasAnotherItem(int bagIndex)
	{
		int haveNum =UniqueObject<ItemManager>.instance.GetHaveItem(UniqueObject<BagManager>.instance.bagItemList[bagIndex].type);
		if (haveNum == 0)
		{
			return false;
		}

		int anotherItemId = -1;
		switch (bagIndex)
		{
			case 2:
				anotherItemId = UniqueObject<BagManager>.instance.GetEquipItemId(3);
				break;
			case 3:
				anotherItemId = UniqueObject<BagManager>.instance.GetEquipItemId(2);
				break;
			case 4:
				anotherItemId = UniqueObject<BagManager>.instance.GetEquipItemId(5);
				break;
			case 5:
				anotherItemId = UniqueObject<BagManager>.instance.GetEquipItemId(4);
				break;
		}

		if (haveNum == 1 && anotherItemId != -1 && !UniqueObject<ItemManager>.instance.IsComsume(anotherItemId))
		{
			return false;
		}

		return true;
	}
}

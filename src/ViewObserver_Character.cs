/*
 * Builds a scrolling grid of character cards, one per story sheet, by cloning a template node and
 * reading its parts by fixed child indices. Start creates the cards and a CharaAnimInfo record for
 * each, then wires the detail taps, the press highlight and the arrow buttons. OnEnable refreshes
 * lock tint, names, completion icons, new badges and animations each time the view is shown again.
 * Update tints pressed cards every frame, and UpdateArrow scrolls while an arrow is held.
 * charaAnimInfoList, nodeList and newNodeList all share index i, which is also the character index
 * passed to CharacterManager, StoryManager and the popup.
 */
using System;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ViewObserver_Character : MonoBehaviour
{
	/// <summary>
	/// Start looks up sprite animation names by card index, so the number of story sheets must not
	/// exceed the entries here.
	/// </summary>
	private string[] spriteName = new string[]
	{
		"CharacterList01",
		"CharacterList02",
		"CharacterList03",
		"CharacterList04",
		"CharacterList05",
		"CharacterList06",
		"CharacterList07",
		"CharacterList08",
		"CharacterList09",
		"CharacterList10",
		"CharacterList11",
		"CharacterList12",
		"CharacterList13",
		"CharacterList14",
		"CharacterList15",
	};

	/// <summary>
	/// Per-card record. Start fills the references and Update reads the press flag each frame.
	/// </summary>
	[Serializable]
	public class CharaAnimInfo
	{
		public Image charaImage;
		public Vector3 initPos;
		public Vector3 velocity = Vector3.zero;
		public float moveTime;

		/// <summary>
		/// Set by pointer down on the card's hit area. Cleared by pointer exit, or by Update when
		/// it sees a left mouse release.
		/// </summary>
		public bool isDummyButtonTap = false;
		/// <summary>
		/// Start fills this from children 0, 1, 3 and 4. Element 0 is the same Image as charaImage,
		/// so the portrait also takes the button's pressed or normal color.
		/// </summary>
		public Image[] dummyButton_ColorChangeImage = new Image[4];
		public Text[] dummyButton_ColorChangeText = new Text[2];
		public Button dummyButton;

		public GameObject rateWindowObj;
		public GameObject completeIconObj;
	}
	[SerializeField]
	List<CharaAnimInfo> charaAnimInfoList = new List<CharaAnimInfo>();

	public GridLayoutGroup layoutGrp;
	public GameObject copyNodeObj;

    public GameObject[] popupHideObj;
    public ViewObserver_CharacterPopup charaPopupScript;
    float animTime = 0;

	public GameObject[] arrowButtonObj;
	public ScrollRect scrollRect;

	/// <summary>
	/// Set on arrow pointer down and cleared on pointer exit or any left mouse release. UpdateArrow
	/// reads these flags every frame.
	/// </summary>
	bool isLeftArrowButton = false;
	bool isRightArrowButton = false;
	
    /// <summary>
    /// OnEnable runs before Start on first activation, when the node arrays are still null, so its
    /// refresh waits for this flag.
    /// </summary>
    bool isStart = false;

    GameObject[] newNodeList;
    GameObject[] nodeList;
    public ViewObserver_SlideLand slideLandScript;

	void Start()
	{
        // ノード間の間隔調整
        layoutGrp.spacing = new Vector2(30, 17);

		// Clearing drops any entries serialized in the inspector, so that list index i matches
		// card i.
		charaAnimInfoList.Clear();
        newNodeList = new GameObject[UniqueObject<StoryManager>.instance.storyDataParamList.sheets.Count];
        nodeList = new GameObject[UniqueObject<StoryManager>.instance.storyDataParamList.sheets.Count];
		for (int i = 0; i < UniqueObject<StoryManager>.instance.storyDataParamList.sheets.Count; i++)
        {
            // A per-iteration copy; a lambda that captured i would see its final value when
            // called.
            int index_ = i;
            // The clone sits beside the template under the layout group, and the template is
            // hidden at the end of the loop.
            GameObject newNode = Instantiate(copyNodeObj, copyNodeObj.transform.parent);
			nodeList[i] = newNode;
            newNodeList[i] = newNode.transform.Find("IMAGE_cmn_new").gameObject;
            if (!IsLock(i))
            {
				// The key is built from the character id plus one in two digits, e.g. id 0 gives
				// NAME_CHARA01 and id 9 gives NAME_CHARA10.
				newNode.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = UniqueObject<LocalizeManager>.instance.GetString("NAME_CHARA" + (UniqueObject<CharacterManager>.instance.GetCharaId(UniqueObject<CharacterManager>.instance.GetName(i))+1).ToString("D2"));
            }
            else
            {
				newNode.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = "???";
            }
            // Child 7 is the card's hit area. A click opens the detail view, and the listener
            // added below gives it press highlighting.
            newNode.transform.GetChild(7).GetComponent<Button>().onClick.AddListener(() => { TapDetailButton(index_); });

			charaAnimInfoList.Add(new CharaAnimInfo
			{
				charaImage = newNode.transform.GetChild(0).GetChild(0).GetComponent<Image>()
			});

			newNode.transform.GetChild(0).GetChild(0).gameObject.AddComponent<SpriteAnimation>();
			newNode.transform.GetChild(0).GetChild(0).gameObject.GetComponent<SpriteAnimation>().InitializeAnim(spriteName[i], false);
			if (!IsLock(i))
			{
				newNode.transform.GetChild(0).GetChild(0).gameObject.GetComponent<SpriteAnimation>().Resume();
			}
			else
			{
				newNode.transform.GetChild(0).GetChild(0).gameObject.GetComponent<SpriteAnimation>().Pause();
			}

			ContentClickListener_CharacterScroll clickListener = newNode.transform.GetChild(7).gameObject.AddComponent<ContentClickListener_CharacterScroll>();
			clickListener.downAction = () => { TapDummyButtonDown(index_); };
			clickListener.exitAction = () => { TapDummyButtonExit(index_); };

			// Child layout used here: 0 holds the portrait, 2 the name text, 4 the rate window, 5
			// the completion icon and 7 the button.
			charaAnimInfoList[i].dummyButton_ColorChangeImage[0] = newNode.transform.GetChild(0).GetChild(0).GetComponent<Image>();
			charaAnimInfoList[i].dummyButton_ColorChangeImage[1] = newNode.transform.GetChild(1).GetChild(0).GetComponent<Image>();
			charaAnimInfoList[i].dummyButton_ColorChangeImage[2] = newNode.transform.GetChild(3).GetChild(0).GetComponent<Image>();
			charaAnimInfoList[i].dummyButton_ColorChangeImage[3] = newNode.transform.GetChild(4).GetChild(0).GetComponent<Image>();

			charaAnimInfoList[i].dummyButton_ColorChangeText[0] = newNode.transform.GetChild(2).GetChild(0).GetComponent<Text>();
			charaAnimInfoList[i].dummyButton_ColorChangeText[1] = newNode.transform.GetChild(6).GetChild(0).GetComponent<Text>();

			charaAnimInfoList[i].dummyButton = newNode.transform.GetChild(7).GetComponent<Button>();

			charaAnimInfoList[i].rateWindowObj = newNode.transform.GetChild(4).gameObject;
			charaAnimInfoList[i].completeIconObj = newNode.transform.GetChild(5).gameObject;
		}

		copyNodeObj.SetActive(false);

		// Invoke calls SetInitCharaPosition by its string name after a short delay. Renaming that
		// method without updating this string stops the call.
		Invoke("SetInitCharaPosition", 0.001f);

		for (int i = 0; i < arrowButtonObj.Length; i++)
		{
			int _index = i;

			// 押下したら
			EventTrigger eventTrigger0 = arrowButtonObj[_index].AddComponent<EventTrigger>();
			EventTrigger.Entry entry0 = new EventTrigger.Entry();
			entry0.eventID = EventTriggerType.PointerDown;
			entry0.callback.AddListener((eventData) => { TapArrowButtonDown(_index); });
			eventTrigger0.triggers.Add(entry0);

			//離したら
			EventTrigger eventTrigger1 = arrowButtonObj[_index].AddComponent<EventTrigger>();
			EventTrigger.Entry entry1 = new EventTrigger.Entry();
			entry1.eventID = EventTriggerType.PointerExit;
			entry1.callback.AddListener((eventData) => { TapArrowButtonExit(_index); });
			eventTrigger1.triggers.Add(entry1);

			// Loops forever, pulsing between the current scale and 1.1.
			arrowButtonObj[_index].transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.5f).SetLoops(-1, LoopType.Yoyo);
		}

		// UpdateArrow shows the left arrow again on any frame where the scroll position is above
		// 0.
		arrowButtonObj[0].gameObject.SetActive(false);

		GameObject arrowEffect0 = Instantiate(arrowButtonObj[0].transform.GetChild(0).gameObject);
		// Setting parent keeps the world position, which is why localPosition is reset to zero
		// afterwards.
		arrowEffect0.transform.parent = arrowButtonObj[0].transform;
		// The copy is transparent as set here and scaled to 1.5 around the arrow's center.
		arrowEffect0.GetComponent<Image>().color = Color.clear;
		arrowEffect0.transform.localPosition = Vector3.zero;
		arrowEffect0.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

		GameObject arrowEffect1 = Instantiate(arrowButtonObj[1].transform.GetChild(0).gameObject);
		arrowEffect1.transform.parent = arrowButtonObj[1].transform;
		arrowEffect1.GetComponent<Image>().color = Color.clear;
		arrowEffect1.transform.localPosition = Vector3.zero;
		arrowEffect1.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

		// Set before the first refresh so that every later OnEnable refreshes too.
		isStart = true;
        SetImageColor();
		SetNodeNew();
    }

	void SetInitCharaPosition()
	{
		for (int i = 0; i < charaAnimInfoList.Count; i++)
		{
			charaAnimInfoList[i].initPos = charaAnimInfoList[i].charaImage.transform.localPosition;
			// Staggers cards by 0.3 s each, e.g. card 3 gets 0.9.
			charaAnimInfoList[i].moveTime = i * 0.3f;
		}
	}

	/// <summary> キャラ詳細ボタン </summary>
	void TapDetailButton(int index)
	{
        // ロック中であれば遷移しない
        if (IsLock(index))
        {
            return;
        }

        UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);

        // Clears the new state both in CharacterManager and on the card's badge, then lets
        // GameManager recount the global mark.
        UniqueObject<CharacterManager>.instance.isNew[index] = false;
        newNodeList[index].SetActive(false);
        UniqueObject<GameManager>.instance.RefreshNewMark();
        // キャラ情報を受け渡す
        charaPopupScript.OpenDetailWindow(index);
        // キャラ詳細へ遷移＝キャラ詳細以外を非表示
        charaPopupScript.transform.parent.gameObject.SetActive(true);
        // ResetPopupHideObj shows these objects again when the detail view returns.
        for (int i = 0; i < popupHideObj.Length; i++)
        {
            popupHideObj[i].SetActive(false);
        }
    }

	/// <summary> キャラ詳細から戻ってきた時に表示する為の関数 </summary>
	public void ResetPopupHideObj()
    {
        for(int i = 0; i < popupHideObj.Length; i++)
        {
            popupHideObj[i].SetActive(true);
        }
    }

	void OnEnable()
    {
		// The close action is registered on every enable.
		GetComponent<MenuViewUtility>().SetCloseButtonAction(OnClose);
		// If a new character is pending, the slide presentation opens on top of this list.
		if (UniqueObject<CharacterManager>.instance.hasNewCharID())
		{
			slideLandScript.transform.parent.gameObject.SetActive(true);
			slideLandScript.StartNewCharacter(UniqueObject<CharacterManager>.instance.getNewCharID());
		}

		if (!isStart) { return; }
        SetImageColor();
		SetNodeNew();
		SetAnim();
    }
	
	void OnClose()
	{
		// Looks the global icon observer up by object name and triggers its entry 3.
		GameObject.Find("ViewObserver_GlobalIcon").GetComponent<GlobalViewObserver>().OnClick(3);
		slideLandScript.transform.parent.gameObject.SetActive(false);
	}

    public bool IsLock(int index)
    {
        // Card index and charaInfoList index must match.
        return UniqueObject<CharacterManager>.instance.charaInfoList[index].isLock;
    }

	void SetAnim()
	{
		for (int i = 0; i < charaAnimInfoList.Count; i++)
		{
			if (!IsLock(i))
			{
				nodeList[i].transform.GetChild(0).GetChild(0).gameObject.GetComponent<SpriteAnimation>().Resume();
			}
			else
			{
				nodeList[i].transform.GetChild(0).GetChild(0).gameObject.GetComponent<SpriteAnimation>().Pause();
			}
		}
	}

	void SetImageColor()
	{
		for (int i = 0; i < charaAnimInfoList.Count; i++)
		{
			if (!IsLock(i))
			{
				charaAnimInfoList[i].charaImage.color = new Color(1f, 1f, 1f, 1f);
				// Start wrote "???" for locked cards, so the name is rewritten here once a card
				// has been unlocked.
				nodeList[i].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = UniqueObject<LocalizeManager>.instance.GetString("NAME_CHARA" + (UniqueObject<CharacterManager>.instance.GetCharaId(UniqueObject<CharacterManager>.instance.GetName(i))+1).ToString("D2"));
			}
			else
			{
				// Locked tint, RGB 98/81/71 out of 255. While the card is not pressed, Update
				// replaces it each frame with charaGrayColor.
				charaAnimInfoList[i].charaImage.color = new Color(98f / 255f, 81f / 255f, 71f / 255f, 1f);
			}

			// Exact comparison: only progress of exactly 1 shows the icons, so 0.99 hides both.
			if (UniqueObject<StoryManager>.instance.GetStoryProgress(i) == 1f)
			{
				charaAnimInfoList[i].completeIconObj.SetActive(true);
				charaAnimInfoList[i].rateWindowObj.SetActive(true);
			}
			else
			{
				charaAnimInfoList[i].completeIconObj.SetActive(false);
				charaAnimInfoList[i].rateWindowObj.SetActive(false);
			}
		}
	}

	void SetNodeNew()
	{
		for (int i = 0; i < UniqueObject<StoryManager>.instance.storyDataParamList.sheets.Count; i++)
		{
			if (UniqueObject<CharacterManager>.instance.isNew[i])
			{
				newNodeList[i].SetActive(true);
			}
			else
			{
				newNodeList[i].SetActive(false);
			}
		}
	}

    void Update()
    {
        animTime += Time.deltaTime;

		UpdateArrow();

		for (int i = 0; i < charaAnimInfoList.Count; i++)
		{
			if (charaAnimInfoList[i].isDummyButtonTap)
			{
                // ロック中であれば点滅させない
                if (IsLock(i))
                {
                    // Locked cards get no highlight; their flag is only cleared on release.
                    if (Input.GetMouseButtonUp(0)) charaAnimInfoList[i].isDummyButtonTap = false;
                    continue;
                }

				// The bound comes from card 0's array. Every card's array has four elements.
				for (int j = 0; j < charaAnimInfoList[0].dummyButton_ColorChangeImage.Length; j++)
				{
					charaAnimInfoList[i].dummyButton_ColorChangeImage[j].color = charaAnimInfoList[i].dummyButton.colors.pressedColor;
					if (!IsLock(i))
					{
						Color changeColor = charaAnimInfoList[i].dummyButton.colors.pressedColor;
						// Takes the pressed color but forces full alpha on the portrait.
						charaAnimInfoList[i].charaImage.color = new Color(changeColor.r, changeColor.g, changeColor.b, 1f);
					}
				}

				// 手を離したらフラグをオフ
				if (Input.GetMouseButtonUp(0))
				{
					charaAnimInfoList[i].isDummyButtonTap = false;
				}
			}
			else
			{
				for (int j = 0; j < charaAnimInfoList[0].dummyButton_ColorChangeImage.Length; j++)
				{
					charaAnimInfoList[i].dummyButton_ColorChangeImage[j].color = charaAnimInfoList[i].dummyButton.colors.normalColor;
					if(IsLock(i))
					{
                        // Forces locked portraits to grey on every unpressed frame, overriding the
                        // normal color just set on element 0.
                        charaAnimInfoList[i].charaImage.color = UniqueObject<CharacterManager>.instance.charaGrayColor;
                    }
				}
			}
		}
	}

	void UpdateArrow()
	{
		// While the detail popup is open, scrolling stops and the arrows are left as they are.
		if(charaPopupScript.transform.parent.gameObject.activeInHierarchy)
		{
			return;
		}

		if (isLeftArrowButton)
		{
			// At 0.5 normalized units per second, scrolling the full range from 1 to 0 takes 2
			// seconds.
			scrollRect.horizontalNormalizedPosition -= 0.5f * Time.deltaTime;

			if (scrollRect.horizontalNormalizedPosition <= 0f)
			{
				scrollRect.horizontalNormalizedPosition = 0f;
			}
		}

		// Each arrow is hidden when the scroll reaches its end and shown otherwise.
		if (scrollRect.horizontalNormalizedPosition <= 0f)
		{
			arrowButtonObj[0].gameObject.SetActive(false);
		}
		else
		{
			arrowButtonObj[0].gameObject.SetActive(true);
		}

		if (isRightArrowButton)
		{
			scrollRect.horizontalNormalizedPosition += 0.5f * Time.deltaTime;

			if (scrollRect.horizontalNormalizedPosition >= 1f)
			{
				scrollRect.horizontalNormalizedPosition = 1f;
				// Only the right flag is cleared at its bound.
				isRightArrowButton = false;
			}
		}

		if (scrollRect.horizontalNormalizedPosition >= 1f)
		{
			arrowButtonObj[1].gameObject.SetActive(false);
		}
		else
		{
			arrowButtonObj[1].gameObject.SetActive(true);
		}

		// A left mouse release anywhere stops both arrows.
		if (isLeftArrowButton || isRightArrowButton)
		{
			// 手を離したらフラグをオフ
			if (Input.GetMouseButtonUp(0))
			{
				isLeftArrowButton = false;
				isRightArrowButton = false;
			}
		}
	}

	void TapArrowButtonDown(int index)
	{
		UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);

		// Index 0 is the left arrow; any other index means right.
		if (index == 0)
		{
			isLeftArrowButton = true;
		}
		else
		{
			isRightArrowButton = true;
		}
	}

	void TapArrowButtonExit(int index)
	{
		if (index == 0)
		{
			isLeftArrowButton = false;
		}
		else
		{
			isRightArrowButton = false;
		}
	}

	/// <summary>
	/// Wired to the card hit area's down action in Start.
	/// </summary>
	public void TapDummyButtonDown(int index)
	{
		charaAnimInfoList[index].isDummyButtonTap = true;
	}

	public void TapDummyButtonExit(int index)
	{
		charaAnimInfoList[index].isDummyButtonTap = false;
	}
}

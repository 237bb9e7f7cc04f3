/*
 * Runs a stick-drawing lottery screen. Awake fills the shared prize box from per-prize counts. The
 * lottery button starts a selection phase, and tapping a stick, by its button or its 2D collider,
 * spends tickets, draws a prize id into KujiManager and animates the stick out before the rank is
 * revealed. After the reveal, the next click calls OpenPopupObj, which opens the prize popup,
 * resets the sticks and picks the buttons from the remaining tickets. Two flags order the phases:
 * isKujiSelect gates stick taps and is cleared after one draw, and isTapWait gates the click that
 * opens the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ViewObserver_Kuji : MonoBehaviour
{
	public Canvas help = null;
	public Text ticketNumText = null;
	public GameObject lotteryButton = null;
	public GameObject closeButton = null;
	public GameObject cancelButton = null;
	public GameObject[] beforeStick = null;
	/// <summary>
	/// Fixed at five entries. Awake loops over this length, so beforeStick and beforeColor need at
	/// least five elements each.
	/// </summary>
	private Vector3[] initLotteryStickPos = new Vector3[5];
	public GameObject[] beforeColor = null;
	private Vector3[] initLotteryColorPos = new Vector3[5];
	public GameObject[] afterStick = null;
	public GameObject[] afterColor = null;
	public GameObject bgStick = null;
	private Vector3 initBgStickPos = new Vector3();
	public Button[] lotterySelectButton = null;
	/// <summary>
	/// Per-stick Euler angles that OnEnable and OpenPopupObj restore, since a draw rotates the
	/// chosen stick to zero.
	/// </summary>
	public Vector3[] initLotteryRotation;
	public Text talkText = null;
	private bool isTapWait = false;
	public Color[] stickColor = null;
	/// <summary>
	/// Number of copies of each prize id put into the box, with the prize id as the array index.
	/// </summary>
	public int[] prizeRate = null;
	public BoxGacha boxGachaScript = null;
	/// <summary>
	/// True only from TapLotteryButton until the next draw. Update reads it to accept collider
	/// taps, and OnClose reads it to pick the close action.
	/// </summary>
	private bool isKujiSelect = false;
	public ViewObserver_KujiPopup kujiPopupScript = null;
	public Image spotlightBgImage = null;
	public Image rankImage = null;
	public Sprite[] rankImageSprite = null;
	public GameObject CreateConfettiPrefab = null;
	/// <summary>
	/// Holds the spotlight fade started by a draw, so OpenPopupObj can kill it if the popup opens
	/// first.
	/// </summary>
	Tween rankTween = null;
	public GameObject coverGrayObj = null;

	// Use this for initialization
	void Awake()
	{
		//位置の初期化
		for (int i = 0; i < initLotteryStickPos.Length; i++)
		{
			initLotteryStickPos[i] = beforeStick[i].transform.localPosition;
			initLotteryColorPos[i] = beforeColor[i].transform.localPosition;
		}
		initBgStickPos = bgStick.transform.position;

		// The positions above are recorded before this return, so they are kept even when the box
		// already has entries. The box is filled only when it is empty.
		if (boxGachaScript.box.Count > 0) return;
		boxGachaScript.Init();
		// Adds each prize id i prizeRate[i] times, so prizeRate {1, 3, 6} gives 10 entries: one 0,
		// three 1s and six 2s.
		for (int i = 0; i < prizeRate.Length; i++)
		{
			for (int j = 0; j < prizeRate[i]; j++)
			{
				boxGachaScript.AddBox(i);
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		cancelButton.GetComponent<Button>().onClick.AddListener(() =>
		{
			UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_CANSEL);
			transform.parent.gameObject.SetActive(false);
		});
		lotteryButton.GetComponent<Button>().onClick.AddListener(() =>
		{
			UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
			TapLotteryButton();
		});

		// PointerDown triggers run the press feedback as soon as the pointer goes down, before
		// onClick fires.
		EventTrigger trigger = lotteryButton.AddComponent<EventTrigger>();
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.PointerDown;
		entry.callback.AddListener((eventData) =>
		{
			UniqueObject<GameManager>.instance.TapDownButtonMove(lotteryButton, 1f);
		});
		trigger.triggers.Add(entry);

		EventTrigger trigger2 = closeButton.AddComponent<EventTrigger>();
		EventTrigger.Entry entry2 = new EventTrigger.Entry();
		entry2.eventID = EventTriggerType.PointerDown;
		entry2.callback.AddListener((eventData) =>
		{
			UniqueObject<GameManager>.instance.TapDownButtonMove(closeButton, 1f);
		});
		trigger2.triggers.Add(entry2);

		EventTrigger trigger3 = cancelButton.AddComponent<EventTrigger>();
		EventTrigger.Entry entry3 = new EventTrigger.Entry();
		entry3.eventID = EventTriggerType.PointerDown;
		entry3.callback.AddListener((eventData) =>
		{
			UniqueObject<GameManager>.instance.TapDownButtonMove(cancelButton, 1f);
		});
		trigger3.triggers.Add(entry3);

		for (int i = 0; i < lotterySelectButton.Length; i++)
		{
			// Copies the loop counter so each listener captures its own stick index and not the
			// shared variable's final value.
			int index = i;
			lotterySelectButton[i].onClick.AddListener(() =>
			{
				TapLotterySelectButton(index, -1, false);
			});

			//selectButtonを上下競に動かす
			float localposY = lotterySelectButton[i].transform.localPosition.y;
			Sequence seq = DOTween.Sequence();
			seq.Append(lotterySelectButton[i].transform.DOLocalMoveY(localposY - 40, 0.6f));
			seq.Append(lotterySelectButton[i].transform.DOLocalMoveY(localposY, 0.6f));
			// -1 repeats the 1.2-second down-and-up bob without end.
			seq.SetLoops(-1);
		}

		for(int i = 0; i < beforeStick.Length; i++)
		{
			// Rebuilds each stick's first child so it carries a PolygonCollider2D traced from its
			// sprite. The Image is swapped for a SpriteRenderer, whose sprite the collider follows
			// when it is added, and then the Image is put back.
			var stickSprite = beforeStick[i].transform.GetChild(0).GetComponent<Image>().sprite;
			// DestroyImmediate removes the component at once instead of at the end of the frame,
			// so the following AddComponent calls see it gone.
			DestroyImmediate(beforeStick[i].transform.GetChild(0).GetComponent<Image>());
			beforeStick[i].transform.GetChild(0).gameObject.AddComponent<SpriteRenderer>().sprite = stickSprite;
			beforeStick[i].transform.GetChild(0).gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
			beforeStick[i].transform.GetChild(0).gameObject.AddComponent<PolygonCollider2D>().isTrigger = true;
			// The child is scaled by 100 and the restored Image's sizeDelta is divided by 100
			// below, so a 60×300 rect becomes 0.6×3 and still draws at 60×300. The collider, built
			// in sprite units, grows by the same factor.
			beforeStick[i].transform.GetChild(0).transform.localScale = new Vector3(100f, 100f, 100f);
			DestroyImmediate(beforeStick[i].transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>());
			beforeStick[i].transform.GetChild(0).gameObject.AddComponent<Image>().sprite = stickSprite;
			beforeStick[i].transform.GetChild(0).GetComponent<RectTransform>().sizeDelta /= 100f;
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (isKujiSelect && Input.GetMouseButtonDown(0))
		{
			// Converts the click through the camera named UICamera and looks for a UI-layer 2D
			// collider, such as the stick colliders built in Start, at that point.
			Vector2 tapPos = GameObject.Find("UICamera").GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
			Collider2D col = Physics2D.OverlapPoint(tapPos, LayerMask.GetMask("UI"));
			// Clicks at or below world y -140 are ignored even when they hit a collider.
			if (tapPos.y > -140 && col)
			{
				// The stick index is the last character of the hit object's name minus one, so a
				// name ending in 3 gives index 2. The name must end in a digit or int.Parse
				// throws.
				int index = int.Parse(col.gameObject.name.Substring(col.gameObject.name.Length - 1)) - 1;

				TapLotterySelectButton(index);
			}

		}

		// Set by LotteryMoveEnd after a draw. It is cleared at once, so only the first click after
		// that opens the popup.
		if (isTapWait && Input.GetMouseButtonDown(0))
		{
			isTapWait = false;
			OpenPopupObj();
		}

	}



	public void OpenPopupObj()
	{


		kujiPopupScript.transform.parent.gameObject.SetActive(true);
		kujiPopupScript.Init(UniqueObject<KujiManager>.instance.getKujiId);


		//位置の初期化
		bgStick.transform.position = initBgStickPos;
		for (int i = 0; i < beforeStick.Length; i++)
		{
			// Restores the positions captured in Awake and the serialized rotations, which undoes
			// the draw animation.
			beforeStick[i].transform.localPosition = initLotteryStickPos[i];
			beforeColor[i].transform.localPosition = initLotteryColorPos[i];
			beforeStick[i].transform.rotation = Quaternion.Euler(initLotteryRotation[i]);
			beforeColor[i].transform.rotation = Quaternion.Euler(initLotteryRotation[i]);
		}



		// drawCount uses integer division, so 7 tickets at a cost of 3 shows 2.
		if (UniqueObject<GameManager>.instance.nowLotteryTicket >= UniqueObject<ConstantParam>.instance.GetIntValue("needLotteryTicketNum"))
		{
			cancelButton.gameObject.SetActive(true);
			closeButton.gameObject.SetActive(false);
			lotteryButton.gameObject.SetActive(true);
			int drawCount = UniqueObject<GameManager>.instance.nowLotteryTicket / UniqueObject<ConstantParam>.instance.GetIntValue("needLotteryTicketNum");
			talkText.text = Utils.ReplaceString(
															 UniqueObject<LocalizeManager>.instance.GetString("kuji_TEXT_talk_text_talk3"),
															 drawCount.ToString());


		}
		else
		{
			cancelButton.gameObject.SetActive(false);
			closeButton.gameObject.SetActive(true);
			lotteryButton.gameObject.SetActive(false);
			talkText.text = UniqueObject<LocalizeManager>.instance.GetString("kuji_TEXT_talk_text_talk5");

		}

		// Clicks open this popup from about 0.9 s after the draw, but the rank reveal completes at
		// about 1.4 s. Killing the tween skips its pending OnComplete, so the rank does not appear
		// over the reset screen.
		rankTween.Kill();

		spotlightBgImage.gameObject.SetActive(false);
		rankImage.gameObject.SetActive(false);


		coverGrayObj.SetActive(true);

	}

	public void DelayOpen()
	{
		// Writing the key before showing the help means it appears only on the first open.
		if (!UniqueObject<SaveManager>.instance.HasKey("isKujiHelpView"))
		{
			//初回起動時
			UniqueObject<SaveManager>.instance.Write("isKujiHelpView", true);
			help.gameObject.SetActive(true);
		}
	}




	void OnEnable()
	{
		GetComponent<MenuViewUtility>().SetCloseButtonAction(OnClose);

		spotlightBgImage.gameObject.SetActive(false);
		rankImage.gameObject.SetActive(false);
		for (int i = 0; i < beforeStick.Length; i++)
		{
			afterStick[i].SetActive(false);
			afterColor[i].SetActive(false);
			lotterySelectButton[i].gameObject.SetActive(false);
			beforeStick[i].transform.rotation = Quaternion.Euler(initLotteryRotation[i]);
			beforeColor[i].transform.rotation = Quaternion.Euler(initLotteryRotation[i]);
		}
		ticketNumText.text = UniqueObject<GameManager>.instance.nowLotteryTicket.ToString();
		// When canKuji is false, the three buttons and the talk text keep whatever state they had.
		if (UniqueObject<KujiManager>.instance.canKuji())
		{
			cancelButton.gameObject.SetActive(true);
			closeButton.gameObject.SetActive(false);
			lotteryButton.gameObject.SetActive(true);
			int drawCount = (UniqueObject<GameManager>.instance.nowLotteryTicket) / UniqueObject<ConstantParam>.instance.GetIntValue("needLotteryTicketNum");
			talkText.text = Utils.ReplaceString(
															 UniqueObject<LocalizeManager>.instance.GetString("kuji_TEXT_talk_text_talk1"),
															 drawCount.ToString());
		}

		// Invoke finds the method by name, so a rename of DelayOpen must be matched in this
		// string.
		Invoke("DelayOpen", 0.05f);
	}

	void OnClose()
	{
		// During stick selection the close button closes the menu. Otherwise it asks to go back to
		// the title.
		if (isKujiSelect)
		{
			this.GetComponent<MenuViewUtility>().OnCLickCloseButton();
		}
		else
		{
			UniqueObject<GameManager>.instance.ShowBackTitleWindow();
		}
	}

	public void TapLotteryButton()
	{

		for (int i = 0; i < lotterySelectButton.Length; i++)
		{
			lotterySelectButton[i].gameObject.SetActive(true);
		}
		isKujiSelect = true;
		cancelButton.gameObject.SetActive(false);
		closeButton.gameObject.SetActive(false);
		lotteryButton.gameObject.SetActive(false);

		coverGrayObj.SetActive(false);

		// Integer Random.Range excludes 100, so values 0–99 pick talk6 30% of the time and talk4
		// otherwise.
		if (Random.Range(0, 100) < 30)
		{
			talkText.text = UniqueObject<LocalizeManager>.instance.GetString("kuji_TEXT_talk_text_talk6");
		}
		else
		{
			talkText.text = UniqueObject<LocalizeManager>.instance.GetString("kuji_TEXT_talk_text_talk4");
		}
	}

	public void TapLotterySelectButton(int index, int loadKujiId = -1, bool isReload = false)
	{
		UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.KUJI);

		// Cleared again by the popup's TapSelectButton once a prize item is taken.
		UniqueObject<KujiManager>.instance.isPresentSelect = true;



		if (!isReload)
		{
			UniqueObject<GameManager>.instance.AddLotteryTicket(-UniqueObject<ConstantParam>.instance.GetIntValue("needLotteryTicketNum"));
			ticketNumText.text = UniqueObject<GameManager>.instance.nowLotteryTicket.ToString();
			UniqueObject<AnalyticsManager>.instance.Send("kuji_count", -1, -1);
		}



		// Any other value leaves the stored getKujiId as it is. loadKujiId itself is never
		// assigned.
		if (loadKujiId == -1)
		{
			UniqueObject<KujiManager>.instance.getKujiId = boxGachaScript.GetInBox();
		}





		//ひいた順番かくにん
		UniqueObject<KujiManager>.instance.getKujiIndex = index;

		for (int i = 0; i < lotterySelectButton.Length; i++)
		{
			lotterySelectButton[i].gameObject.SetActive(false);
			if (i == index)
			{
				// The chosen stick and its colour piece fly to 100 units below the after markers
				// while turning upright over 0.8 s.
				beforeStick[i].transform.DOMove(afterStick[i].transform.position - new Vector3(0, 100, 0), 0.8f).SetEase(Ease.InOutBack);
				beforeColor[i].transform.DOMove(afterColor[i].transform.position - new Vector3(0, 100, 0), 0.8f).SetEase(Ease.InOutBack);
				beforeStick[i].transform.DORotate(new Vector3(0f, 0f, 0f), 0.8f);
				beforeColor[i].transform.DORotate(new Vector3(0f, 0f, 0f), 0.8f).OnComplete(() =>
				{
					//少し待ってから棒が浮いて演出
					spotlightBgImage.gameObject.SetActive(true);
					spotlightBgImage.color = new Color(1f, 1f, 1f, 0f);
					// Fades the spotlight from transparent to opaque over 0.1 s after a 0.5 s
					// wait. It then shows the rank image at 1.2× scale, bouncing down to 1×, and
					// spawns confetti.
					rankTween = DOTween.ToAlpha(() => spotlightBgImage.color, color => spotlightBgImage.color = color, 1f, 0.1f).SetDelay(0.5f).OnComplete(() =>
				  {
					  UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.GATYA_NEW);

					  // getKujiId indexes rankImageSprite and stickColor, so both need one entry
					  // per prize id in prizeRate.
					  rankImage.sprite = rankImageSprite[UniqueObject<KujiManager>.instance.getKujiId];

					  rankImage.gameObject.SetActive(true);
					  rankImage.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
					  rankImage.gameObject.transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetEase(Ease.OutBounce);

					  Instantiate(CreateConfettiPrefab);
				  });

					// Fires about 0.9 s after the tap, before the rank image appears at about 1.4
					// s.
					Invoke("LotteryMoveEnd", 0.1f);
				});

				beforeColor[i].transform.GetChild(0).GetComponent<Image>().color = stickColor[UniqueObject<KujiManager>.instance.getKujiId];
			}
		}
		// Cleared after a single draw, so further stick taps are ignored until TapLotteryButton
		// runs again.
		isKujiSelect = false;
	}



	void LotteryMoveEnd()
	{
		// Prize id 0 is shown as rank 1. The second line reads the string keyed with the raw id,
		// for example kuji_TEXT_talk_text_talk2_0.
		talkText.text = Utils.ReplaceString(
													UniqueObject<LocalizeManager>.instance.GetString("kuji_TEXT_talk_text_talk2"),
													(UniqueObject<KujiManager>.instance.getKujiId + 1).ToString()) +
													"\n" + UniqueObject<LocalizeManager>.instance.GetString("kuji_TEXT_talk_text_talk2_" + UniqueObject<KujiManager>.instance.getKujiId);

		isTapWait = true;

	}

}

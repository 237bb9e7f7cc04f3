/*
 * Shows a shop-front character that Start randomly makes an uncle or an aunt, and switches its
 * sprite animation as CharacterManager reports the shop front occupied or not. Tapping it opens
 * the lottery panel, which is kujiScript's parent, when KujiManager allows; otherwise it spawns a
 * speech comment naming the tickets still needed. Update rewrites that comment every frame and
 * fades its highlighted number by tweening an alpha byte. SetCommentButton shows a bobbing button
 * that also opens the panel once enough tickets are held.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Uncle_Aunt : MonoBehaviour {

	public GameObject commentPrefab = null;
	private GameObject commentData = null;
	public ViewObserver_Kuji kujiScript = null;
	public Button commentButton = null;
	public Sprite commentSprite = null;
	private bool isInitialize = false;

	public Text text;

	public enum TYPE{
		UNCLE,
		AUNT,
	};
	TYPE type;

	/// <summary>
	/// Alpha byte of the comment's color tag, from 0xFF opaque to 0x00, tweened in
	/// OnMouseUpAsButton.
	/// </summary>
	int colorTagNum = 0xFF;

	/// <summary>
	/// Last seen shop-front state, so the animation restarts only on a change.
	/// </summary>
	bool prevIsThere = true;

	// Use this for initialization
	void Start () {
		// Even 50/50 choice; the type stays fixed for this object's lifetime.
		if (Random.Range (0, 100) < 50) {
			type = TYPE.UNCLE;
		} else {
			type = TYPE.AUNT;
		}

		if (type == TYPE.UNCLE) {
			text.text = UniqueObject<LocalizeManager>.instance.GetString ("KUJI_COMMENT00");
			GetComponent<SpriteAnimation> ().InitializeAnim ("main01Character04_02", true);
		} else {
			text.text = UniqueObject<LocalizeManager>.instance.GetString ("KUJI_COMMENT10");
			GetComponent<SpriteAnimation> ().InitializeAnim ("main01Character05_01", true);
		}

		commentButton.onClick.AddListener (() => {
			kujiScript.transform.parent.gameObject.SetActive(true);
		});

		// The button bobs to local Y 1.1 and back, 0.4 s each way, forever.
		commentButton.transform.DOLocalMoveY(1.1f, 0.4f).SetLoops(-1, LoopType.Yoyo);
	}

	void OnEnable(){
	}

	// Update is called once per frame
	void Update () {
		var isThere = UniqueObject<CharacterManager>.instance.IsThereShopFront ();
		// The first frame applies the animation for the current state even when it matches the
		// default of prevIsThere.
		if (!isInitialize) {
			isInitialize = true;
			prevIsThere = isThere;
			if (prevIsThere) {
				ResumeAnim ();
			} else {
				PauseAnim ();
			}
		}

		if (isThere != prevIsThere) {
			if (isThere) {
				ResumeAnim ();
			} else {
				PauseAnim ();
			}
			prevIsThere = isThere;
		}

		if (commentData != null) {
			// For example, colorTagNum 0x0A formats as "A", pads to "0A" and gives
			// <color="#D55F450A">. If 10 tickets are needed and 7 are held, the text shows 3.
			string color_str = "<color=\"#D55F45";
			string alphaHex = colorTagNum.ToString ("X").PadLeft (2,'0');
			string colorTag = color_str + alphaHex + "\">";

			int needLotteryTicketNum = UniqueObject<ConstantParam>.instance.GetIntValue ("needLotteryTicketNum") - UniqueObject<GameManager>.instance.nowLotteryTicket;

			var text = UniqueObject<LocalizeManager>.instance.GetString("KUJI_COMMENT01");
			if(type == TYPE.AUNT){
				text = UniqueObject<LocalizeManager>.instance.GetString("KUJI_COMMENT11");
			}
			commentData.GetComponent<CharaComment>().SetText(Utils.ReplaceString(
				text,
				needLotteryTicketNum.ToString(),
				colorTag)
			);
		}
	}

	void OnMouseUpAsButton(){
		// Taps are ignored whenever CharacterManager disallows them.
		if (UniqueObject<CharacterManager>.instance.IsTap () == false) {
			return;
		}

		if (UniqueObject<KujiManager>.instance.canKuji () == false) {
			// While a comment exists, further taps add no new one.
			if (commentData == null) {
				colorTagNum = 0xFF;
				// The alpha holds at 0xFF for 1.6 s, then falls to 0 over 1 s; Update picks up
				// each step.
				DOTween.To (()=> colorTagNum, color=> colorTagNum = color,	0x00, 1.0f).SetDelay(1.6f);
				commentData = Instantiate (commentPrefab, GameObject.Find("CharaCommentRoot").transform);
				// Placed 50 units to the right of the character in world space.
				commentData.transform.position = transform.position + new Vector3 (50f, 0f, 0f);
				commentData.GetComponent<Image> ().sprite = commentSprite;
				commentData.GetComponent<Image> ().SetNativeSize ();

				int needLotteryTicketNum = UniqueObject<ConstantParam>.instance.GetIntValue ("needLotteryTicketNum") - UniqueObject<GameManager>.instance.nowLotteryTicket;
				var text = UniqueObject<LocalizeManager>.instance.GetString("KUJI_COMMENT01");
				if(type == TYPE.AUNT){
					text = UniqueObject<LocalizeManager>.instance.GetString("KUJI_COMMENT11");
				}
				// The first text uses the fully opaque tag, matching the starting alpha of 0xFF.
				commentData.GetComponent<CharaComment> ().SetText (Utils.ReplaceString (
					text,
					needLotteryTicketNum.ToString(),
					"<color=\"#D55F45FF\">")
				);
			}
		} else {
			kujiScript.transform.parent.gameObject.SetActive(true);
		}

	}

	public void SetCommentButton(){
		int needLotteryTicketNum = UniqueObject<ConstantParam>.instance.GetIntValue ("needLotteryTicketNum");
		// The button shows only when held tickets reach the required count.
		if(UniqueObject<GameManager>.instance.nowLotteryTicket < needLotteryTicketNum){
			commentButton.gameObject.SetActive (false);
			return;

		} else {
			commentButton.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Restarts the clip used when nobody is at the shop front (04_02 or 05_01); ResumeAnim
	/// restarts the other clip.
	/// </summary>
	public void PauseAnim(){
		if (type == TYPE.UNCLE) {
			GetComponent<SpriteAnimation> ().InitializeAnim ("main01Character04_02", true);
		} else {
			GetComponent<SpriteAnimation> ().InitializeAnim ("main01Character05_01", true);
		}

		GetComponent<SpriteAnimation> ().Resume ();
	}

	public void ResumeAnim(){
		if (type == TYPE.UNCLE) {
			GetComponent<SpriteAnimation> ().InitializeAnim ("main01Character04_01", true);
		} else {
			GetComponent<SpriteAnimation> ().InitializeAnim ("main01Character05_02", true);
		}

		GetComponent<SpriteAnimation> ().Resume ();
	}

}

/*
 * Drives a row of icon buttons that each toggle their own canvas, plus pulsing "new" badges and a
 * one-time magical clock notice. Start saves each label's text and resting height and wires every
 * button to OnClick with its own index. OnClick swaps sprites, labels and label heights, then
 * opens or closes canvases. ShowMagicalClockInfomation arms the notice, and Update dismisses it on
 * a tap or after a timeout, sending an analytics event. In debug builds, Update can also press
 * icons at random while nothing is open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class GlobalViewObserver : MonoBehaviour {

	public Sprite[] normalImage = new Sprite[5];
	public Sprite pressedImage;

	public GameObject[] textList = new GameObject[5];
	/// <summary>
	/// Filled by index in Start so OnClick can restore the labels, so textList needs at least as
	/// many entries as iconList.
	/// </summary>
	private string[] baseText = new string[5];

	[System.Serializable]
	public struct Icon{
		public Button refIcon;				//	アイコンボタン
		public Canvas activateCanvas;		//	所属キャンバス
	}
	public Icon[] iconList = new Icon[5];

	//	new
	public Image collectionNew;
	public Image characterNew;
	public Image mapNew;
	public Image shopNew;

	public GameObject magicalClockAdd;
	private float baseYPosition;

	/// <summary>
	/// Canvases that isCanvasOpen treats as blocking auto play; null entries are skipped.
	/// </summary>
	public Canvas[] checkCanvasList = new Canvas[5];

	/// <summary>
	/// needTap is true while the notice waits; tapState moves from 0 to 1 once a press is seen;
	/// tapWaiteTime counts the seconds waited before any press.
	/// </summary>
	bool needTap = false;
	int tapState = 0;
	float tapWaiteTime = 0;

	void Start () {

		// Each badge grows to 1.1 times its starting scale in 0.2 s, then springs back to unit
		// scale, looping forever after a 3 s initial delay.
		Sequence collectionSeq = DOTween.Sequence ();
		collectionSeq.Append (collectionNew.transform.DOScale (collectionNew.transform.localScale * 1.1f, 0.2f));
		collectionSeq.Append (collectionNew.transform.DOScale (new Vector3 (1f, 1f, 1f), 0.2f).SetEase (Ease.OutBack, 10f));
		collectionSeq.SetLoops (-1).SetDelay (3f);

		Sequence characterSeq = DOTween.Sequence ();
		characterSeq.Append (characterNew.transform.DOScale (characterNew.transform.localScale * 1.1f, 0.2f));
		characterSeq.Append (characterNew.transform.DOScale (new Vector3 (1f, 1f, 1f), 0.2f).SetEase (Ease.OutBack, 10f));
		characterSeq.SetLoops (-1).SetDelay (3f);

		Sequence mapSeq = DOTween.Sequence ();
		mapSeq.Append (mapNew.transform.DOScale (mapNew.transform.localScale * 1.1f, 0.2f));
		mapSeq.Append (mapNew.transform.DOScale (new Vector3 (1f, 1f, 1f), 0.2f).SetEase (Ease.OutBack, 10f));
		mapSeq.SetLoops (-1).SetDelay (3f);

		Sequence shopSeq = DOTween.Sequence ();
		shopSeq.Append (shopNew.transform.DOScale (shopNew.transform.localScale * 1.1f, 0.2f));
		shopSeq.Append (shopNew.transform.DOScale (new Vector3 (1f, 1f, 1f), 0.2f).SetEase (Ease.OutBack, 10f));
		shopSeq.SetLoops (-1).SetDelay (3f);

		for (int i = 0; i < iconList.Length; ++i)
		{
			int baseIndex = i;	//	※iconList.Lengthでイベントの関数に渡ってしまい、配列先を超えた参照を行ってしまう

			baseText [i] = textList [i].GetComponent<Text> ().text;

			if (iconList [baseIndex].refIcon != null) {
				iconList [baseIndex].refIcon.onClick.AddListener (() => {
					OnClick (baseIndex);
				});
			}
		}

		// Every label uses label 0's height as its resting Y, and OnClick returns labels to this
		// value.
		baseYPosition = textList [0].GetComponent<RectTransform> ().localPosition.y;
	}
	
	void Update () {

		// A release dismisses only after a press was seen while waiting, and the 10 s timeout runs
		// only before that press.
		if (needTap) {
			if (tapState == 0) {
				if (Input.GetMouseButtonDown (0)) {
					tapState = 1;
				}
				tapWaiteTime += Time.deltaTime;
				if(tapWaiteTime > 10f && magicalClockAdd.gameObject.activeSelf){
					magicalClockAdd.gameObject.SetActive(false);
					// The analytics value is the loop count plus one, so for example loopCount 2
					// sends 3.
					UniqueObject<AnalyticsManager>.instance.Send ("times_loop", UniqueObject<DayManager>.instance.loopCount + 1);
					needTap = false;
				}
			} else {
				if (Input.GetMouseButtonUp (0) && magicalClockAdd.gameObject.activeSelf) {
					magicalClockAdd.gameObject.SetActive(false);
					UniqueObject<AnalyticsManager>.instance.Send ("times_loop", UniqueObject<DayManager>.instance.loopCount + 1);
					needTap = false;
				}
			}
		}

		if( UnityEngine.Debug.isDebugBuild ){
			if (UniqueObject<debugManager>.instance.isAutoPlay) {
				// Auto play acts only while no menu and no checked canvas is open. Each allowed
				// action draws 0 to 29, so each of the two icons has a 1 in 30 chance and the
				// other draws do nothing.
				if (UniqueObject<MenuStatusManager>.instance.isOpen () == false && isCanvasOpen () == false) {
					if (UniqueObject<debugManager>.instance.canAutoAction ()) {
						UniqueObject<debugManager>.instance.resetActionWait ();
						switch (Random.Range (0, 30)) {
							case 0: OnClick (0); break; //	コレクション
							case 1: OnClick (1); break; //	キャラ
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// For example, tapping index 2 with its canvas closed raises label 2 to Y 53 with the back
	/// text and opens canvas 2. Tapping 2 again resets every label and closes canvas 2.
	/// </summary>
	public void OnClick(int index){

		UniqueObject<SoundManager>.instance.PlaySE (SoundData.SE.BUTTON_OK);

		// The loop runs over normalImage.Length, so textList, iconList and baseText must be at
		// least that long.
		for (int i = 0; i < normalImage.Length; ++i){
			float y = baseYPosition;
			if (i == index) {
				if (iconList [i].refIcon != null) iconList [i].refIcon.GetComponent<Button>().targetGraphic.gameObject.GetComponent<Image>().sprite = pressedImage;
				y = 53f;

				textList [i].GetComponent<Text> ().text = UniqueObject<LocalizeManager>.instance.GetString ("globalIcon_TEXT_Back");
			} else {
				if (iconList [i].refIcon != null) iconList [i].refIcon.GetComponent<Button>().targetGraphic.gameObject.GetComponent<Image>().sprite = normalImage [i];
				textList [i].GetComponent<Text> ().text = baseText [i];
			}

			// The canvas state is read before the toggle below, so an already open canvas means
			// this tap acts as back and every label resets.
			if (iconList [index].activateCanvas != null && iconList [index].activateCanvas.gameObject.activeSelf) {
				y = baseYPosition;
				if (iconList [i].refIcon != null) iconList [i].refIcon.GetComponent<Button>().targetGraphic.gameObject.GetComponent<Image>().sprite = normalImage [i];
				textList [i].GetComponent<Text> ().text = baseText [i];
			}

			Vector3 pos = textList[i].GetComponent<RectTransform> ().localPosition;
			textList [i].GetComponent<RectTransform> ().localPosition = new Vector3 (pos.x, y, pos.z);
		}

		//	閉じる
		for (int i = 0; i < iconList.Length; ++i){
			if (iconList [i].refIcon != null) {
				// Other canvases are closed first, so at most one icon canvas stays open after the
				// toggle below.
				if(i != index && iconList [i].activateCanvas != null){
					if(iconList [i].activateCanvas.gameObject.activeSelf){
						iconList [i].activateCanvas.gameObject.SetActive (false);
					}
				}
			}
		}

		//	起点
		if (iconList [index].activateCanvas != null) {
			// An open canvas closes and returns; a closed one opens. An icon without a canvas only
			// changes visuals.
			if (iconList [index].activateCanvas.gameObject.activeSelf) {
				iconList [index].activateCanvas.gameObject.SetActive (false);
				return;
			}
			iconList [index].activateCanvas.gameObject.SetActive (true);
		}

	}

	public void ShowNewMark()
	{
		// Each badge is re-queried from its manager, so call this whenever "new" state may have
		// changed.
		collectionNew.gameObject.SetActive (UniqueObject<CollectionManager>.instance.hasNew ());
		characterNew.gameObject.SetActive (UniqueObject<CharacterManager>.instance.hasNew ());
		mapNew.gameObject.SetActive (UniqueObject<PlaceManager>.instance.hasNewPlaceID ());
		shopNew.gameObject.SetActive (UniqueObject<ItemManager>.instance.hasNew ());
	}

	public void ShowMagicalClockInfomation()
	{
		magicalClockAdd.gameObject.SetActive (false);

		tapState = 0;
		// The notice is granted only on day 1 of a loop other than the first, and only while the
		// saved flag is true.
		if (UniqueObject<DayManager>.instance.loopCount != 0 && UniqueObject<DayManager>.instance.GetDay() == 1) {
			bool isNew = false;
			UniqueObject<SaveManager>.instance.Read ("AddMagicalClock", ref isNew);
			if (isNew) {
				UniqueObject<GameManager>.instance.AddMagicalClock(10);
				// The flag is cleared right after granting 10, so each set flag yields one grant.
				UniqueObject<SaveManager>.instance.Write ("AddMagicalClock", false);
				magicalClockAdd.gameObject.SetActive (true);
				needTap = true;
				tapWaiteTime = 0f;
			}
		}
	}

	private bool isCanvasOpen(){
		// Returns at the first active canvas; an empty or all-null list gives false.
		for (int i = 0; i < checkCanvasList.Length; ++i) {
			if (checkCanvasList [i] != null) {
				if (checkCanvasList [i].gameObject.activeSelf) {
					return true;
				}
			}
		}

		return false;
	}
}

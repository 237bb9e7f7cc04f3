/*
 * Drives a map-location popup with a carousel of the memory entries ("omoide") tied to one place.
 * Awake builds the carousel once: it clones slots 1 and 3 into off-screen slots 0 and 4 and moves
 * every slot under a generated group clipped by a RectMask2D. It also wires pointer, drag and
 * click triggers and starts the bobbing arrow tweens. Init fills the place name, description, rank
 * background, characters and collection icons, then rebuilds getOmoideList and calls SetOmoideObj.
 * Drags, slot taps and arrow taps change nextOmoideNumber, and NextOmoideMove commits it to
 * nowOmoideNumber, redraws and tweens the slots back to rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using System;

public class ViewObserver_MapPopup : MonoBehaviour
{
     public Text pageText;//1/2みたいなやつ
     public Image mapIconImage;//マップアイコンの画像

     public Sprite[] bgRankSprite;//ここのランクは肩書きランク。0が未挑戦、1が50％未満、2が完全クリア未満、3が完全クリア！

     /// <summary>
     /// World position of the pointer when the current drag segment began, with z flattened to 0;
     /// TapOmoideDrug measures offsetX from it.
     /// </summary>
     private Vector3 scrollGrpStartPos = Vector3.zero;
    /// <summary>
    /// World positions of each slot's button at drag start; each drag frame adds offsetX to these
    /// stored values rather than to the live positions, so movement does not accumulate frame by
    /// frame.
    /// </summary>
    private Vector3[] scrollStartOmoidePos = new Vector3[5];
     /// <summary>
     /// Index 0 is the scale of the four side slots and index 1 the scale of centre slot 2; the
     /// drag code blends across the 0.05 gap between them.
     /// </summary>
     private Vector3[] initScrollOmoideScale = new Vector3[2] { new Vector3(0.45f, 0.45f, 0.45f), new Vector3(0.5f, 0.5f, 0.5f) };
    /// <summary>
    /// Overwritten in Awake with each background's local position; Start, the drag snap and
    /// NextOmoideMove all return slots to these values.
    /// </summary>
    public Vector3[] initScrollOmoidePos = new Vector3[5];

     public Image mapIconBgImage;//マップアイコンの背景の画像

    public Text placeNameText;//地名

    public Text placeDescriptionText;//地名の説明

    public Text appearCharacterInfoText;//登場した人たちの説明

    public GameObject oddSectionObj;//登場した人たちの親オブジェ
    public Image[] oddCharaIconImage;//キャラのアイコン

     public Image[] collectionIconImage;//コレクションオブジェクトのアイコン

     public Text omoideNameText;//思い出の名前

    public GameObject maskRectObj;//スクロールの親オブジェクト

    /// <summary>
    /// Rebuilt by Init for the selected place; nowOmoideNumber and nextOmoideNumber index into it.
    /// </summary>
    public List<GetOmoideList> getOmoideList = new List<GetOmoideList>();

    private GameObject scrollGrpObj;//横スクロール出来るオブジェクトをまとめる親オブジェクト。Maskを使って映さないようにする
    /// <summary>
    /// Five slots by index: 2 is the centre, 1 and 3 its visible neighbours, and 0 and 4 are
    /// off-screen clones that Awake creates from 1 and 3.
    /// </summary>
    public GameObject[] scrollOmoideButton;
     public GameObject[] scrollOmoideButtonBg;

    /// <summary>
    /// One bounce tween per slot index, so a new press on a slot can finish or stop that slot's
    /// previous bounce.
    /// </summary>
    private Tween[] tween;


     public GameObject[] sideShadowObj;//端っこの陰のスプライト

    public int nowOmoideNumber = 0;//今見てる奴の番号
    /// <summary>
    /// Differs from nowOmoideNumber only between a swipe or tap choosing a target and
    /// NextOmoideMove or the drag snap committing it.
    /// </summary>
    int nextOmoideNumber = 0;//次見る奴の番号

     public GameObject apperInfo;//「まだ会えて無いぞ」テキスト

     /// <summary>
     /// Negative means the drag went left, which steps forward through the list; TapOmoideEndDrug
     /// reads the last value after the drag ends.
     /// </summary>
     float offsetX = 0;//横移動の番の判断をするとき用
    
    public Button leftArrowButton;//左矢印
    public Button rightArrowButton;//右矢印

    bool isTapDownArrowLeft = false;//左矢印をタップした
    bool isTapDownArrowRight = false;//右矢印をタップした


    /// <summary>
    /// Set at the end of Awake's setup; the setup block only runs while it is false.
    /// </summary>
    bool isStart = false;

    public GameObject closeTapFieldObj;//閉じる用のタップ領域

    public ViewObserver_Memory memoryScript;

    /// <summary>
    /// Shown in slots whose entry has not been seen yet, and in every slot when the list is empty.
    /// </summary>
    public Sprite unknownImage;

    private void Awake()
    {
        if (!isStart)
        {
            // Sized to the slot array so each slot's pointer-down closure owns exactly one tween
            // entry.
            tween = new Tween[scrollOmoideButton.Length];
            mapIconImage.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            // The RectMask2D clips the group so slots 0 and 4, which sit outside the mask rect,
            // stay hidden until a drag slides them in.
            maskRectObj.AddComponent<RectMask2D>();
            scrollGrpObj = new GameObject("scrollGrpObj");
            scrollGrpObj.transform.SetParent(maskRectObj.transform);
            scrollGrpObj.transform.localPosition = new Vector3(0, -83, 0);
            scrollGrpObj.transform.localScale = new Vector3(1, 1, 1);

            // Places the clone one slot step left of slot 1, where the step is slot 2's x minus
            // slot 1's x; with slots at x -100, 0, 100 the step is 100 and slot 0 lands at -200.
            // Its y is copied from slot 1.
            scrollOmoideButton[0] = Instantiate(scrollOmoideButton[1]);
            scrollOmoideButton[0].transform.localPosition = new Vector3(scrollOmoideButton[1].transform.localPosition.x - (scrollOmoideButton[2].transform.localPosition.x - scrollOmoideButton[1].transform.localPosition.x),
                scrollOmoideButton[1].transform.localPosition.y, 0);//見えてない左の奴

            // Mirrors the left clone: slot 4 lands one step right of slot 3, so with the example
            // positions it sits at x 200.
            scrollOmoideButton[4] = Instantiate(scrollOmoideButton[3]);
            scrollOmoideButton[4].transform.localPosition = new Vector3(scrollOmoideButton[3].transform.localPosition.x + (scrollOmoideButton[2].transform.localPosition.x - scrollOmoideButton[1].transform.localPosition.x),
                scrollOmoideButton[3].transform.localPosition.y, 0);//見えてない右の奴

            // Backgrounds get the same clone-and-offset treatment so they line up with the
            // buttons, which later become their children.
            scrollOmoideButtonBg[0] = Instantiate(scrollOmoideButtonBg[1]);
            scrollOmoideButtonBg[0].transform.localPosition = new Vector3(scrollOmoideButtonBg[1].transform.localPosition.x - (scrollOmoideButtonBg[2].transform.localPosition.x - scrollOmoideButtonBg[1].transform.localPosition.x),
                scrollOmoideButtonBg[1].transform.localPosition.y, 0);//見えてない左の奴

            scrollOmoideButtonBg[4] = Instantiate(scrollOmoideButtonBg[3]);
            scrollOmoideButtonBg[4].transform.localPosition = new Vector3(scrollOmoideButtonBg[3].transform.localPosition.x + (scrollOmoideButtonBg[2].transform.localPosition.x - scrollOmoideButtonBg[1].transform.localPosition.x),
                scrollOmoideButtonBg[3].transform.localPosition.y, 0);//見えてない右の奴

            // Pointer-down bounce: the background pops to 1.1 times its current scale and bounces
            // back over 0.5s. Kill(true) first completes any running bounce, so the captured scale
            // is the resting one rather than a mid-bounce value; for a centre scale of 0.5 the pop
            // reaches 0.55.
            for (int i = 0; i < scrollOmoideButton.Length; i++)
            {
                // Copies the loop variable so each closure keeps its own slot index; a for loop's
                // variable is shared across iterations, so capturing i directly would give every
                // handler the final value.
                int index_ = i;
                EventTrigger t = scrollOmoideButton[index_].gameObject.AddComponent<EventTrigger>();
                var pointerDown = new EventTrigger.Entry();
                pointerDown.eventID = EventTriggerType.PointerDown;
                pointerDown.callback.AddListener(delegate (BaseEventData eventData) {
                    tween[index_]?.Kill(true);
                    float scale = scrollOmoideButtonBg[index_].transform.localScale.x;
                    scrollOmoideButtonBg[index_].gameObject.transform.localScale = new Vector3(scale * 1.1f, scale * 1.1f, scale * 1.1f);

                    tween[index_] = scrollOmoideButtonBg[index_].gameObject.transform.DOScale(new Vector3(scale, scale, scale), 0.5f).SetEase(Ease.OutBounce); ;

                });
                t.triggers.Add(pointerDown);
            }

            // Second pass per slot: adds a Button for tap feedback, sets a placeholder sprite,
            // registers the drag and click handlers, then reparents the slot into the scroll
            // group.
            for (int i = 0; i < scrollOmoideButton.Length; i++)
            {
                int index_ = i;
                Button btn = scrollOmoideButton[i].AddComponent<Button>();
                // Every slot starts with the sprite of event entry 0; SetOmoideObj replaces it
                // once Init runs.
                btn.gameObject.transform.GetChild(0).GetComponent<Image>().sprite = UniqueObject<OdekakeManager>.instance.GetSprite(UniqueObject<OdekakeManager>.instance.odekakeEventParamList.param[0].PLACE, UniqueObject<OdekakeManager>.instance.odekakeEventParamList.param[0].IMAGE_ID);
                btn.targetGraphic = btn.gameObject.transform.GetChild(0).GetComponent<Image>();

                // Each handler gets its own EventTrigger component on the same object, and the
                // event system delivers the event to all of them.
                EventTrigger t = scrollOmoideButton[i].transform.gameObject.AddComponent<EventTrigger>();
                var pointerDrag = new EventTrigger.Entry();
                pointerDrag.eventID = EventTriggerType.Drag;
                pointerDrag.callback.AddListener((eventData) => { TapOmoideDrug(index_); });
                t.triggers.Add(pointerDrag);

                EventTrigger t2 = scrollOmoideButton[i].transform.gameObject.AddComponent<EventTrigger>();
                var pointerBeginDrug = new EventTrigger.Entry();
                pointerBeginDrug.eventID = EventTriggerType.BeginDrag;
                pointerBeginDrug.callback.AddListener((eventData) => { TapOmoideBeginDrug(index_); });
                t2.triggers.Add(pointerBeginDrug);

                EventTrigger t3 = scrollOmoideButton[i].transform.gameObject.AddComponent<EventTrigger>();
                var pointerEndDrug = new EventTrigger.Entry();
                pointerEndDrug.eventID = EventTriggerType.EndDrag;
                pointerEndDrug.callback.AddListener((eventData) => { TapOmoideEndDrug(index_); });
                t3.triggers.Add(pointerEndDrug);

                EventTrigger t4 = scrollOmoideButton[i].transform.gameObject.AddComponent<EventTrigger>();
                var pointerPointerClick = new EventTrigger.Entry();
                pointerPointerClick.eventID = EventTriggerType.PointerClick;
                pointerPointerClick.callback.AddListener((eventData) => { TapOmoidePointerClick(index_); });
                t4.triggers.Add(pointerPointerClick);

                // Recorded while the background is still under its original parent, before
                // SetParent moves it under scrollGrpObj; every later restore writes these values
                // as local positions under the group.
                initScrollOmoidePos[i] = scrollOmoideButtonBg[i].transform.localPosition;
                scrollOmoideButtonBg[index_].transform.SetParent(scrollGrpObj.transform);
                // Makes the button a child of its background, so moving or scaling the background
                // carries the button with it; drag reads button positions but writes background
                // positions.
                scrollOmoideButton[i].transform.SetParent(scrollOmoideButtonBg[i].transform);

                // Only the centre background gets the larger scale; button scale is then reset to
                // 1 so the background alone sets each slot's size.
                if (i != 2)
                {
                    scrollOmoideButtonBg[i].transform.localScale = (initScrollOmoideScale[0]);
                }
                else
                {
                    scrollOmoideButtonBg[i].transform.localScale = (initScrollOmoideScale[1]);
                }
                scrollOmoideButton[i].transform.localScale = new Vector3(1, 1, 1);
            }

            // Each arrow bobs 2.5 units outward and back in 0.4s legs on an endless loop; the two
            // arrows start in opposite directions so they move apart and together.
            var leftStartPos = leftArrowButton.transform.localPosition;
            Sequence seq = DOTween.Sequence();
            seq.Append(leftArrowButton.transform.DOLocalMoveX(leftStartPos.x - 2.5f, 0.4f)).SetEase(Ease.Linear);
            seq.Append(leftArrowButton.transform.DOLocalMoveX(leftStartPos.x + 2.5f, 0.4f)).SetEase(Ease.Linear);
            seq.SetLoops(-1);

            var rightStartPos = rightArrowButton.transform.localPosition;
            Sequence seq2 = DOTween.Sequence();
            seq2.Append(rightArrowButton.transform.DOLocalMoveX(rightStartPos.x + 2.5f, 0.4f)).SetEase(Ease.Linear);
            seq2.Append(rightArrowButton.transform.DOLocalMoveX(rightStartPos.x - 2.5f, 0.4f)).SetEase(Ease.Linear);
            seq2.SetLoops(-1);
          

            // Left arrow triggers: the press records a flag, the click becomes a step back only if
            // that flag is set, and leaving the arrow clears it.
            EventTrigger eventArrow = leftArrowButton.gameObject.AddComponent<EventTrigger>();
            var pointerDownLeftArrow = new EventTrigger.Entry();
            pointerDownLeftArrow.eventID = EventTriggerType.PointerDown;
            pointerDownLeftArrow.callback.AddListener((eventData) => { TapArrowPointerDown(0); });
            eventArrow.triggers.Add(pointerDownLeftArrow);

            EventTrigger eventArrow1 = leftArrowButton.gameObject.AddComponent<EventTrigger>();
            var pointClickLeftArrow = new EventTrigger.Entry();
            pointClickLeftArrow.eventID = EventTriggerType.PointerClick;
            pointClickLeftArrow.callback.AddListener((eventData) => { TapArrowPointerClick(0); });
            eventArrow1.triggers.Add(pointClickLeftArrow);

            EventTrigger eventArrow2 = leftArrowButton.gameObject.AddComponent<EventTrigger>();
            var pointerExitLeftArrow = new EventTrigger.Entry();
            pointerExitLeftArrow.eventID = EventTriggerType.PointerExit;
            pointerExitLeftArrow.callback.AddListener((eventData) => { TapArrowExit(); });
            eventArrow2.triggers.Add(pointerExitLeftArrow);

            // Same three triggers for the right arrow, passing 1 so a click steps forward.
            EventTrigger eventArrow3 = rightArrowButton.gameObject.AddComponent<EventTrigger>();
            var pointDownRightArrow = new EventTrigger.Entry();
            pointDownRightArrow.eventID = EventTriggerType.PointerDown;
            pointDownRightArrow.callback.AddListener((eventData) => { TapArrowPointerDown(1); });
            eventArrow3.triggers.Add(pointDownRightArrow);

            EventTrigger eventArrow4 = rightArrowButton.gameObject.AddComponent<EventTrigger>();
            var pointClickRightArrow = new EventTrigger.Entry();
            pointClickRightArrow.eventID = EventTriggerType.PointerClick;
            pointClickRightArrow.callback.AddListener((eventData) => { TapArrowPointerClick(1); });
            eventArrow4.triggers.Add(pointClickRightArrow);

            EventTrigger eventArrow5 = rightArrowButton.gameObject.AddComponent<EventTrigger>();
            var pointerExitRightArrow = new EventTrigger.Entry();
            pointerExitRightArrow.eventID = EventTriggerType.PointerExit;
            pointerExitRightArrow.callback.AddListener((eventData) => { TapArrowExit(); });
            eventArrow5.triggers.Add(pointerExitRightArrow);

            //閉じる用のタップ領域
            EventTrigger eventCloseTapFieldObj = closeTapFieldObj.AddComponent<EventTrigger>();
            var pointerClickCloseTapFieldObj = new EventTrigger.Entry();
            pointerClickCloseTapFieldObj.eventID = EventTriggerType.PointerClick;
            pointerClickCloseTapFieldObj.callback.AddListener((eventData) => { TapCloseTapFieldObjPointerClick(); });
            eventCloseTapFieldObj.triggers.Add(pointerClickCloseTapFieldObj);

            isStart = true;
        }
    }

    void Start()
    {
        // Adds a further pointer-down trigger per arrow that grows it to 1.1 over 0.1s;
        // TapArrowPointerClick tweens it back to 1.
        EventTrigger downRightArrow = rightArrowButton.transform.gameObject.AddComponent<EventTrigger>();
        var pointerDownRightArrow = new EventTrigger.Entry();
        pointerDownRightArrow.eventID = EventTriggerType.PointerDown;
        pointerDownRightArrow.callback.AddListener((eventData) => { rightArrowButton.gameObject.transform.DOScale(1.1f, 0.1f); });
        downRightArrow.triggers.Add(pointerDownRightArrow);

        EventTrigger downLeftArrow = leftArrowButton.transform.gameObject.AddComponent<EventTrigger>();
        var pointerDownLeftArrow = new EventTrigger.Entry();
        pointerDownLeftArrow.eventID = EventTriggerType.PointerDown;
        pointerDownLeftArrow.callback.AddListener((eventData) => { leftArrowButton.gameObject.transform.DOScale(1.1f, 0.1f); });
        downLeftArrow.triggers.Add(pointerDownLeftArrow);

        // Puts each background at its recorded position, now read as a local position under
        // scrollGrpObj.
        for (int i = 0; i < scrollOmoideButton.Length; i++)
        {
            scrollOmoideButtonBg[i].transform.localPosition = initScrollOmoidePos[i];
        }
    }

    //閉じる用のタップ領域をタップしたらポップアップごと閉じる
    void TapCloseTapFieldObjPointerClick()
    {
        // Deactivates the parent, so the whole popup, including this tap field, is hidden, then
        // plays the cancel sound.
        this.transform.parent.gameObject.SetActive(false);
        UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_CANSEL);
    }

    /// <summary>
    /// Redraws the carousel around nowOmoideNumber. Arrows start hidden and neighbours and shadows
    /// start shown; an empty list shows "???" and unknown sprites and returns, a single entry hides
    /// the neighbours and shadows, and two or more entries show the arrows.
    /// </summary>
    void SetOmoideObj()
    {
        leftArrowButton.gameObject.SetActive(false);
        rightArrowButton.gameObject.SetActive(false);

        scrollOmoideButton[1].gameObject.SetActive(true);
        scrollOmoideButton[1].gameObject.SetActive(true);
        scrollOmoideButton[3].gameObject.SetActive(true);
        scrollOmoideButton[3].gameObject.SetActive(true);
        sideShadowObj[0].gameObject.SetActive(true);
        sideShadowObj[1].gameObject.SetActive(true);

        // Returning here keeps the later code from indexing into an empty list.
        if (getOmoideList.Count == 0)
        {
            omoideNameText.text = "???";

            scrollOmoideButton[1].gameObject.SetActive(false);
            scrollOmoideButton[1].gameObject.SetActive(false);
            scrollOmoideButton[3].gameObject.SetActive(false);
            scrollOmoideButton[3].gameObject.SetActive(false);
            sideShadowObj[0].gameObject.SetActive(false);
            sideShadowObj[1].gameObject.SetActive(false);

            for (int i = 0; i < scrollOmoideButton.Length; i++)
            {
                int index_ = nowOmoideNumber - 2;
                index_ += i;

                if (index_ < 0)
                {
                    index_ = getOmoideList.Count + index_;
                    index_ = Mathf.Max(0, index_);
                }

                if (index_ >= getOmoideList.Count)
                {
                    index_ -= getOmoideList.Count;
                    index_ = Mathf.Min(index_, getOmoideList.Count - 1);
                }

                // With no entries every slot gets the unknown sprite.
                scrollOmoideButton[i].transform.GetChild(0).GetComponent<Image>().sprite = unknownImage;
            }
            return;
        }
        else if (getOmoideList.Count == 1)
        {
            scrollOmoideButton[1].gameObject.SetActive(false);
            scrollOmoideButton[1].gameObject.SetActive(false);
            scrollOmoideButton[3].gameObject.SetActive(false);
            scrollOmoideButton[3].gameObject.SetActive(false);
            sideShadowObj[0].gameObject.SetActive(false);
            sideShadowObj[1].gameObject.SetActive(false);
        }
        else
        {
            leftArrowButton.gameObject.SetActive(true);
            rightArrowButton.gameObject.SetActive(true);
        }

        for (int i = 0; i < scrollOmoideButton.Length; i++)
        {
            // Slot i shows entry nowOmoideNumber - 2 + i, wrapped once. With 4 entries and now 0
            // the slots show 2, 3, 0, 1, 2. With 2 entries slot 0 gives -2 + 2 = 0, and slot 4
            // gives 2 - 2 = 0.
            int index_ = nowOmoideNumber - 2;
            index_ += i;

            if (index_ < 0)
            {
                index_ = getOmoideList.Count + index_;
                // Clamps cover lists shorter than the two-slot reach: with 1 entry, slot 0 gives 1
                // - 2 = -1, which clamps to 0, and every slot ends up on entry 0.
                index_ = Mathf.Max(0, index_);
            }

            if (index_ >= getOmoideList.Count)
            {
                index_ -= getOmoideList.Count;
                index_ = Mathf.Min(index_, getOmoideList.Count - 1);
            }

            // Day entries are revealed by the isView flag for their id and night entries by
            // isNightOmoideEvent; a revealed slot loads the sprite for that event's PLACE and
            // IMAGE_ID.
            if (!getOmoideList[index_].isNight)
            {
                if (UniqueObject<OdekakeManager>.instance.isView[getOmoideList[index_].id])
                {
                    scrollOmoideButton[i].transform.GetChild(0).GetComponent<Image>().sprite = UniqueObject<OdekakeManager>.instance.GetSprite(UniqueObject<OdekakeManager>.instance.odekakeEventParamList.param[getOmoideList[index_].id].PLACE, UniqueObject<OdekakeManager>.instance.odekakeEventParamList.param[getOmoideList[index_].id].IMAGE_ID);
                }
                else
                {
                    scrollOmoideButton[i].transform.GetChild(0).GetComponent<Image>().sprite = unknownImage;
                }
            }
            else
            {
                if (UniqueObject<OdekakeManager>.instance.isNightOmoideEvent[getOmoideList[index_].id])
                {
                    scrollOmoideButton[i].transform.GetChild(0).GetComponent<Image>().sprite = UniqueObject<OdekakeManager>.instance.GetSprite(UniqueObject<OdekakeManager>.instance.odekakeEventParamList.param[getOmoideList[index_].id].PLACE, UniqueObject<OdekakeManager>.instance.odekakeEventParamList.param[getOmoideList[index_].id].IMAGE_ID);
                }
                else
                {
                    scrollOmoideButton[i].transform.GetChild(0).GetComponent<Image>().sprite = unknownImage;
                }
            }
        }

        // The title uses the isView flag for the centre entry's id and shows "???" when it is not
        // set.
        if (UniqueObject<OdekakeManager>.instance.isView[getOmoideList[nowOmoideNumber].id])
        {
            omoideNameText.text = UniqueObject<OdekakeManager>.instance.GetOdekakeNameText(getOmoideList[nowOmoideNumber].id, false);
        }
        else
        {
            omoideNameText.text = "???";
        }

        // Shows a 1-based page, so entry 0 of 3 reads "1/3".
        pageText.text = nowOmoideNumber + 1 + "/" + getOmoideList.Count;
    }

    /// <summary>
    /// index selects the place in PlaceManager's workParamList and mapIconID the icon resource; for
    /// example mapIconID 4 loads "LandIcon05". Both positions reset, so the popup always opens on
    /// the first entry.
    /// </summary>
    public void Init(int index, int mapIconID)
    {
        nowOmoideNumber = 0;
        nextOmoideNumber = 0;
        mapIconImage.sprite = Resources.Load<Sprite>("LandIcon" + (mapIconID + 1).ToString("D2"));

        getOmoideList.Clear();


        int index_ = index;
        // Place 0 is remapped to -1, so its text keys end in "00", while any other index n uses n
        // + 1; index 1 reads "PLACENAME02" and no index produces "01".
        if (index_ == 0)
        {
            index_ = -1;
        }
        placeNameText.text = UniqueObject<LocalizeManager>.instance.GetString("PLACENAME" + (index_ + 1).ToString("D2"));
        placeDescriptionText.text = UniqueObject<LocalizeManager>.instance.GetString("PLACEDESCRIPTION" + (index_ + 1).ToString("D2"));
        // With no completed events the background uses rank sprite 0. Otherwise the completion
        // fraction picks sprite 1 below 0.5 and sprite 2 below 1, so 0.3 gives 1 and 0.75 gives 2;
        // a place reported complete gets sprite 3 regardless.
        if (UniqueObject<OdekakeManager>.instance.GetCompleteCount(UniqueObject<PlaceManager>.instance.workParamList.param[index].PLACE) != 0)
        {
            float percent = UniqueObject<OdekakeManager>.instance.GetEventPercentComplete(UniqueObject<PlaceManager>.instance.workParamList.param[index].PLACE);
            if (percent < 0.5f)
            {
                mapIconBgImage.sprite = bgRankSprite[1];
            }
            else if (percent < 1)
            {
                mapIconBgImage.sprite = bgRankSprite[2];
            }

            if (UniqueObject<OdekakeManager>.instance.isComplete(UniqueObject<PlaceManager>.instance.workParamList.param[index].PLACE))
            {
                mapIconBgImage.sprite = bgRankSprite[3];
            }
        }
        else
        {
            mapIconBgImage.sprite = bgRankSprite[0];
        }

        // Collects every event at this place that has an image (IMAGE_ID not -1), keeping the
        // event list's order; each entry's id is its index in that list, and all are added as day
        // entries.
        for (int i = 0; i < UniqueObject<OdekakeManager>.instance.odekakeEventParamList.param.Count; i++)
        {
            if (UniqueObject<OdekakeManager>.instance.odekakeEventParamList.param[i].PLACE == UniqueObject<PlaceManager>.instance.workParamList.param[index].PLACE)
            {
                if (UniqueObject<OdekakeManager>.instance.odekakeEventParamList.param[i].IMAGE_ID != -1)
                {
                    getOmoideList.Add(new GetOmoideList() { id = i, isNight = false } );
                }
            }
        }
        // Place 0 gathers characters from the first four places; only the first call passes true
        // as the third argument. The result is read from characterIdList afterwards.
        if (index == 0)
        {
            UniqueObject<CharacterManager>.instance.GetPlaceCharacter(UniqueObject<PlaceManager>.instance.workParamList.param[0].PLACE, true, true);
            UniqueObject<CharacterManager>.instance.GetPlaceCharacter(UniqueObject<PlaceManager>.instance.workParamList.param[1].PLACE, true, false);
            UniqueObject<CharacterManager>.instance.GetPlaceCharacter(UniqueObject<PlaceManager>.instance.workParamList.param[2].PLACE, true, false);
            UniqueObject<CharacterManager>.instance.GetPlaceCharacter(UniqueObject<PlaceManager>.instance.workParamList.param[3].PLACE, true, false);
        }
        else
        {
            UniqueObject<CharacterManager>.instance.GetPlaceCharacter(UniqueObject<PlaceManager>.instance.workParamList.param[index].PLACE, true, true);
        }

        appearCharacterInfoText.text = UniqueObject<LocalizeManager>.instance.GetString("mapPopup_TEXT_AppearCharacter_text_AppearCharacter");

        oddSectionObj.gameObject.SetActive(true);
        apperInfo.SetActive(false);
        // With no characters, the section is hidden and the "not met yet" notice is shown instead.
        if (UniqueObject<CharacterManager>.instance.characterIdList.Count == 0)
        {
            apperInfo.SetActive(true);
            oddSectionObj.gameObject.SetActive(false);
        }
        else
        {
            // Shows as many icons as there are characters, capped at the icon count; the rest are
            // hidden.
            for (int i = 0; i < oddCharaIconImage.Length; i++)
            {
                if (UniqueObject<CharacterManager>.instance.characterIdList.Count > i)
                {
                    oddCharaIconImage[i].gameObject.SetActive(true);
                }
                else
                {
                    oddCharaIconImage[i].gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < oddCharaIconImage.Length; i++)
            {
                if (UniqueObject<CharacterManager>.instance.characterIdList.Count > i)
                {
                    // The icon is "CharacterSmall" plus the character id + 1 in two digits, so id
                    // 2 loads "CharacterSmall03". Characters whose isGet is false are tinted with
                    // the manager's gray colour.
                    oddCharaIconImage[i].sprite = Resources.Load<Sprite>("CharacterSmall" + (UniqueObject<CharacterManager>.instance.characterIdList[i] + 1).ToString("D2"));
                    if (UniqueObject<CharacterManager>.instance.charaInfoList[UniqueObject<CharacterManager>.instance.characterIdList[i]].isGet)
                    {
                        oddCharaIconImage[i].color = new Color(1, 1, 1, 1);
                    }
                    else
                    {
                        oddCharaIconImage[i].color = UniqueObject<CharacterManager>.instance.charaGrayColor;
                    }
                }
            }
        }
        // Each collection icon starts hidden and is shown only if the list has an item at its
        // position. For example item 6 loads "collectionSmall07", and items not yet owned show the
        // question-mark sprite.
        List<int> collectionList = UniqueObject<OdekakeManager>.instance.GetPlaceCollection(UniqueObject<PlaceManager>.instance.workParamList.param[index].PLACE);

        for (int i = 0; i < collectionIconImage.Length; i++)
        {
            collectionIconImage[i].gameObject.SetActive(false);
            if (collectionList.Count > i)
            {
                collectionIconImage[i].gameObject.SetActive(true);
                string filename = "collectionSmall" + (collectionList[i] + 1).ToString("D2");
                if (!UniqueObject<CollectionManager>.instance.HasCollection(collectionList[i]))
                {
                    filename = "collectionSmallQuestion";
                }


                collectionIconImage[i].sprite = Resources.Load<Sprite>(filename);
            }
        }

        // Runs last, after getOmoideList is filled and both positions are reset.
        SetOmoideObj();

    }

    void Update()
    {

    }

    void TapOmoideBeginDrug(int index)
    {
        // The pointer is converted through the camera on the object named "UICamera", then the
        // slot button positions are stored as the base for the following drag frames.
        Vector3 worldPos = GameObject.Find ("UICamera").GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
        worldPos.z = 0;
        scrollGrpStartPos = worldPos;
        for (int i = 0; i < scrollStartOmoidePos.Length; i++)
        {
            scrollStartOmoidePos[i] = scrollOmoideButton[i].transform.position;
        }
    }

    /// <summary>
    /// Drag frames within 10 world units of the start are ignored, so a slight wobble during a tap
    /// does not scroll.
    /// </summary>
    void TapOmoideDrug(int index)
    {
        Vector3 worldPos = GameObject.Find("UICamera").GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
        worldPos.z = 0;
        if (Math.Abs(scrollGrpStartPos.x - worldPos.x) > 10)
        {
            tween[index].Kill();
            // Setting isScroll here makes a click arriving while the drag is active do nothing.
            isScroll = true;
            Debug.Log("ドラッグ中===  " + index);
            scrollGrpObj.transform.position += new Vector3(worldPos.x, 0, 0);
            offsetX = (worldPos.x - scrollGrpStartPos.x);
            // Progress is |offsetX| divided by posDiffX, the rest spacing between slots 1 and 2.
            // With a spacing of 100 and an offset of -40 the progress is 0.4. The centre shrinks
            // to 0.5 - 0.05 * 0.4 = 0.48, and slot 3 grows to 0.47 and moves up by 0.4 of the
            // vertical gap.
            float scaleDiff = Mathf.Abs(initScrollOmoideScale[0].x - initScrollOmoideScale[1].x);
            float posDiffX = Mathf.Abs(initScrollOmoidePos[2].x - initScrollOmoidePos[1].x);
            float posDiffY = Mathf.Abs(initScrollOmoidePos[2].y - initScrollOmoidePos[1].y);
            for (int i = 0; i < scrollOmoideButton.Length; i++)
            {
                Vector3 pos = scrollOmoideButtonBg[i].transform.position;
                pos.x = scrollStartOmoidePos[i].x + offsetX;

                if (i == 2)
                {
                    float diffValue_ = initScrollOmoideScale[1].x - scaleDiff * Mathf.Abs(offsetX / posDiffX);
                    scrollOmoideButtonBg[i].transform.localScale = new Vector3(diffValue_, diffValue_, diffValue_);
                    pos.y = initScrollOmoidePos[i].y - posDiffY * Mathf.Abs(offsetX / posDiffX);
                }
                // Only the neighbour moving toward the centre grows: a leftward drag enlarges slot
                // 3 and a rightward drag enlarges slot 1.
                if (offsetX < 0)
                {
                    if (i == 3)
                    {
                        float diffValue_ = initScrollOmoideScale[0].x + scaleDiff * Mathf.Abs(offsetX / posDiffX);
                        scrollOmoideButtonBg[i].transform.localScale = new Vector3(diffValue_, diffValue_, diffValue_);
                        pos.y = initScrollOmoidePos[i].y + posDiffY * Mathf.Abs(offsetX / posDiffX);
                    }
                }
                else
                {
                    if (i == 1)
                    {
                        float diffValue_ = initScrollOmoideScale[0].x + scaleDiff * Mathf.Abs(offsetX / posDiffX);
                        scrollOmoideButtonBg[i].transform.localScale = new Vector3(diffValue_, diffValue_ , diffValue_);
                        pos.y = initScrollOmoidePos[i].y + posDiffY * Mathf.Abs(offsetX / posDiffX);
                    }
                }
                scrollOmoideButtonBg[i].transform.position = pos;
            }

            // The target is chosen once the drag passes half the centre background's width at
            // scale 0.5 (for a width of 200 that is 50) while the centre scale is still above
            // 0.499.
            if(Mathf.Abs(offsetX) >= scrollOmoideButtonBg[2].GetComponent<RectTransform>().sizeDelta.x * initScrollOmoideScale[1].x / 2 &&
                    scrollOmoideButtonBg[2].transform.localScale.x > 0.499f)
            {
                Debug.Log("半分以上動いてるー");
                // Steps at most once per segment: after the first pick, next differs from now, so
                // later frames leave it unchanged; left steps forward and right steps back,
                // wrapping at both ends.
                if (nowOmoideNumber == nextOmoideNumber)
                {
                    if (offsetX < 0)
                    {
                        //スワイプ検知
                        nextOmoideNumber++;
                        if (nextOmoideNumber == getOmoideList.Count)
                        {
                            nextOmoideNumber = 0;
                        }
                    }
                    else
                    {
                        //スワイプ検知
                        nextOmoideNumber--;
                        if (nextOmoideNumber == -1)
                        {
                            nextOmoideNumber = getOmoideList.Count - 1;
                        }
                    }
                }
            }
            else
            {
                Debug.Log("半分以上動いてないー");
                // Falling back below the threshold cancels the pending step.
                nextOmoideNumber = nowOmoideNumber;
            }

            // Once the drag covers a full slot spacing, the step is committed. The carousel
            // redraws and the slots snap to rest, and TapOmoideBeginDrug rebases the drag origin
            // so a continued drag can step again.
            if (Mathf.Abs(offsetX) >= posDiffX)
            {
                nowOmoideNumber = nextOmoideNumber;
                SetOmoideObj();
                for (int i = 0; i < scrollOmoideButton.Length; i++)
                {
                    scrollOmoideButtonBg[i].transform.localPosition = initScrollOmoidePos[i];
                    if (i == 2)
                    {
                        scrollOmoideButtonBg[i].transform.localScale = initScrollOmoideScale[1];
                    }
                    else
                    {
                        scrollOmoideButtonBg[i].transform.localScale = initScrollOmoideScale[0];
                    }
                }

                TapOmoideBeginDrug(index);
                return;
            }
            else
            {
                Debug.Log("半分以上動いてないー");
            }
        }

        
    }

    private bool isScroll = false;

    void TapOmoideEndDrug(int index)
    {
        // Clears the scroll flag, then uses the sign of the last offsetX to choose the slide
        // direction; NextOmoideMove commits any pending step and animates the slots home.
        isScroll = false;
        Debug.Log("ドラッグ終わり―！！！！");
        if (offsetX < 0)
        {
            NextOmoideMove(true);
        }
        else
        {
            NextOmoideMove(false);
        }
    }

    /// <summary>
    /// Does nothing during a drag. The centre opens the memory viewer; slot 1 steps back and slot 3
    /// steps forward, and the isOmoideTap flag opens the new centre once it settles. Taps on slots
    /// 0 and 4 do nothing.
    /// </summary>
    void TapOmoidePointerClick(int index)
    {
        if (isScroll)
        {
            return;
        }
        Debug.Log("思い出オブジェがタップされました＝＝" + index);
        if (index ==2)
        {
            UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
            OpenOmoideWindow();
        }
        else if(index == 1)
        {
            nextOmoideNumber--;
            if (nextOmoideNumber == -1)
            {
                nextOmoideNumber = getOmoideList.Count - 1;
            }
            NextOmoideMove(false, true);
        }
        else if (index == 3)
        {
            nextOmoideNumber++;
            if (nextOmoideNumber == getOmoideList.Count)
            {
                nextOmoideNumber = 0;
            }
            NextOmoideMove(true, true);
        }

    }

    /// <summary>
    /// Opens only for a revealed entry, checked with isView for day entries and isNightOmoideEvent
    /// for night entries. It activates the viewer's parent and registers a close action that plays
    /// the cancel sound and hides it again, then passes the id and night flag.
    /// </summary>
    void OpenOmoideWindow()
    {
        if (!getOmoideList[nowOmoideNumber].isNight)
        {
            if (UniqueObject<OdekakeManager>.instance.isView[getOmoideList[nowOmoideNumber].id])
            {
                memoryScript.transform.parent.gameObject.SetActive(true);
                memoryScript.SetCloseButton(() => {
                                                UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_CANSEL);
                                                memoryScript.transform.parent.gameObject.SetActive(false);
                });
                memoryScript.SetObj_Omoide(getOmoideList[nowOmoideNumber].id, getOmoideList[nowOmoideNumber].isNight);
            }
        }
        else
        {
            if (UniqueObject<OdekakeManager>.instance.isNightOmoideEvent[getOmoideList[nowOmoideNumber].id])
            {
                memoryScript.transform.parent.gameObject.SetActive(true);
                memoryScript.SetCloseButton(() => {
                    UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_CANSEL);
                    memoryScript.transform.parent.gameObject.SetActive(false);
                });
                memoryScript.SetObj_Omoide(getOmoideList[nowOmoideNumber].id, getOmoideList[nowOmoideNumber].isNight);
            }
        }
    }

    /// <summary>
    /// Plays the page sound, commits the pending target and redraws the sprites. If the position
    /// changed, it starts the slots one place over before every slot tweens to its rest position
    /// and scale in 0.1s.
    /// </summary>
    void NextOmoideMove(bool isLeft, bool isOmoideTap = false)
    {
        UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.PAGE);
        bool isMove = false;
        if (nowOmoideNumber != nextOmoideNumber)
        {
            nowOmoideNumber = nextOmoideNumber;
            isMove = true;
        }
        SetOmoideObj();
        if (isMove)
        {
            // The body only acts when i is 2, so the shift runs once. A forward step moves the
            // centre to the old right neighbour's spot and slot 3 to slot 4's, so the new content
            // slides in from where it was shown. The copies must run in this order because each
            // one reads a slot before it is overwritten.
            for (int i = 0; i < scrollOmoideButton.Length; i++)
            {
                if (i == 2)
                {
                    if (isLeft)
                    {
                        scrollOmoideButtonBg[1].transform.position = scrollOmoideButtonBg[i].transform.position;
                        scrollOmoideButtonBg[i].transform.position = scrollOmoideButtonBg[3].transform.position;
                        scrollOmoideButtonBg[3].transform.position = scrollOmoideButtonBg[4].transform.position;

                        scrollOmoideButtonBg[1].transform.localScale = scrollOmoideButtonBg[i].transform.localScale;
                        scrollOmoideButtonBg[i].transform.localScale = scrollOmoideButtonBg[3].transform.localScale;
                        scrollOmoideButtonBg[3].transform.localScale = scrollOmoideButtonBg[4].transform.localScale;
                    }
                    else
                    {
                        scrollOmoideButtonBg[3].transform.position = scrollOmoideButtonBg[i].transform.position;
                        scrollOmoideButtonBg[i].transform.position = scrollOmoideButtonBg[1].transform.position;
                        scrollOmoideButtonBg[1].transform.position = scrollOmoideButtonBg[0].transform.position;

                        scrollOmoideButtonBg[3].transform.localScale = scrollOmoideButtonBg[i].transform.localScale;
                        scrollOmoideButtonBg[i].transform.localScale = scrollOmoideButtonBg[1].transform.localScale;
                        scrollOmoideButtonBg[1].transform.localScale = scrollOmoideButtonBg[0].transform.localScale;
                    }
                }
            }
        }

        for (int i = 0; i < scrollOmoideButton.Length; i++)
        {
            scrollOmoideButtonBg[i].transform.DOLocalMove(initScrollOmoidePos[i], 0.1f);
            if (i != 2)
            {
                scrollOmoideButtonBg[i].transform.DOScale(initScrollOmoideScale[0], 0.1f);
            }
            else
            {
                if (isOmoideTap)
                {
                    // After the centre regains full scale, OpenOmoideWindow is invoked 0.1s later
                    // by its string name, so renaming that method would stop the tap from opening
                    // the viewer.
                    scrollOmoideButtonBg[i].transform.DOScale(initScrollOmoideScale[1], 0.1f).OnComplete(()
                        =>
                    {
                        Invoke("OpenOmoideWindow", 0.1f);
                    });
                }
                else
                {
                    scrollOmoideButtonBg[i].transform.DOScale(initScrollOmoideScale[1], 0.1f);
                }
            }
        }


    }

    //左右矢印ボタンが押された時の処理
    //index 0が左、1が右
    void TapArrowPointerDown(int index)
    {
        // Records which arrow was pressed so that TapArrowPointerClick only acts on a click that
        // followed a press.
        if (index == 0)
        {
            isTapDownArrowLeft = true;
        }
        else
        {
            isTapDownArrowRight = true;
        }
    }

    /// <summary>
    /// Acts only after a recorded press. It tweens whichever arrow was pressed back to scale 1 and
    /// clears both flags, then steps forward for 1 or back for 0. With 3 entries, stepping forward
    /// from 2 wraps to 0, and stepping back from 0 wraps to 2.
    /// </summary>
    void TapArrowPointerClick(int index)
    {
        if (isTapDownArrowLeft||isTapDownArrowRight)//PointerDown⇒PointerClickの順になってるかどうか確認
        {
            if (isTapDownArrowLeft)
            {
                leftArrowButton.gameObject.transform.DOScale(1f, 0.1f);
                isTapDownArrowLeft = false;
            }
            if (isTapDownArrowRight)
            {
                rightArrowButton.gameObject.transform.DOScale(1f, 0.1f);
                isTapDownArrowRight = false;
            }

            if (index == 1)//次へ
            {
                nextOmoideNumber++;
                if (nextOmoideNumber == getOmoideList.Count)
                {
                    nextOmoideNumber = 0;
                }
                NextOmoideMove(true);
            }
            if (index == 0)//前へ
            {
                nextOmoideNumber--;
                if (nextOmoideNumber == -1)
                {
                    nextOmoideNumber = getOmoideList.Count - 1;
                }
                NextOmoideMove(false);
            }
        }
    }

    void TapArrowExit()
    {
        // Leaving either arrow clears both press flags, so releasing after sliding off an arrow
        // does not step.
        isTapDownArrowLeft = false;
        isTapDownArrowRight = false;
    }

    /// <summary>
    /// One carousel entry. id indexes the event parameter list and both reveal-flag arrays, and
    /// isNight selects which flag array applies and is passed to the memory viewer.
    /// </summary>
    [Serializable]
    public class GetOmoideList
    {
        public int id;
        public bool isNight;
    }
}

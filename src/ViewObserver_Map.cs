/*
 * Drives a map menu in which each slot index is shared by parallel arrays of icon, background,
 * name, completion and marker objects, and mapIDs maps each slot to a row of PlaceManager's work
 * parameter list. Awake starts looping bob tweens, and Start wires a tap handler and a
 * pointer-down handler for each icon. OnEnable positions the marker, snapshots newly added places,
 * starts the slide-land notice and calls ResetObj to rebuild the slots. Update keeps the marker in
 * sync every frame, StartUnlockeMove fades in the new places before running a callback, and
 * TapIcon opens the popup for a slot.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewObserver_Map : MonoBehaviour
{
    /// <summary>
    /// Slot-to-row table filled by ResetObj: slot 0 always holds row 0 and later slots hold the
    /// qualifying row indices in ascending order; TapIcon reads it.
    /// </summary>
    public List<int> mapIDs = new List<int>();

    /// <summary>
    /// These arrays are indexed by slot in parallel; Awake walks magoObj.Length and indexes
    /// iconBgImage, iconImage and completeObj with the same index, so those must be at least as
    /// long.
    /// </summary>
    public Image[] iconImage;
    public Sprite[] bgRankSprite;
    public Image[] iconBgImage;
    public GameObject[] placeNameObj;
    public GameObject[] completeObj;
    public GameObject[] magoObj;

    public ViewObserver_MapPopup mapPopupScript;

    public ViewObserver_SlideLand slideLandScript;

    /// <summary>
    /// Copied in OnEnable from PlaceManager.addPlaceListForMenu; ResetObj compares its entries
    /// against mapIDs rows, and StartUnlockeMove turns them into slot indices through GetPlaceID.
    /// </summary>
    List<int> addNewPlaseList = new List<int>();

    //マップに入っているマゴの場所
    int magoMapID;

    //前回のmagoの場所
    int magoMapIDPrev = -1;

    //初期化時にマゴのobjを表示し続けることで、初期化時のアニメちらつきを防ぐ
    public GameObject sample_magoObj;
    public GameObject sample_mapBgicon;

    private void Awake()
    {
        for (int i = 0; i < magoObj.Length; i++)
        {
            int index = i;
            // Each bob tween moves 4.5 local units down over 0.4 s and yoyos forever (-1 loops),
            // so the object swings between its start y and start y - 4.5.
            magoObj[index].transform.DOLocalMoveY(magoObj[index].transform.localPosition.y - 4.5f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            iconBgImage[index].transform.DOLocalMoveY(iconBgImage[index].transform.localPosition.y - 4.5f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            iconImage[index].transform.DOLocalMoveY(iconImage[index].transform.localPosition.y - 4.5f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            completeObj[index].transform.DOLocalMoveY(completeObj[index].transform.localPosition.y - 4.5f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }
        sample_magoObj.transform.DOLocalMoveY(sample_magoObj.transform.localPosition.y - 4.5f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        sample_mapBgicon.transform.DOLocalMoveY(sample_mapBgicon.transform.localPosition.y - 4.5f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }

    void Start()
    {
        for (int i = 0; i < iconImage.Length; i++)
        {
            int index_ = i;
            // The handler captures index_, a fresh copy per iteration, so each button reports its
            // own slot; capturing i would hand every handler the value i has after the loop ends.
            iconImage[i].transform.parent.GetComponent<Button>().onClick.AddListener(() =>
            {
                TapIcon(index_);
            });
            iconImage[i].transform.localScale = new Vector3(0.74f, 0.74f, 0.74f);
            // A runtime EventTrigger on PointerDown plays the press effect on both the icon's
            // parent and the background's parent, since the Button onClick above only fires on
            // release.
            var ev = iconImage[index_].transform.parent.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
            var entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
            entry.callback.AddListener((eventData) =>
            {
                GameManager.instance.TapDownButtonMove(iconImage[index_].gameObject.transform.parent.gameObject);
                GameManager.instance.TapDownButtonMove(iconBgImage[index_].gameObject.transform.parent.gameObject);
            });
            ev.triggers.Add(entry);
        }
    }

    // Start地点！
    private void OnEnable()
    {
        // Rebinds the close button each time the menu is enabled.
        this.GetComponent<MenuViewUtility>().SetCloseButtonAction(OnClose);
        for (int i = 0; i < magoObj.Length; i++)
        {
            magoObj[i].gameObject.SetActive(false);
        }
        // All markers were just hidden, so resetting the previous ID to -1 makes UpdateNextPlace
        // see a change and switch the current marker back on.
        magoMapIDPrev = -1;
        UpdateNextPlace();

        addNewPlaseList.Clear();
        if (PlaceManager.instance.hasNewPlaceID())
        {
            addNewPlaseList = new List<int>(PlaceManager.instance.addPlaceListForMenu);
            slideLandScript.transform.parent.gameObject.SetActive(true);
            slideLandScript.StartNewPlace(PlaceManager.instance.getNewPlaceID());
        }
        // Runs after addNewPlaseList is filled so that ResetObj can keep the new places hidden
        // until StartUnlockeMove fades them in.
        ResetObj();
    }

    private void OnClose() {
        // Mark更新後に、mark_iconを非表示
        GameManager.instance.RefreshNewMark();
        GameObject.Find("ViewObserver_GlobalIcon").GetComponent<GlobalViewObserver>().OnClick(2);
        this.slideLandScript.transform.parent.gameObject.SetActive(false);   // マップを増やしたときの通知
    }

    private void UpdateNextPlace()
    {
        // Defaults to 0 when not out, so the slot 0 marker shows; when out, the next place's name
        // is resolved to an ID that is used directly as a magoObj index.
        magoMapID = 0;
        if (OdekakeManager.instance.isOut())
        {
            magoMapID = PlaceManager.instance.GetPlaceID(PlaceManager.instance.GetName(OdekakeManager.instance.GetNextPlace()), true);
        }

        // Toggles only when the ID changes, so the per-frame call from Update does nothing while
        // the location is stable; e.g. prev 3 and new 0 hides magoObj[3], shows magoObj[0] and
        // stores 0.
        if (magoMapID != magoMapIDPrev)
        {
            if(magoMapIDPrev != -1)
            {
                magoObj[magoMapIDPrev].gameObject.SetActive(false);
            }
            magoObj[magoMapID].gameObject.SetActive(true);
            magoMapIDPrev = magoMapID;
        }
    }

    private void ResetObj()
    {
        mapIDs.Clear();
        mapIDs.Add(0);
        // Keeps each row from 1 up whose PLACE is not home and whose WEIGHT is not -1; e.g. six
        // rows where row 2 is home and row 4 has weight -1 give mapIDs [0,1,3,5].
        for (int i = 1; i < PlaceManager.instance.workParamList.param.Count; i++)
        {
            if (!PlaceManager.instance.isHome(PlaceManager.instance.workParamList.param[i].PLACE) && PlaceManager.instance.workParamList.param[i].WEIGHT != -1)
            {
                mapIDs.Add(i);
            }
        }

        for (int i = 0; i < mapIDs.Count; i++)
        {
            int mapID = mapIDs[i];
            // The sprite name comes from the slot number, not the row: slot 0 loads "LandIcon01"
            // and slot 3 loads "LandIcon04".
            iconImage[i].sprite = Resources.Load<Sprite>("LandIcon" + (i + 1).ToString("D2"));
            completeObj[i].SetActive(false);
            iconImage[i].gameObject.SetActive(true);
            iconBgImage[i].gameObject.SetActive(true);
            placeNameObj[i].gameObject.SetActive(true);

            //見た目調整
            if (mapID == 0)
            {
                // The row-0 slot registers characters for rows 0 to 3, passing true as the last
                // argument only for row 0, so the list needs at least four rows.
                CharacterManager.instance.GetPlaceCharacter(PlaceManager.instance.workParamList.param[0].PLACE, true, true);
                CharacterManager.instance.GetPlaceCharacter(PlaceManager.instance.workParamList.param[1].PLACE, true, false);
                CharacterManager.instance.GetPlaceCharacter(PlaceManager.instance.workParamList.param[2].PLACE, true, false);
                CharacterManager.instance.GetPlaceCharacter(PlaceManager.instance.workParamList.param[3].PLACE, true, false);
            }
            else
            {
                CharacterManager.instance.GetPlaceCharacter(PlaceManager.instance.workParamList.param[mapID].PLACE, true, true);
            }

            int index = i;

            //tween停止
            iconBgImage[index].transform.DOPause();
            iconImage[index].transform.DOPause();
            completeObj[index].transform.DOPause();

            //tween再生成
            sample_magoObj.transform.DORestart(true);
            sample_magoObj.transform.DOKill();
            sample_mapBgicon.transform.DORestart(true);
            sample_mapBgicon.transform.DOKill();
            sample_magoObj.transform.DOLocalMoveY(sample_magoObj.transform.localPosition.y - 4.5f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            sample_mapBgicon.transform.DOLocalMoveY(sample_mapBgicon.transform.localPosition.y - 4.5f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            magoObj[index].transform.DORestart(true);
            magoObj[index].transform.DOKill();
            magoObj[index].transform.DOLocalMoveY(magoObj[index].transform.localPosition.y - 4.5f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            //家族がいて　行けるマップだった場合
            if (CharacterManager.instance.characterIdList.Count != 0 && PlaceManager.instance.isVivitable(mapID))
            {
                iconBgImage[index].transform.DORestart(true);
                iconBgImage[index].transform.DOKill();
                iconImage[index].transform.DORestart(true);
                iconImage[index].transform.DOKill();
                completeObj[index].transform.DORestart(true);
                completeObj[index].transform.DOKill();
                iconBgImage[index].transform.DOLocalMoveY(iconBgImage[index].transform.localPosition.y - 4.5f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
                iconImage[index].transform.DOLocalMoveY(iconImage[index].transform.localPosition.y - 4.5f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
                completeObj[index].transform.DOLocalMoveY(completeObj[index].transform.localPosition.y - 4.5f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            }

            if (!PlaceManager.instance.isVivitable(mapID))
            {
                iconImage[i].gameObject.SetActive(false);
                iconBgImage[i].gameObject.SetActive(false);
                placeNameObj[i].gameObject.SetActive(false);
            }
            else
            {

                for (int k = 0; k < addNewPlaseList.Count; k++)
                {
                    // A newly added place stays hidden here even when visitable, leaving
                    // StartUnlockeMove to reveal it.
                    if (addNewPlaseList[k] == mapID)
                    {
                        iconImage[i].gameObject.SetActive(false);
                        iconBgImage[i].gameObject.SetActive(false);
                        placeNameObj[i].gameObject.SetActive(false);
                    }
                }
                
                float per = OdekakeManager.instance.GetEventPercentComplete(PlaceManager.instance.workParamList.param[mapID].PLACE);
                // Progress picks the background: 0 gives sprite 0, below 0.5 gives sprite 1, and
                // below 1.0 gives sprite 2; e.g. 0.3 gives 1 and 0.5 gives 2.
                if (per == 0)
                {
                    iconBgImage[i].sprite = bgRankSprite[0];
                }
                else if (per < 0.5f)
                {
                    iconBgImage[i].sprite = bgRankSprite[1];
                }
                else if (per < 1.0f)
                {
                    iconBgImage[i].sprite = bgRankSprite[2];
                }

                // Completion overrides the rank with sprite 3 and shows the completion mark; a
                // value of 1.0 or more without completion leaves the sprite unchanged.
                if (OdekakeManager.instance.isComplete(PlaceManager.instance.workParamList.param[mapID].PLACE))
                {
                    iconBgImage[i].sprite = bgRankSprite[3];
                    completeObj[i].SetActive(true);
                }
            }
        }
    }

    public void StartUnlockeMove(System.Action action)
    {
        // Each new place is shown at zero alpha, then its icon, background and name each fade in
        // and out over 0.2 s apiece, twice (0.8 s), followed by a 0.5 s linear fade to full; all
        // entries start together with equal timings.
        for (int i = 0; i < addNewPlaseList.Count; i++)
        {
            int iconIndex = PlaceManager.instance.GetPlaceID(PlaceManager.instance.GetName(addNewPlaseList[i]), true);
            // The captured list position lets only the last entry's icon fade refresh the new
            // marks and run the callback, so with an empty list the callback never runs.
            int index = i;
            iconImage[iconIndex].gameObject.SetActive(true);
            iconBgImage[iconIndex].gameObject.SetActive(true);
            placeNameObj[iconIndex].gameObject.SetActive(true);
            iconImage[iconIndex].color = new Color(255, 255, 255, 0);
            iconBgImage[iconIndex].color = new Color(255, 255, 255, 0);
            placeNameObj[iconIndex].GetComponent<Image>().color = new Color(255, 255, 255, 0);
            //アイコン
            Sequence seqIcon = DOTween.Sequence();
            seqIcon.Append(DOTween.ToAlpha(() => iconImage[iconIndex].color, color => iconImage[iconIndex].color = color, 1, 0.2f));
            seqIcon.Append(DOTween.ToAlpha(() => iconImage[iconIndex].color, color => iconImage[iconIndex].color = color, 0, 0.2f));
            seqIcon.SetLoops(2).OnComplete(() =>
            {
                DOTween.ToAlpha(() => iconImage[iconIndex].color, color => iconImage[iconIndex].color = color, 1, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    if (index == addNewPlaseList.Count - 1)
                    {
                        GameManager.instance.RefreshNewMark();
                        action();
                    }
                });
            });

            //タグ
            Sequence seqBg = DOTween.Sequence();
            seqBg.Append(DOTween.ToAlpha(() => iconBgImage[iconIndex].color, color => iconBgImage[iconIndex].color = color, 1, 0.2f));
            seqBg.Append(DOTween.ToAlpha(() => iconBgImage[iconIndex].color, color => iconBgImage[iconIndex].color = color, 0, 0.2f));
            seqBg.SetLoops(2).OnComplete(() =>
            {
                DOTween.ToAlpha(() => iconBgImage[iconIndex].color, color => iconBgImage[iconIndex].color = color, 1, 0.5f).SetEase(Ease.Linear);
            });

            //マップ名
            Sequence seqName = DOTween.Sequence();
            seqName.Append(DOTween.ToAlpha(() => placeNameObj[iconIndex].GetComponent<Image>().color, color => placeNameObj[iconIndex].GetComponent<Image>().color = color, 1, 0.2f));
            seqName.Append(DOTween.ToAlpha(() => placeNameObj[iconIndex].GetComponent<Image>().color, color => placeNameObj[iconIndex].GetComponent<Image>().color = color, 0, 0.2f));
            seqName.SetLoops(2).OnComplete(() =>
            {
                DOTween.ToAlpha(() => placeNameObj[iconIndex].GetComponent<Image>().color, color => placeNameObj[iconIndex].GetComponent<Image>().color = color, 1, 0.5f).SetEase(Ease.Linear);
            });

        }
    }

    void Update()
    {
        // Polls every frame so the marker follows the next place while the menu is open.
        UpdateNextPlace();
    }

    void TapIcon(int index)
    {
        mapPopupScript.transform.parent.gameObject.SetActive(true);
        // Passes both the row from mapIDs and the slot index to the popup, so index must be below
        // mapIDs.Count.
        mapPopupScript.Init(mapIDs[index],index);
        SoundManager.instance.PlaySE(SoundData.SE.BUTTON_OK);
    }
}

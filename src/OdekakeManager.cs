/*
 * Runs the character's outing cycle. While the character is home, a timer and a rising chance
 * decide when it leaves. On leaving, CreateEventLog draws a chain of places and events through the
 * shared RandomEntry weight table, snapshots the equipped bag and starts the ExecManager
 * countdown. While out, Update mirrors that countdown; OdekakeFinish switches to a result-pending
 * state, and the next tap in Update calls Result. Load must run before any outing because it sizes
 * the per-event arrays, and OdekakeLoad replays the time that passed while the game was closed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// Singleton reached elsewhere as UniqueObject&lt;OdekakeManager&gt;.instance. The fields at the
/// end hold two kinds of state: the current outing (placeList, odekakeEventList and the lists
/// aligned with it) and the lifetime per-event progress arrays.
/// </summary>
public class OdekakeManager : UniqueObject<OdekakeManager>
{
    protected override void OnAwake() {
    }

    // Use this for initialization
    void Start()
    {
        // One counter per place row, holding how many odekake event rows name the same PLACE. With
        // a place row "X" and three event rows whose PLACE is "X", the entry is 3; GetEventMax
        // reads these totals.
        placeOdekakeEventMax = new int[UniqueObject<PlaceManager>.instance.workParamList.param.Count];

        for( int i=0;i< UniqueObject<PlaceManager>.instance.workParamList.param.Count; i++) {
            //check
            for (int j = 0; j < odekakeEventParamList.param.Count; j++)
            {
                if (UniqueObject<PlaceManager>.instance.workParamList.param[i].PLACE == odekakeEventParamList.param[j].PLACE)
                {
                    placeOdekakeEventMax[i]++;
                }
            }
        }
        // Update adds Time.deltaTime seconds to time, so the config value is multiplied by 60: a
        // span of 2 gives a roll every 120 seconds.
        probTime = UniqueObject<ConstantParam>.instance.GetValue("odekakeCheckSpan") * 60;
    }

    // Update is called once per frame
    void Update()
    {
        // No outings are rolled or tracked during the tutorial.
        if (UniqueObject<GameManager>.instance.isTutorial)
        {
            return;
        }
        //debug
        if (UnityEngine.Debug.isDebugBuild)
        {
            // In debug builds, a scene toggle named OdekakeDisable that exists and is on freezes
            // the whole cycle.
            if (GameObject.Find("OdekakeDisable") && GameObject.Find("OdekakeDisable").GetComponent<Toggle>().isOn)
            {
                return;
            }
        }

        if (!this.isOut())
        {
            // At home there is no running outing, so the slider value that Save stores stays 0.
            nowOdekakeTime = 0;
            // An outing has ended and its result is pending. Result runs only on a frame where the
            // character is tapped, and until then the departure timer below never advances.
            if (odekakeResultWait)
            {
                if (!UniqueObject<CharacterManager>.instance.IsTap()) return;
                Result();
            }

            // While a result sequence is still running, the departure timer does not advance.
            if (!UniqueObject<OdekakeResultManager>.instance.isResultEnd)
            {
                return;
            }

            // Any active canvas in canvasList also pauses the timer, so time spent in those
            // screens does not count toward leaving.
            for (int i = 0; i < canvasList.Length; i++)
            {
                if (canvasList[i].gameObject.activeSelf)
                {
                    return;
                }
            }

            time += Time.deltaTime;
            float probMag = 1;
            // An equipped bag halves the wait and forces the chance to 80 on every frame. The
            // probCount-based value set after a failed roll is therefore replaced on the next
            // frame for as long as the bag stays equipped.
            if (UniqueObject<BagManager>.instance.isEquip())
            {
                probMag = 0.5f;
                nowProb = 80;
            }

            if (time >= probTime * probMag)
            {
                time = 0;
                // Random.Range with int arguments excludes the upper bound, so it yields 1 to 99
                // and the roll passes on nowProb − 1 of those values. nowProb 20 passes on 19 of
                // 99, and nowProb 100 always passes.
                if (UnityEngine.Random.Range(1, 100) < nowProb)
                {
                    Odekake();
                }
                else
                {
                    probCount++;
                }
                // The chance grows by 20 per consecutive failure: probCount 1 gives 20, one miss
                // gives 40, and four misses reach 100. A successful roll went through Odekake,
                // which already reset probCount to 1, so the chance here drops back to 20.
                nowProb = 20 * probCount;
            }
        }
        else
        {
            // While out, the countdown's elapsed time is copied so Save can store it as
            // timeSliderValue.
            nowOdekakeTime = execManagerScript.nowParam.elapsedTime;
        }
    }


    /// <summary>
    /// Resets the failure count and tries to leave; probCount stays reset even when CreateEventLog
    /// refuses to start an outing.
    /// </summary>
    public void Odekake()
    {
        probCount = 1;
        CreateEventLog();

    }

    /// <summary>
    /// Closes an outing after the return tap. With no events or no collection entries there is
    /// nothing to show, so the result is marked ended and the outing state is cleared at once.
    /// Otherwise the return info window opens with callbacks that start the result screen and its
    /// first memory window, and isResultEnd goes false so Update keeps the departure timer paused
    /// until the result manager ends it.
    /// </summary>
    public void Result()
    {
        if(UniqueObject<OdekakeManager>.instance.odekakeEventList.Count == 0 || UniqueObject<OdekakeManager>.instance.odekakeCollectionId.Count == 0) {
            UniqueObject<OdekakeResultManager>.instance.isResultEnd = true;
            // InitParam also re-copies the bag into odekakeBagItemList, replacing the snapshot
            // taken at departure.
            UniqueObject<OdekakeManager>.instance.InitParam();
            odekakeResultWait = false;
            UniqueObject<CharacterManager>.instance.SetMago();
            return;
        } else {
            infoScript.SetInfomation_ComeBack(() => UniqueObject<OdekakeResultManager>.instance.InitResult(), () => UniqueObject<OdekakeResultManager>.instance.SetMemoryWindow_First());
        }

        // The coin and ticket tallies start from zero for the result screen that follows.
        UniqueObject<GameManager>.instance.resultCoin = 0;
        UniqueObject<GameManager>.instance.resultLotteryTicket = 0;
        UniqueObject<OdekakeResultManager>.instance.isResultEnd = false;
        odekakeResultWait = false;
        UniqueObject<CharacterManager>.instance.SetMago();
    }

    /// <summary>
    /// Blocks a departure on the same conditions CreateEventLog checks, minus the day checks: a
    /// pending or running result, or either info window's parent being active in the hierarchy.
    /// </summary>
    public bool canOdekake() {
        if (odekakeResultWait || !UniqueObject<OdekakeResultManager>.instance.isResultEnd
            || infoScript.transform.parent.gameObject.activeInHierarchy
            || UniqueObject<OdekakeResultManager>.instance.infomationMemoryScript.transform.parent.gameObject.activeInHierarchy) {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Resets the current outing's lists and counters and the per-outing state of the place,
    /// character and story managers, then snapshots the bag. CreateEventLog calls this before it
    /// empties the bag, so this snapshot is what RefundItem later inspects.
    /// </summary>
    public void InitParam()
    {
        placeList.Clear();
        odekakeEventList.Clear();
        odekakeCollectionId.Clear();
        storyCollectionId.Clear();

        odekakeCollectionCount = 0;
        storyCollectionCount = 0;

        storyEventParam.Clear();

        UniqueObject<PlaceManager>.instance.InitAddPlaceList();
        UniqueObject<CharacterManager>.instance.InitAddCharacterList();
        UniqueObject<StoryManager>.instance.ResetIsTodayCharaStoryEvent();

        for (int i = 0; i < BagManager.SLOT_MAX; i++)
        {
            // Each slot gets a new BagItem with copied fields, so later changes to the bag's own
            // entries leave the snapshot unchanged.
            odekakeBagItemList[i] = new BagManager.BagItem();
            odekakeBagItemList[i].id = UniqueObject<BagManager>.instance.bagItemList[i].id;
            odekakeBagItemList[i].type = UniqueObject<BagManager>.instance.bagItemList[i].type;
            odekakeBagItemList[i].isLock = UniqueObject<BagManager>.instance.bagItemList[i].isLock;
        }
    }

    /// <summary>
    /// Starts an outing. isLoad, loadRemainTime and sleepSec are used only by OdekakeLoad when it
    /// replays a departure that happened while the game was closed: loadRemainTime replaces the
    /// day's remaining time, and sleepSec shortens the trip.
    /// </summary>
    private void CreateEventLog(bool isLoad = false, float loadRemainTime = -1, int sleepSec = 0)
    {
        // In any of these states the call does nothing and isOutMago stays false; OdekakeLoad
        // depends on that to keep stepping its replay.
        if (UniqueObject<DayManager>.instance.isBackDate || UniqueObject<DayManager>.instance.nightCanvas.gameObject.activeSelf
            || this.odekakeResultWait || !UniqueObject<OdekakeResultManager>.instance.isResultEnd
            || infoScript.transform.parent.gameObject.activeInHierarchy
            || UniqueObject<OdekakeResultManager>.instance.infomationMemoryScript.transform.parent.gameObject.activeInHierarchy) {
            if (odekakeResultWait) {
                Debug.Log("odekakeResultWait : " + odekakeResultWait);
            };
            if (!UniqueObject<OdekakeResultManager>.instance.isResultEnd) {
                Debug.Log("isResultEnd : " + UniqueObject<OdekakeResultManager>.instance.isResultEnd);
            };
            if (infoScript.transform.parent.gameObject.activeInHierarchy) {
                Debug.Log("activeInHierarchy : " + infoScript.transform.parent.gameObject.activeInHierarchy);
            };
            return;
        }
        float remainTime = UniqueObject<DayManager>.instance.GetRemainTime();
        if (isLoad) remainTime = loadRemainTime;
        // The day must have room for the shortest place plus one, scaled by 60: with a minimum
        // place time of 10, at least 660 must remain.
        if (remainTime < (UniqueObject<PlaceManager>.instance.GetPlaceTimeMin() + 1) * 60) return;
        InitParam();

        // Per-outing draw flags, cleared here so each REPEAT event can be drawn once per outing.
        for (int i = 0; i < this.isLotteryOdekakeEvent.Length; i++) {
            this.isLotteryOdekakeEvent[i] = false;
        }

        infoScript.SetInfomation_WentOut();

        // Time budget for the search, which OdekakeSearch lowers by the TIME of each chosen place.
        // A second copy is taken so the amount spent can be computed afterwards.
        int remainTime_int = UniqueObject<BagManager>.instance.GetEquipItemTimeSum(remainTime);



        int firstRemainTime = UniqueObject<BagManager>.instance.GetEquipItemTimeSum(remainTime);

        // Rebuilds the per-slot category list that EntryOdekakePlace matches against place
        // categories.
        UniqueObject<BagManager>.instance.InitEquipItemPlaceList();
        UniqueObject<BagManager>.instance.SetEquipItemPlaceList();
        OdekakeSearch(ref remainTime_int, isLoad);
        // Total spent on the chosen places: a budget of 120 with places of 30 and 50 leaves 40, so
        // timeSum is 80.
        int timeSum = firstRemainTime - remainTime_int;

        // A SPEED effect shortens the trip by integer division: one such effect halves 80 to 40,
        // and any other count quarters it to 20. A timeSum of 45 halves to 22.
        if (UniqueObject<BagManager>.instance.HasItemEffect("SPEED")) {
            if (UniqueObject<BagManager>.instance.HasItemEffectNum("SPEED") != 1) {
                timeSum = timeSum / 4;
            } else {
                timeSum = timeSum / 2;
            }
        }

        if (isLoad) {
            // sleepSec is divided by 60 with integer division before being taken off, so 150
            // removes 2.
            timeSum -= (sleepSec / 60);
        }

        if (Debug.isDebugBuild)
        {
            if (forceBug)
            {
                // Debug builds only: empties the drawn events and makes the trip zero long.
                InitParam();
                timeSum = 0;
            }
        }

        // The countdown gets timeSum through its Min fields, while odekakeReturnTime keeps timeSum
        // times 60 for GetRemainTime and the saved slider maximum.
        execManagerScript.SetParam(0, new ExecManager.TIME() { Min = timeSum, }, new ExecManager.TIME() { Min = timeSum, }, false);
        execManagerScript.Init(0, true);
        nowOdekakeTime = 0;
        odekakeReturnTime = timeSum * 60;

        // The bag is emptied only after InitParam captured its contents, so RefundItem can still
        // return unused items.
        for (int i = 0; i < BagManager.SLOT_MAX; i++)
        {
            UniqueObject<BagManager>.instance.Remove(i);
        }
        UniqueObject<BagManager>.instance.InitEquipItemPlaceList();

        // From here isOut() is true, and Update stops the departure timer and mirrors the
        // countdown instead.
        isOutMago = true;
        UniqueObject<CharacterManager>.instance.SetMago();

        UniqueObject<DayManager>.instance.SetNeedleImage();

        ChangeOdekakeAdTime();

    }

    /// <summary>
    /// Fills the outing's lists with a chain of places, one event per place, until the budget drops
    /// below the shortest place time. Equip slots 4 and 5 can each name a place through the
    /// equipped item's CATEGORY. count holds how many did, and those places override the random
    /// draw in the first iterations, so they are visited even when the budget is already too low.
    /// </summary>
    private void OdekakeSearch(ref int sumTime, bool isLoad)
    {
        int[] placeNum = { -1, -1 };
        int count = 0;
        for (int k = 0; k < 2; k++)
        {
            placeNum[k] = -1;
            if (UniqueObject<BagManager>.instance.GetEquipItemId(4 + k) != -1)
            {
                int place = UniqueObject<PlaceManager>.instance.GetPlaceID(UniqueObject<ItemManager>.instance.itemParamList.param[UniqueObject<BagManager>.instance.GetEquipItemId(4 + k)].CATEGORY);
                placeNum[k] = place;

                if (place != -1)
                {
                    count++;
                }
            }
        }

        // When only the second slot named a place, it is moved into the first so that placeIndex,
        // starting at 0, reaches it.
        if (count == 1)
        {
            if (placeNum[0] == -1 && placeNum[1] != -1)
            {
                placeNum[0] = placeNum[1];
                placeNum[1] = -1;
            }
        }

        int checkCount = 0;
        int placeIndex = 0;
        while (sumTime >= UniqueObject<PlaceManager>.instance.GetPlaceTimeMin() || count != 0)
        {
            checkCount++;
            //行こうかお外
            UniqueObject<RandomEntry>.instance.Init();
            // EntryOdekakePlace fills the freshly cleared RandomEntry with weighted places that
            // fit the remaining budget, and Get draws one. A placeId of -1 ends the loop.
            EntryOdekakePlace(sumTime);
            int placeId = UniqueObject<RandomEntry>.instance.Get();
            //追加効果で指定があったらね
            if (count != 0)
            {
                placeId = placeNum[placeIndex];
                placeIndex++;
                count--;
            }

            // The tutorial always goes to the place of event row 73 and uses that event, then
            // stops after one iteration.
            if (UniqueObject<GameManager>.instance.isTutorial)
            {
                placeId = UniqueObject<PlaceManager>.instance.GetPlaceID(odekakeEventParamList.param[73].PLACE);
            }

            //なんか登録されてた場所
            if (placeId != -1)
            {
                placeList.Add(placeId);
                // The budget can go negative when a named place costs more than remains; once no
                // named places are left, the while condition ends the loop.
                sumTime -= UniqueObject<PlaceManager>.instance.workParamList.param[placeId].TIME;
                //どんなイベント？
                UniqueObject<RandomEntry>.instance.Init();

                //追加効果で指定があったらね
                int setEvent = EntryOdekakeEvent(placeId);
                // EntryOdekakeEvent returns an event that must happen at this place, or -1 after
                // it has added the weighted candidates to RandomEntry; a forced event wins over
                // the draw.
                int odekakeEventId = UniqueObject<RandomEntry>.instance.Get();
                if (setEvent != -1)
                    odekakeEventId = setEvent;

                if (UniqueObject<GameManager>.instance.isTutorial)
                {
                    odekakeEventId = 73;
                }

                // A place with no event candidate ends the whole search even if budget remains,
                // and that place stays in placeList without an event.
                if (odekakeEventId == -1)
                {
                    UnityEngine.Debug.Log("今は起こせるおでかけがないよ");
                    break;
                }

                Debug.Log(checkCount + "回目のお出かけ");
                Debug.Log("お出かけ先 : " + UniqueObject<PlaceManager>.instance.GetName(placeId));
                Debug.Log("お出かけイベントID : " + odekakeEventId);

                if (odekakeEventId < 0 || odekakeEventId >= isLotteryOdekakeEvent.Length) {
                    Debug.Log("おでかけイベントIDがおかしいよ！ : " + odekakeEventId);
                    Debug.Break();
                }

                // Marks the event as drawn for this outing and raises the place's event count,
                // which NUM_OF_EVENT_EXECUTE is compared against. It then appends the event and
                // its collection entry, keeping odekakeEventList and odekakeCollectionId
                // index-aligned.
                this.isLotteryOdekakeEvent[odekakeEventId] = true;
                UniqueObject<PlaceManager>.instance.AddOdekakeEventCount(odekakeEventParamList.param[odekakeEventId].PLACE);
                odekakeEventList.Add(odekakeEventId);
                AddOdekakeCollectionCount(odekakeEventParamList.param[odekakeEventId].COLLECTION);

                //場所追加いらないかもだけど
                for (int i = 0; i < odekakeEventParamList.param[odekakeEventId].ADD_PLACE.Length; i++)
                {
                    // Places named in the event's ADD_PLACE are registered with PlaceManager;
                    // names that resolve to -1 are skipped.
                    int addPlaceID = UniqueObject<PlaceManager>.instance.GetPlaceID(odekakeEventParamList.param[odekakeEventId].ADD_PLACE[i]);

                    if (addPlaceID != -1)
                    {
                        UniqueObject<PlaceManager>.instance.AddPlaceList(addPlaceID);
                    }
                }

                Entity_StoryEventParam.Param storyParam = null;
                // An event with an image, outside the tutorial and without its own
                // EXEC_STORY_CHAR, may pick up a story event found at its place. If it does not
                // qualify or nothing is found, the event's fixed EXEC_STORY entry is looked up,
                // and that result may also be null.
                if (odekakeEventParamList.param[odekakeEventId].IMAGE_ID != -1
                    && !UniqueObject<GameManager>.instance.isTutorial
                    && string.IsNullOrEmpty(odekakeEventParamList.param[odekakeEventId].EXEC_STORY_CHAR)
                    )
                {
                    storyParam = UniqueObject<StoryManager>.instance.SearchStoryEvent(odekakeEventParamList.param[odekakeEventId].PLACE);
                }
                if (storyParam == null)
                {
                    storyParam = UniqueObject<StoryManager>.instance.GetStoryEventParam(odekakeEventParamList.param[odekakeEventId].EXEC_STORY_CHAR, odekakeEventParamList.param[odekakeEventId].EXEC_STORY_ID);
                }
                // storyEventParam and storyCollectionId get exactly one entry per event (null and
                // -1 when there is no story), so they stay aligned with odekakeEventList.
                storyEventParam.Add(storyParam);
                if (storyParam != null)
                {
                    AddStoryCollectionCount(storyParam.COLLECTION);
                }
                else
                {
                    //おでかけのみの時はなし
                    AddStoryCollectionCount(-1);

                }
            }
            else
            {
                break;
            }

            if (UniqueObject<GameManager>.instance.isTutorial)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Builds a night result with no places or outing events, only the night story events from
    /// StoryManager, and publishes it through the _result fields. Those fields receive the same
    /// list objects rather than copies, so a later InitParam or Clear empties them as well.
    /// </summary>
    public void CreateEventLog_Night()
    {
        InitParam();
        List<Entity_StoryEventParam.Param> nightStoryParams = UniqueObject<StoryManager>.instance.SearchStoryEvent_night();

        for (int i = 0; i < nightStoryParams.Count; i++)
        {
            storyEventParam.Add(nightStoryParams[i]);
            AddStoryCollectionCount(nightStoryParams[i].COLLECTION);
        }

        placeList_result = placeList;
        odekakeEventList_result = odekakeEventList;
        odekakeCollectionId_result = odekakeCollectionId;
        storyCollectionId_result = storyCollectionId;
        storyEventParam_result = storyEventParam;
        odekakeCollectionCount_result = odekakeCollectionCount;
        storyCollectionCount_result = storyCollectionCount;
    }

    /// <summary>
    /// True when the current outing's story list holds this character with this story id; null
    /// entries for events without a story are skipped.
    /// </summary>
    public bool exsistStory(string charName, int storyID) {
        for (int i = 0; i < storyEventParam.Count; i++) {
            if (storyEventParam[i] == null) continue;
            if (storyEventParam[i].CHARA != charName) continue;
            if (storyEventParam[i].STORY_ID != storyID) continue;
            return true;
        }
        return false;
    }

    // list, イベント見たかどうか
    public void OnIsNightOmoideEvent() {
        for (int i = 0; i < isNightOmoideEvent.Length; i++) {
            for (int j = 0; j < odekakeEventList.Count; j++) {
                if (i != odekakeEventList[j]) continue;
                isNightOmoideEvent[i] = true;
            }
        }
    }

    /// <summary>
    /// Tutorial counterpart of CreateEventLog_Night. It clears the outing lists directly rather
    /// than through InitParam, so the bag snapshot and the manager resets are left as they are. It
    /// then fills the story list from the tutorial search and publishes it through the same shared
    /// list references.
    /// </summary>
    public void CreateEventLog_tutorial()
    {
        placeList.Clear();
        odekakeEventList.Clear();
        odekakeCollectionId.Clear();
        storyCollectionId.Clear();

        odekakeCollectionCount = 0;
        storyCollectionCount = 0;
        
        storyEventParam.Clear();

        List<Entity_StoryEventParam.Param> tutorialStoryParams = UniqueObject<StoryManager>.instance.SearchStoryEvent_tutorial();

        for (int i = 0; i < tutorialStoryParams.Count; i++)
        {
            storyEventParam.Add(tutorialStoryParams[i]);
            AddStoryCollectionCount(tutorialStoryParams[i].COLLECTION);
        }

        placeList_result = placeList;
        odekakeEventList_result = odekakeEventList;
        odekakeCollectionId_result = odekakeCollectionId;
        storyCollectionId_result = storyCollectionId;
        storyEventParam_result = storyEventParam;
        odekakeCollectionCount_result = odekakeCollectionCount;
        storyCollectionCount_result = storyCollectionCount;
    }



    /// <summary>
    /// Adds every eligible place to RandomEntry with a weight. A place qualifies when PlaceManager
    /// reports it visitable, its TIME fits the budget, its WEIGHT is not -1, and it has an event:
    /// either a forced one or a non-empty candidate list from EntryOdekakeEvent in check mode,
    /// which adds no weights. Equipped items can enter a place with their ADD_WEIGHT instead of its
    /// base weight, and Normalize runs once after all places are in.
    /// </summary>
    private void EntryOdekakePlace(int sumTime)
    {
        for (int i = 0; i < UniqueObject<PlaceManager>.instance.workParamList.param.Count; i++)
        {
            if (UniqueObject<PlaceManager>.instance.isVivitable(i, true) && UniqueObject<PlaceManager>.instance.workParamList.param[i].TIME <= sumTime && UniqueObject<PlaceManager>.instance.workParamList.param[i].WEIGHT != -1)
            {
                if (EntryOdekakeEvent(i, true) != -1 || checkEntryOdekakeEvent.Count != 0)
                {
                    // Repeats the budget and weight checks of the outer condition.
                    if (sumTime >= UniqueObject<PlaceManager>.instance.workParamList.param[i].TIME && UniqueObject<PlaceManager>.instance.workParamList.param[i].WEIGHT != -1)
                    {
                        bool setFlag = false;

                        // Each slot's category is tried against this place's CATEGORY list. A
                        // match other than the placeholder NONE enters the place with that item's
                        // weight and breaks only the inner loop, so other slots can still add the
                        // place.
                        for (int j = 0; j < UniqueObject<BagManager>.instance.equipItemPlaceList.Length; j++)
                        {
                            for (int k = 0; k < UniqueObject<PlaceManager>.instance.workParamList.param[i].CATEGORY.Length; k++)
                            {
                                if (UniqueObject<BagManager>.instance.equipItemPlaceList[j] == UniqueObject<PlaceManager>.instance.workParamList.param[i].CATEGORY[k] && UniqueObject<BagManager>.instance.equipItemPlaceList[j] != "NONE")
                                {
                                    if (placeList.Contains(i)) placeList.Remove(i);
                                    UniqueObject<RandomEntry>.instance.Add(i, UniqueObject<ItemManager>.instance.itemParamList.param[UniqueObject<BagManager>.instance.GetEquipItemId(j)].ADD_WEIGHT);
                                    setFlag = true;
                                    break;
                                }
                            }

                            // Categories outside this list get special handling. NON_VISIT boosts
                            // places with no viewed events. Any other value is passed to
                            // GetStoryCharacterPlace, and places matching the story entries it
                            // loads into priorityInfoList receive the boost.
                            if (!new string[]{"NONE", "SEA", "SPEED", "INSECT", "FISH", "HOME"}.Contains(UniqueObject<BagManager>.instance.equipItemPlaceList[j])) {
                                if (UniqueObject<BagManager>.instance.equipItemPlaceList[j] == "NON_VISIT")
                                {
                                    // GetCompleteCount counts viewed events, so only a place where
                                    // none has been viewed qualifies.
                                    if (GetCompleteCount(UniqueObject<PlaceManager>.instance.workParamList.param[i].PLACE) == 0)
                                    {
                                        if (placeList.Contains(i))
                                            placeList.Remove(i);
                                        UniqueObject<RandomEntry>.instance.Add(i, UniqueObject<ItemManager>.instance.itemParamList.param[UniqueObject<BagManager>.instance.GetEquipItemId(j)].ADD_WEIGHT);
                                        setFlag = true;
                                    }
                                }
                                else
                                {
                                    UniqueObject<CharacterManager>.instance.GetStoryCharacterPlace(UniqueObject<BagManager>.instance.equipItemPlaceList[j]);
                                    for (int k = 0; k < UniqueObject<CharacterManager>.instance.priorityInfoList.Count; k++)
                                    {
                                        if (UniqueObject<PlaceManager>.instance.workParamList.param[i].PLACE == UniqueObject<StoryManager>.instance.storyEventParamList.param[UniqueObject<CharacterManager>.instance.priorityInfoList[k]].PLACE)
                                        {
                                            if (placeList.Contains(i)) placeList.Remove(i);
                                            UniqueObject<RandomEntry>.instance.Add(i, UniqueObject<ItemManager>.instance.itemParamList.param[UniqueObject<BagManager>.instance.GetEquipItemId(j)].ADD_WEIGHT);
                                            setFlag = true;
                                        }
                                    }
                                }
                            }
                        }

                        // Without an item boost, a place is entered at its base WEIGHT only when
                        // it is not already in this outing's placeList, so unboosted places do not
                        // repeat within one outing.
                        if (!setFlag)
                        {
                            if (!placeList.Contains(i))
                            {
                                UniqueObject<RandomEntry>.instance.Add(i, UniqueObject<PlaceManager>.instance.workParamList.param[i].WEIGHT);
                            }
                        }
                    }

                }
            }
        }
        UniqueObject<RandomEntry>.instance.Normalize();
    }


    /// <summary>
    /// その場所にある全おでかけイベントコレクションを返す
    /// </summary>
    /// <returns>The collection.</returns>
    /// <param name="placeName">Place name.</param>
    public List<int> GetPlaceCollection(string placeName)
    {
        // Returns distinct collection ids, excluding -1: first from odekake events, then from
        // story events, each in table order. A home place matches every place that isHome accepts,
        // so all home places share one list.
        List<int> retVal_collection = new List<int>();

        for (int i = 0; i < odekakeEventParamList.param.Count; i++)
        {
            if (UniqueObject<PlaceManager>.instance.isHome(placeName)) {
                if (UniqueObject<PlaceManager>.instance.isHome(odekakeEventParamList.param[i].PLACE)) {
                    if (odekakeEventParamList.param[i].COLLECTION != -1)
                    {
                        if (retVal_collection.IndexOf(odekakeEventParamList.param[i].COLLECTION) < 0)
                        {
                            retVal_collection.Add(odekakeEventParamList.param[i].COLLECTION);
                        }
                    }
                }
            } else {
                if (odekakeEventParamList.param[i].PLACE == placeName)
                {
                    if (odekakeEventParamList.param[i].COLLECTION != -1)
                    {
                        if (retVal_collection.IndexOf(odekakeEventParamList.param[i].COLLECTION) < 0)
                        {
                            retVal_collection.Add(odekakeEventParamList.param[i].COLLECTION);
                        }
                    }
                }
            }
        }

        for (int i = 0; i < UniqueObject<StoryManager>.instance.storyEventParamList.param.Count; i++)
        {
            if (UniqueObject<PlaceManager>.instance.isHome(placeName)) {
                if (UniqueObject<PlaceManager>.instance.isHome(UniqueObject<StoryManager>.instance.storyEventParamList.param[i].PLACE)) {
                    if(UniqueObject<StoryManager>.instance.storyEventParamList.param[i].COLLECTION != -1)
                    {
                        if (retVal_collection.IndexOf(UniqueObject<StoryManager>.instance.storyEventParamList.param[i].COLLECTION) < 0)
                        {
                            retVal_collection.Add(UniqueObject<StoryManager>.instance.storyEventParamList.param[i].COLLECTION);
                        }
                    }
                }
            } else {
                if (UniqueObject<StoryManager>.instance.storyEventParamList.param[i].PLACE == placeName)
                {
                    if(UniqueObject<StoryManager>.instance.storyEventParamList.param[i].COLLECTION != -1)
                    {
                        if (retVal_collection.IndexOf(UniqueObject<StoryManager>.instance.storyEventParamList.param[i].COLLECTION) < 0)
                        {
                            retVal_collection.Add(UniqueObject<StoryManager>.instance.storyEventParamList.param[i].COLLECTION);
                        }
                    }
                }
            }
        }

        return retVal_collection;
    }

    public bool isDirectStory(string charName, int id)
    {
        // True when an odekake event without an image (IMAGE_ID -1) runs exactly this character's
        // story id.
        for (int i = 0; i < odekakeEventParamList.param.Count; i++)
        {
            if (odekakeEventParamList.param[i].EXEC_STORY_CHAR == charName
                && odekakeEventParamList.param[i].EXEC_STORY_ID == id
                && odekakeEventParamList.param[i].IMAGE_ID == -1)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// イベントを含んでいれば返す
    /// 日付けまたぎで、イベント発揮したのに同じイベント来たら、移動した場所でイベントが無かった扱いになっていたりして、
    /// 遊び方に違和感があったので、チェック入れたよ
    /// </summary>
    /// <returns><c>true</c>, if contain event was ised, <c>false</c> otherwise.</returns>
    /// <param name="eventID">Event I.</param>
    private bool IsContainEvent(int eventID)
    {
        // Linear search of the current outing's drawn events; EntryOdekakeEvent uses it so no
        // event repeats within one outing.
        for (int i = 0; i < odekakeEventList.Count; i++)
        {
            if (odekakeEventList[i] == eventID)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Filled by EntryOdekakeEvent in check mode and cleared at the start of every call, so it only
    /// reflects the most recent call; EntryOdekakePlace reads it immediately afterwards.
    /// </summary>
    private List<int> checkEntryOdekakeEvent = new List<int>();


    /// <summary>
    /// Scans the events at a place in table order and returns the first one that must happen,
    /// otherwise -1. An event is forced when its NUM_OF_EVENT_EXECUTE equals the place's current
    /// event count, when that value is 0 and the event has never occurred, or when it is a lottery
    /// event whose required item is equipped and it has never occurred. Other eligible lottery
    /// events are added to RandomEntry, or only collected into checkEntryOdekakeEvent when isCheck
    /// is true.
    /// </summary>
    private int EntryOdekakeEvent(int placeNum, bool isCheck = false)
    {
        checkEntryOdekakeEvent.Clear();
        for (int i = 0; i < odekakeEventParamList.param.Count; i++)
        {
            if (UniqueObject<PlaceManager>.instance.workParamList.param[placeNum].PLACE == odekakeEventParamList.param[i].PLACE)
            {
                // Scheduled event: with a place count of 2, the row whose NUM_OF_EVENT_EXECUTE is
                // 2 is returned unless it was already drawn this outing.
                if (odekakeEventParamList.param[i].NUM_OF_EVENT_EXECUTE == UniqueObject<PlaceManager>.instance.GetOdekakeEventCount(odekakeEventParamList.param[i].PLACE, false) && !IsContainEvent(i))
                {
                    return i;
                }
                else if (odekakeEventParamList.param[i].NUM_OF_EVENT_EXECUTE == 0 && odekakeEventCount[i] == 0 && !IsContainEvent(i))
                {
                    return i;
                }
                else if (odekakeEventParamList.param[i].NUM_OF_EVENT_EXECUTE == -1)
                {
                    // Lottery event. A REPEAT event is eligible once per outing. A non-repeating
                    // event is eligible only while its lifetime count is 0, and when NEED_EVENT_ID
                    // names another event, that event must have occurred first; NEED_EVENT_ID 99
                    // leaves it ineligible here.
                    bool isOccured = false;
                    if (odekakeEventParamList.param[i].REPEAT)
                    {
                        if (isLotteryOdekakeEvent[i] == false)
                        {
                            isOccured = true;
                        }
                    }
                    else
                    {
                        //まどかIDは-1でまどかIDにつながるので、起きていないかチェック
                        if (odekakeEventParamList.param[i].NEED_EVENT_ID == -1)
                        {
                            if (odekakeEventCount[i] == 0)
                            {
                                isOccured = true;
                            }
                        }
                        else if (odekakeEventParamList.param[i].NEED_EVENT_ID != 99)
                        {
                            if (odekakeEventCount[odekakeEventParamList.param[i].NEED_EVENT_ID] != 0)
                            {
                                if (odekakeEventCount[i] == 0)
                                {
                                    isOccured = true;
                                }
                            }
                        }
                    }

                    //最近、いつものイベントが発生したときに何か起こったら、起こったことにするのを許可したので、
                    //とりまココは残しておこうかしら
                    if (isOccured && UniqueObject<CharacterManager>.instance.GetCharaId(odekakeEventParamList.param[i].NEED_STORY_EVENT_CHAR) != -1
                            && odekakeEventParamList.param[i].NEED_STORY_EVENT_ID != -1
                            && !UniqueObject<StoryManager>.instance.IsGet(odekakeEventParamList.param[i].NEED_STORY_EVENT_CHAR, odekakeEventParamList.param[i].NEED_STORY_EVENT_ID))
                    {
                        // A required story event of a known character that has not been obtained
                        // yet blocks the event.
                        isOccured = false;
                    }

                    //何も被ってないかチェック
                    if (isOccured && !IsContainEvent(i))
                    {
                        if (!isCheck)
                        {
                            bool hasSoul = UniqueObject<BagManager>.instance.IsEquipItem(21); // ソウルがないと品切れを有効にしない
                            // An event needing item 21 that has never occurred is forced when that
                            // item is equipped. Otherwise it goes to SetOdekakeEventWeight, which
                            // adds nothing because the item is missing.
                            if (odekakeEventParamList.param[i].NEEDITEM == 21 && odekakeEventCount[i] == 0)
                            {
                                if (hasSoul)
                                {
                                    return i;
                                }
                                else
                                {
                                    SetOdekakeEventWeight(i);
                                }
                            } else if (odekakeEventParamList.param[i].NEEDITEM != 21 && odekakeEventParamList.param[i].NEEDITEM != -1 && UniqueObject<BagManager>.instance.IsEquipItem(odekakeEventParamList.param[i].NEEDITEM) && odekakeEventCount[i] == 0)
                            {
                                // Any other required item that is equipped forces the event,
                                // provided the event has never occurred.
                                return i;
                            }
                            else
                            {
                                SetOdekakeEventWeight(i);
                            }
                        }
                        else
                        {
                            // Check mode records the candidate without touching RandomEntry, so
                            // EntryOdekakePlace can test places without disturbing the place draw
                            // it is building.
                            checkEntryOdekakeEvent.Add(i);
                        }
                    }
                }
            }
        }

        return -1;


    }

    /// <summary>
    /// Enters the event at its WEIGHT when it needs no item or the needed item is equipped;
    /// otherwise it stays out of the draw.
    /// </summary>
    private void SetOdekakeEventWeight(int index)
    {
        if (odekakeEventParamList.param[index].NEEDITEM == -1)
        {
            UniqueObject<RandomEntry>.instance.Add(index, odekakeEventParamList.param[index].WEIGHT);
        }
        else
        {
            if (UniqueObject<BagManager>.instance.IsEquipItem(odekakeEventParamList.param[index].NEEDITEM))
            {
                UniqueObject<RandomEntry>.instance.Add(index, odekakeEventParamList.param[index].WEIGHT);
            }
        }
    }

    private bool IsGrpEvent(int id)
    {
        // True when some event row lists this id as its NEED_EVENT_ID.
        for (int i = 0; i < odekakeEventParamList.param.Count; i++)
        {
            if (odekakeEventParamList.param[i].NEED_EVENT_ID == id)
            {
                return true;
            }
        }

        return false;
    }

    private void AddOdekakeCollectionCount(int id)
    {
        // Stores -1 for a collection the player already owns, so the result shows nothing new for
        // it. The counter grows in both branches and always equals the list length.
        if(id != -1 && UniqueObject<CollectionManager>.instance.HasCollection(id)) {
            odekakeCollectionId.Add(-1);
            odekakeCollectionCount++;
        } else {
            odekakeCollectionId.Add(id);
            odekakeCollectionCount++;
        }
    }
    private void AddStoryCollectionCount(int id)
    {
        // Same rule for story collections; events without a story pass -1, which is stored as is.
        if(id != -1 && UniqueObject<CollectionManager>.instance.HasCollection(id)) {
            storyCollectionId.Add(-1);
            storyCollectionCount++;

        } else {
            storyCollectionId.Add(id);
            storyCollectionCount++;
        }
    }

    /// <summary>
    /// 外出中ならtrueを返す
    /// </summary>
    /// <returns><c>true</c>, if out was ised, <c>false</c> otherwise.</returns>
    public bool isOut()
    {
        // CreateEventLog sets the flag true, and OdekakeFinish or OdekakeLoad set it false.
        return isOutMago;
    }

    /// <summary>
    /// 次の行き場所を返す
    /// 行先がなければ、一番最後の行き場所を返す
    /// </summary>
    /// <returns>The next place.</returns>
    public int GetNextPlace()
    {
        // Returns 0 when home or when nothing was drawn. Otherwise it sums place times times 60
        // until the total passes the countdown's elapsed time. With places of 10 and 20 and 700
        // elapsed, 600 does not pass 700 but 1800 does, so the second place is returned.
        if (!this.isOut() || placeList.Count == 0)
        {
            return 0;
        }
        float sumTime = 0;
        for (int i = 0; i < placeList.Count; i++)
        {
            sumTime += UniqueObject<PlaceManager>.instance.GetPlaceTime(placeList[i]) * 60;
            if (sumTime > execManagerScript.nowParam.elapsedTime)
            {
                return placeList[i];
            }
        }

        return placeList[placeList.Count - 1];
    }

    public float GetRemainTime() {
        // Time left until the return, in the same unit as elapsedTime; it turns negative once the
        // countdown runs past odekakeReturnTime.
        return odekakeReturnTime - execManagerScript.nowParam.elapsedTime;
    }

    public Sprite GetSprite(string place, int imageID)
    {
        // Sprite names use the 1-based place index and the image id, both padded to two digits:
        // place index 2 with image 7 gives memory_03_07.
        int placeID = UniqueObject<PlaceManager>.instance.GetPlaceID(place, true) + 1;
        string name = "memory_" + placeID.ToString("D2") + "_" + imageID.ToString("D2");
        return UniqueObject<atlasManager>.instance.LoadMemorySpriteFromAtlas(name);
    }




	public string GetOdekakeNameText(int id, bool isNight)
    {
        if (!isNight)
        {
            // Localization keys are 1-based with two digits: id 4 gives ODEKAKE_NAME05, or
            // ODEKAKE_NAME_NIGHT05 at night.
            return UniqueObject<LocalizeManager>.instance.GetString("ODEKAKE_NAME" + (id + 1).ToString("D2"));
        }
        else
        {
            return UniqueObject<LocalizeManager>.instance.GetString("ODEKAKE_NAME_NIGHT" + (id + 1).ToString("D2"));

        }
	}

    public string GetOdekakeInfoText(int id, bool isNight)
    {
        if (!isNight)
        {
            // Same key scheme as GetOdekakeNameText, with the TEXT prefixes.
            return UniqueObject<LocalizeManager>.instance.GetString("ODEKAKE_TEXT" + (id + 1).ToString("D2"));
        }
        else
        {
            return UniqueObject<LocalizeManager>.instance.GetString("ODEKAKE_TEXT_NIGHT" + (id + 1).ToString("D2"));

        }
    }

    public Texture GetTexture(int id)
    {
        // Loads from Resources using the same 1-based, two-digit scheme: id 0 gives memory01.
        return Resources.Load<Texture>("memory" + (id + 1).ToString("D2"));
    }

    public string GetPlaceFromCollectionID(int id) {
        // Odekake events are searched first. The story table is consulted only when no odekake
        // event has this collection, and null is returned when neither has it.
        for (int i = 0; i < odekakeEventParamList.param.Count; i++) {
            if (odekakeEventParamList.param[i].COLLECTION == id) {
                return odekakeEventParamList.param[i].PLACE;
            }
        }
        if(UniqueObject<StoryManager>.instance.GetPlaceFromCollectionID(id) != null) {
            return UniqueObject<StoryManager>.instance.GetPlaceFromCollectionID(id);
        }
        return null;
    }
    
    public int GetCompleteCount(string place)
    {
        // Counts viewed events (isView) at a place. For a home place, every event at any home
        // place counts, matching how GetEventMax pools home places.
        int sum = 0;
        bool isHome = false;
        if (UniqueObject<PlaceManager>.instance.isHome(place)) {
            isHome = true;
        }
        for (int i = 0; i < odekakeEventParamList.param.Count; i++)
        {
            if(isHome) {
                if (UniqueObject<PlaceManager>.instance.isHome(odekakeEventParamList.param[i].PLACE)) {
                    if (isView[i])
                        sum++;
                }
            } else {
                if (odekakeEventParamList.param[i].PLACE == place)
                {
                    if (isView[i])
                        sum++;
                }
            }


        }

        return sum;
    }

    public int GetEventMax(string place)
    {
        // Total events at a place, taken from the counts built in Start. Home places are summed;
        // for any other place the last matching place row wins.
        bool isHome = false;
        if (UniqueObject<PlaceManager>.instance.isHome(place)) {
            isHome = true;
        }

        int eventMax = 0;

        if (isHome) {
            for (int i = 0; i < UniqueObject<PlaceManager>.instance.workParamList.param.Count; i++) {
                if (UniqueObject<PlaceManager>.instance.isHome(UniqueObject<PlaceManager>.instance.workParamList.param[i].PLACE)) {
                    eventMax += this.placeOdekakeEventMax[i];
                }
            }
        } else {
            for (int i = 0; i < UniqueObject<PlaceManager>.instance.workParamList.param.Count; i++)
            {
                if (UniqueObject<PlaceManager>.instance.workParamList.param[i].PLACE == place)
                {
                    eventMax = this.placeOdekakeEventMax[i];
                }
            }
        }
        

        return eventMax;
    }

    public bool isComplete(string place)
    {
        // A place with nothing viewed is never complete, even when its total is 0. Otherwise it is
        // complete when every event counted by GetEventMax has been viewed.
        int completeCount = GetCompleteCount(place);
        int eventMax = GetEventMax(place);

        if (completeCount == 0)
            return false;
        if (completeCount == eventMax)
            return true;
       

        return false;
    }


    public float GetEventPercentComplete(string place)
    {
        int completeCount = GetCompleteCount(place);
        int eventMax = GetEventMax(place);

        // Fraction of events viewed, for example 3 of 4 gives 0.75; the float casts prevent
        // integer division from returning 0.
        return (float)completeCount / (float)eventMax;
    }

    public void QuickReturn()
    {
        // Ends the countdown early, and only when an outing timer is active.
        if (execManagerScript.nowParam.isActive)
        {
            execManagerScript.Finish();
        }
    }

    public void OdekakeFinish()
    {
        // Marks the character home with a result pending; Update then waits for a tap before
        // calling Result.
        isOutMago = false;
        odekakeResultWait = true;
        UniqueObject<DayManager>.instance.SetNeedleImage();
    }

    public void OpenAllOmoide()
    {
        

        // Marks every odekake event as occurred once and viewed, and every night memory as seen.
        for (int i = 0; i < odekakeEventCount.Length; i++)
        {
            odekakeEventCount[i] = 1;
            isView[i] = true;
        }

        for (int i = 0; i < isNightOmoideEvent.Length; i++) {
            isNightOmoideEvent[i] = true;
        }
    }

    public int GetAllOdekakeNum()
    {
        // Number of rows in the odekake event table.
        return odekakeEventCount.Length;
    }



    public int GetOdekakeNum()
    {
        // Number of distinct odekake events that have occurred at least once.
        int sum = 0;
        for (int i = 0; i < odekakeEventCount.Length; i++)
        {
            if (odekakeEventCount[i] != 0)
                sum++;
        }

        return sum;
    }

    public void ResetProb()
    {
        // Restarts the departure timer and recomputes the chance from the current failure count.
        nowProb = 20 * probCount;
        time = 0;
    }






    /// <summary>
    /// Debug switch read by CreateEventLog to produce an empty, zero-length outing.
    /// </summary>
    public bool forceBug = false;
    public List<int> forceExecOdekakeID;
    public int forceExecStoryID = -1;


    private const int probMax = 5;
    /// <summary>
    /// Consecutive failed departure rolls plus one; nowProb is 20 times this value.
    /// </summary>
    private int probCount = 1;
    /// <summary>
    /// Seconds between departure rolls; Start replaces this initial value.
    /// </summary>
    private float probTime = 60f;
    /// <summary>
    /// Current departure chance in percent, compared against a roll of 1 to 99.
    /// </summary>
    public int nowProb;
    /// <summary>
    /// Seconds accumulated toward the next roll; OdekakeLoad advances it by one per replayed
    /// second.
    /// </summary>
    public float time;
    [HideInInspector]
    public bool isOutMago = false;
    /// <summary>
    /// Place indexes visited on the current outing, in order; GetNextPlace walks them using their
    /// TIME values.
    /// </summary>
    public List<int> placeList = new List<int>();
    /// <summary>
    /// Event row indexes for the current outing. odekakeCollectionId, storyCollectionId and
    /// storyEventParam hold one entry per event at the same index; the night and tutorial logs fill
    /// only the story lists.
    /// </summary>
    public List<int> odekakeEventList = new List<int>();
    public List<int> odekakeCollectionId = new List<int>();
    public List<int> storyCollectionId = new List<int>();
    public List<Entity_StoryEventParam.Param> storyEventParam = new List<Entity_StoryEventParam.Param>();

    public int odekakeCollectionCount;
    public int storyCollectionCount;

    /// <summary>
    /// Published result lists, assigned by CreateEventLog_Night and CreateEventLog_tutorial.
    /// </summary>
    public List<int> placeList_result = new List<int>();
    public List<int> odekakeEventList_result = new List<int>();
    public List<int> odekakeCollectionId_result = new List<int>();
    public List<int> storyCollectionId_result = new List<int>();
    public List<Entity_StoryEventParam.Param> storyEventParam_result = new List<Entity_StoryEventParam.Param>();

    public int odekakeCollectionCount_result;
    public int storyCollectionCount_result;

    /// <summary>
    /// Countdown for the current outing; its elapsed time feeds nowOdekakeTime, GetNextPlace and
    /// GetRemainTime.
    /// </summary>
    public ExecManager execManagerScript;

    public Toggle debugOdekakeForcedPractice;

    /// <summary>
    /// Event table; a row index is the event id used by every per-event array.
    /// </summary>
    public Entity_OdekakeEventParam odekakeEventParamList;
    /// <summary>
    /// Per event row, how many times it has occurred; Load sizes it to the event table.
    /// </summary>
    public int[] odekakeEventCount;
    /// <summary>
    /// Per event row, whether it has been viewed; this drives GetCompleteCount and isComplete.
    /// </summary>
    public bool[] isView;
    /// <summary>
    /// Per event row, whether it was drawn during the current outing; REPEAT events check it, and
    /// CreateEventLog clears it.
    /// </summary>
    private bool[] isLotteryOdekakeEvent;
   
    /// <summary>
    /// True from OdekakeFinish until the tap that runs Result; blocks new outings.
    /// </summary>
    public bool odekakeResultWait = false;

    /// <summary>
    /// Event totals per place row, built in Start.
    /// </summary>
    public int[] placeOdekakeEventMax;
    public Entity_NightEventParam nightEventParamList;
    /// <summary>
    /// Per night event, whether its memory has been seen; Load sizes it to the night table.
    /// </summary>
    public bool[] isNightOmoideEvent;

    /// <summary>
    /// Elapsed time of the current outing, saved as timeSliderValue.
    /// </summary>
    private float nowOdekakeTime = 0;
    /// <summary>
    /// Trip length, timeSum times 60, saved as timeSliderMaxValue.
    /// </summary>
    private float odekakeReturnTime = 0;

    /// <summary>
    /// Info window whose parent being active blocks departures.
    /// </summary>
    public ViewObserver_Information infoScript;

    /// <summary>
    /// Bag snapshot taken by InitParam at departure; RefundItem reads it after the bag itself has
    /// been emptied.
    /// </summary>
    private BagManager.BagItem[] odekakeBagItemList = new BagManager.BagItem[BagManager.SLOT_MAX];
	/// <summary>
	/// Ids of refunded items waiting to be read through getRefundItem.
	/// </summary>
	public List<int> refundItemList = new List<int>();

    /// <summary>
    /// While any of these canvases is active, Update does not advance the departure timer.
    /// </summary>
    public Canvas[] canvasList = new Canvas[2];
    public const int odekakeRestTime = 1;

    private bool isUseItem(string charName)
    {
        // True when any story on the current outing belongs to the given character name.
        for (int i = 0; i < storyEventParam.Count; i++)
        {
            if (storyEventParam[i] != null && storyEventParam[i].CHARA == charName)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Gives back character-category items taken on the outing whose character had no story on it:
    /// the item is added back to the inventory and its id is queued in refundItemList. The first
    /// case group uses the category itself as the character name, the group case accepts any of
    /// three characters, and the last case counts a story by any character except one. Items of
    /// other categories are never refunded.
    /// </summary>
    public void RefundItem(){


        refundItemList.Clear();

		for (int i = 0; i < BagManager.SLOT_MAX; i++) {
			if (odekakeBagItemList [i].id != -1) {

				bool isUse = false;
                bool needRefund = false;
				string category = UniqueObject<ItemManager>.instance.itemParamList.param [odekakeBagItemList [i].id].CATEGORY;
                switch (category) {
                    case "おねえちゃん":  // it's an item's category
					case "さやか":
                        needRefund = true;
                        isUse = isUseItem(UniqueObject<ItemManager>.instance.itemParamList.param [odekakeBagItemList [i].id].CATEGORY); break;
                    case "友達": // it's an item's category
                        needRefund = true;
                        isUse = isUseItem("カッちゃん");
                        if (!isUse) {
                            isUse = isUseItem("ドン");
                        }
                        if (!isUse) {
                            isUse = isUseItem("さやか");
                        }
                        break;
                    case "あまり会ったこと無い人":  // it's an item's category
                        needRefund = true;
                        isUse = false;
                        for (int j = 0; j < storyEventParam.Count; j++) {
                            if(storyEventParam[j] != null && storyEventParam[j].CHARA != "そーすけ") {
                                isUse = true;
                                break;
                            }
                        }
                        break;
                }

				if (!isUse) {
                    if (needRefund) {
                        // An id is queued only once, but the item is added back for every slot
                        // that held it.
                        if (!refundItemList.Contains (odekakeBagItemList [i].id)) {
                            refundItemList.Add (odekakeBagItemList [i].id);
                        }
                        UniqueObject<ItemManager>.instance.AddItem(odekakeBagItemList[i].id, 1);
                    }
				}

			}
		}

    }

    public bool hasRefundItem(){
        // True while refunded item ids are waiting to be read.
        if (refundItemList.Count != 0) {
			return true;
		}
        return false;
	}

    public int getRefundItem(){
        // Returns refunded ids oldest first, removing each one; -1 when none remain.
        if (refundItemList.Count != 0) {
			int id = refundItemList [0];
			refundItemList.RemoveAt (0);
            return id;
		}
        return -1;
	}


    public windowAd_ViewObserver adViewObserver;

    public void ChangeOdekakeAdTime()
    {
        // Forwards to the ad view observer; CreateEventLog calls this after each departure.
        adViewObserver.ChangeOdekakeAdTime();
    }



    public void Save()
    {
        // The day's remaining time at save; OdekakeLoad reads it back when the day has run out.
        UniqueObject<SaveManager>.instance.Write("DayManager_GetRemainTime", UniqueObject<DayManager>.instance.GetRemainTime());

        // Each key here must match the one Load reads; renaming any of them, including the
        // plaseList spelling, leaves existing saves unread.
        UniqueObject<SaveManager>.instance.Write("OdekakeManager_nowProb", nowProb);
        UniqueObject<SaveManager>.instance.Write("OdekakeManager_probCount", probCount);
        UniqueObject<SaveManager>.instance.Write("OdekakeManager_time", time);
        UniqueObject<SaveManager>.instance.Write("OdekakeManager_isOutMago", isOutMago);
        UniqueObject<SaveManager>.instance.Write<int>("OdekakeManager_plaseList", placeList);
        UniqueObject<SaveManager>.instance.Write<int>("OdekakeManager_odekakeEventList", odekakeEventList);
        UniqueObject<SaveManager>.instance.Write<int>("OdekakeManager_odekakeCollectionId", odekakeCollectionId);
        UniqueObject<SaveManager>.instance.Write<int>("OdekakeManager_storyCollectionId", storyCollectionId);

        // The count is written first so Load knows how many indexed story entries to read.
        UniqueObject<SaveManager>.instance.Write("OdekakeManager_storyEventParamCount", storyEventParam.Count);

        for (int i = 0; i < storyEventParam.Count; i++)
        {
            // A null entry, or one whose ADD_CHARA is null, is saved as the marker "null" in its
            // first ADD_CHARA slot, and Load turns that marker back into a null entry.
            if(storyEventParam[i] == null || storyEventParam[i].ADD_CHARA == null) {
                UniqueObject<SaveManager>.instance.Write("OdekakeManager_addChara" + i + "_" + 0, "null");
                continue;
            }
            for (int j = 0; j < storyEventParam[i].ADD_CHARA.Length; j++)
            {
                UniqueObject<SaveManager>.instance.Write("OdekakeManager_addChara" + i + "_" + j, storyEventParam[i].ADD_CHARA[j]);

            }

            UniqueObject<SaveManager>.instance.Write("OdekakeManager_item" + i, storyEventParam[i].ITEM);
            UniqueObject<SaveManager>.instance.Write("OdekakeManager_itemNum" + i, storyEventParam[i].ITEM_NUM);
            UniqueObject<SaveManager>.instance.Write("OdekakeManager_afterOmoideEventId" + i, storyEventParam[i].AFTER_OMOIDE_EVENT_ID);
            UniqueObject<SaveManager>.instance.Write("OdekakeManager_chara" + i, storyEventParam[i].CHARA);
            UniqueObject<SaveManager>.instance.Write("OdekakeManager_place" + i, storyEventParam[i].PLACE);
            UniqueObject<SaveManager>.instance.Write("OdekakeManager_imagePlace" + i, storyEventParam[i].IMAGE_PLACE);
            UniqueObject<SaveManager>.instance.Write("OdekakeManager_order" + i, storyEventParam[i].ORDER);
            UniqueObject<SaveManager>.instance.Write("OdekakeManager_collection" + i, storyEventParam[i].COLLECTION);
            UniqueObject<SaveManager>.instance.Write("OdekakeManager_dayEnd" + i, storyEventParam[i].DAY_END);
            UniqueObject<SaveManager>.instance.Write("OdekakeManager_dayStart" + i, storyEventParam[i].DAY_START);
            UniqueObject<SaveManager>.instance.Write("OdekakeManager_needPhotoPoint" + i, storyEventParam[i].NEED_PHOTO_POINT);
            UniqueObject<SaveManager>.instance.Write("OdekakeManager_needOmoideEventId_Noon" + i, storyEventParam[i].NEED_OMOIDE_EVENT_ID_NOON);
            UniqueObject<SaveManager>.instance.Write("OdekakeManager_needOmoideEventId_Night" + i, storyEventParam[i].NEED_OMOIDE_EVENT_ID_NIGHT);
            UniqueObject<SaveManager>.instance.Write<int>("OdekakeManager_needStoryEventId" + i, storyEventParam[i].NEED_STORY_EVENT_ID);
            UniqueObject<SaveManager>.instance.Write("OdekakeManager_storyId" + i, storyEventParam[i].STORY_ID);
            UniqueObject<SaveManager>.instance.Write("OdekakeManager_isNight_" + i, storyEventParam[i].IS_NIGHT);
        }

        UniqueObject<SaveManager>.instance.Write("OdekakeManager_odekakeCollectionCount", odekakeCollectionCount);
        UniqueObject<SaveManager>.instance.Write("OdekakeManager_storyCollectionCount", storyCollectionCount);
        UniqueObject<SaveManager>.instance.Write("OdekakeManager_odekakeResultWait", odekakeResultWait);

        UniqueObject<SaveManager>.instance.Write<int>("OdekakeManager_odekakeEventCount", odekakeEventCount);
        UniqueObject<SaveManager>.instance.Write<bool>("OdekakeManager_isView", isView);
        UniqueObject<SaveManager>.instance.Write<bool>("OdekakeManager_isNightOmoideEvent", isNightOmoideEvent);
        UniqueObject<SaveManager>.instance.Write("timeSliderValue", nowOdekakeTime);
        UniqueObject<SaveManager>.instance.Write("timeSliderMaxValue", odekakeReturnTime);

        UniqueObject<SaveManager>.instance.Write<BagManager.BagItem>("odekakeBagItemList", odekakeBagItemList);

        
    }

    public void Load()
    {
        // Sizes the per-event arrays to the current tables, then restores saved state when the
        // nowProb key exists. Without a save, the chance starts at 20 times probCount. With a
        // save, it finishes by calling OdekakeLoad to account for time spent closed and then
        // refreshes the character.
        isNightOmoideEvent = new bool[nightEventParamList.param.Count];

        odekakeEventCount = new int[odekakeEventParamList.param.Count];
        isView = new bool[odekakeEventParamList.param.Count];
        for (int i = 0; i < odekakeEventParamList.param.Count; i++)
        {
            odekakeEventCount[i] = 0;
            isView[i] = false;
        }
        // CreateEventLog and EntryOdekakeEvent index this array, so Load has to run before any
        // outing.
        isLotteryOdekakeEvent = new bool[odekakeEventParamList.param.Count];

        if (PlayerPrefs.HasKey("OdekakeManager_nowProb"))
        {
            UniqueObject<SaveManager>.instance.Read("OdekakeManager_nowProb", ref nowProb);
            UniqueObject<SaveManager>.instance.Read("OdekakeManager_probCount", ref probCount);
            UniqueObject<SaveManager>.instance.Read("OdekakeManager_time", ref time);
            UniqueObject<SaveManager>.instance.Read("OdekakeManager_isOutMago", ref isOutMago);
            UniqueObject<SaveManager>.instance.Read<int>("OdekakeManager_plaseList", ref placeList);
            UniqueObject<SaveManager>.instance.Read<int>("OdekakeManager_odekakeEventList", ref odekakeEventList);
            UniqueObject<SaveManager>.instance.Read<int>("OdekakeManager_odekakeCollectionId", ref odekakeCollectionId);
            UniqueObject<SaveManager>.instance.Read<int>("OdekakeManager_storyCollectionId", ref storyCollectionId);
            UniqueObject<SaveManager>.instance.Read<BagManager.BagItem>("odekakeBagItemList", ref odekakeBagItemList);

            int count = 0;
            UniqueObject<SaveManager>.instance.Read("OdekakeManager_storyEventParamCount", ref count);

            for (int i = 0; i < count; i++)
            {
                // Three ADD_CHARA slots are read for every entry; keys that were never written
                // keep the empty defaults.
                string[] addChara = { "", "", "" };

                for (int j = 0; j < addChara.Length; j++)
                {
                    UniqueObject<SaveManager>.instance.Read("OdekakeManager_addChara" + i + "_" + j, ref addChara[j]);
                }

                if(addChara[0] == "null") {
                    storyEventParam.Add(null);
                    continue;
                }

                int item = 0;
                int itemNum = 0;
                int afterOmoideEventId = 0;
                string chara = "";
                string place = "";
                string imagePlace = "";
                int order = 0;
                int collection = 0;
                int dayEnd = 0;
                int dayStart = 0;
                int needPhotoPoint = 0;
                int needOmoideEventId_Noon = 0;
                int needOmoideEventId_Night = 0;
                int[] needStoryEventId = new int[2];
                int storyId = 0;
                bool isNight = false;

                UniqueObject<SaveManager>.instance.Read("OdekakeManager_item" + i, ref item);
                UniqueObject<SaveManager>.instance.Read("OdekakeManager_itemNum" + i, ref itemNum);
                UniqueObject<SaveManager>.instance.Read("OdekakeManager_afterOmoideEventId" + i, ref afterOmoideEventId);
                UniqueObject<SaveManager>.instance.Read("OdekakeManager_chara" + i, ref chara);
                UniqueObject<SaveManager>.instance.Read("OdekakeManager_place" + i, ref place);
                UniqueObject<SaveManager>.instance.Read("OdekakeManager_imagePlace" + i, ref imagePlace);
                UniqueObject<SaveManager>.instance.Read("OdekakeManager_order" + i, ref order);
                UniqueObject<SaveManager>.instance.Read("OdekakeManager_collection" + i, ref collection);
                UniqueObject<SaveManager>.instance.Read("OdekakeManager_dayEnd" + i, ref dayEnd);
                UniqueObject<SaveManager>.instance.Read("OdekakeManager_dayStart" + i, ref dayStart);
                UniqueObject<SaveManager>.instance.Read("OdekakeManager_needPhotoPoint" + i, ref needPhotoPoint);
                UniqueObject<SaveManager>.instance.Read("OdekakeManager_needOmoideEventId_Noon" + i, ref needOmoideEventId_Noon);
                UniqueObject<SaveManager>.instance.Read("OdekakeManager_needOmoideEventId_Night" + i, ref needOmoideEventId_Night);
                UniqueObject<SaveManager>.instance.Read<int>("OdekakeManager_needStoryEventId" + i, ref needStoryEventId);
                UniqueObject<SaveManager>.instance.Read("OdekakeManager_storyId" + i, ref storyId);
                UniqueObject<SaveManager>.instance.Read("OdekakeManager_isNight_" + i, ref isNight);

                storyEventParam.Add(new Entity_StoryEventParam.Param()
                {
                    ADD_CHARA = addChara,
                    AFTER_OMOIDE_EVENT_ID = afterOmoideEventId,
                    CHARA = chara,
                    COLLECTION = collection,
                    DAY_END = dayEnd,
                    DAY_START = dayStart,
                    IS_NIGHT = isNight,
                    NEED_PHOTO_POINT = needPhotoPoint,
                    NEED_OMOIDE_EVENT_ID_NIGHT = needOmoideEventId_Night,
                    NEED_OMOIDE_EVENT_ID_NOON = needOmoideEventId_Noon,
                    ITEM = item,
                    ITEM_NUM = itemNum,
                    NEED_STORY_EVENT_ID = needStoryEventId,
                    PLACE = place,
                    STORY_ID = storyId,
                    IMAGE_PLACE = imagePlace,
                    ORDER = order,
                });
            }

            // Saved arrays are read into temporaries and copied element by element into the
            // freshly sized arrays.
            int[] savedOdekakeEventCount = new int[odekakeEventParamList.param.Count];
            bool[] savedIsView = new bool[odekakeEventParamList.param.Count];

            UniqueObject<SaveManager>.instance.Read("OdekakeManager_odekakeCollectionCount", ref odekakeCollectionCount);
            UniqueObject<SaveManager>.instance.Read("OdekakeManager_storyCollectionCount", ref storyCollectionCount);
            UniqueObject<SaveManager>.instance.Read("OdekakeManager_odekakeResultWait", ref odekakeResultWait);

            UniqueObject<SaveManager>.instance.Read<int>("OdekakeManager_odekakeEventCount", ref savedOdekakeEventCount);
            UniqueObject<SaveManager>.instance.Read<bool>("OdekakeManager_isView", ref savedIsView);
            for (int i = 0; i < savedOdekakeEventCount.Length; i++)
            {
                odekakeEventCount[i] = savedOdekakeEventCount[i];
            }

            for (int i = 0; i < savedIsView.Length; i++)
            {
                isView[i] = savedIsView[i];
            }

            UniqueObject<SaveManager>.instance.Read<bool>("OdekakeManager_isNightOmoideEvent", ref isNightOmoideEvent);

            UniqueObject<SaveManager>.instance.Read("timeSliderValue", ref nowOdekakeTime);
            UniqueObject<SaveManager>.instance.Read("timeSliderMaxValue", ref odekakeReturnTime);


            OdekakeLoad();
            UniqueObject<CharacterManager>.instance.SetMago();
        }
        else
        {
            nowProb =  20 * probCount;
        }
    }

    //ロード時おでかしているかどうかチェック這ている時
    public void OdekakeLoad() {
        // Replays the time spent while the game was closed. It runs only when the saved result was
        // marked ended; otherwise the loaded state is left as it is.
        bool isEnd = false;
        UniqueObject<SaveManager>.instance.Read("odekakeResult_isResultEnd", ref isEnd);
        if (!isEnd) {
            return;
        }


        // Time the game was closed, as reported by TimeManager, in the unit the loops below step
        // by one.
        double sleepSec = UniqueObject<TimeManager>.instance.GetSleepSec();

        // Time left on an outing that was running at save.
        float remainTime = this.odekakeReturnTime - this.nowOdekakeTime;

        float startTimeRemainTime = 0;
        UniqueObject<SaveManager>.instance.Read("DayManager_GetRemainTime", ref startTimeRemainTime);
        if (UniqueObject<DayManager>.instance.GetRemainTime() <= 0) {
            sleepSec = startTimeRemainTime - 1; // セーブ時、残り時間がちょうど0だったとき減らないのでここで調整
        }
        if (isOutMago) {
            // If the closed time exceeds what was left of the trip, the outing counts as finished
            // with its result pending.
            if (sleepSec > remainTime) {
                isOutMago = false;
                odekakeResultWait = true;
                sleepSec -= remainTime;
            }
        } else {
            // At home, the departure timer is stepped once per slept unit against probTime,
            // without the bag's halving. A successful roll departs through CreateEventLog with the
            // slept time added to the day's remaining time, and the loop stops once that sets
            // isOutMago. A refused departure leaves isOutMago false, and stepping continues.
            while (!isOutMago && sleepSec > 0) {
                time++;
                sleepSec--;
                if (time >= probTime) {
                    time = 0;
                    // Same 1-to-99 roll and 20-per-failure chance as in Update.
                    if (UnityEngine.Random.Range(1, 100) < nowProb) {
                        probCount = 1;
                        UnityEngine.Debug.Log("一日の使える時間=====" + UniqueObject<DayManager>.instance.GetRemainTime() + " 電源落としてた時間===="+ sleepSec);
                        CreateEventLog(true, (float)sleepSec + UniqueObject<DayManager>.instance.GetRemainTime(), (int)sleepSec);
                    } else {
                        probCount++;
                    }
                    nowProb = 20 * probCount;
                }
            }
            // For an outing that started during the replay, the remaining sleep decides the
            // outcome: if it covers the countdown's full duration, the outing is finished at once;
            // otherwise it is shown as still out.
            if (isOutMago && sleepSec > 0) {
                if (sleepSec - execManagerScript.nowParam.duration >= 0) {
                    execManagerScript.Finish();
                    isOutMago = false;
                    odekakeResultWait = true;
                } else {
                    this.infoScript.SetInfomation_WentOut(false);
                }
            }
        }
    }

}

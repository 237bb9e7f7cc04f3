/*
 * Runs the result screen after an outing, stepping through each visited spot in turn and chaining
 * the memory, collection, story, item and reward windows through close-button callbacks.
 * InitResult points its _result fields at the outing manager's lists, builds the place list,
 * resets count and installs the first close handlers. Each window's close handler then picks the
 * next window for the same count. In day mode SetOdekakeCount advances count after each reward
 * and, past the last spot, grants story items and adds characters and places. In night mode
 * SetOdekakeCount_night walks the story slots instead and moves on to the next day or the ending.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Singleton reached through UniqueObject&lt;OdekakeResultManager&gt;.instance; the window
/// observers below are assigned in the inspector.
/// </summary>
public class OdekakeResultManager : UniqueObject<OdekakeResultManager>
{
    /// <summary>
    /// True while no result sequence is running. InitResult clears it. It is set back to true by
    /// the empty-outing shortcut, by the end of SetOdekakeCount, by LoadInit, or by LoadData from
    /// saved data.
    /// </summary>
    [HideInInspector] public bool isResultEnd = true;

    /// <summary>
    /// Each method shows a window by activating its observer's parent object and hides it by
    /// deactivating that object.
    /// </summary>
    [SerializeField] public ViewObserver_Memory memoryScript;
    [SerializeField] public ViewObserver_SlideCollection slideCollectionScript;
    [SerializeField] public ViewObserver_Reward rewardScript;
    [SerializeField] public ViewObserver_Story storyScript;
    [SerializeField] public ViewObserver_NightEvent nightEventScript;
    [SerializeField] public ViewObserver_ItemPopup itemPopupScript;

    /// <summary>
    /// Number of entries in placeList_result, captured by InitResult; SetOdekakeCount stops the
    /// day-time walk once count reaches it.
    /// </summary>
    private int odekakePlaceMax; //お出かけする回数
    /// <summary>
    /// Index of the spot being shown. Every _result list and odekakeCollectionId/storyCollectionId
    /// is indexed with it, so those lists need an entry for each value count takes.
    /// </summary>
    public int count = 0; //現在のお出かけの回数

    /// <summary>
    /// Selects the night flow in each handler: no reward window, and advancing goes through
    /// SetOdekakeCount_night instead of SetOdekakeCount.
    /// </summary>
    public bool isNight;

    [SerializeField] public ViewObserver_Information infoScript;
    [SerializeField] public ViewObserver_informationMemory infomationMemoryScript;
    [SerializeField] public ViewObserver_PutBackItem putBackScript;

    /// <summary>
    /// Reset by InitResult and incremented each time SetStoryWindow opens a conversation.
    /// </summary>
    private int storyShowCount;

    protected override void OnAwake()
    {

    }

    // Start is called before the first frame update
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Starts a new result sequence and must run before SetMemoryWindow_First, since it fills the
    /// _result fields, resets count and sets the first close handlers. setIsNight selects the night
    /// flow and also waives the story-count check.
    /// </summary>
    public void InitResult(bool setIsNight = false)
    {
        isResultEnd = false;
        storyShowCount = 0;
        //リザルト用パラメータに程度をコピー、そのパラメータをもとにリストに表示するコレクション、会話を表示
        UniqueObject<OdekakeManager>.instance.odekakeEventList_result = UniqueObject<OdekakeManager>.instance.odekakeEventList;
        UniqueObject<OdekakeManager>.instance.odekakeCollectionId_result = UniqueObject<OdekakeManager>.instance.odekakeCollectionId;
        UniqueObject<OdekakeManager>.instance.storyCollectionId_result = UniqueObject<OdekakeManager>.instance.storyCollectionId;
        UniqueObject<OdekakeManager>.instance.storyEventParam_result = UniqueObject<OdekakeManager>.instance.storyEventParam;
        UniqueObject<OdekakeManager>.instance.odekakeCollectionCount_result = UniqueObject<OdekakeManager>.instance.odekakeCollectionCount;
        UniqueObject<OdekakeManager>.instance.storyCollectionCount_result = UniqueObject<OdekakeManager>.instance.storyCollectionCount;
        //リザルトで使うため今回いっているお出かけ場所のリスト用に保存
        List<int> placeList = new List<int>();
        placeList.Clear();
        for (int i = 0; i < UniqueObject<OdekakeManager>.instance.odekakeEventList.Count; i++)
        {
            // Each event ID is mapped through its parameter row's PLACE entry to a place ID, so
            // placeList holds one entry per event, in event order.
            placeList.Add(UniqueObject<PlaceManager>.instance.GetPlaceID(UniqueObject<OdekakeManager>.instance.odekakeEventParamList.param[UniqueObject<OdekakeManager>.instance.odekakeEventList[i]].PLACE, false));
        }
        UniqueObject<OdekakeManager>.instance.placeList_result = placeList;

        //お出かけの回数を保存
        odekakePlaceMax = UniqueObject<OdekakeManager>.instance.placeList_result.Count;
        //リザルト画面は何回目か初期化
        count = 0;
        // Debug builds only: logs the place IDs, event IDs and story entries, with a marker line
        // for each null story slot.
        if(Debug.isDebugBuild)
        {
            Debug.Log("placeList数 : " + odekakePlaceMax);
            for (int i = 0;i < UniqueObject<OdekakeManager>.instance.placeList_result.Count;i++)
            {
                Debug.Log("placeID : " + UniqueObject<OdekakeManager>.instance.placeList_result[i]);
            }
            Debug.Log("odekakeEventList数 : " + UniqueObject<OdekakeManager>.instance.odekakeEventList.Count);
            for (int i = 0; i < UniqueObject<OdekakeManager>.instance.odekakeEventList.Count; i++)
            {
                Debug.Log("odekakeID : " + UniqueObject<OdekakeManager>.instance.odekakeEventList[i]);
            }
            Debug.Log("story数 : " + UniqueObject<OdekakeManager>.instance.storyEventParam_result.Count);
            for (int i = 0;i < UniqueObject<OdekakeManager>.instance.storyEventParam_result.Count;i++)
            {
                if(UniqueObject<OdekakeManager>.instance.storyEventParam_result[i] != null)
                {
                    Debug.Log("storyChar : " + UniqueObject<OdekakeManager>.instance.storyEventParam_result[i].CHARA);
                    Debug.Log("storyID : " + UniqueObject<OdekakeManager>.instance.storyEventParam_result[i].STORY_ID);
                }
                else
                {
                    Debug.Log("story == null");
                }
                
            }
        }



        // Outside the tutorial and night mode, each event needs one story slot, which may be null.
        // A mismatch logs an error and Debug.Break pauses the editor.
        if (UniqueObject<OdekakeManager>.instance.odekakeEventList_result.Count != UniqueObject<OdekakeManager>.instance.storyEventParam_result.Count && !UniqueObject<GameManager>.instance.isTutorial && !setIsNight)
        {
            //チュートリアルでは会話がないので除く
            Debug.LogError("お出かけの回数と会話の数があっていません！");
            Debug.Break();
        }

        // With no places, events or stories there is nothing to show, so the sequence is marked
        // finished, the memory info panel is hidden, and characters and places are added. The
        // method then returns before isNight or any close handler is set.
        if(UniqueObject<OdekakeManager>.instance.placeList_result.Count == 0 && UniqueObject<OdekakeManager>.instance.odekakeEventList.Count == 0 && UniqueObject<OdekakeManager>.instance.storyEventParam_result.Count == 0)
        {
            isResultEnd = true;
            infomationMemoryScript.transform.parent.gameObject.SetActive(false);
            for (int i = 0; i < UniqueObject<OdekakeManager>.instance.storyEventParam_result.Count; i++)
            {
                if (UniqueObject<OdekakeManager>.instance.storyEventParam_result[i] != null && UniqueObject<OdekakeManager>.instance.storyEventParam_result[i].ITEM != -1)
                {
                    //リワードの表示が終わったのでアイテムを追加
                    UniqueObject<ItemManager>.instance.AddItem(UniqueObject<OdekakeManager>.instance.storyEventParam_result[i].ITEM, UniqueObject<OdekakeManager>.instance.storyEventParam_result[i].ITEM_NUM);
                }
            }
            UniqueObject<CharacterManager>.instance.AddCharacter();
            UniqueObject<PlaceManager>.instance.AddPlace();
            return;
        }

        // isNight is set only after the empty shortcut, so an empty outing leaves the previous
        // value in place.
        isNight = setIsNight;

        //表示しているウィンドウの閉じるボタンの処理を初期化
        storyScript.SetCloseButton(TapStoryCloseButton);
        // SetOdekakeCount reinstalls these defaults for every later spot, because other branches
        // swap in different handlers along the way.
        memoryScript.SetCloseButton(TapMemoryCloseButton_First);
    }

    /// <summary>
    /// Entry point for the spot at count. An event whose IMAGE_ID is -1 opens only the info panel
    /// with its flag true. That panel is chained to the outing collection when
    /// odekakeCollectionId_result holds an ID other than -1; at night without a collection, the
    /// story opens directly. An event with an image opens the info panel with its flag false, or
    /// the memory window directly at night.
    /// </summary>
    public void SetMemoryWindow_First() //First
    {
        //情事がないイベントを表示しないように
        if (UniqueObject<OdekakeManager>.instance.odekakeEventParamList.param[UniqueObject<OdekakeManager>.instance.odekakeEventList_result[count]].IMAGE_ID == -1)
        {
            if(UniqueObject<OdekakeManager>.instance.odekakeCollectionId_result[count] == -1)
            {
                if(!isNight)
                {
                    // Only for the first spot is the panel's parent activated; later spots call
                    // Init1 on the panel that is already showing.
                    if (count == 0)
                    {
                        infomationMemoryScript.transform.parent.gameObject.SetActive(true);
                        infomationMemoryScript.Init1(true);
                    }
                    else
                    {
                        infomationMemoryScript.Init1(true);
                    }
                }
                else
                {
                    // At night, an event with neither an image nor a collection goes straight to
                    // the conversation.
                    SetStoryWindow();
                }
            }
            else
            {
                if (count == 0)
                {
                    infomationMemoryScript.transform.parent.gameObject.SetActive(true);
                    infomationMemoryScript.Init1(true, SetMemoryWindow_OdekakeCollection_OmoideEventSkip);
                }
                else
                {
                    infomationMemoryScript.Init1(true, SetMemoryWindow_OdekakeCollection_OmoideEventSkip);
                }
            }
            // Only the image-less branch updates the view count and isView here. For example, 9999
            // becomes 10000 and stays at 10000 on every later view.
            UniqueObject<OdekakeManager>.instance.odekakeEventCount[UniqueObject<OdekakeManager>.instance.odekakeEventList_result[count]]++;
            UniqueObject<OdekakeManager>.instance.odekakeEventCount[UniqueObject<OdekakeManager>.instance.odekakeEventList_result[count]] = Mathf.Min(UniqueObject<OdekakeManager>.instance.odekakeEventCount[UniqueObject<OdekakeManager>.instance.odekakeEventList_result[count]], 10000); //１万回表示されたら１万回止まり
            UniqueObject<OdekakeManager>.instance.isView[UniqueObject<OdekakeManager>.instance.odekakeEventList_result[count]] = true; //表示したのイベントはすべて表示していることにする
        }
        else
        {
            // Events with an image: in day mode the info panel opens first; at night the memory
            // window opens with no info step.
            Debug.Log("思い出表示 :" + count);

            if(!isNight)
            {
                if(count == 0)
                {
                    infomationMemoryScript.transform.parent.gameObject.SetActive(true);
                    infomationMemoryScript.Init1(false);
                }
                else
                {
                    infomationMemoryScript.Init1(false);
                }
            }
            else
            {
                OpenMemoryWindow_First();
            }
            
        }
    }

    /// <summary>
    /// Opens the memory window for the event at count. Its close button runs whichever handler was
    /// last set, normally TapMemoryCloseButton_First.
    /// </summary>
    public void OpenMemoryWindow_First()
    {
        memoryScript.transform.parent.gameObject.SetActive(true);
        memoryScript.SetObj_Omoide(UniqueObject<OdekakeManager>.instance.odekakeEventList_result[count], isNight);
    }

    //思い出開いた後のコレクションを表示
    public void SetMemoryWindow_OdekakeCollection()
    {
        Debug.Log("コレクション表示 : " + count);
        
        // The collection window is given TapMemoryCloseButton_OdekakeCollection as its close
        // callback, which continues to the story or the finish step.
        slideCollectionScript.transform.parent.gameObject.SetActive(true);
        //スキルのBAN後もスキルが増えていると途中で表示終わってしまうので、リザルト用パラメータに程度をコピーして使ってます
        slideCollectionScript.Init(UniqueObject<OdekakeManager>.instance.odekakeCollectionId_result[count], TapMemoryCloseButton_OdekakeCollection);   
    }

    //情事ないイベントを表示した後のコレクションを表示
    public void SetMemoryWindow_OdekakeCollection_OmoideEventSkip()
    {
        // Reached from the info panel of an image-less event that has a collection. It hides the
        // story window, shows the outing collection, and sets both the collection callback and the
        // memory close handler to TapMemoryCloseButton_OmideEventSkip.
        UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
        storyScript.transform.parent.gameObject.SetActive(false);
        Debug.Log("思い出イベントスキップしてコレクション表示 : " + count);
        slideCollectionScript.transform.parent.gameObject.SetActive(true);
        slideCollectionScript.Init(UniqueObject<OdekakeManager>.instance.odekakeCollectionId_result[count], TapMemoryCloseButton_OmideEventSkip);
        memoryScript.SetCloseButton(TapMemoryCloseButton_OmideEventSkip);
    }

    //思い出終わりに開くコレクションを表示
    public void SetMemoryWindow_StoryCollection()
    {
        // Shows the collection tied to the story at count; closing it runs
        // TapMemoryCloseButton_StoryCollection.
        Debug.Log("ストーリーで入手したコレクション表示 : " + count);

        slideCollectionScript.transform.parent.gameObject.SetActive(true);
        //スキルのBAN後もスキルが増えていると途中で表示終わってしまうので、リザルト用パラメータに程度をコピーして使ってます
        slideCollectionScript.Init(UniqueObject<OdekakeManager>.instance.storyCollectionId_result[count], TapMemoryCloseButton_StoryCollection);
    }

    public void SetMemoryWindow_AfterStory()
    {
        // Opens the memory window with the story's AFTER_OMOIDE_EVENT_ID instead of the outing
        // event, so the caller first checks that it is not -1.
        Debug.Log("会話の後の思い出表示 : " + count);

        UniqueObject<OdekakeResultManager>.instance.memoryScript.transform.parent.gameObject.SetActive(true);
        memoryScript.SetObj_Omoide(UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].AFTER_OMOIDE_EVENT_ID, isNight);
    }

    //思い出イベント終了時
    public void TapMemoryCloseButton_First()
    {
        //チュートリアル演出
        if (UniqueObject<GameManager>.instance.isTutorial)
        {
            // In the tutorial, lightLineObj[4] is deactivated when the first memory closes.
            UniqueObject<TutorialManager>.instance.lightLineObj[4].SetActive(false);
        }

        UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
        //思い出ウィンドウを閉じて報酬ウィンドウを開く
        memoryScript.transform.parent.gameObject.SetActive(false);
        // Order after the first memory: the outing collection if one is recorded for this spot;
        // else the conversation if the story slot is non-null with a non-empty PLACE; else the
        // night advance or the reward. Each outing collection shown decrements
        // odekakeCollectionCount_result.
        if (UniqueObject<OdekakeManager>.instance.odekakeCollectionId.Count != 0 && UniqueObject<OdekakeManager>.instance.odekakeCollectionId[count] != -1)
        {
            memoryScript.SetCloseButton(TapMemoryCloseButton_OdekakeCollection);
            SetMemoryWindow_OdekakeCollection();
            UniqueObject<OdekakeManager>.instance.odekakeCollectionCount_result--;
        }
        else if (UniqueObject<OdekakeManager>.instance.storyEventParam_result.Count != 0 && UniqueObject<OdekakeManager>.instance.storyEventParam_result[count] != null && UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].PLACE != "" && UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].PLACE != null)
        {
            SetStoryWindow();
        }
        else
        {
            if (isNight)
            {
                SetOdekakeCount_night();
            }
            else
            {
                SetRewardWindow();
            }
        }
    }

    //思い出イベント後に表示するコレクションを閉じる
    public void TapMemoryCloseButton_OdekakeCollection()
    {
        memoryScript.transform.parent.gameObject.SetActive(false);
        // Same story-or-finish choice as the later branches of TapMemoryCloseButton_First, made
        // once the outing collection closes; no sound is played here.
        if (UniqueObject<OdekakeManager>.instance.storyEventParam_result.Count != 0 && UniqueObject<OdekakeManager>.instance.storyEventParam_result[count] != null && UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].PLACE != "" && UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].PLACE != null)
        {
            SetStoryWindow();
        }
        else
        {
            if(isNight)
            {
                SetOdekakeCount_night();
            }
            else
            {
                SetRewardWindow();
            }
        } 
    }

    //思い出イベントスキップ後に表示するコレクションを閉じる
    public void TapMemoryCloseButton_OmideEventSkip()
    {
        // The skip path shows no conversation and goes straight to the reward window.
        memoryScript.transform.parent.gameObject.SetActive(false);
        SetRewardWindow();
    }

    //思い出終了後に開くコレクションを閉じる
    public void TapMemoryCloseButton_StoryCollection()
    {
        // The story collection is the last window for a spot, so closing it only advances at night
        // or shows the reward in day mode.
        memoryScript.transform.parent.gameObject.SetActive(false);
        if (isNight)
        {
            SetOdekakeCount_night();
        }
        else
        {
            SetRewardWindow();
        }
    }

    //思い出を見終わった後に表示するコレクションを閉じる
    public void TapMemoryCloseButton_AfterStory()
    {
        // Shows the story's collection if storyCollectionId has an ID other than -1 for this spot;
        // otherwise it advances at night or shows the reward in day mode. Only the day branch
        // decrements storyCollectionCount_result.
        UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
        memoryScript.transform.parent.gameObject.SetActive(false);

        if(isNight)
        {
            if (UniqueObject<OdekakeManager>.instance.storyCollectionId[count] != -1)
            {
                SetMemoryWindow_StoryCollection();
            }
            else
            {
                SetOdekakeCount_night();
            }
        }
        else
        {
            if (UniqueObject<OdekakeManager>.instance.storyCollectionId[count] != -1)
            {
                SetMemoryWindow_StoryCollection();
                UniqueObject<OdekakeManager>.instance.storyCollectionCount_result--;
            }
            else
            {
                SetRewardWindow();
            }
        }
    }

    //会話がある場合の会話ウィンドウを表示
    public void SetStoryWindow( System.Action closeAction = null)
    {
        // The story slot at count must be non-null, since its fields are read right away.
        storyShowCount++;
        Debug.Log("会話表示 : " + count);
        storyScript.transform.parent.gameObject.SetActive(true);

        storyScript.Init(UniqueObject<OdekakeManager>.instance.storyEventParam_result[count], false);

        //追加会話を後ろで表示しているキャラクターで喋らせた場合、ここで前に出すようにする
        switch(UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].CHARA)
        {
            case "そーすけ":
                if (UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].STORY_ID == 250)
                    UniqueObject<CharacterManager>.instance.Hide(UniqueObject<CharacterManager>.instance.GetCharaId("おばあちゃん"));
                if (UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].STORY_ID == 260)
                    UniqueObject<CharacterManager>.instance.View(UniqueObject<CharacterManager>.instance.GetCharaId("おばあちゃん"));
                break;
            case "エマ":
                if (UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].STORY_ID == 6)
                    UniqueObject<CharacterManager>.instance.Hide(UniqueObject<CharacterManager>.instance.GetCharaId(UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].CHARA));
                break;
            case "おねえちゃん":
                if (UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].STORY_ID == 272)
                    UniqueObject<CharacterManager>.instance.Hide(UniqueObject<CharacterManager>.instance.GetCharaId(UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].CHARA));
                break;
            case "やまわろ":
                if (UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].STORY_ID == 1)
                    UniqueObject<CharacterManager>.instance.View(UniqueObject<CharacterManager>.instance.GetCharaId(UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].CHARA));
                break;
            case "海のお姉さん":
                if (UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].STORY_ID == 1)
                    UniqueObject<CharacterManager>.instance.View(UniqueObject<CharacterManager>.instance.GetCharaId(UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].CHARA));
                break;
        }

        // The story starts with the character ID looked up from CHARA. The close handler defaults
        // to TapStoryCloseButton unless closeAction is given.
        UniqueObject<StoryManager>.instance.StartStory(UniqueObject<CharacterManager>.instance.GetCharaId(UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].CHARA), UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].STORY_ID);
        if (closeAction == null)
            storyScript.SetCloseButton(TapStoryCloseButton);
        else
            storyScript.SetCloseButton(closeAction);
    }

    public void SetRewardWindow() //報酬ウィンドウの表示
    {
        Debug.Log("リワード表示 : " + count);
        rewardScript.transform.parent.gameObject.SetActive(true);
        // The reward window receives the spot index count.
        rewardScript.SetObj(count);
    }

    //報酬の開いているウィンドウを閉じるを選択した時
    public void TapRewardCloseButton() //報酬隠す　＆　回数増加
    {
        UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
        rewardScript.transform.parent.gameObject.SetActive(false);
        // In day mode this is the only path that moves count forward.
        SetOdekakeCount();      
    }

    //報酬ウィンドウ終わった後に回数を数える
    //全て終わったリザルト画面を見せる
    private void SetOdekakeCount() //おでかけの増加
    {
        // Example with three spots: the rewards at count 0 and 1 lead back to
        // SetMemoryWindow_First with count 1 and then 2. After the third reward count becomes 3,
        // which equals odekakePlaceMax, so the wrap-up runs.
        count++;
        if (odekakePlaceMax > count)
        {
            // Handlers are reset because earlier branches may have replaced them, for example with
            // TapMemoryCloseButton_OmideEventSkip.
            storyScript.SetCloseButton(TapStoryCloseButton);
            memoryScript.SetCloseButton(TapMemoryCloseButton_First);
            SetMemoryWindow_First();
        }
        else
        {
            if (UniqueObject<GameManager>.instance.isTutorial)
            {
                UniqueObject<TutorialManager>.instance.TapButton(); //チュートリアルの進行可能に
            }
            // The wrap-up runs once per sequence. It ends the result, grants items from every
            // non-null story slot whose ITEM is not -1, adds characters and places, and records
            // the live storyEventParam list with StoryManager.
            isResultEnd = true;
            infomationMemoryScript.transform.parent.gameObject.SetActive(false);
            //表示が終わったので会話で得られるアイテムを入手
            for (int i = 0; i < UniqueObject<OdekakeManager>.instance.storyEventParam_result.Count; i++)
            {
                if (UniqueObject<OdekakeManager>.instance.storyEventParam_result[i] != null && UniqueObject<OdekakeManager>.instance.storyEventParam_result[i].ITEM != -1)
                {
                    UniqueObject<ItemManager>.instance.AddItem(UniqueObject<OdekakeManager>.instance.storyEventParam_result[i].ITEM, UniqueObject<OdekakeManager>.instance.storyEventParam_result[i].ITEM_NUM);
                }
            }
            UniqueObject<CharacterManager>.instance.AddCharacter();
            UniqueObject<PlaceManager>.instance.AddPlace();

            //会話の保存をする
            UniqueObject<StoryManager>.instance.OnIsGet(UniqueObject<OdekakeManager>.instance.storyEventParam);

            // RefundItem runs before hasRefundItem is checked, and the put-back window opens only
            // when that check reports items.
            UniqueObject<OdekakeManager>.instance.RefundItem();
            if (UniqueObject<OdekakeManager>.instance.hasRefundItem())
            {
                putBackScript.transform.parent.gameObject.SetActive(true);
                putBackScript.Init(UniqueObject<OdekakeManager>.instance.getRefundItem());
            }

            Debug.Log("終了時のお出かけ場所数 : " + odekakePlaceMax);
            Debug.Log("おでかけ後のリザルト表示お終い : " + count);
        }
    }

    //報酬ウィンドウ終わった後に回数を数える
    //全て終わったリザルト画面を見せる_NightEvent
    public void SetOdekakeCount_night() //おでかけの増加
    {
        // The night advance walks story slots rather than places. Example with two slots: the
        // first call moves count to 1 and shows the second story; the next call sets it to 2 and
        // leaves the loop.
        count++;
        if (UniqueObject<OdekakeManager>.instance.storyEventParam_result.Count > count)
        {
            SetStoryWindow();
        }
        else
        {
            // Past the last slot, any day other than the configured dayMax closes the blackout,
            // adds characters and places, and starts the next night step. On the final day the
            // ending starts instead.
            if (UniqueObject<DayManager>.instance.GetDay() != UniqueObject<ConstantParam>.instance.GetIntValue("dayMax"))
            {
                //まだ終わりじゃなかったら次の日へ
                nightEventScript.CloseBlackOut();
                UniqueObject<CharacterManager>.instance.AddCharacter();
                UniqueObject<PlaceManager>.instance.AddPlace();
                UniqueObject<OdekakeManager>.instance.OnIsNightOmoideEvent();
            }
            else
            {
                //終わったのでエンディングへ
                nightEventScript.SetEnding(); //リザルト開けるのはおでかけイベント終了時のみなので遷移する必要はない
                
            }
        }
    }

    //会話画面を閉じたとき処理
    public void TapStoryCloseButton()
    {
        // An ITEM of -1 means no item, so the flow goes straight on. Otherwise the item popup
        // opens and its close button continues the same way.
        UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
        Debug.Log("リザルト会話イベント");
        storyScript.transform.parent.gameObject.SetActive(false);
        //アイテム入手があるか処理
        if (UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].ITEM == -1)
        {
            TapStoryCloseButton_NextWindow();
        }
        else
        {
            Debug.Log("アイテム入手 : " + count);
            itemPopupScript.transform.parent.gameObject.SetActive(true);
            itemPopupScript.SetObj(UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].ITEM);
            itemPopupScript.SetCloseButton(() => { TapStoryCloseButton_NextWindow(); });
        }
        
    }
    /// <summary>
    /// Picks what follows a conversation: the after-story memory if AFTER_OMOIDE_EVENT_ID is set;
    /// else the story collection if one is recorded; else the night advance or, in day mode, the
    /// reward.
    /// </summary>
    private void TapStoryCloseButton_NextWindow()
    {
        if(isNight)
        {
            if (UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].AFTER_OMOIDE_EVENT_ID != -1)
            {
                // The memory close handler is replaced, so closing the after-story memory runs
                // TapMemoryCloseButton_AfterStory instead of the first-memory handler.
                memoryScript.SetCloseButton(TapMemoryCloseButton_AfterStory);
                SetMemoryWindow_AfterStory();
            }
            else if (UniqueObject<OdekakeManager>.instance.storyCollectionId[count] != -1)
            {
                memoryScript.SetCloseButton(TapMemoryCloseButton_StoryCollection);
                SetMemoryWindow_StoryCollection();
            }
            else
            {
                SetOdekakeCount_night();
            }
        }
        else
        {
            if (UniqueObject<OdekakeManager>.instance.storyEventParam_result[count].AFTER_OMOIDE_EVENT_ID != -1)
            {
                memoryScript.SetCloseButton(TapMemoryCloseButton_AfterStory);
                SetMemoryWindow_AfterStory();
            }
            else if (UniqueObject<OdekakeManager>.instance.storyCollectionId_result[count] != -1)
            {
                // The collection window gets its own close callback from
                // SetMemoryWindow_StoryCollection, so the memory handler is left as is.
                SetMemoryWindow_StoryCollection();
            }
            else
            {
                SetRewardWindow();
            }
        }
    }

    // 中断のために状態の保存
    public void Save() {
      // Only isNight and isResultEnd are stored; count and window state are not, so a resume
      // starts the walk again from count 0.
      UniqueObject<SaveManager>.instance.Write("odekakeResult_isNight", isNight);
      UniqueObject<SaveManager>.instance.Write("odekakeResult_isResultEnd", isResultEnd);
    }
    // 中断しているデータがあるかどうか
    public void LoadData() {
      // The isNight key doubles as the marker for saved data. isResultEnd is read only when that
      // key exists; otherwise both fields keep their current values.
      if (UniqueObject<SaveManager>.instance.HasKey("odekakeResult_isNight"))
      {
        UniqueObject<SaveManager>.instance.Read("odekakeResult_isNight", ref isNight);
        UniqueObject<SaveManager>.instance.Read("odekakeResult_isResultEnd", ref isResultEnd);
      }
    }
    // 中断しているデータがあれば再開を実施
    public void LoadInit()
    {
      // Resumes only when saved data exists and the result had not finished. Night mode reopens
      // the night event with false.
      if (UniqueObject<SaveManager>.instance.HasKey("odekakeResult_isNight") && !isResultEnd) {
        // 読み込む必要がない場所はお出かけを飛ばしてしまう
        // 読み込みが原因でここで止まる可能性がある！
        if (!isNight)
        {
          // In day mode with an empty event or collection list, the result is ended and InitParam
          // is called instead of resuming. Otherwise the comeback notice is given InitResult with
          // the saved isNight and SetMemoryWindow_First.
          if (UniqueObject<OdekakeManager>.instance.odekakeEventList.Count == 0
            || UniqueObject<OdekakeManager>.instance.odekakeCollectionId.Count == 0) {
            // 読み込まない
            isResultEnd = true;
            UniqueObject<OdekakeManager>.instance.InitParam();
          } else {
            infoScript.SetInfomation_ComeBack(
              () => InitResult(isNight),
              () => SetMemoryWindow_First()
            );
          }
        } else {
          nightEventScript.SetNightEvent(false);
        }
      }
    }
}

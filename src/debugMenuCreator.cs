/*
 * Builds the debug menu. In a debug build, it clears the DebugFunctionListCreator list on
 * refDebugFunctionContent and adds one labelled entry per action, each a callback to a private
 * method below; in other builds it only hides the Canvas-Debug object. Each action fetches a scene
 * singleton through UniqueObject and makes one or two calls, such as granting currency, unlocking
 * content, changing game speed or moving the day. Actions that move the day first call
 * OdekakeManager.QuickReturn and then call DayManager or PaidItemManager.
 */
using UnityEngine;

public class debugMenuCreator : MonoBehaviour
{
    public GameObject refDebugFunctionContent; // デバッグ機能一覧コンテンツ

    void Awake()
    {
        // デバッグはデバッグビルド専用
        if(Debug.isDebugBuild) {
            // Without Canvas-Debug, the list is left untouched and nothing is registered.
            if(GameObject.Find("Canvas-Debug") == null) {
                Debug.Log("Canvas-Debugが存在しません！");
                return;
            }

            // Cleared first so that running Awake again does not add every entry a second time.
            refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Clear();

            // デバッグ機能登録
            RegisterDebugFunctions();
        } else {
            GameObject debugCanvas = GameObject.Find("Canvas-Debug");
            if(debugCanvas == null) {
                return;
            }
            debugCanvas.SetActive(false);
        }
    }

    /// <summary>
    /// デバッグ機能登録
    /// </summary>
    void RegisterDebugFunctions()
    {
        // Entries appear in the order they are added. The first argument is the shown label, and
        // the method runs when that entry is chosen.
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("VIP : ON", OnVip));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("VIP : OFF", OffVip));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("全会話解放", OpenAllStory));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("オートデバッグ", AutoDebug));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("一日の終わり頃にスキップ", DayEnd));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("昨日の朝に戻る", BackYesterday));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("最終日の終わり頃にスキップ", SkipEndDay));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("10倍速", TIMEx10));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("60倍速", TIMEx60));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("今日の朝に戻る", BackToday));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("エンディング１", SetEnding1));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("エンディング２", SetEnding2));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("エンディング３", SetEnding3));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("魔法の時計追加", AddClock));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("お金増やす", AddMoney));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("くじ引き券追加", GetKuji));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("コレクションを全て追加", OpenAllCollection));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("全キャラ解放", OpenAllChara));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("全場所解放", OpenAllPlace));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("全思い出解放", OpenAllOdekake));
        refDebugFunctionContent.GetComponent<DebugFunctionListCreator>().debugFunctions.Add(new DebugFunctionData("動画再生", ShowVideoAd));
    }

    /// <summary>
    /// 手動でバグらせる
    /// </summary>
    void ForceBug()
    {
        // Sets OdekakeManager.forceBug, but only in a debug build.
        if(Debug.isDebugBuild) {
            OdekakeManager odeScript = UniqueObject<OdekakeManager>.instance.GetComponent<OdekakeManager>();

            odeScript.forceBug = true;
        }
    }

    /// <summary>
    /// VIP機能を有効にする
    /// </summary>
    void OnVip()
    {
        VIPManager vipScr = UniqueObject<VIPManager>.instance.GetComponent<VIPManager>();

        // Goes through BuyVip, the same call a purchase would make, whereas OffVip only clears the
        // isVip flag.
        vipScr.BuyVip();
    }

    void OffVip()
    {
        VIPManager vipScr = UniqueObject<VIPManager>.instance.GetComponent<VIPManager>();

        vipScr.isVip = false;
    }

    /// <summary>
    /// レビューサイトに行く
    /// </summary>
    void GotoReview()
    {

    }

    void TIMEx10()
    {
        TimeManager timeScr = UniqueObject<TimeManager>.instance.GetComponent<TimeManager>();

        // Selects TimeManager's ten-times speed value; TIMEx60 selects the sixty-times value.
        timeScr.gameSpeed = TimeManager.GameSpeed.ゲーム中の１秒を10秒;
    }

    void TIMEx60()
    {
        TimeManager timeScr = UniqueObject<TimeManager>.instance.GetComponent<TimeManager>();

        timeScr.gameSpeed = TimeManager.GameSpeed.ゲーム中の１秒を60秒;
    }

    void AddCharTest()
    {
        SlideWindowManager swmScr = UniqueObject<SlideWindowManager>.instance.GetComponent<SlideWindowManager>();
        CharacterManager charaManage = UniqueObject<CharacterManager>.instance.GetComponent<CharacterManager>();

        // Adds character 1 to both the slide-window notices and the character menu.
        swmScr.Add(SlideWindowManager.TYPE.CHAR, 1);
        charaManage.AddCharForMenu(1);
    }

    void AddPlaceTest()
    {
        PlaceManager placeScr = UniqueObject<PlaceManager>.instance.GetComponent<PlaceManager>();

        // Unlocks a place by its name string.
        placeScr.AddPlace("入江の秘密基地");
    }

    void SetEnding1()
    {
        EndingStoryManager endingScr = UniqueObject<EndingStoryManager>.instance.GetComponent<EndingStoryManager>();

        // Ending indices are zero-based, so SetEnding1 to SetEnding3 pass 0, 1 and 2.
        endingScr.SetEndingStory(0);
    }

    void SetEnding2()
    {
        EndingStoryManager endingScr = UniqueObject<EndingStoryManager>.instance.GetComponent<EndingStoryManager>();

        endingScr.SetEndingStory(1);
    }

    void SetEnding3()
    {
        EndingStoryManager endingScr = UniqueObject<EndingStoryManager>.instance.GetComponent<EndingStoryManager>();

        endingScr.SetEndingStory(2);
    }

    void AutoDebug()
    {
        debugManager dbManage = UniqueObject<debugManager>.instance.GetComponent<debugManager>();

        // Starts auto-play. In debug builds, Chara.Update reads debugManager.isAutoPlay to tap
        // characters at random.
        dbManage.StartAutoPlay();
    }

    void SkipEndDay()
    {
        OdekakeManager odeManage = UniqueObject<OdekakeManager>.instance.GetComponent<OdekakeManager>();

        // Ends the current outing before jumping to the last day's end; DayEnd follows the same
        // order before GotoNight.
        odeManage.QuickReturn();
        DayManager dayScr = UniqueObject<DayManager>.instance.GetComponent<DayManager>();

        dayScr.DebugSkipEndDay();
    }

    void DayEnd()
    {
        OdekakeManager odeManage = UniqueObject<OdekakeManager>.instance.GetComponent<OdekakeManager>();

        odeManage.QuickReturn();
        DayManager dayScr = UniqueObject<DayManager>.instance.GetComponent<DayManager>();

        dayScr.GotoNight();
    }

    void AddClock()
    {
        GameManager gameManage = UniqueObject<GameManager>.instance.GetComponent<GameManager>();

        // Fixed debug grants: 100 clocks here, 10000 coins in AddMoney and 100 lottery tickets in
        // GetKuji.
        gameManage.AddMagicalClock(100);
    }

    void AddMoney()
    {
        GameManager gameManage = UniqueObject<GameManager>.instance.GetComponent<GameManager>();

        gameManage.AddCoin(10000);
    }

    void GetKuji()
    {
        GameManager gameManage = UniqueObject<GameManager>.instance.GetComponent<GameManager>();

        gameManage.AddLotteryTicket(100);
    }

    void OpenAllCollection()
    {
        CollectionManager colScr = UniqueObject<CollectionManager>.instance.GetComponent<CollectionManager>();

        colScr.OpenAllCollection();
    }


    void AddCollection()
    {
        CollectionManager colManager = UniqueObject<CollectionManager>.instance.GetComponent<CollectionManager>();

        // Adds collection entries 0, 1 and 2 one at a time, unlike OpenAllCollection.
        colManager.AddCollection(0);
        colManager.AddCollection(1);
        colManager.AddCollection(2);
    }

    void MakeError()
    {
        int[] array = new int[2];
        int idx = -1;
        // Writing at index -1 throws IndexOutOfRangeException, so the log line below is never
        // reached.
        array[idx] = 10;
        Debug.Log("array : " + array[0]);
    }

    void ShowVideoAd() {
        // Goes through AdManager.RewardVideoAD, which passes AdManager.Present as the reward
        // callback.
        AdManager.instance.RewardVideoAD();
    }

    void OpenAllChara()
    {
        CharacterManager charaManage = UniqueObject<CharacterManager>.instance.GetComponent<CharacterManager>();

        charaManage.OpenAllCharacter();
    }

    void OpenAllPlace()
    {
        PlaceManager placeManage = UniqueObject<PlaceManager>.instance.GetComponent<PlaceManager>();

        placeManage.OpenAllPlace();
    }

    void OpenAllOdekake()
    {
        OdekakeManager odeManage = UniqueObject<OdekakeManager>.instance.GetComponent<OdekakeManager>();

        odeManage.OpenAllOmoide();
    }

    void OpenAllStory()
    {
        CharacterManager charaManage = UniqueObject<CharacterManager>.instance.GetComponent<CharacterManager>();
        StoryManager storyManage = UniqueObject<StoryManager>.instance.GetComponent<StoryManager>();

        // Opens all characters as well as all stories.
        charaManage.OpenAllCharacter();
        storyManage.OpenAllStory();
    }

    void BackToday()
    {
        OdekakeManager odeManage = UniqueObject<OdekakeManager>.instance.GetComponent<OdekakeManager>();

        odeManage.QuickReturn();

        PaidItemManager piScr = UniqueObject<PaidItemManager>.instance.GetComponent<PaidItemManager>();

        // After ending the outing, uses paid item 0 to return to this morning.
        piScr.UsePaidItem(0);
    }

    void BackYesterday()
    {
        OdekakeManager odeManage = UniqueObject<OdekakeManager>.instance.GetComponent<OdekakeManager>();
        DayManager dayScr = UniqueObject<DayManager>.instance.GetComponent<DayManager>();

        odeManage.QuickReturn();

        // Computes the new day as GetDay() minus one. No range check is made here, so any limit
        // depends on SetDay.
        dayScr.SetDay(dayScr.GetDay() - 1);
    }

    void GotoNextDay()
    {
        OdekakeManager odeManage = UniqueObject<OdekakeManager>.instance.GetComponent<OdekakeManager>();
        DayManager dayScr = UniqueObject<DayManager>.instance.GetComponent<DayManager>();

        odeManage.QuickReturn();

        // Same steps as DayEnd: end the outing, then go to night.
        dayScr.GotoNight();
    }
}

/*
 * Keeps the player's coin, lottery ticket and magical clock counts and drives saving and loading
 * for the whole set of managers. Start runs AllLoad before the first UI refresh. Pausing or
 * quitting the app runs AllSave, and resuming reloads the time-based managers. AllSave brackets
 * every manager's Save between a LastSave flag written false and then true, so AllLoad can log
 * whether the previous save finished. The loaded flag records that AllLoad has run, and AllSave
 * logs an error if it is called before then.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Events;

//ゲーム全体の流れを管理するやつ
public class GameManager : UniqueObject<GameManager>
{
    public enum GameState
    {
        TITLE,
        TUTORIAL,
        GAME,
        ENDING
    }

    /// <summary>
    /// Add methods cap these counts at their ConstantParam maximums, and Save and Load persist
    /// them.
    /// </summary>
    public int nowCoin;
    public int nowLotteryTicket;

    /// <summary>
    /// Subtracted from the current counts in Save while the app is in the foreground and
    /// OdekakeResultManager.isResultEnd is false.
    /// </summary>
    public int resultCoin;
    public int resultLotteryTicket;

    public int nowMagicClock;

    public ExecManager[] execManagerScript;

    public ViewObserver_Top viewObserverTop;
    public GlobalViewObserver globalViewScript;
    
    public Canvas backTitle;
    public bool isTutorial;
    public Uncle_Aunt Uncle_AuntScript;

    public BoxGacha boxGachaScript;
    
    public UnityEvent magicalClockSound = new UnityEvent();
    /// <summary>
    /// Counts down by Time.deltaTime in Update, and while it stays above zero an Escape release
    /// does nothing.
    /// </summary>
    public float skipQuit;
    public bool isBackGround;
    public bool loaded;

    protected override void OnAwake()
    {
        magicalClockSound.RemoveAllListeners();
        Input.multiTouchEnabled = false;
    }

    void Start()
    {
        // vSyncCount must be 0, otherwise Unity ignores targetFrameRate, so the cap of 30 only
        // takes effect with this order.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;

        // Loading comes before both refreshes so the top UI and new marks show saved values rather
        // than field defaults.
        AllLoad();

        RefreshNewMark();
        RefreshTopUI();

        globalViewScript.ShowMagicalClockInfomation();

        bool isPushNotifySend = true;
        if (SaveManager.instance.HasKey("isPushNotifySend"))
        {
            SaveManager.instance.Read("isPushNotifySend", ref isPushNotifySend);
        }

        cancelLocalNotification();
    }

    void Update()
    {
        if (skipQuit > 0)
        {
            skipQuit -= Time.deltaTime;
        }
        // Escape opens the back-to-title window only when no menu or popup is counted open, the
        // tutorial is off, the outing result has ended and canOpenQuitWindow allows it.
        if (MenuStatusManager.instance.isOpen() == false && isTutorial == false && OdekakeResultManager.instance.isResultEnd && canOpenQuitWindow() && Input.GetKeyUp(KeyCode.Escape))
        {
            if(skipQuit > 0)
            {
                return;
            }
            Debug.Log("Main Close");
            backTitle.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// If the VIP section is not found, the result depends only on whether the window-ad section
    /// exists. If the VIP section is found, the result is false when it or the window-ad section is
    /// active.
    /// </summary>
    bool canOpenQuitWindow()
    {
        if (GameObject.Find("Canvas-kakin/DocumentRoot/SECTION_vip") == null)
        {
            return GameObject.Find("Canvas-windowAd/DocumentRoot/SECTION_windowAd") == null;
        }
        else
        {
            if (GameObject.Find("Canvas-kakin/DocumentRoot/SECTION_vip").activeSelf)
            {
                return false;
            }
            if (GameObject.Find("Canvas-windowAd/DocumentRoot/SECTION_windowAd").activeSelf)
            {
                return false;
            }
        }
        return true;
    }

    public void ShowBackTitleWindow()
    {
        backTitle.gameObject.SetActive(true);
    }

    void cancelLocalNotification()
    {
    }

    public void BackTitle()
    {
        // The flag is written before AllSave so that the Flush at the end of AllSave persists it
        // together with everything else.
        SaveManager.instance.Write("backTitle", true);

        AllSave();

        SceneManager.LoadScene("top");
    }

    public void RefreshTopUI()
    {
        viewObserverTop.Refresh();
    }

    public void RefreshNewMark()
    {
        viewObserverTop.Refresh();
        globalViewScript.ShowNewMark();
    }


    public void AddMoneyFromCoin()
    {
        AddCoin(ConstantParam.instance.GetIntValue("coinValue"));
    }

    /// <summary>
    /// Addition happens first and the cap second, so with a moneyMax of 999, nowCoin 990 plus 20
    /// ends at 999, and a negative num simply lowers the count.
    /// </summary>
    public void AddCoin(int num)
    {
        nowCoin = nowCoin + num;
        nowCoin = Mathf.Min(nowCoin, ConstantParam.instance.GetIntValue("moneyMax"));
        viewObserverTop.Refresh();
    }

    public void AddLotteryTicketFromCoin()
    {
        AddLotteryTicket(1);
    }

    public void AddLotteryTicket(int num)
    {
        nowLotteryTicket = nowLotteryTicket + num;
        nowLotteryTicket = Mathf.Min(nowLotteryTicket, ConstantParam.instance.GetIntValue("lotteryTicketMax"));
        viewObserverTop.Refresh();
        Uncle_AuntScript.SetCommentButton();

        RefreshTopUI();
    }

    public void AddMagicalClock(int num)
    {
        nowMagicClock = nowMagicClock + num;
        nowMagicClock = Mathf.Min(nowMagicClock, ConstantParam.instance.GetIntValue("magicalClockMax"));

        RefreshTopUI();
    }

    /// <summary>
    /// VIP players keep their clock count; only non-VIP players lose one per use.
    /// </summary>
    public void UseMagicalClock()
    {
        if (!VIPManager.instance.isVip)
        {
            nowMagicClock--;
        }
        RefreshTopUI();
    }

    public void SetMagicalClockSound()
    {
        SoundManager.instance.PlaySE(SoundData.SE.MAGICAL_CLOCK);
        magicalClockSound.RemoveAllListeners();
    }

    /// <summary>
    /// Does nothing unless exactly one scene is loaded and the push setting allows it, where a
    /// missing isPushNotifySend key counts as allowed.
    /// </summary>
    void SetLocalNotification()
    {
        if (SceneManager.sceneCount != 1)
        {
            return;
        }

        bool isPushNotifySend = true;
        if (SaveManager.instance.HasKey("isPushNotifySend"))
        {
            SaveManager.instance.Read("isPushNotifySend", ref isPushNotifySend);
        }

        if (isPushNotifySend == false)
        {
            return;
        }

        int id = 0;

        if (OdekakeManager.instance.isOut())
        {
            int outRemainTime = (int)OdekakeManager.instance.GetRemainTime();
            id++;
        }
        else
        {
            id++;
        }

        int dayRemainTime = (int)DayManager.instance.GetRemainTime();
        id++;
        id++;
        id++;
        id++;
        id++;
    }

    void OnApplicationQuit()
    {
        AllSave();
        SetLocalNotification();
    }

    void OnApplicationPause(bool pauseStatus)
    {

        // On resume, only a return from the background reloads time, day, exec and outing data,
        // and that reload is skipped during the tutorial.
        if (pauseStatus == false)
        {
            cancelLocalNotification();

            if (isBackGround)
            {
                if (isTutorial == false)
                {
                    TimeManager.instance.Load();
                    DayManager.instance.Load();
                    for (int n = 0; n < execManagerScript.Length; n++)
                    {
                        execManagerScript[n].Load();
                    }
                    OdekakeManager.instance.OdekakeLoad();
                }
                isBackGround = false;
                RefreshTopUI();

                // After TimeManager has reloaded, a sleep of 900 or more by GetSleepSec also calls
                // ChangeOdekakeAdTime.
                if (TimeManager.instance.GetSleepSec() >= 900d)
                {
                    OdekakeManager.instance.ChangeOdekakeAdTime();
                }
            }
        }
        if (pauseStatus)
        {
            // isBackGround is set before AllSave, so Save sees it as true and skips the result
            // subtraction for this save.
            isBackGround = true;
            AllSave();
            SetLocalNotification();
        }
    }

    /// <summary>
    /// Jumps the object to 1.1 times startScale and bounces it back over 0.5 seconds, so a
    /// startScale of 1 goes from 1.1 to 1.
    /// </summary>
    public void TapDownButtonMove(GameObject obj, float startScale = 1.0f)
    {
        obj.transform.localScale = new Vector3(startScale * 1.1f, startScale * 1.1f, startScale * 1.1f);
        obj.transform.DOScale(new Vector3(startScale, startScale, startScale), 0.5f).SetEase(Ease.OutBounce);
    }

    public void BeVIP()
    {
        VIPManager.instance.isVip = true;

        RefreshTopUI();
    }

    public void Save()
    {
        // The subtraction changes the in-memory counts as well as the saved ones: nowCoin 500 with
        // resultCoin 120 becomes 380 both in the field and on disk.
        if (isBackGround == false && OdekakeResultManager.instance.isResultEnd == false)
        {
            nowCoin = nowCoin - resultCoin;
            nowLotteryTicket = nowLotteryTicket - resultLotteryTicket;
        }

        SaveManager.instance.Write("gameManager_nowCoin", nowCoin);
        SaveManager.instance.Write("gameManager_nowLotteryTicket", nowLotteryTicket);
        
        SaveManager.instance.Write("gameManager_nowMagicalClock", nowMagicClock);
    }

    public void Load()
    {
        // Existence is checked through PlayerPrefs on the coin key alone; when that key exists,
        // all three values are read through SaveManager.
        if (PlayerPrefs.HasKey("gameManager_nowCoin"))
        {
            SaveManager.instance.Read("gameManager_nowCoin", ref nowCoin);
            SaveManager.instance.Read("gameManager_nowLotteryTicket", ref nowLotteryTicket);
            
            SaveManager.instance.Read("gameManager_nowMagicalClock", ref nowMagicClock);
        }
        else
        {
            // With no saved coin key, all three counts start from their ConstantParam start
            // values.
            nowCoin = ConstantParam.instance.GetIntValue("startMoney");
            nowLotteryTicket = ConstantParam.instance.GetIntValue("startLotteryTicket");

            nowMagicClock = ConstantParam.instance.GetIntValue("startMagicClock");
        }
    }

    void AllSave()
    {
        // Saving only runs while a single scene is loaded and the tutorial is off, and those early
        // returns also skip the Flush.
        if (SceneManager.sceneCount != 1)
        {
            return;
        }

        if (loaded == false)
        {
            Debug.LogError("ロード関数より先にセーブ関数が呼ばれてます（ロードの中で初期化してるものがあるので危険！）");
        }

        if (isTutorial)
        {
            return;
        }
        
        coinManager.instance.ForceAdd();
        // Stays false until every manager below has saved, so a false value read back later means
        // the save stopped partway.
        SaveManager.instance.Write("LastSave", false);

        TimeManager.instance.Save();
        Save();
        DayManager.instance.Save();
        
        BagManager.instance.Save();
        CharacterManager.instance.Save();
        CollectionManager.instance.Save();
        ItemManager.instance.Save();
        PlaceManager.instance.Save();

        for (int n = 0; n < execManagerScript.Length; n++)
        {
            execManagerScript[n].Save();
        }

        StoryManager.instance.Save();
        OdekakeManager.instance.Save();
        OdekakeResultManager.instance.Save();
        
        boxGachaScript.Save();

        KujiManager.instance.Save();
        
        VIPManager.instance.Save();

        SaveManager.instance.Write("LastSave", true);

        SaveManager.instance.Flush();
    }

    void AllLoad()
    {
        // A missing LastSave key is logged as either a first launch or an unfinished save, and in
        // both cases loading goes on the same way.
        if (!SaveManager.instance.HasKey("LastSave"))
        {
            Debug.Log("<color=yellow>セーブが最後までいってないか初起動です</color>");

        }
        else
        {
            bool lastSave = false;
            SaveManager.instance.Read("LastSave", ref lastSave);
            Debug.Log("<color=yellow>" + "LastSaveフラグ : " + lastSave + "</color>");
        }

        // Managers load in this fixed order, with OdekakeResultManager.LoadData before
        // OdekakeManager.Load and LoadInit after it, and it mirrors the save order in AllSave.
        TimeManager.instance.Load();
        Load();
        DayManager.instance.Load();

        BagManager.instance.Load();
        CharacterManager.instance.Load();
        CollectionManager.instance.Load();
        ItemManager.instance.Load();
        PlaceManager.instance.Load();

        for (int n = 0; n < execManagerScript.Length; n++)
        {
            execManagerScript[n].Load();
        }

        StoryManager.instance.Load();

        OdekakeResultManager.instance.LoadData();

        OdekakeManager.instance.Load();
        OdekakeResultManager.instance.LoadInit();
        
        boxGachaScript.Load();

        KujiManager.instance.Load();
        Uncle_AuntScript.SetCommentButton();
        
        VIPManager.instance.Load();

        // Set only after every manager has loaded, which clears the warning AllSave gives for an
        // early save.
        loaded = true;
    }
}

/*
 * Runs the debug overlay singleton. In debug builds it restores play time and completion records
 * from PlayerPrefs, and Save writes them back under the same keys. Every frame it toggles a debug
 * button after a three-second press. While auto-play is on, it also counts play time, fills the
 * stats texts from other managers, and advances an action timer. Other code is expected to ask
 * canAutoAction before acting and call resetActionWait afterward, which paces auto actions at most
 * once every six seconds. DispError shows a message in the error window.
 */
using System;
using UnityEngine;

public class debugManager : UniqueObject<debugManager>
{
    public GameObject debugButton;

    public GameObject debugText;
    public GameObject refErrorWindow;
    public GameObject refErrorText;
    public GameObject refErrorDescription;
    public GameObject refAutoPlayWindow;

    public UnityEngine.UI.Text refCaption;
    public UnityEngine.UI.Text refPlayTime;
    public UnityEngine.UI.Text refOdekakeComp;
    public UnityEngine.UI.Text refCharComp;
    public UnityEngine.UI.Text refStoryComp;
    public UnityEngine.UI.Text refCollectionComp;
    public UnityEngine.UI.Text refPhotoComp;

    /// <summary>
    /// Five slots, stored under compTime0 to compTime4 and isComp0 to isComp4. Save and OnAwake
    /// index 0 through 4, so both arrays must keep at least five entries.
    /// </summary>
    public String[] compTime = new String[5];
    public Boolean[] isComp = new Boolean[5];

    public bool isAutoPlay;
    bool prevAutoPlay;
    /// <summary>
    /// Total seconds, counted only while auto-play is on and stored in PlayerPrefs as text.
    /// </summary>
    double debugPlayTime = 0.0f;

    public float autoActionTime;
    /// <summary>
    /// Seconds autoActionTime must reach before canAutoAction returns true.
    /// </summary>
    const float autoActionWaitTime = 6.0f;

    public float holdTime;

    protected override void OnAwake()
    {
        debugPlayTime = 0.0d;

        if (Debug.isDebugBuild)
        {
            //プレイ時間セーブ
            if (PlayerPrefs.HasKey("debugPlayTime"))
            {
                // The value is stored as text, so Double.Parse throws if the saved string is not a
                // number.
                debugPlayTime = Double.Parse(PlayerPrefs.GetString("debugPlayTime"));
            }
            //打ち止め時のプレイ時間セーブ
            if (PlayerPrefs.HasKey("compTime0"))
            {
                compTime[0] = PlayerPrefs.GetString("compTime0");
                compTime[1] = PlayerPrefs.GetString("compTime1");
                compTime[2] = PlayerPrefs.GetString("compTime2");
                compTime[3] = PlayerPrefs.GetString("compTime3");
                compTime[4] = PlayerPrefs.GetString("compTime4");
            }
            //条件打ち止めセーブ
            if (PlayerPrefs.HasKey("isComp0"))
            {
                isComp[0] = Boolean.Parse(PlayerPrefs.GetString("isComp0"));
                isComp[1] = Boolean.Parse(PlayerPrefs.GetString("isComp1"));
                isComp[2] = Boolean.Parse(PlayerPrefs.GetString("isComp2"));
                isComp[3] = Boolean.Parse(PlayerPrefs.GetString("isComp3"));
                isComp[4] = Boolean.Parse(PlayerPrefs.GetString("isComp4"));
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            holdTime += Time.deltaTime;
        }
        else
        {
            holdTime = 0;
        }

        // A press held for 3 s toggles the button once and restarts holdTime from zero, so holding
        // for 6 s toggles it twice.
        if (3.0f <= holdTime)
        {
            holdTime = 0;

            //デバッグボタン表示
            if (debugButton.activeSelf)
            {
                debugButton.SetActive(false);
            }
            else
            {
                debugButton.SetActive(true);
            }
        }

        // Everything below, including the play-time counter and the stats texts, runs only while
        // auto-play is on.
        if (!isAutoPlay)
        {
            return;
        }

        if (isAutoPlay)
        {
            if (!prevAutoPlay)
            {
                prevAutoPlay = true;
            }

            //アクションタイマーで回す
            if (autoActionTime < autoActionWaitTime)
            {
                autoActionTime += Time.deltaTime;
            }
        }


        debugPlayTime += Time.deltaTime;
        // Fractions are dropped, so 3725.8 s is shown as 01:02:05.
        var time = new TimeSpan(0, 0, (int)debugPlayTime);
        refPlayTime.text = "総プレイ時間 : " + time.ToString();

        // Each line reads counts from other singletons every frame and shows them as done / total;
        // the photo line shows only a count.
        refOdekakeComp.text = "おでかけ : " +
        UniqueObject<OdekakeManager>.instance.GetOdekakeNum().ToString() + " / " +
        UniqueObject<OdekakeManager>.instance.GetAllOdekakeNum().ToString() + " ";

        refCharComp.text = "キャラ : " +
        UniqueObject<CharacterManager>.instance.GetUnLockCharNum().ToString() + " / " +
        UniqueObject<CharacterManager>.instance.GetNamedCharaNum().ToString() + " ";

        refStoryComp.text = "会話 : " +
        UniqueObject<StoryManager>.instance.GetViewStoryNum().ToString() + " / " +
        UniqueObject<StoryManager>.instance.GetAllStoryNum().ToString();

        refCollectionComp.text = "コレクション : " +
        UniqueObject<CollectionManager>.instance.GetCollectionNum().ToString() + " / " +
        UniqueObject<CollectionManager>.instance.GetCollectionMax().ToString();

        refPhotoComp.text = "写真 : " +
        UniqueObject<CollectionManager>.instance.GetPhotoNum().ToString();
    }

    /// <summary>
    /// Each call flips auto-play, and the window and caption follow the new state.
    /// </summary>
    public void StartAutoPlay()
    {
        if (!isAutoPlay)
        {
            isAutoPlay = true;
        }
        else
        {
            isAutoPlay = false;
        }

        refAutoPlayWindow.SetActive(isAutoPlay);
        refCaption.gameObject.SetActive(isAutoPlay);
    }

    /// <summary>
    /// Shows the stats window but stops auto-play. Because Update refreshes the texts only during
    /// auto-play, they keep their last values.
    /// </summary>
    public void DispStats()
    {
        refAutoPlayWindow.SetActive(true);
        isAutoPlay = false;
        refCaption.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Does nothing outside debug builds. A null description sets the description text to null.
    /// isBreak only adds an error log of the text and description joined by " : ".
    /// </summary>
    public void DispError(string text, string description = null, bool isBreak = false)
    {
        if (Debug.isDebugBuild)
        {
            refErrorWindow.SetActive(true);
            refErrorText.SetActive(true);
            refErrorDescription.SetActive(true);

            refErrorText.GetComponent<UnityEngine.UI.Text>().text = text;            
            refErrorDescription.GetComponent<UnityEngine.UI.Text>().text = description;

            if (isBreak)
            {
                Debug.LogError(text + " : " + description);
            }
        }
    }

    /// <summary>
    /// Example: with auto-play on and autoActionTime at 6.0, this returns true until
    /// resetActionWait is called. In release builds it stays false even if isAutoPlay is set.
    /// </summary>
    public bool canAutoAction()
    {
        if (!Debug.isDebugBuild) return false;
        if(!isAutoPlay) return false;

        if(autoActionTime >= autoActionWaitTime)
        {
            return true;
        }

        return false;
    }

    public void resetActionWait()
    {
        autoActionTime = 0;
    }

    /// <summary>
    /// Writes every key OnAwake reads, storing booleans as their ToString text so Boolean.Parse can
    /// read them back.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetString("debugPlayTime", debugPlayTime.ToString());

        PlayerPrefs.SetString("compTime0", compTime[0]);
        PlayerPrefs.SetString("compTime1", compTime[1]);
        PlayerPrefs.SetString("compTime2", compTime[2]);
        PlayerPrefs.SetString("compTime3", compTime[3]);
        PlayerPrefs.SetString("compTime4", compTime[4]);
        
        PlayerPrefs.SetString("isComp0", isComp[0].ToString());
        PlayerPrefs.SetString("isComp1", isComp[1].ToString());
        PlayerPrefs.SetString("isComp2", isComp[2].ToString());
        PlayerPrefs.SetString("isComp3", isComp[3].ToString());
        PlayerPrefs.SetString("isComp4", isComp[4].ToString());
    }
}

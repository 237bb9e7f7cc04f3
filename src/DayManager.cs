/*
 * Runs the in-game day clock: Update adds frame time scaled by a speed rate while canAdvanceTime
 * allows it, turns the needle and current-time icon by interpolating between two angles, and at
 * the end of the day starts the night event once outing results and panels have settled.
 * SetNextDay and SetDay reset the clock, and SetNextDay also drives the story, character and place
 * managers in a fixed order. Save stores the clock, the day, the flags and the wall-clock time.
 * Load restores them and adds the real seconds that passed since saving, capped at one day.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using UnityEngine.SceneManagement;

/*
 ◇DayManager：時計・日付に関するマネージャ
 
 ◇時刻情報
    time
*/

public class DayManager : UniqueObject<DayManager> {

    public Image timeNeedle;    //　時刻操作用の針
    float time; // ゲーム内現在時刻

    //　比較用　家アイコンと針
    public Image nowTimeImage;  //　時計アイコンを操作する
    public Image returnHomeImage;   //　帰宅アイコンを操作する

    //　日にち　現在
    public Text dayText;    //　現在日付テキスト 
    //　時刻　Debug用
    public Text hourText;   //　現在時刻テキスト　Debug用

    /// <summary>
    /// Length of one day in game seconds. At the default debugSpeedRate of 10, a full day takes
    /// 7200 / 10 = 720 real seconds.
    /// </summary>
    const int baseDayTime = 7200;   //　1日の時間（もともとは86400s）
    public Canvas nightCanvas;   //　夜イベントが起こる必要のあるUI

    //　夜イベント
    public ViewObserver_NightEvent nightEventScript;
    bool isNightEvent;  //　現在夜イベント中かどうか

    //　おでかけ先一覧
    public GameObject[] openCheckCanvasObj; //　おでかけ先選択キャンバスを格納。

    //　キャラ情報
    public GameObject informationCanvasObj;

    public float debugSpeedRate = 10.0f;    //　時間速度
    public Sprite[] targetImage = new Sprite[2];    //　場所表示方法　出かけているかどうか
    Vector3 nowTimeOffset;  //　位置にオフセット

    public GameObject tutorialManagerObj;

    public int loopCount;

    bool isTutorialMode;
    /// <summary>
    /// Tutorial demo progress from 0 to 1. It grows by Time.deltaTime, so one demo sweep of the
    /// needle lasts about one second.
    /// </summary>
    static float tutorialTimeRate;

    //　遡るかどうかのフラグ
    public bool isBackDate;
    int day = 1;
    /// <summary>
    /// Needle angles in degrees. Progress 0 maps to startNeedlePosition and progress 1 maps to
    /// endNeedlePosition.
    /// </summary>
    public float startNeedlePosition = -15.0f;
    public float endNeedlePosition = -165.0f;

    protected override void OnAwake()
    {
        //　時間帯アイコン
        time = 0.0f;

        dayText.text = "8/" + day.ToString();

        //　anchorを調整
        timeNeedle.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.0f);
        // With the pivot at the bottom centre, each rotation swings the image around its base like
        // a clock hand.
        timeNeedle.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -61.0f);

        nowTimeImage.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.0f);
        nowTimeImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -61.0f);

        returnHomeImage.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.0f);
        returnHomeImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -61.0f);

        //　針
        Quaternion angle = Quaternion.identity; // 回転角
        angle.eulerAngles = new Vector3(0, 0, startNeedlePosition);    //　画面上、下を0°とする
        timeNeedle.GetComponent<RectTransform>().rotation = angle;

        nowTimeImage.GetComponent<RectTransform>().rotation = angle;
    }

    // Use this for initialization
    void Start()
    {
        SetNeedleImage();
    }

    // Update is called once per frame
    void Update()
    {
        //　時間の進み方
        if (canAdvanceTime() == false) {
          return;
        }
        // At the default rate of 10, a frame of 0.016 s adds 0.16 game seconds.
        time += Time.deltaTime * debugSpeedRate;
        DispNeedle();

        if (time >= baseDayTime) {
             // While time is held at the day end, this call repeats on every frame until the
             // checks below pass.
             UniqueObject<OdekakeManager>.instance.QuickReturn();

            //おでかけ結果まちの場合はこれ以上進めない
            //キャラ情報パネルが表示されていたらこれ以上進めない
            //　Odekake情報パネルが表示されていたらこれ以上進めない
            //　おでかけ結果情報を連続で表示するときに進める
            if (UniqueObject<OdekakeManager>.instance.odekakeResultWait || UniqueObject<CharacterManager>.instance.IsTap() == false || informationCanvasObj.gameObject.activeInHierarchy || UniqueObject<OdekakeResultManager>.instance.infomationMemoryScript.transform.parent.gameObject.activeInHierarchy || UniqueObject<OdekakeResultManager>.instance.isResultEnd == false) {
                // Holding time exactly at the day length keeps the needle at its end and retries
                // the checks on the next frame.
                time = baseDayTime;
                return;
            }

            //夜イベントへ
            nightEventScript.SetNightEvent(false);
            // Once this is set, canAdvanceTime returns false, so Update stops advancing until
            // SetNextDay or SetDay clears it.
            isNightEvent = true;
        }
    }

    //　時刻を夜にする
    public void GotoNight() {
        time = baseDayTime;
    }

    public void AddTime(float addNum) {
        time += addNum;
    }

    void ResetDayTime() {
        time = 0.0f;
    }

    void AddDay() {

        // In the tutorial the day does not advance; only the tutorial object is switched on.
        if (UniqueObject<GameManager>.instance.isTutorial) {
            tutorialManagerObj.SetActive(true);
            return;
        }
        day++;
        // Past dayMax the day wraps to 1 and loopCount counts the wrap, held at 100 at most.
        if( day > UniqueObject<ConstantParam>.instance.GetIntValue("dayMax") ) {
            day = 1;
            loopCount++;
            if(loopCount >= 100) {
                loopCount = 100;
            }
        }

        dayText.text = "8/" + day.ToString();

        UniqueObject<OdekakeManager>.instance.ResetProb();
    }

    //　針を更新する
    void DispNeedle() {
        //　表示を更新する
        // 回転角を計算

        float progressRate = time / baseDayTime;

        // Demo mode ignores the real clock. The rate returns to 0 after reaching 1, so the sweep
        // repeats.
        if (isTutorialMode) {
            tutorialTimeRate += 1.0f * Time.deltaTime;
            progressRate = tutorialTimeRate;
            if(progressRate >= 1.0f) {
                progressRate = 1.0f;
                tutorialTimeRate = 0.0f;
            }
        }

       

        float angleZ = Mathf.Lerp(startNeedlePosition, endNeedlePosition, progressRate);

        Quaternion angle = Quaternion.identity; // 回転角
        angle.eulerAngles = new Vector3(0, 0, angleZ);
        timeNeedle.GetComponent<RectTransform>().rotation = angle;

        nowTimeImage.rectTransform.rotation = angle;    //　現在表示
    }

    public void SetDay(int newDay) {

        // Zero or negative values become 1. No upper limit is applied here.
        if(newDay <= 0) {
            newDay = 1;
        }

        day = newDay;

        isNightEvent = false;
        ResetDayTime();
        UniqueObject<StoryManager>.instance.ResetIsTodayCharaStoryEvent();

        dayText.text = "8/" + day.ToString();
        DispNeedle();
    }

    public float GetRemainTime() {
        return baseDayTime - time;
    }

    /// <summary>
    /// Time is reset before AddDay. The story reset and FixStory run before characters and places
    /// are added, so events set during those additions are not overwritten.
    /// </summary>
    public void SetNextDay() {

        isNightEvent = false;

        ResetDayTime();


        AddDay();


        UniqueObject<StoryManager>.instance.ResetIsTodayCharaStoryEvent();
        //　追加時にイベントを上書きする人がいるため、最初に動作させる
        UniqueObject<StoryManager>.instance.FixStory();

        //　キャラクターを追加する
        UniqueObject<CharacterManager>.instance.AddCharacter();
        //　場所を追加する
        UniqueObject<PlaceManager>.instance.AddPlace();

        //　ストーリーイベント発生
        UniqueObject<StoryManager>.instance.OnIsGet(UniqueObject<OdekakeManager>.instance.storyEventParam);
        
    }

    /// <summary>
    /// Changes only the text. day itself is not changed, and the shown value is not wrapped.
    /// </summary>
    public void DispPrevDay() {
        int prevDay = day;
        prevDay--;
        dayText.text = "8/" + prevDay.ToString();
    }

    public void DispNextDay() {
        int nextDay = day;
        nextDay++;
        // This wraps at a fixed 31, not at dayMax.
        if(nextDay > 31) {
            nextDay = 1;
        }
        dayText.text = "8/" + nextDay.ToString();
    }

    /*
     ◇現在日付(8月○日)の取得
     */
    public int GetDay() {
        return day;
    }

    public bool GetIsNightEvent() {
        return isNightEvent;
    }

    /*
     ◇進行可能かどうか
     */
    public bool canAdvanceTime() {

        // Time is frozen while going back, while the night canvas is shown, during the night
        // event, or during the tutorial outside demo mode.
        if (isBackDate || nightCanvas.gameObject.activeSelf || isNightEvent || (UniqueObject<GameManager>.instance.isTutorial && isTutorialMode == false) ) {
            // When going back and the outing result has finished, the night canvas is opened and
            // the magical clock is started. Because the canvas is then active, this does not fire
            // again on later calls.
            if (isBackDate && nightCanvas.gameObject.activeSelf == false && UniqueObject<OdekakeResultManager>.instance.isResultEnd) {
                nightCanvas.gameObject.SetActive(true);
                nightEventScript.StartMagicalClock();
            }

            return false;
        } else {
            return true;
        }
    }

    //　針に盛られた画像
    public void SetNeedleImage() {
        // While out, the return-home icon points at the current time plus the remaining outing
        // time. For example, (1800 + 1800) / 7200 = 0.5 gives an angle of -90.
        if (UniqueObject<OdekakeManager>.instance.isOut() ) {
            nowTimeImage.sprite = targetImage[0];
            returnHomeImage.enabled = true;
            //　かえる時間を表示する
            // 回転角を計算
            float progressRate = (UniqueObject<OdekakeManager>.instance.GetRemainTime() + time) / baseDayTime;
            float angleZ       = Mathf.Lerp(startNeedlePosition, endNeedlePosition, progressRate);

            Quaternion angle = Quaternion.identity; // 回転角
            angle.eulerAngles = new Vector3(0, 0, angleZ);
            returnHomeImage.GetComponent<RectTransform>().rotation = angle;
        } else {
            nowTimeImage.sprite = targetImage[1];
            returnHomeImage.enabled = false;
        }
    }

    public void StartTutorialDemo() {
        tutorialTimeRate = 0.0f;
        // The demo sweeps only the short arc from -15 to -25 degrees.
        endNeedlePosition = -25.0f;
        isTutorialMode = true;
    }

    public void EndTutorialDemo() {
        isTutorialMode = false;
        // After the demo, a full day maps to a sweep from -15 to -360 degrees.
        endNeedlePosition = -360.0f;

        SetNeedleImage();
    }

    /// <summary>
    /// Jumps to day 31 and to the day end, so the next Update runs the end-of-day path.
    /// </summary>
    public void DebugSkipEndDay() {
        day = 31;
        dayText.text = "8/" + day.ToString();
        GotoNight();
    }


    public void Save() {
        UniqueObject<SaveManager>.instance.Write("dayManager_time", time);
        UniqueObject<SaveManager>.instance.Write("dayManager_day", day);
        UniqueObject<SaveManager>.instance.Write("dayManager_isNightEvent", isNightEvent);

        // The time is written as text in the current culture and read back with DateTime.Parse in
        // Load.
        UniqueObject<SaveManager>.instance.Write("dayManager_gameEndTime", DateTime.Now.ToString());    //Saveをした時点の現在日時を保存する

        UniqueObject<SaveManager>.instance.Write("dayManager_loopCount", loopCount);

        UniqueObject<SaveManager>.instance.Write("dayManager_isBackDate", isBackDate);
    }

    /*　前回終了時刻から、今開始した時刻までの時間を算出して、時刻を進める
     */
    public void Load() {
        // Only the presence of the time key decides whether the clock state is restored. loopCount
        // is checked on its own below.
        if (PlayerPrefs.HasKey("dayManager_time")) {
            UniqueObject<SaveManager>.instance.Read("dayManager_time", ref time);
            UniqueObject<SaveManager>.instance.Read("dayManager_day", ref day);
            dayText.text = "8/" + day.ToString();

            UniqueObject<SaveManager>.instance.Read("dayManager_isNightEvent", ref isNightEvent);

            var endTime = "";
    
            UniqueObject<SaveManager>.instance.Read("dayManager_gameEndTime", ref endTime);

            //　前回終了時刻から、ロード時刻までの時間を経過時間に加算する
            double elapseSec = UniqueObject<TimeManager>.instance.GetElapseSec(DateTime.Parse(endTime).Ticks);
            // Real elapsed seconds are added one to one, without debugSpeedRate. For example, a
            // save at 7000 plus 600 s gives 7600, which is then capped to 7200.
            time += (float)elapseSec;

            //　もし、時間が1日の時間を超えてしまったら、1日の時間に直す
            if(time >= DayManager.baseDayTime) {
                time = DayManager.baseDayTime;
            }

            //　遡り中　フラグ
            UniqueObject<SaveManager>.instance.Read("dayManager_isBackDate", ref isBackDate);
        } else {
            //　新規データなので何もしない
        }

        //　ループ回数
        if (PlayerPrefs.HasKey("dayManager_loopCount")) {
            UniqueObject<SaveManager>.instance.Read("dayManager_loopCount", ref loopCount);
        }
    }
}

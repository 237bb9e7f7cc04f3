/*
 * Fires a UnityEvent at a fixed interval for a set duration and catches up on missed intervals
 * after a load. Times are TIME structs turned into seconds as Day·86400 + Hour·3600 + Min·60 +
 * Sec. InitParam and SetParam fill paramList, and Init(id) copies one entry into nowParam and
 * starts the clock. Update adds frame time and calls execMain, which fires exec once per whole
 * execSpan and calls Finish when the time runs out. Save writes nowParam to PlayerPrefs under the
 * GameObject name; Load restores it, adds GetSleepSec and runs execMain(false), which fires
 * execFromLoad instead of exec.
 */
using UnityEngine;
using UnityEngine.Events;

public class ExecManager : MonoBehaviour {
    [System.Serializable]
    public struct TIME {
        public float Day;
        public float Hour;
        public float Min;
        public float Sec;
    }

    [System.Serializable]
    public struct Param {
        public float execSpan;          //checkSpan 定期的なCheckを実行する間隔
        public bool isActive;
        /// <summary>
        /// Seconds collected toward the next fire. execMain subtracts execSpan for each fire and
        /// keeps the remainder.
        /// </summary>
        public float time;
        public TIME durationTime;  //signDurationTime 今からdurationTime後に定期的なCheckが実行を終了する
        public TIME activateTime;    //signActivateTime 定期的に実行されるCheckの間隔=実行頻度

        public float totalTime; //totalSignTime 実行余り時間
        /// <summary>
        /// elapsedTime only grows and is capped at the durationTime total. duration holds that same
        /// total once Init has run, and a non-loop run stops in Update when elapsedTime reaches it and
        /// no span is left due.
        /// </summary>
        public float elapsedTime;
        public float duration;
        public bool isLoop;
    }
    
    public UnityEvent exec; //定期的に行う処理を登録
    public UnityEvent execFromLoad;
    public UnityEvent execFinish;

    public Param nowParam;
    public Param[] paramList = new Param[1];

    /// <summary>
    /// Update and SetActive do nothing until Init or a Load with saved data sets this.
    /// </summary>
    bool isInitialized = false;


    void Start()
    {


    }

    void Update()
    {
        if (!isInitialized) {
            return;
        }

        if (!nowParam.isActive) {
            return;
        }

        nowParam.time += Time.deltaTime; //経過時間
        nowParam.elapsedTime += Time.deltaTime; //Activateしてからの経過時間
        //開始時に入れた時間以上になることは避ける
        if (nowParam.elapsedTime > (nowParam.durationTime.Sec + (nowParam.durationTime.Min * 60) + (nowParam.durationTime.Hour * 60 * 60) + (nowParam.durationTime.Day * 60 * 60 * 24))) {
            nowParam.elapsedTime = (nowParam.durationTime.Sec + (nowParam.durationTime.Min * 60) + (nowParam.durationTime.Hour * 60 * 60) + (nowParam.durationTime.Day * 60 * 60 * 24));
        }
        
        //信号を扱う時間を見る
        execMain();
    }

    //execの呼び出し
    void execMain(bool runtime = true) {
        //もし残り時間がなくなったら、処理を抜ける
        if (runtime && !nowParam.isLoop) {
            // Only the Update path ends a non-loop run by elapsed time, once no span is due. The
            // Load path, with runtime false, skips this check and relies on totalTime.
            if (nowParam.elapsedTime >= nowParam.duration && nowParam.time < nowParam.execSpan) {
                Finish();
                return;
            }
        }
        
        if (nowParam.time >= nowParam.execSpan){                //最短の時間から経過時間が超えたら処理を行う
            // count is the number of whole spans that time covers, and total is the number of
            // spans left in totalTime. For example, execSpan 10 and time 25 give count 2.
            int count = Mathf.FloorToInt(nowParam.time / nowParam.execSpan); //最短のチェック間隔と経過時間から処理を行う回数を計算↓
            int total = Mathf.FloorToInt(nowParam.totalTime / nowParam.execSpan); //総チェック時間から処理を行う回数を計算↓
            //総チェック時間を経過時間が超えた時(TotalTimeは経過するごとに減ってくる)
            if (!nowParam.isLoop) {
                // A non-loop run never fires more than totalTime allows. With totalTime 15, total
                // is 1, so count drops from 2 to 1.
                if (count > total) {
                    count = total;                                     //残り時間に基づいた回数に変更する(オーバー分は指定されてないので省く)
                }
            }
            
            // Continuing the example with count 1: time goes from 25 to 15, totalTime goes from 15
            // to 5, and exec fires once.
            nowParam.time -= (count * nowParam.execSpan);
            nowParam.totalTime -= (count * nowParam.execSpan);                //総チェック時間から実行された回数で回したチェック時間ことを差し引く↓
            //到達している時間が0なら、0にしない&&合計チェックタイムが最短間隔より少ない場合(ここで終わる)
            if (count == 0 && nowParam.totalTime < nowParam.execSpan) {
                nowParam.totalTime -= nowParam.execSpan; //合計時間から-()
            }
            // Every span in count fires in the same frame: exec on the Update path, execFromLoad
            // on the Load path.
            while (count > 0) {
                if (runtime) {
                    exec.Invoke();
                }
                else {
                    execFromLoad.Invoke();
                }

                count--;
            }
            
            //残り時間に達した時、確認を終了する(残り時間が0になる)
            if (nowParam.totalTime <= 0) {
                Finish();
            }
        }
    }

    /// <summary>
    /// For a loop, it only restores totalTime to the full duration and keeps running. Otherwise it
    /// marks the timer inactive, so Update returns early, and fires execFinish.
    /// </summary>
    public void Finish()
    {
        //もし各Executerがループ設定だったら、処理を終し無い
        if (this.nowParam.isLoop) {
            this.nowParam.totalTime = this.nowParam.durationTime.Sec + (this.nowParam.durationTime.Min * 60) + (this.nowParam.durationTime.Hour * 60 * 60) + (this.nowParam.durationTime.Day * 60 * 60 * 24);
            return;
        }
        
        this.nowParam.isActive = false; //checkをactive状態からfalse状態変える(歯車判定が消える)
        if (execFinish != null)
        {
            execFinish.Invoke();  //登録されていた処理を呼び出す
        }

    }

    //全てのパラメータを初期化する
    public void InitParam(int size) {
        // Replaces paramList with default entries, dropping earlier SetParam values. Ids passed to
        // SetParam must then be below size.
        paramList = new Param[size];
    }

    //指定したパラメーターをセットする
    public void SetParam(int id, TIME duration, TIME activate, bool loop) {
        // Writes only to paramList. The running nowParam changes only when Init copies this entry.
        this.paramList[id].durationTime = duration;
        this.paramList[id].activateTime = activate;
        this.paramList[id].isLoop = loop;
    }

    //初期化済みの処理の有効/無効を切り替える
    public void SetActive(bool isActive) {
        if (!isInitialized) {
            return;
        }

        nowParam.isActive = isActive;
    }

    public float GetNowTime() {
        return nowParam.time;
    }

    public float GetStartDuration() {
        return nowParam.durationTime.Sec + (nowParam.durationTime.Min * 60) + (nowParam.durationTime.Hour * 60 * 60) + (nowParam.durationTime.Day * 60 * 60 * 24);
    }

    public void Init(int id, bool isActive = true) {
        isInitialized = true;

        // Param is a struct, so this copies it. Later SetParam calls on the same id leave the
        // running timer alone, and elapsedTime is taken from the entry as it is.
        this.nowParam = this.paramList[id];
        this.nowParam.isActive = isActive;
        this.nowParam.time = 0;
        // execMain divides by execSpan, so activateTime must total more than zero seconds.
        this.nowParam.execSpan = this.nowParam.activateTime.Sec + (this.nowParam.activateTime.Min * 60) + (this.nowParam.activateTime.Hour * 60 * 60) + (this.nowParam.activateTime.Day * 60 * 60 * 24);
        this.nowParam.totalTime = this.nowParam.durationTime.Sec + (this.nowParam.durationTime.Min * 60) + (this.nowParam.durationTime.Hour * 60 * 60) + (this.nowParam.durationTime.Day * 60 * 60 * 24);
        // totalTime and duration start equal. totalTime then shrinks by execSpan per fire while
        // duration stays fixed.
        this.nowParam.duration = this.nowParam.totalTime;
    }

    public void ChangeExecSpan(float rate)
    {
        // Rebuilt from activateTime before scaling, so rates don't compound. With activateTime 10
        // s, rate 0.5 gives 5 s and a later rate of 2 gives 20 s.
        this.nowParam.execSpan = this.nowParam.activateTime.Sec + (this.nowParam.activateTime.Min * 60) + (this.nowParam.activateTime.Hour * 60 * 60) + (this.nowParam.activateTime.Day * 60 * 60 * 24);
        this.nowParam.execSpan *= rate;
    }

    public void Save() {
        PlayerPrefs.SetFloat(gameObject.name + "execSpan", this.nowParam.execSpan);
        // Bools are stored as their ToString text, which Load turns back with bool.Parse.
        PlayerPrefs.SetString(gameObject.name + "isActive", this.nowParam.isActive.ToString());
        PlayerPrefs.SetFloat(gameObject.name + "time", this.nowParam.time);
        PlayerPrefs.SetFloat(gameObject.name + "durationTime.Day", this.nowParam.durationTime.Day);
        PlayerPrefs.SetFloat(gameObject.name + "durationTime.Hour", this.nowParam.durationTime.Hour);
        PlayerPrefs.SetFloat(gameObject.name + "durationTime.Min", this.nowParam.durationTime.Min);
        PlayerPrefs.SetFloat(gameObject.name + "durationTime.Sec", this.nowParam.durationTime.Sec);
        PlayerPrefs.SetFloat(gameObject.name + "activateTime.Day", this.nowParam.activateTime.Day);
        PlayerPrefs.SetFloat(gameObject.name + "activateTime.Hour", this.nowParam.activateTime.Hour);
        PlayerPrefs.SetFloat(gameObject.name + "activateTime.Min", this.nowParam.activateTime.Min);
        PlayerPrefs.SetFloat(gameObject.name + "activateTime.Sec", this.nowParam.activateTime.Sec);
        PlayerPrefs.SetFloat(gameObject.name + "totalTime", this.nowParam.totalTime);
        PlayerPrefs.SetFloat(gameObject.name + "elapsedTime", this.nowParam.elapsedTime);
        PlayerPrefs.SetFloat(gameObject.name + "duration", this.nowParam.duration);
        PlayerPrefs.SetString(gameObject.name + "isLoop", this.nowParam.isLoop.ToString());
    }

    public void Load() {
        //初めて起動する時はセーブされていないので、処理しません。
        if (!PlayerPrefs.HasKey(gameObject.name + "execSpan")) {
            return;
        }

        // Marks the timer as initialized without Init, so paramList plays no part after a load.
        this.isInitialized = true;

        this.nowParam.execSpan = PlayerPrefs.GetFloat(gameObject.name + "execSpan");
        this.nowParam.isActive = bool.Parse(PlayerPrefs.GetString(gameObject.name + "isActive"));
        this.nowParam.time = PlayerPrefs.GetFloat(gameObject.name + "time");
        this.nowParam.durationTime.Day = PlayerPrefs.GetFloat(gameObject.name + "durationTime.Day");
        this.nowParam.durationTime.Hour = PlayerPrefs.GetFloat(gameObject.name + "durationTime.Hour");
        this.nowParam.durationTime.Min = PlayerPrefs.GetFloat(gameObject.name + "durationTime.Min");
        this.nowParam.durationTime.Sec = PlayerPrefs.GetFloat(gameObject.name + "durationTime.Sec");
        this.nowParam.activateTime.Day = PlayerPrefs.GetFloat(gameObject.name + "activateTime.Day");
        this.nowParam.activateTime.Hour = PlayerPrefs.GetFloat(gameObject.name + "activateTime.Hour");
        this.nowParam.activateTime.Min = PlayerPrefs.GetFloat(gameObject.name + "activateTime.Min");
        this.nowParam.activateTime.Sec = PlayerPrefs.GetFloat(gameObject.name + "activateTime.Sec");
        this.nowParam.totalTime = PlayerPrefs.GetFloat(gameObject.name + "totalTime");
        this.nowParam.elapsedTime = PlayerPrefs.GetFloat(gameObject.name + "elapsedTime");
        this.nowParam.duration = PlayerPrefs.GetFloat(gameObject.name + "duration");
        this.nowParam.isLoop = bool.Parse(PlayerPrefs.GetString(gameObject.name + "isLoop"));

        // The GetSleepSec seconds go into time, so execMain(false) below fires execFromLoad once
        // per span that fits. For non-loop runs, totalTime limits how many.
        this.nowParam.time += (float)UniqueObject<TimeManager>.instance.GetSleepSec(); //スリープ時間分だけ
        this.nowParam.elapsedTime += (float)UniqueObject<TimeManager>.instance.GetSleepSec();

        if (nowParam.elapsedTime > (nowParam.durationTime.Sec + (nowParam.durationTime.Min * 60) + (nowParam.durationTime.Hour * 60 * 60) + (nowParam.durationTime.Day * 60 * 60 * 24))) {
            nowParam.elapsedTime = (nowParam.durationTime.Sec + (nowParam.durationTime.Min * 60) + (nowParam.durationTime.Hour * 60 * 60) + (nowParam.durationTime.Day * 60 * 60 * 24));
        }

        // A timer saved as inactive gets its time advanced but fires nothing. The added time waits
        // in time until SetActive(true).
        if (!nowParam.isActive) {
            return;
        }

        execMain(false);
    }
}

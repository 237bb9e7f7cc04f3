/*
 * Runs the story conversation screen and tracks which character stories have been obtained.
 * StartStory copies one story's rows from a character's sheet into the parallel lists of
 * scenariosList, and SetNextLine loads each line. Update types that line into
 * storyScript.messageText one character at a time, and StoryEnd closes the conversation after the
 * last line. The Search methods pick daytime, tutorial and night events from storyEventParamList,
 * gated by day, place, required stories and the flags in storyInfoList. Stories are addressed by a
 * per-character index counted over runs of STORYID in that character's sheet, and Save and Load
 * persist these flags.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// A character id from CharacterManager.GetCharaId is used directly as the sheet index into
/// storyDataParamList.sheets and as the index into storyInfoList and isTodayCharaStoryEvent, so
/// those tables must share one character order.
/// </summary>
public class StoryManager : UniqueObject<StoryManager>
{

	protected override void OnAwake()
	{
        storyList.Clear();
    }

    /// <summary>
    /// Set in the Inspector between 0.001 and 0.3 seconds. Update appends at most one character per
    /// frame and discards leftover time, so any value shorter than a frame gives one character per
    /// frame.
    /// </summary>
    [SerializeField, Range(0.001f, 0.3f)]
    float intervalForCharacterDisplay = 0.05f;
    /// <summary>
    /// Full text of the line being typed; messageText holds its first lastUpdateCharacter
    /// characters.
    /// </summary>
    private string currentText = string.Empty;
    /// <summary>
    /// Index of the next character to append. -1 means no line is being typed, before the first
    /// StartStory and after StoryEnd, and it makes Update return early; SetNextLine sets it to 0.
    /// </summary>
    private int lastUpdateCharacter = -1;

    /// <summary>
    /// Filled by StartStory as parallel lists: entry i of face, talker and scenarios all describe
    /// the same line.
    /// </summary>
    public ScenariosList scenariosList;
    /// <summary>
    /// Index of the next line SetNextLine will read. After a line is loaded it already points past
    /// that line, so a value equal to scenarios.Count means the last line is on screen.
    /// </summary>
    public int currentLine;
    /// <summary>
    /// Seconds accumulated toward the next typed character; reset to 0 after each character and
    /// whenever a line is completed at once.
    /// </summary>
    float timeCount;
    public Entity_StoryData storyDataParamList;
    public Entity_StoryEventParam storyEventParamList;
    public Entity_StoryTitleTable storyTitleTable;
    public StoryCharaSpriteList[] storyCharaSpriteList;
    public ViewObserver_Story storyScript;
    public int nowStoryId = -100;
    /// <summary>
    /// Set through SetIsOpenLogWindow; while true, Update shows the rest of the line immediately
    /// and ignores clicks.
    /// </summary>
    bool isOpenLogWindow = false;

    public Action debugStoryCloseAction;

    /// <summary>
    /// キャラ毎の本日ストーリーイベント発動済フラグ
    /// </summary>
    public bool[] isTodayCharaStoryEvent;

    /// <summary>
    /// One entry per named character, indexed by character id. Each array is indexed by the story
    /// index from GetStoryIndexFromID, and Load sizes it with GetStoryMax.
    /// </summary>
    public StoryInfo[] storyInfoList;

    private List<StoryList> storyList = new List<StoryList>();

    [Serializable]
    public class ScenariosList
    {
        public List<string> face;
        public List<string> talker;
        public List<string> scenarios;
    }

    [Serializable]
    public class StoryList
    {
        public int charID;
        public int storyID;
        public int storyIndex;
    }

    [Serializable]
    public class StoryCharaSpriteList
    {
        Sprite[] sprite;
    }

    void Start()
    {
        // Only in debug builds, checks every StoryEventParam row against CharacterManager's names
        // and PlaceManager's places and logs a warning for each unmatched value; play continues
        // either way. Rows are reported as index + 2, so param[0] is logged as row 2.
        if (Debug.isDebugBuild)
        {
            //Debugのみのここから
            //データから読み込んだキャラ名が、キャラマネージャーのキャラ名に存在するか？
            for (int storyEventParamListIndex = 0; storyEventParamListIndex < storyEventParamList.param.Count; storyEventParamListIndex++)
            {
                bool isValidChara = false;
                for (int charaParamListIndex = 0; charaParamListIndex < UniqueObject<CharacterManager>.instance.charaParamList.param.Count; charaParamListIndex++)
                {
                    // A CHARA equal to the literal "夜" is accepted even though it matches no
                    // character.
                    if (storyEventParamList.param[storyEventParamListIndex].CHARA == UniqueObject<CharacterManager>.instance.charaParamList.param[charaParamListIndex].NAME || storyEventParamList.param[storyEventParamListIndex].CHARA == "夜")
                    {
                        isValidChara = true;
                        break;
                    }
                }

                if (!isValidChara)
                {
                    Debug.LogWarning("名前警告 : StoryEventParamの" + (storyEventParamListIndex + 2) + "行目の名前が【" + storyEventParamList.param[storyEventParamListIndex].CHARA + "】になっています");
                }

                bool isValidPlace = false;
                for (int placeParamListIndex = 0; placeParamListIndex < UniqueObject<PlaceManager>.instance.workParamList.param.Count; placeParamListIndex++)
                {
                    if (storyEventParamList.param[storyEventParamListIndex].PLACE == UniqueObject<PlaceManager>.instance.workParamList.param[placeParamListIndex].PLACE)
                    {
                        isValidPlace = true;
                        break;
                    }
                }

                if (!isValidPlace)
                {
                    Debug.LogWarning("場所名警告 : StoryEventParamの" + (storyEventParamListIndex + 2) + "行目の場所が【" + storyEventParamList.param[storyEventParamListIndex].PLACE + "】になっています");
                }

            }
            // ここまで
        }
    }

    /// <summary>
    /// Each frame while the story panel's parent is active, this flushes the line when an overlay
    /// is open. Otherwise a click either finishes the current line or advances to the next one, the
    /// story ends after its last line, and between clicks one character is appended per interval.
    /// </summary>
    void Update()
    {
        //ストーリー再生中以外はUI操作しない
        if (!storyScript.transform.parent.gameObject.activeInHierarchy)
        {
            return;
        }

        //ログ表示中、スクリーンショット中、表示中の会話は全て即表示
        if (isOpenLogWindow || screenShotCanvas.gameObject.activeSelf)
        {
            // Flushing appends the remaining characters instead of replacing the text, so
            // messageText ends equal to currentText. lastUpdateCharacter then equals Length, so
            // the line counts as fully shown once the overlay closes.
            if (lastUpdateCharacter != -1)
            {
                while (lastUpdateCharacter < currentText.Length)
                {
                    storyScript.messageText.text += currentText[lastUpdateCharacter];
                    lastUpdateCharacter++;
                }

                timeCount = 0f;
            }

            return;
        }

        //文字送り完了したら、処理しない
        if (lastUpdateCharacter == -1)
        {
            return;
        }

        // GetMouseButtonDown is true only on the frame the button goes down, so holding the button
        // advances just once.
        var isInputMouse = Input.GetMouseButtonDown(0);

        // マウスの座標を取得
        var mouseTransferedPos = UnityEngine.GameObject.Find("UICamera").GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);

        GameObject hitObject = null;
        // タッチの位置からRayを飛ばし、Rayの当たったオブジェクトを判定
        Ray ray = UnityEngine.GameObject.Find("UICamera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
        var raycastHit = Physics2D.Raycast(ray.origin, ray.direction);
        if (raycastHit)
        {
            hitObject = raycastHit.transform.gameObject;
            if (hitObject.name == "BUTTON_sns" || hitObject.name == "BUTTON_log" || hitObject.name == "BUTTON_close")
            {
                isInputMouse = false;
            }
        }

        //デバック用。オートプレイ時は自動入力する
        if (Debug.isDebugBuild)
        {
            if (UniqueObject<debugManager>.instance.isAutoPlay && UniqueObject<debugManager>.instance.canAutoAction())
            {
                UniqueObject<debugManager>.instance.resetActionWait();
                isInputMouse = true;
            }
        }

        //文字表示完了
        if (lastUpdateCharacter >= currentText.Length)
        {
            storyScript.nextArrowObj.SetActive(true);
            if (currentLine < scenariosList.scenarios.Count)
            {
                //会話してくださいね
                if (isInputMouse != false)
                {
                    UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.TALK);
                    SetNextLine();
                }
            }
            else
            {
                //会話終わり
                if (currentLine >= scenariosList.scenarios.Count)
                {
                    StoryEnd();
                    return;
                }
            }
        }
        else
        {
            // 表示完了していない場合クリックされたら文章表示を完了させる
            if (isInputMouse)
            {
                // 文章の表示が完了していない状態で左クリックされたら文章をすべて表示する
                while (lastUpdateCharacter < currentText.Length)
                {
                    storyScript.messageText.text += currentText[lastUpdateCharacter];
                    lastUpdateCharacter++;
                }
                timeCount = 0f;
                return;
            }
        }

        // Typewriter step. With an interval of 0.05 and frames of 0.02 s, timeCount goes 0.02,
        // 0.04, 0.06, so the third frame appends one character and resets the count to 0. The
        // surplus 0.01 is dropped, not carried over.
        if (lastUpdateCharacter < currentText.Length)
        {
            timeCount += Time.deltaTime;
            if (timeCount >= intervalForCharacterDisplay)
            {
                // 文章の文字を1文字追加する
                if (lastUpdateCharacter < currentText.Length)
                {
                    storyScript.messageText.text += currentText[lastUpdateCharacter];
                    lastUpdateCharacter++;
                }

                if (timeCount > 0f)
                {
                    timeCount = 0f;
                }
            }
        }
    }


    /// <summary>
    /// Hides the arrow, shows the close button and sets lastUpdateCharacter to -1, which makes
    /// Update ignore input from then on. validStart is also cleared here.
    /// </summary>
    public void StoryEnd()
    {
        storyScript.nextArrowObj.SetActive(false);
        storyScript.closeButton.gameObject.SetActive(true);
        lastUpdateCharacter = -1;
        Debug.Log("ストーリー終わり : " + currentLine);
        validStart = false;
    }

    /// <summary>
    /// charaSheetIndex ストーリーのキャラシートの列
    /// storyId 該当キャラのストーリーID  charaSheetIndex以下の全てのストーリー列
    /// </summary>
    /// <param name="charaSheetIndex"></param>
    /// <param name="storyId"></param>
    public void StartStory(int charaSheetIndex, int storyId)
    {
        Debug.Log("ストーリー開始 " + charaSheetIndex + " : " + storyId);
        // The three lists are cleared and refilled together so that face, talker and scenarios
        // keep matching indices. Rows are taken in sheet order from sheet charaSheetIndex wherever
        // STORYID equals storyId.
        currentLine = 0;
        //各キャラが持つストーリーデータから会話テキストや立ち絵やしゃべっている人の名前を持ってくる
        scenariosList.scenarios.Clear();
        scenariosList.talker.Clear();
        scenariosList.face.Clear();
        for (int i = 0; i < storyDataParamList.sheets[charaSheetIndex].list.Count; i++)
        {
            if (storyDataParamList.sheets[charaSheetIndex].list[i].STORYID == storyId)
            {
                scenariosList.scenarios.Add(storyDataParamList.sheets[charaSheetIndex].list[i].MESSAGE);
                scenariosList.face.Add(storyDataParamList.sheets[charaSheetIndex].list[i].FACE);
                scenariosList.talker.Add(storyDataParamList.sheets[charaSheetIndex].list[i].TALKER);
                // Each talker that CharacterManager recognizes, meaning an id other than -1, is
                // passed to CharacterManager.OnIsGet while the story is being built, before any
                // line is shown.
                if (UniqueObject<CharacterManager>.instance.GetCharaId(storyDataParamList.sheets[charaSheetIndex].list[i].TALKER) != -1)
                {
                    UniqueObject<CharacterManager>.instance.OnIsGet(UniqueObject<CharacterManager>.instance.GetCharaId(storyDataParamList.sheets[charaSheetIndex].list[i].TALKER));
                }
            }
        }

        SetNextLine();
    }

    /// <summary>
    /// Loads scenarios[currentLine] as the text to type. Rows with an empty message are stepped
    /// over, but each one still applies its face and talker. For scenarios ["", "", "Hi"] at
    /// currentLine 0, SetFace runs for rows 0 and 1, row 2 is shown, and currentLine becomes 3.
    /// </summary>
    private void SetNextLine()
    {
        storyScript.nextArrowObj.SetActive(false);

        if (scenariosList.scenarios[currentLine] == "")
        {
            while (scenariosList.scenarios[currentLine] == "")
            {
                //カオ変更
                storyScript.SetFace(scenariosList.face[currentLine], scenariosList.talker[currentLine]);
                currentLine++;
            }
        }

        //カオ変更
        storyScript.SetFace(scenariosList.face[currentLine], scenariosList.talker[currentLine]);

        currentText = scenariosList.scenarios[currentLine];

        currentLine++;

        // Starting again at 0 with messageText cleared lets Update retype the new line from its
        // first character.
        lastUpdateCharacter = 0;
             

        //txt初期化
        storyScript.messageText.text = null;
    }

    /// <summary>
    /// 会話画面中はメニューを開いてないと言う扱いの変数を変更する
    /// </summary>
    /// <param name="setState"></param>
    public void SetIsOpenLogWindow(bool setState)
    {
        isOpenLogWindow = setState;
    }

    /// <summary>
    /// Returns true when OdekakeManager.storyEventParam already holds an entry with the same
    /// character name and story id; null slots are skipped. Both search paths in SearchStoryEvent
    /// use it to exclude such stories.
    /// </summary>
    public bool AlreadyStockStory(string charName, int storyID)
    {
        for (int i = 0; i < UniqueObject<OdekakeManager>.instance.storyEventParam.Count ; i++)
        {
            if(UniqueObject<OdekakeManager>.instance.storyEventParam[i] != null)
            {
                if (UniqueObject<OdekakeManager>.instance.storyEventParam[i].CHARA == charName &&
                    UniqueObject<OdekakeManager>.instance.storyEventParam[i].STORY_ID == storyID)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <param name="place">会話を発生させる場所</param>
    /// <returns>該当する会話無し : null　該当ストーリーがある : 会話イベントのパラメータ</returns>
    public Entity_StoryEventParam.Param SearchStoryEvent(string place)
    {
        //---------------
        //優先度が高いイベントを探す。
        for (int j = 0; j < UniqueObject<CharacterManager>.instance.priorityInfoList.Count; j++)
        {
            /*場所がカッコ内か。日付に今日が含まれるか。取得したが未解放であるか。取得済か。*/
            if (storyEventParamList.param[UniqueObject<CharacterManager>.instance.priorityInfoList[j]].PLACE == place &&
                storyEventParamList.param[UniqueObject<CharacterManager>.instance.priorityInfoList[j]].DAY_START <= UniqueObject<DayManager>.instance.GetDay() &&
                UniqueObject<DayManager>.instance.GetDay() <= storyEventParamList.param[UniqueObject<CharacterManager>.instance.priorityInfoList[j]].DAY_END &&
                !storyInfoList[UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[UniqueObject<CharacterManager>.instance.priorityInfoList[j]].CHARA)].isGet[GetStoryIndexFromID(UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[UniqueObject<CharacterManager>.instance.priorityInfoList[j]].CHARA), storyEventParamList.param[UniqueObject<CharacterManager>.instance.priorityInfoList[j]].STORY_ID)] &&
                !AlreadyStockStory(storyEventParamList.param[UniqueObject<CharacterManager>.instance.priorityInfoList[j]].CHARA, storyEventParamList.param[UniqueObject<CharacterManager>.instance.priorityInfoList[j]].STORY_ID) &&
                IsGet(storyEventParamList.param[UniqueObject<CharacterManager>.instance.priorityInfoList[j]].NEED_STORY_EVENT_ID[0], storyEventParamList.param[UniqueObject<CharacterManager>.instance.priorityInfoList[j]].NEED_STORY_EVENT_ID[1]))
            {
                // The first pass walks CharacterManager.priorityInfoList, whose values are row
                // indices into storyEventParamList. A row qualifies when its place and day range
                // match, its story is neither obtained nor already held by OdekakeManager, and
                // both NEED_STORY_EVENT_ID entries are obtained. This check then requires
                // NEED_OMOIDE_EVENT_ID_NOON to be -1 or its odekakeEventCount slot to be nonzero.
                if (storyEventParamList.param[UniqueObject<CharacterManager>.instance.priorityInfoList[j]].NEED_OMOIDE_EVENT_ID_NOON == -1 || UniqueObject<OdekakeManager>.instance.odekakeEventCount[storyEventParamList.param[UniqueObject<CharacterManager>.instance.priorityInfoList[j]].NEED_OMOIDE_EVENT_ID_NOON] != 0)
                {
                    // exsistStory on OdekakeManager adds a further exclusion by character name and
                    // story id.
                    if (!UniqueObject<OdekakeManager>.instance.exsistStory(storyEventParamList.param[UniqueObject<CharacterManager>.instance.priorityInfoList[j]].CHARA, storyEventParamList.param[UniqueObject<CharacterManager>.instance.priorityInfoList[j]].STORY_ID))
                    {
                        // NOT_NEED_STORY_EVENT_ID applies only while loopCount is 0: if that row's
                        // story is obtained, this row is skipped. From the first loop onward the
                        // exclusion is ignored.
                        if (UniqueObject<DayManager>.instance.loopCount == 0 && storyEventParamList.param[UniqueObject<CharacterManager>.instance.priorityInfoList[j]].NOT_NEED_STORY_EVENT_ID != -1)
                        {
                            if (IsGet(storyEventParamList.param[UniqueObject<CharacterManager>.instance.priorityInfoList[j]].NOT_NEED_STORY_EVENT_ID))
                                continue;
                        }

                        Debug.Log("アイテムから会話イベントを発生させました。 : " + UniqueObject<CharacterManager>.instance.priorityInfoList[j]);
                        // The first qualifying priority row is returned through
                        // GetStoryParamFromID, which also applies that row's side effects. The
                        // order of priorityInfoList therefore decides which row wins when several
                        // qualify.
                        return GetStoryParamFromID(UniqueObject<CharacterManager>.instance.priorityInfoList[j]);
                    }
                }
            }
        }


        //該当する場所にいるキャラたち取得
        UniqueObject<CharacterManager>.instance.GetPlaceCharacter(place, false, true);
        // GetPlaceCharacter is called for its effect on characterIdList, which is read next as the
        // characters present at the place. If that list is empty, no ordinary event is drawn.
        if (UniqueObject<CharacterManager>.instance.characterIdList.Count == 0)
        {
            return null;
        }

        //--------------
        //普通の会話イベントを探す


        UniqueObject<RandomEntry>.instance.Init();

        // The second pass takes every daytime row in today's range at this place whose character
        // appears in characterIdList and which passes the same gates as the priority pass. Each
        // such row is added to RandomEntry with the value 1. Because the add sits inside the loop
        // over characterIdList, a character id listed twice adds its row twice.
        for (int entry = 0; entry < storyEventParamList.param.Count; entry++)
        {
            /*日中か。場所がカッコ内か。日付に今日が含まれるか。*/
            if (storyEventParamList.param[entry].IS_NIGHT == false &&
                storyEventParamList.param[entry].DAY_START <= UniqueObject<DayManager>.instance.GetDay() &&
                UniqueObject<DayManager>.instance.GetDay() <= storyEventParamList.param[entry].DAY_END &&
                storyEventParamList.param[entry].PLACE == place)
            {
                //アップデート日にゃ示す客にいるかどうか
                for (int charaIndex = 0; charaIndex < UniqueObject<CharacterManager>.instance.characterIdList.Count; charaIndex++)
                {
                    if (UniqueObject<CharacterManager>.instance.characterIdList[charaIndex] == UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[entry].CHARA) &&
                        !storyInfoList[UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[entry].CHARA)].isGet[GetStoryIndexFromID(UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[entry].CHARA), storyEventParamList.param[entry].STORY_ID)] &&
                        !AlreadyStockStory(storyEventParamList.param[entry].CHARA, storyEventParamList.param[entry].STORY_ID) &&
                        IsGet(storyEventParamList.param[entry].NEED_STORY_EVENT_ID[0], storyEventParamList.param[entry].NEED_STORY_EVENT_ID[1]))
                    {
                        if (storyEventParamList.param[entry].NEED_OMOIDE_EVENT_ID_NOON == -1 || UniqueObject<OdekakeManager>.instance.odekakeEventCount[storyEventParamList.param[entry].NEED_OMOIDE_EVENT_ID_NOON] != 0)
                        {
                            if (!UniqueObject<OdekakeManager>.instance.exsistStory(storyEventParamList.param[entry].CHARA, storyEventParamList.param[entry].STORY_ID))
                            {
                                if(UniqueObject<DayManager>.instance.loopCount == 0 && storyEventParamList.param[entry].NOT_NEED_STORY_EVENT_ID != -1)
                                {
                                    if (IsGet(storyEventParamList.param[entry].NOT_NEED_STORY_EVENT_ID))
                                        continue;
                                }

                                UniqueObject<RandomEntry>.instance.Add(entry, 1);
                            }
                        }
                    }
                }
            }
        }

        //この時点でテーブル上の投票値に沿った抽選済
        //残る値があるべきか調べる
        //残る値があれば返す
        //無ければなにも返さない

        int storyIdResult = UniqueObject<RandomEntry>.instance.Get();
        // Get returns -1 when no entry can be returned, and null then means no event happens.
        // Otherwise the result is a row index into storyEventParamList.
        if (storyIdResult == -1)
            return null;

        return GetStoryParamFromID(storyIdResult);
    }

    /// <summary>
    /// Commits a row as the chosen daytime event. It marks that character as having had today's
    /// event, adds 1 to addFriendPoint when STORY_ID equals the character's last story id from
    /// GetStoryMaxID, and unlocks the ADD_PLACE and ADD_CHARA names. It does not mark the story as
    /// obtained; OnIsGet does that.
    /// </summary>
    public Entity_StoryEventParam.Param GetStoryParamFromID(int index)
    {
        int charaId = UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[index].CHARA);

        //対象キャラが本日ストーリーイベント発動済みにする
        isTodayCharaStoryEvent[charaId] = true;

        //親密度加算判定キャラならば加算する
        if (storyEventParamList.param[index].STORY_ID == GetStoryMaxID(charaId))
        {
            UniqueObject<CharacterManager>.instance.charaInfoList[charaId].addFriendPoint += 1;
        }

        for (int i = 0; i < storyEventParamList.param[index].ADD_PLACE.Length; i++)
        {
            UniqueObject<PlaceManager>.instance.AddPlaceList(UniqueObject<PlaceManager>.instance.GetPlaceID(storyEventParamList.param[index].ADD_PLACE[i], false));
        }

        for (int i = 0; i < storyEventParamList.param[index].ADD_CHARA.Length; i++)
        {
            int addCharaID = UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[index].ADD_CHARA[i]);
            // Character names that resolve to -1 are skipped.
            if (addCharaID == -1)
                continue;
            UniqueObject<CharacterManager>.instance.AddCharacterList(addCharaID);
        }

        return storyEventParamList.param[index];
    }

    /// <summary>
    /// Tutorial events are the rows whose DAY_START and DAY_END are both -100 and whose outing
    /// condition passes. They are returned in sheet order and marked as obtained right away,
    /// whereas the daytime and night searches leave that to the caller.
    /// </summary>
    public List<Entity_StoryEventParam.Param> SearchStoryEvent_tutorial()
    {
        List<Entity_StoryEventParam.Param> tutorialEvent = new List<Entity_StoryEventParam.Param>();
        List<int> tutorialEventNumberList = new List<int>();
        tutorialEvent.Clear();
        tutorialEventNumberList.Clear();

        for (int i = 0; i < storyEventParamList.param.Count; i++)
        {
            if (storyEventParamList.param[i].DAY_START == -100 && storyEventParamList.param[i].DAY_END == -100)
            {
                if (storyEventParamList.param[i].NEED_OMOIDE_EVENT_ID_NOON == -1 || UniqueObject<OdekakeManager>.instance.odekakeEventCount[storyEventParamList.param[i].NEED_OMOIDE_EVENT_ID_NOON] != 0)
                {
                    tutorialEvent.Add(storyEventParamList.param[i]);
                    tutorialEventNumberList.Add(i);
                }
            }
        }

        for (int i = 0; i < tutorialEventNumberList.Count; i++)
        {
            int charaId = UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[tutorialEventNumberList[i]].CHARA);
            OnIsGet(charaId,GetStoryIndexFromID(charaId, storyEventParamList.param[tutorialEventNumberList[i]].STORY_ID));
        }

        return tutorialEvent;
    }

    /// <summary>
    /// Builds today's night event list: rows with IS_NIGHT set and today within range, enough
    /// photos, not yet obtained, and with their required stories and outing condition met. Chosen
    /// rows unlock places and characters here, and the list is returned sorted by ORDER.
    /// </summary>
    public List<Entity_StoryEventParam.Param> SearchStoryEvent_night()
    {
        Debug.Log("夜イベント生成");
        List<Entity_StoryEventParam.Param> nightEvent = new List<Entity_StoryEventParam.Param>();
        List<int> nightEventNumberList = new List<int>();
        nightEvent.Clear();
        nightEventNumberList.Clear();

        for (int i = 0; i < storyEventParamList.param.Count; i++)
        {
            if (storyEventParamList.param[i].IS_NIGHT == true &&
                storyEventParamList.param[i].DAY_START <= UniqueObject<DayManager>.instance.GetDay() &&
                UniqueObject<DayManager>.instance.GetDay() <= storyEventParamList.param[i].DAY_END)
            {
                // A NEED_PHOTO_POINT of 0 means no photo requirement. Otherwise GetPhotoNum must
                // reach it; for example, a requirement of 3 with 2 photos skips the row.
                if (storyEventParamList.param[i].NEED_PHOTO_POINT != 0)
                {
                    if (UniqueObject<CollectionManager>.instance.GetPhotoNum() < storyEventParamList.param[i].NEED_PHOTO_POINT)
                    {
                        continue;
                    }
                }

                bool isGetEvent = storyInfoList[UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[i].CHARA)].isGet[GetStoryIndexFromID(UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[i].CHARA), storyEventParamList.param[i].STORY_ID)];

                //『ループは続くし』の時イベントをもう獲得しているなら続きはないので強制的にisGetEvent = trueにする
                if (UniqueObject<DayManager>.instance.loopCount >= 1)
                {
                    // From the first loop onward, an already obtained row can be offered again
                    // once, if it is flagged IS_SECOND and its isGetLoop flag is still false.
                    // After OnIsGet sets isGetLoop during a loop, the row is excluded again.
                    if (isGetEvent == true)
                    {
                        //獲得済で
                        if (storyInfoList[UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[i].CHARA)].isGetLoop[GetStoryIndexFromID(UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[i].CHARA), storyEventParamList.param[i].STORY_ID)] == false)
                            if (storyEventParamList.param[i].IS_SECOND == true)
                                isGetEvent = false;
                    }
                }

                if (isGetEvent == false && IsGet(storyEventParamList.param[i].NEED_STORY_EVENT_ID[0], storyEventParamList.param[i].NEED_STORY_EVENT_ID[1]))
                {
                    if (storyEventParamList.param[i].NEED_OMOIDE_EVENT_ID_NOON == -1 || UniqueObject<OdekakeManager>.instance.odekakeEventCount[storyEventParamList.param[i].NEED_OMOIDE_EVENT_ID_NOON] != 0)
                    {
                        nightEvent.Add(storyEventParamList.param[i]);
                        nightEventNumberList.Add(i);
                    }
                }
            }
        }

        for (int i = 0; i < nightEventNumberList.Count; i++)
        {
            int charaId = UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[nightEventNumberList[i]].CHARA);

            // isGetEvent is true only for stories not yet in isGet, so rows offered again through
            // IS_SECOND do not unlock their places or characters a second time. The friend point
            // is still added for both kinds when the row holds the character's last story id.
            bool isGetEvent = true;
            if (storyInfoList[charaId].isGet[UniqueObject<StoryManager>.instance.GetStoryIndexFromID(charaId, storyEventParamList.param[nightEventNumberList[i]].STORY_ID)])
            {
                isGetEvent = false;
            }

            //親密度加算判定キャラならば加算する
            if (storyEventParamList.param[nightEventNumberList[i]].STORY_ID == GetStoryMaxID(charaId))
            {
                UniqueObject<CharacterManager>.instance.charaInfoList[charaId].addFriendPoint += 1;
            }

            if (isGetEvent)
            {
                for (int j = 0; j < storyEventParamList.param[nightEventNumberList[i]].ADD_PLACE.Length; j++)
                {
                    int placeId = UniqueObject<PlaceManager>.instance.GetPlaceID(storyEventParamList.param[nightEventNumberList[i]].ADD_PLACE[j], false);
                    // Place and character names that resolve to -1 are skipped.
                    if (placeId == -1)
                        continue;
                    UniqueObject<PlaceManager>.instance.AddPlaceList(placeId);
                }

                for (int j = 0; j < storyEventParamList.param[nightEventNumberList[i]].ADD_CHARA.Length; j++)
                {
                    int addCharaID = UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[nightEventNumberList[i]].ADD_CHARA[j]);
                    if (addCharaID == -1)
                        continue;
                    UniqueObject<CharacterManager>.instance.AddCharacterList(addCharaID);
                }
            }

        }

        // Sorts ascending by ORDER. List.Sort is not stable, so rows with equal ORDER may come out
        // in any relative order.
        nightEvent.Sort((Entity_StoryEventParam.Param a, Entity_StoryEventParam.Param b) => { return a.ORDER - b.ORDER; });

        return nightEvent;
    }

    /// <summary>
    /// Returns the first row matching both the name and the story id, or null when no row matches.
    /// </summary>
    public Entity_StoryEventParam.Param GetStoryEventParam(string charaName, int storyId)
    {
        for (int i = 0; i < storyEventParamList.param.Count; i++)
        {
            if (storyEventParamList.param[i].CHARA == charaName && storyEventParamList.param[i].STORY_ID == storyId)
            {
                return storyEventParamList.param[i];
            }
        }

        return null;
    }

    /// <summary>
    /// 本日ストーリーイベント発動済の情報をリセットする
    /// </summary>
    public void ResetIsTodayCharaStoryEvent()
    {
        for (int i = 0; i < isTodayCharaStoryEvent.Length; i++)
        {
            isTodayCharaStoryEvent[i] = false;
        }
    }

    /// <summary>
    /// ストーリーイベントのIDを返す
    /// </summary>
    /// <param name="charaSheetIndex"></param>
    /// <param name="storyNum"></param>
    /// <returns></returns>
    public int GetStoryEventID(int charaSheetIndex, int storyNum)
    {
        // Maps a 0-based story number to its STORYID by counting runs of equal STORYID down the
        // sheet, the reverse of GetStoryIndexFromID. For STORYIDs [3,3,5,5,8], storyNum 1 gives 5
        // and storyNum 2 gives 8. storyNum 0, or a number past the last run, falls through to the
        // first row's id, 3.
        int storyEventNum = 0;
        int storyEventID = storyDataParamList.sheets[charaSheetIndex].list[0].STORYID;
        for (int i = 0; i < storyDataParamList.sheets[charaSheetIndex].list.Count; i++)
        {
            if (storyEventID != storyDataParamList.sheets[charaSheetIndex].list[i].STORYID)
            {
                storyEventID = storyDataParamList.sheets[charaSheetIndex].list[i].STORYID;
                storyEventNum++;
                if (storyEventNum == storyNum)
                {
                    return storyEventID;
                }
            }
        }

        return storyDataParamList.sheets[charaSheetIndex].list[0].STORYID;
    }

    /// <summary>
    /// Returns the PLACE of the first row whose COLLECTION equals id, or null when no row matches.
    /// </summary>
    public string GetPlaceFromCollectionID(int id)
    {
        for (int i = 0; i < storyEventParamList.param.Count; i++)
        {
            if (storyEventParamList.param[i].COLLECTION == id)
            {
                return storyEventParamList.param[i].PLACE;
            }
        }

        return null;
    }

    //レベルデザイン補正用
    public void FixStory()
    {
        // Re-applies the rewards of every obtained story whose STORY_ID is nonzero. It unlocks
        // places that are not yet visitable and adds characters that CharacterManager marks both
        // isLock and isGet. It also raises a zero collection count to 1 and grants the item if it
        // is not owned. Each reward is guarded by a check of the current state before it is
        // applied.
        for (int i = 0; i < storyEventParamList.param.Count; i++)
        {
            if (storyEventParamList.param[i].STORY_ID == 0)
            {
                //STORY_ID = 0は条件付で表示するので無視
                continue;
            }

            if (storyInfoList[UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[i].CHARA)].isGet[GetStoryIndexFromID(UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[i].CHARA), storyEventParamList.param[i].STORY_ID)])
            {
                for (int j = 0; j < storyEventParamList.param[i].ADD_PLACE.Length; j++)
                {
                    if (UniqueObject<PlaceManager>.instance.GetPlaceID(storyEventParamList.param[i].ADD_PLACE[j], false) == -1)
                        continue;
                    if (UniqueObject<PlaceManager>.instance.isVivitable(UniqueObject<PlaceManager>.instance.GetPlaceID(storyEventParamList.param[i].ADD_PLACE[j], false), true))
                        continue;

                    UniqueObject<PlaceManager>.instance.AddPlaceList(UniqueObject<PlaceManager>.instance.GetPlaceID(storyEventParamList.param[i].ADD_PLACE[j], false));
                }
                for (int j = 0; j < storyEventParamList.param[i].ADD_CHARA.Length; j++)
                {
                    int addCharaID = UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[i].ADD_CHARA[j]);
                    if (addCharaID == -1)
                        continue;

                    if (UniqueObject<CharacterManager>.instance.charaInfoList[addCharaID].isLock == true && UniqueObject<CharacterManager>.instance.charaInfoList[addCharaID].isGet == true)
                    {
                        UniqueObject<CharacterManager>.instance.AddCharacterList(addCharaID);
                    }
                }

                if (storyEventParamList.param[i].COLLECTION != -1 && UniqueObject<CollectionManager>.instance.collectionCount[storyEventParamList.param[i].COLLECTION] == 0)
                {
                    UniqueObject<CollectionManager>.instance.collectionCount[storyEventParamList.param[i].COLLECTION] = 1;
                }

                if (storyEventParamList.param[i].ITEM != -1 && UniqueObject<ItemManager>.instance.IsGetItem(storyEventParamList.param[i].ITEM) == false)
                {
                    UniqueObject<ItemManager>.instance.AddItem(storyEventParamList.param[i].ITEM, 1);
                }
            }
        }
    }

    //デバック　当たり判定用
    public void OpenAllStory()
    {
        // Debug helper that marks every story as obtained and viewed; isGetLoop is left unchanged.
        for (int i = 0; i < storyInfoList.Length; i++)
        {
            for (int j = 0; j < storyInfoList[i].isGet.Length; j++)
            {
                storyInfoList[i].isGet[j] = true;
                storyInfoList[i].isView[j] = true;
            }
        }
    }

    /// <summary>
    /// 対象キャラのストーリー達成度を返す
    /// </summary>
    /// <param name="charID"></param>
    /// <returns></returns>
    public float GetStoryProgress(int charID)
    {
        // Viewed fraction from 0 to 1, computed with float division: 2 viewed out of 5 stories
        // gives 0.4. GetStoryMax returns at least 1, so the divisor is never zero.
        float openStoryCount = GetOpenStoryCount(charID);
        float storyMax = GetStoryMax(charID);
        return openStoryCount / storyMax;
    }

    /// <summary>
    /// 対象キャラの獲得済ストーリーの数
    /// </summary>
    /// <param name="charID"></param>
    /// <returns></returns>
    public int GetOpenStoryCount(int charID)
    {
        int storyNum = 0;
        // Counts isView flags, not isGet, across the character's story slots.
        for (int i = 0; i < GetStoryMax(charID); i++)
        {
            if(storyInfoList[charID].isView[i] == true)
            {
                storyNum++;
            }
        }
        return storyNum;
    }

    /// <summary>
    /// ストーリーの最大数
    /// </summary>
    /// <returns></returns>
    public int GetAllStoryNum()
    {
        // Total number of story slots across all named characters, taken from the lengths of the
        // isView arrays that Load allocated.
        int storyNum = 0;
        for (int i = 0; i < storyInfoList.Length; i++)
        {
            storyNum += storyInfoList[i].isView.Length;
        }
        return storyNum;
    }

    /// <summary>
    /// 獲得済みストーリーの数
    /// </summary>
    /// <returns></returns>
    public int GetViewStoryNum()
    {
        // Counts viewed slots across all characters; this is the numerator that matches
        // GetAllStoryNum.
        int storyNum = 0;
        for (int i = 0; i < storyInfoList.Length; i++)
        {
            for (int j = 0; j < storyInfoList[i].isView.Length; j++)
            {
                if(storyInfoList[i].isView[j] == true)
                {
                    storyNum++;
                }
            }
        }
        return storyNum;
    }

    /// <summary>
    /// Marks each non-null row in the list as obtained, resolving the row's character id and
    /// per-character story index first.
    /// </summary>
    public void OnIsGet(List<Entity_StoryEventParam.Param> storyEventParam_result)
    {
        for (int i = 0; i < storyEventParam_result.Count; i++)
        {
            if (storyEventParam_result[i] == null)
                continue;

            int charID = UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParam_result[i].CHARA);
            int storyIndex = GetStoryIndexFromID(charID, storyEventParam_result[i].STORY_ID);
            OnIsGet(charID, storyIndex);
        }
    }

    /// <summary>
    /// Single-row form of the list overload, taking a row index into storyEventParamList.
    /// </summary>
    public void OnIsGet(int storyParamIndex)
    {
        int storyIndex = GetStoryIndexFromID(UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[storyParamIndex].CHARA), storyEventParamList.param[storyParamIndex].STORY_ID);
        int charaID = UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[storyParamIndex].CHARA);
        OnIsGet(charaID, storyIndex);
    }

    /// <summary>
    /// 新たにストーリーを取得状態にし、それが未取得だったか、返す
    /// </summary>
    /// <param name="charaID"></param>
    /// <param name="storyIndex"></param>
    /// <returns></returns>
    public bool OnIsGet(int charaID, int storyIndex)
    {
        //未取得か返す
        bool isGetLocal = true;
        // Returns false only when loopCount is at least 1 and the story was already in isGet,
        // meaning it was obtained before the loop. Any call during a loop also sets isGetLoop.
        // isGet and isView are set on every call, so with loopCount 0 the result is true even for
        // a repeat.
        if (UniqueObject<DayManager>.instance.loopCount >= 1)
        {
            if (storyInfoList[charaID].isGet[storyIndex] == true)
            {
                //本編側で獲得している
                isGetLocal = false;
            }

            //ループで取得した
            storyInfoList[charaID].isGetLoop[storyIndex] = true;
        }
        storyInfoList[charaID].isGet[storyIndex] = true;
        storyInfoList[charaID].isView[storyIndex] = true;

        return isGetLocal;
    }

    public void ResetIsGetLoop()
    {
        // Clears every isGetLoop flag so that IS_SECOND night stories pass the night check again;
        // isGet and isView are kept.
        for (int i = 0; i < storyInfoList.Length; i++)
        {
            for (int j = 0; j < storyInfoList[i].isGetLoop.Length; j++)
            {
                storyInfoList[i].isGetLoop[j] = false;
            }
        }
    }

    /// <summary>
    /// ２つのストーリーが両方とも獲得しているか返す
    /// </summary>
    /// <param name="storyParamIndex1"></param>
    /// <param name="storyParamIndex2"></param>
    /// <returns></returns>
    public bool IsGet(int storyParamIndex1, int storyParamIndex2)
    {
        // Both arguments are row indices into storyEventParamList, not story ids, and -1 means the
        // slot has no requirement. (4, -1) checks only row 4, and (-1, -1) returns true.
        if (storyParamIndex1 != -1)
        {
            if (!IsGet(storyParamIndex1))
            {
                return false;
            }
        }

        if (storyParamIndex2 != -1)
        {
            if (!IsGet(storyParamIndex2))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 対象のidのストーリーが獲得しているか返す
    /// </summary>
    /// <param name="storyParamIndex"></param>
    /// <returns></returns>
    public bool IsGet(int storyParamIndex)
    {
        // Resolves the row's character and per-character index, then reads isGet; storyParamIndex
        // must be a valid row.
        int storyIndex = GetStoryIndexFromID(UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[storyParamIndex].CHARA), storyEventParamList.param[storyParamIndex].STORY_ID);
        return storyInfoList[UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[storyParamIndex].CHARA)].isGet[storyIndex];
    }

    /// <summary>
    /// 特定ストーリーが獲得済みか取得
    /// </summary>
    /// <param name="charName"></param>
    /// <param name="storyID"></param>
    /// <returns></returns>
    public bool IsGet(string charName, int storyID)
    {
        // Unlike the row-index form, this returns false for an unknown name or story id instead of
        // indexing with -1.
        int charaId = UniqueObject<CharacterManager>.instance.GetCharaId(charName);

        //キャラが見つからず
        if (charaId == -1)
            return false;


        int storyIndex = GetStoryIndexFromID(charaId, storyID);

        //イベントが見つからず
        if (storyIndex == -1)
            return false;

        return storyInfoList[charaId].isGet[storyIndex];
    }

    /// <summary>
    /// 対象キャラ内でのストーリーの順番を返す
    /// </summary>
    /// <param name="charaSheetIndex"></param>
    /// <param name="storyId"></param>
    /// <returns></returns>
    public int GetStoryIndexFromID(int charaSheetIndex, int storyId)
    {
        // Counts runs of equal STORYID down the character's sheet and returns the run number of
        // the first row with storyId. For STORYIDs [3,3,5,5,5,8], id 3 gives 0, id 5 gives 1 and
        // id 8 gives 2. An id absent from the sheet gives -1 and, in debug builds, an error log. A
        // STORYID that reappears after a different id starts a new run.
        int storyNowNum = 0;
        int lastStoryId = storyDataParamList.sheets[charaSheetIndex].list[0].STORYID;
        for (int i = 0; i < storyDataParamList.sheets[charaSheetIndex].list.Count; i++)
        {
            if (lastStoryId != storyDataParamList.sheets[charaSheetIndex].list[i].STORYID)
            {
                lastStoryId = storyDataParamList.sheets[charaSheetIndex].list[i].STORYID;
                storyNowNum++;
            }

            if (storyDataParamList.sheets[charaSheetIndex].list[i].STORYID == storyId)
            {
                return storyNowNum;
            }
        }

        if (Debug.isDebugBuild)
        {
            Debug.LogError("該当する会話イベントが見つかりません キャラID : " + charaSheetIndex + " ストーリーID : " + storyId);
        }

        return -1;
    }

    /// <summary>
    /// 対象キャラのストーリーの数を返す
    /// </summary>
    /// <param name="charaSheetIndex"></param>
    /// <returns></returns>
    public int GetStoryMax(int charaSheetIndex)
    {
        // Number of STORYID runs in the sheet: [3,3,5,5,5,8] has two changes plus the first run,
        // which gives 3. Load uses this as each storyInfoList array's length, which keeps indices
        // from GetStoryIndexFromID in range.
        int storyNowNum = 0;
        int lastStoryId = storyDataParamList.sheets[charaSheetIndex].list[0].STORYID;
        for (int i = 0; i < storyDataParamList.sheets[charaSheetIndex].list.Count; i++)
        {
            if (lastStoryId != storyDataParamList.sheets[charaSheetIndex].list[i].STORYID)
            {
                lastStoryId = storyDataParamList.sheets[charaSheetIndex].list[i].STORYID;
                storyNowNum++;
            }
        }

        return storyNowNum + 1;
    }

    /// <summary>
    /// 対象の場所にストーリーがあるか返す
    /// </summary>
    /// <param name="place"></param>
    /// <param name="charID"></param>
    /// <param name="isMapMenu"></param>
    /// <returns></returns>
    public bool HasStory(string place, int charID, bool isMapMenu = false)
    {
        // Reports whether the character has an unobtained daytime story at the place that passes
        // the photo, required-story, outing and NOT_NEED checks. With isMapMenu, only IS_MAIN rows
        // count, and a row whose DAY_START and DAY_END are both -1 counts on any day. Otherwise
        // today must lie within the row's range.
        for (int storyParamIndex = 0; storyParamIndex < storyEventParamList.param.Count; storyParamIndex++)
        {
            if (storyEventParamList.param[storyParamIndex].PLACE == place &&
            storyEventParamList.param[storyParamIndex].IS_NIGHT == false &&
            charID == UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[storyParamIndex].CHARA))
            {
                if (storyEventParamList.param[storyParamIndex].NEED_PHOTO_POINT != 0)
                {
                    if (UniqueObject<CollectionManager>.instance.GetPhotoNum() < storyEventParamList.param[storyParamIndex].NEED_PHOTO_POINT)
                    {
                        continue;
                    }
                }

                if (storyInfoList[UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[storyParamIndex].CHARA)].isGet[GetStoryIndexFromID(UniqueObject<CharacterManager>.instance.GetCharaId(storyEventParamList.param[storyParamIndex].CHARA), storyEventParamList.param[storyParamIndex].STORY_ID)] == false &&
                    IsGet(storyEventParamList.param[storyParamIndex].NEED_STORY_EVENT_ID[0], storyEventParamList.param[storyParamIndex].NEED_STORY_EVENT_ID[1]))
                {
                    if (storyEventParamList.param[storyParamIndex].NEED_OMOIDE_EVENT_ID_NOON == -1 || UniqueObject<OdekakeManager>.instance.odekakeEventCount[storyEventParamList.param[storyParamIndex].NEED_OMOIDE_EVENT_ID_NOON] != 0)
                    {
                        if (UniqueObject<DayManager>.instance.loopCount == 0 && storyEventParamList.param[storyParamIndex].NOT_NEED_STORY_EVENT_ID != -1)
                        {
                            if (IsGet(storyEventParamList.param[storyParamIndex].NOT_NEED_STORY_EVENT_ID))
                                continue;
                        }
                        if (isMapMenu)
                        {
                            if (storyEventParamList.param[storyParamIndex].IS_MAIN == true)
                            {
                                if (storyEventParamList.param[storyParamIndex].DAY_START == -1 && storyEventParamList.param[storyParamIndex].DAY_END == -1)
                                {
                                    return true;
                                }
                                else if (storyEventParamList.param[storyParamIndex].DAY_START <= UniqueObject<DayManager>.instance.GetDay() && storyEventParamList.param[storyParamIndex].DAY_END >= UniqueObject<DayManager>.instance.GetDay())
                                {
                                    return true;
                                }
                            }
                        }//マップメニュー表示用だけ
                        else if (storyEventParamList.param[storyParamIndex].DAY_START <= UniqueObject<DayManager>.instance.GetDay() && storyEventParamList.param[storyParamIndex].DAY_END >= UniqueObject<DayManager>.instance.GetDay())
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    public string GetStoryTitle(int charID, int storyID)
    {
        // Finds the title row whose id equals storyID and whose name equals the character's name
        // from CharacterManager. The localized string is keyed by that row's position, not its id:
        // a match at row 7 reads "NAME_STORY_7". Returns an empty string when nothing matches.
        Entity_StoryTitleTable storyTitleList = storyTitleTable;

        for (int paramIndex = 0; paramIndex < storyTitleList.param.Count; paramIndex++)
        {
            if (storyTitleList.param[paramIndex].id == storyID && storyTitleList.param[paramIndex].name == UniqueObject<CharacterManager>.instance.GetName(charID))
            {
                return UniqueObject<LocalizeManager>.instance.GetString("NAME_STORY_" + paramIndex);
            }
        }

        if (Debug.isDebugBuild)
        {
            Debug.LogWarning("キャラID" + charID + "のストーリー" + storyID + "のタイトルは存在しません。");
        }

        return "";
    }

    /// <summary>
    /// The loop only follows changes in STORYID, so it ends on the sheet's last row id; for
    /// [3,3,5,8] that is 8. GetStoryParamFromID and SearchStoryEvent_night compare against this
    /// value to grant the friend point for the last story.
    /// </summary>
    private int GetStoryMaxID(int charaSheetIndex)
    {
        int lastStoryId = storyDataParamList.sheets[charaSheetIndex].list[0].STORYID;
        for (int i = 0; i < storyDataParamList.sheets[charaSheetIndex].list.Count; i++)
        {
            if (lastStoryId != storyDataParamList.sheets[charaSheetIndex].list[i].STORYID)
            {
                lastStoryId = storyDataParamList.sheets[charaSheetIndex].list[i].STORYID;
            }
        }

        return lastStoryId;
    }

    /// <summary>
    /// Writes the daily flags under one key, and each character's three arrays under keys suffixed
    /// with the character index, such as storyInfoList_isGet0. Load reads the same keys, so the
    /// character order must be the same at save and load.
    /// </summary>
    public void Save()
    {
        UniqueObject<SaveManager>.instance.Write("isTodayCharaStoryEvent", isTodayCharaStoryEvent);
        for (int charaIndex = 0; charaIndex < storyInfoList.Length; charaIndex++)
        {
            UniqueObject<SaveManager>.instance.Write("storyInfoList_isGet" + charaIndex, storyInfoList[charaIndex].isGet);
            UniqueObject<SaveManager>.instance.Write("storyInfoList_isGetLoop" + charaIndex, storyInfoList[charaIndex].isGetLoop);
            UniqueObject<SaveManager>.instance.Write("storyInfoList_isView" + charaIndex, storyInfoList[charaIndex].isView);
        }
    }

    public void Load()
    {
        // Fresh arrays are allocated every time: the daily flags are sized by charaParamList, and
        // the story flags for GetNamedCharaNum characters are each sized by GetStoryMax. A new
        // bool array already starts all false, so the clearing loops only restate that.
        isTodayCharaStoryEvent = new bool[UniqueObject<CharacterManager>.instance.charaParamList.param.Count];
        ResetIsTodayCharaStoryEvent();

        storyInfoList = new StoryInfo[UniqueObject<CharacterManager>.instance.GetNamedCharaNum()];
        for (int charaIndex = 0; charaIndex < storyInfoList.Length; charaIndex++)
        {
            storyInfoList[charaIndex] = new StoryInfo();

            storyInfoList[charaIndex].isGet = new bool[GetStoryMax(charaIndex)];
            for (int j = 0; j < storyInfoList[charaIndex].isGet.Length; j++)
            {
                storyInfoList[charaIndex].isGet[j] = false;
            }

            storyInfoList[charaIndex].isGetLoop = new bool[GetStoryMax(charaIndex)];
            for (int j = 0; j < storyInfoList[charaIndex].isGetLoop.Length; j++)
            {
                storyInfoList[charaIndex].isGetLoop[j] = false;
            }

            storyInfoList[charaIndex].isView = new bool[GetStoryMax(charaIndex)];
            for (int j = 0; j < storyInfoList[charaIndex].isView.Length; j++)
            {
                storyInfoList[charaIndex].isView[j] = false;
            }
        }

        // The daily-flag key in PlayerPrefs is taken as proof that a save exists. When it does,
        // each character's arrays are read into temporaries of the current size and copied element
        // by element into storyInfoList.
        if (PlayerPrefs.HasKey("isTodayCharaStoryEvent"))
        {
            UniqueObject<SaveManager>.instance.Read("isTodayCharaStoryEvent", ref isTodayCharaStoryEvent);
            for (int charaIndex = 0; charaIndex < storyInfoList.Length; charaIndex++)
            {
                bool[] isGetList = new bool[GetStoryMax(charaIndex)];
                bool[] isGetListLoop = new bool[GetStoryMax(charaIndex)];
                bool[] isViewList = new bool[GetStoryMax(charaIndex)];
                UniqueObject<SaveManager>.instance.Read("storyInfoList_isGet" + charaIndex, ref isGetList);
                UniqueObject<SaveManager>.instance.Read("storyInfoList_isGetLoop" + charaIndex, ref isGetListLoop);
                UniqueObject<SaveManager>.instance.Read("storyInfoList_isView" + charaIndex, ref isViewList);

                for (int storyIndex = 0; storyIndex < isGetList.Length; storyIndex++)
                {
                    storyInfoList[charaIndex].isGet[storyIndex] = isGetList[storyIndex];
                }

                for (int storyIndex = 0; storyIndex < isGetListLoop.Length; storyIndex++)
                {
                    storyInfoList[charaIndex].isGetLoop[storyIndex] = isGetListLoop[storyIndex];
                }

                for (int storyIndex = 0; storyIndex < isViewList.Length; storyIndex++)
                {
                    storyInfoList[charaIndex].isView[storyIndex] = isViewList[storyIndex];
                }
            }
            return;
        }

        // With no save, the game starts in tutorial mode and the help screen opens. DOTween fades
        // helpTopImage from its current alpha to 0 over 1 second and then hides it.
        UniqueObject<GameManager>.instance.isTutorial = true;

        helpManagerObj.SetActive(true);
        helpTopImage.gameObject.SetActive(true);
        DG.Tweening.DOTween.ToAlpha(() => helpTopImage.color, color => helpTopImage.color = color, 0f, 1f).OnComplete(() => helpTopImage.gameObject.SetActive(false));
    }

    /// <summary>
    /// Per-character flag arrays of equal length: isGet marks obtained stories and gates the
    /// searches, isView feeds progress and totals, and isGetLoop records stories obtained while
    /// loopCount is at least 1.
    /// </summary>
    [Serializable]
    public class StoryInfo
    {
        public bool[] isGet;
        public bool[] isGetLoop;
        public bool[] isView;
    }

    /// <summary>
    /// helpManagerObj and helpTopImage are shown by Load only when no save exists.
    /// </summary>
    public GameObject helpManagerObj;

    public Image helpTopImage;
    /// <summary>
    /// While this canvas is active, Update shows the rest of the current line at once and ignores
    /// clicks.
    /// </summary>
    public Canvas screenShotCanvas;
    /// <summary>
    /// Cleared by StoryEnd; no code shown here sets it to true.
    /// </summary>
    public bool validStart = false;
}

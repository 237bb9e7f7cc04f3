/*
 * Fills a character detail popup with a name, an explanation, an animated portrait, a grid of
 * story entries and, for character index 0 only, three ending buttons. OpenDetailWindow rebuilds
 * all of it from the manager singletons on each call: it destroys the entries cloned on the last
 * call and clones the hidden template once per story. Tapping an unlocked entry opens the story
 * view for that event, and the ending buttons pass an ending number to EndingStoryManager. Update
 * moves and tilts the portrait only while isAnimMove is set.
 */
using System;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ViewObserver_CharacterPopup : MonoBehaviour
{
    /// <summary>
    /// Template for one story entry. Child 0 holds the button with the title text at its child 1,
    /// child 1 is the lock cover, and child 2's first child is the place icon.
    /// </summary>
    public GameObject       copyObj;
    public Text             nameText;
    public Image            charaImage;
    public Text             storyNumText;
    public Text             charExplain;

    Sprite                  animSprite;
    float                   animTime = 0;

    public GridLayoutGroup  gridLayoutGroup;

    //揺らす
    bool isAnimMove = false;
    /// <summary>
    /// Offset added to initPos while the portrait sways; Update accumulates it each frame and
    /// OpenDetailWindow zeroes it.
    /// </summary>
    public Vector3 velocity = Vector3.zero;
    public Vector3 initPos;

    /// <summary>
    /// Seconds of sway elapsed, used as the phase of the cosine and sine terms in Update.
    /// </summary>
    public float moveTime = 0;

    public ViewObserver_Story storyScript;
    public ViewObserver_Character charaScript;

    public GameObject cloaseButtonObj;
    public ScrollRect scrollRect;

    public Button goodEndButton;
    public Button goodVer2EndButton;
    public Button normalEndButton;
    public Sprite hideGoodVer2Sprite;
    public Sprite hideGoodSprite;
    public Sprite hideNormalSprite;
    public Sprite goodVer2Sprite;
    public Sprite goodSprite;
    public Sprite normalSprite;

    /// <summary>
    /// Indexed directly by charaIndex, so OpenDetailWindow needs an index from 0 to 14.
    /// </summary>
    string[] spriteName = new string[]
    {
        "CharacterList01",
        "CharacterList02",
        "CharacterList03",
        "CharacterList04",
        "CharacterList05",
        "CharacterList06",
        "CharacterList07",
        "CharacterList08",
        "CharacterList09",
        "CharacterList10",
        "CharacterList11",
        "CharacterList12",
        "CharacterList13",
        "CharacterList14",
        "CharacterList15",
    };

    /// <summary>
    /// Clones made by the last OpenDetailWindow call, kept so the next call can destroy them before
    /// building new ones.
    /// </summary>
    List<GameObject> nodeObjList = new List<GameObject>();

    void Start()
    {
        // The template stays inactive so it never shows as an entry itself; clones are activated
        // one by one.
        this.copyObj.SetActive(false);

        // The scale is set before initPos is captured, and OpenDetailWindow moves the portrait
        // back to this position.
        charaImage.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
        initPos = this.charaImage.transform.localPosition;
        // Pressing down on the close button plays GameManager's press motion; the click action
        // itself is handled elsewhere.
        EventTrigger trigger = cloaseButtonObj.AddComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener((eventData) =>
        {
            UniqueObject<GameManager>.instance.TapDownButtonMove(cloaseButtonObj, 1.0f);
        });
        trigger.triggers.Add(entry);

        // Makes sure the portrait has a SpriteAnimation before OpenDetailWindow calls GetComponent
        // on it.
        this.charaImage.gameObject.RequireComponent<SpriteAnimation>();
    }

    void OnDisable()
    {
        // Guarded because the field can be left unassigned in the inspector.
        if (charaScript != null)
        {
            charaScript.ResetPopupHideObj();
        }
    }

    //データを読み込み詳細画面を開く
    public void OpenDetailWindow(int charaIndex)
    {
        //エンディングボタン
        if (charaIndex == 0)//キニリのみ
        {
            goodEndButton.gameObject.SetActive(true);
            goodVer2EndButton.gameObject.SetActive(true);
            normalEndButton.gameObject.SetActive(true);

            // hasADVEnd is set when any of the three ending keys exists, whatever its stored
            // value. A saved showGoodEndVer2 of true also sets isGoodEnd, so both good buttons
            // unlock even with no showGoodEnd key.
            bool hasADVEnd = false;
            bool isGoodVer2 = false;
            bool isGoodEnd = false;
            if (UniqueObject<SaveManager>.instance.HasKey("showGoodEnd"))
            {
                hasADVEnd = true;
                UniqueObject<SaveManager>.instance.Read("showGoodEnd", ref isGoodEnd);
            }
            if (UniqueObject<SaveManager>.instance.HasKey("showNormalEnd"))
            {
                hasADVEnd = true;
            }
            if (UniqueObject<SaveManager>.instance.HasKey("showGoodEndVer2"))
            {
                hasADVEnd = true;
                UniqueObject<SaveManager>.instance.Read("showGoodEndVer2", ref isGoodVer2);
                if (isGoodVer2)
                {
                    isGoodEnd = true;
                }
            }


            // A loop count of at least 1 always unlocks the normal ending. Both good buttons start
            // out hidden and are then unlocked by the checks below.
            if (UniqueObject<DayManager>.instance.loopCount >= 1)//カウントが0・・・ゲームクリアしていない場合
            {
                normalEndButton.interactable = true;
                normalEndButton.image.sprite = normalSprite;
                // Listeners are cleared before adding one, so opening the popup again does not
                // stack handlers.
                normalEndButton.onClick.RemoveAllListeners();
                normalEndButton.onClick.AddListener(OnClickNormalEnd);
                goodEndButton.image.sprite = hideGoodSprite;
                goodEndButton.interactable = false;
                goodVer2EndButton.image.sprite = hideGoodVer2Sprite;
                goodVer2EndButton.interactable = false;
                // Collections 29 and 30 unlock the good ending only while no ending key has been
                // saved yet. Once a key exists, the saved isGoodEnd flag decides instead.
                if (UniqueObject<CollectionManager>.instance.HasCollection(29) && UniqueObject<CollectionManager>.instance.HasCollection(30) && hasADVEnd == false)//回収物か
                {
                    goodEndButton.image.sprite = goodSprite;
                    goodEndButton.interactable = true;
                    goodEndButton.onClick.RemoveAllListeners();
                    goodEndButton.onClick.AddListener(OnClickGoodEnd);
                }
                //かつ　ADVグッドエンド
                if (isGoodEnd)
                {
                    goodEndButton.image.sprite = goodSprite;
                    goodEndButton.interactable = true;
                    goodEndButton.onClick.RemoveAllListeners();
                    goodEndButton.onClick.AddListener(OnClickGoodEnd);
                }
                if (isGoodVer2)
                {
                    goodVer2EndButton.image.sprite = goodVer2Sprite;
                    goodVer2EndButton.interactable = true;
                    goodVer2EndButton.onClick.RemoveAllListeners();
                    goodVer2EndButton.onClick.AddListener(OnClickGoodEndVer2);
                }
            }
            else//してない
            {
                // With a loop count of 0, all three buttons show their hidden sprites and cannot
                // be pressed.
                goodEndButton.image.sprite = hideGoodSprite;
                goodVer2EndButton.image.sprite = hideGoodVer2Sprite;
                normalEndButton.image.sprite = hideNormalSprite;
                goodEndButton.interactable = false;
                goodVer2EndButton.interactable = false;
                normalEndButton.interactable = false;
            }

        }
        else//キニリ以外
        {
            goodEndButton.gameObject.SetActive(false);
            goodVer2EndButton.gameObject.SetActive(false);
            normalEndButton.gameObject.SetActive(false);
        }

        //キャラアニメーション参照
        charaImage.gameObject.RequireComponent<SpriteAnimation>().InitializeAnim(spriteName[charaIndex], false);
        // A locked character's animation is paused, and further down the portrait is drawn in the
        // gray color.
        if (!UniqueObject<CharacterManager>.instance.charaInfoList[charaIndex].isLock)
        {
            charaImage.gameObject.GetComponent<SpriteAnimation>().Resume();
        }
        else
        {
            charaImage.gameObject.GetComponent<SpriteAnimation>().Pause();
        }

        //初期化
        this.isAnimMove = false;
        // Resets the sway state, so a reopened popup starts with the portrait upright at its start
        // position.
        this.charaImage.transform.localPosition = initPos;
        this.charaImage.transform.rotation = Quaternion.identity;
        this.moveTime = 0;
        this.velocity = Vector3.zero;

        //ロックされていたらシルエット
        if (UniqueObject<CharacterManager>.instance.charaInfoList[charaIndex].isLock)
        {
            charaImage.color = UniqueObject<CharacterManager>.instance.charaGrayColor;
        }
        else
        {
            charaImage.color = new Color(1, 1, 1, 1);
        }

        //レイアウト初期化
        if (nodeObjList.Count != 0)
        {
            for (int i = 0; i < nodeObjList.Count; ++i)
            {
                // Destroy takes effect at the end of the frame, so the old clones stay until then.
                // The list is cleared at once.
                Destroy(nodeObjList[i]);
            }
        }
        nodeObjList.Clear();

        //キャラのストーリー表示
        int max = UniqueObject<StoryManager>.instance.GetStoryMax(charaIndex);
        // Counts stories already viewed, for the "viewed/total" label.
        int viewCnt = 0;
        for (int i = 0; i < max; ++i)
        {
            // Cloned under the template's parent, so the grid lays the clones out in story order.
            GameObject nodeObj = Instantiate(copyObj, copyObj.transform.parent);
            nodeObj.SetActive(true);

            nodeObjList.Add(nodeObj);  //リストに加える

            Entity_StoryEventParam.Param eventParam =
                UniqueObject<StoryManager>.instance.GetStoryEventParam(
                    UniqueObject<CharacterManager>.instance.GetName(charaIndex),
                    UniqueObject<StoryManager>.instance.GetStoryEventID(charaIndex, i));

            // This check and its log run only in debug builds.
            if (Debug.isDebugBuild && eventParam == null)
            {
                Debug.LogError("存在しない会話イベントが設定されています キャラ:" +
                               UniqueObject<CharacterManager>.instance.GetName(charaIndex) + " ストーリーID:" +
                               UniqueObject<StoryManager>.instance.GetStoryEventID(charaIndex, i));
            }


            // The icon name is built from the place ID plus one in two digits; for example, place
            // ID 4 loads "LandIcon05".
            nodeObj.transform.GetChild(2).GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("LandIcon" +
                (UniqueObject<PlaceManager>.instance.GetPlaceID(eventParam.PLACE, true) + 1).ToString("D2"));
            nodeObj.transform.GetChild(2).GetChild(0).transform.localScale =
                new Vector3(0.8f, 0.8f, 0.8f);

            //解放済みなら
            if (UniqueObject<StoryManager>.instance.storyInfoList[charaIndex].isView[i])
            {
                // For a viewed story, the lock cover is hidden and the title button is shown with
                // its text shortened to 9 characters.
                nodeObj.transform.GetChild(1).gameObject.SetActive(false);
                string title = UniqueObject<StoryManager>.instance.GetStoryTitle(
                    UniqueObject<CharacterManager>.instance.GetCharaId(UniqueObject<CharacterManager>.instance.GetName(charaIndex)),
                    eventParam.STORY_ID);
                nodeObj.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = OmissionText(9, title);
                nodeObj.transform.GetChild(0).gameObject.SetActive(true);
                // Only the stories already viewed add to the count.
                viewCnt++;
            }
            //ロックされていたら
            else
            {
                nodeObj.transform.GetChild(1).gameObject.SetActive(true);
                nodeObj.transform.GetChild(0).gameObject.SetActive(false);
            }

            // eventParam is declared inside the loop, so each closure captures its own entry's
            // event. Only viewed entries have child 0 active, so only they can be tapped.
            nodeObj.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() => { this.TapStoryButton(eventParam); });//ボタンが押されたら会話シーンに遷移
            nodeObj.transform.GetChild(0).gameObject.AddComponent<ContentClickListener>();
        }

        // For example, 3 of 7 stories viewed shows "3/7".
        this.storyNumText.text = viewCnt + "/" + max;

        //ロックされていたら
        if (UniqueObject<CharacterManager>.instance.charaInfoList[charaIndex].isLock)
        {
            this.nameText.GetComponent<Text>().text = "???";
            this.charExplain.text = "???";
        }
        else
        {
            // Keys use the character ID plus one in two digits; for example, ID 0 reads
            // "NAME_CHARA01" and "CHAR_INFO01".
            this.nameText.GetComponent<Text>().text = UniqueObject<LocalizeManager>.instance.GetString("NAME_CHARA" + (UniqueObject<CharacterManager>.instance.GetCharaId(UniqueObject<CharacterManager>.instance.GetName(charaIndex)) + 1).ToString("D2"));
            this.charExplain.text = UniqueObject<LocalizeManager>.instance.GetString("CHAR_INFO" + (UniqueObject<CharacterManager>.instance.GetCharaId(UniqueObject<CharacterManager>.instance.GetName(charaIndex)) + 1).ToString("D2"));
        }

        // A value above 1 is past the top of the normalized range, so the list opens scrolled to
        // its top.
        scrollRect.verticalNormalizedPosition = 1.5f;
    }

    void Update()
    {
        this.animTime += Time.deltaTime;

        if (isAnimMove)
        {
            // The position is applied before velocity is updated, so each frame's change shows on
            // the next frame. The horizontal acceleration is cos(4t)·7 and the vertical one is
            // −sin(8t)·7 per second.
            this.charaImage.transform.localPosition = initPos + velocity;
            velocity += new Vector3(Mathf.Cos(moveTime * 4f) * 7f, -Mathf.Sin(moveTime * 8f) * 7f, 0) * Time.deltaTime;

            // The tilt swings between −3 and +3 degrees, in phase with the horizontal push.
            this.charaImage.transform.rotation = Quaternion.Euler(0, 0, Mathf.Cos(moveTime * 4f) * 3f);

            moveTime += Time.deltaTime;
        }
    }

    void TapStoryButton(Entity_StoryEventParam.Param param)
    {
        UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
        // The story view's parent is shown first. Its close callback plays the cancel sound and
        // hides that parent again, and Init runs before StartStory begins the event.
        storyScript.transform.parent.gameObject.SetActive(true);
        storyScript.SetCloseButton(() => {
            UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_CANSEL);
            storyScript.transform.parent.gameObject.SetActive(false);
        });
        storyScript.Init(param, true);
        UniqueObject<StoryManager>.instance.StartStory(UniqueObject<CharacterManager>.instance.GetCharaId(param.CHARA), param.STORY_ID);
    }

    String OmissionText(int maxLength, String text)
    {
        // For example, with maxLength 9 a 12-character title keeps its first 9 characters and gets
        // "…" added. Titles of 9 characters or fewer are returned unchanged.
        if (text.Length > maxLength)
        {
            text = text.Remove(maxLength, text.Length - maxLength);
            text = text + "…";
        }
        return text;
    }

    void OnClickGoodEnd()
    {
        // Ending number 0 is used for the good ending button.
        UniqueObject<EndingStoryManager>.instance.SetEndingStory(0);
    }

    void OnClickGoodEndVer2()
    {
        // Ending number 2 is used for the second good ending button.
        UniqueObject<EndingStoryManager>.instance.SetEndingStory(2);
    }


    void OnClickNormalEnd()
    {
        // Ending number 1 is used for the normal ending button.
        UniqueObject<EndingStoryManager>.instance.SetEndingStory(1);
    }
}

/*
 * Runs the overlay that bridges one day to the next: a black fade, frame-by-frame sprite
 * animations and a clock needle stepped with DOTween delays. SetNightEvent fades in and sets
 * isAnim, and Update then plays the night frames and hands off to one of the OdekakeResultManager
 * screens. CloseBlackOut steps the needle and sets isAnim_dawn for the dawn frames.
 * StartMagicalClock steps the needle the other way and shows the previous day. Both of these can
 * end by setting isTapWait, and the next tap in Update hides the overlay, grants story items and
 * changes the day. The two animations share one frame index and timer.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ViewObserver_NightEvent : MonoBehaviour {
    public ViewObserver_Story storyScript;

    public Image blackOutImage;
    /// <summary>
    /// Whatever the Inspector holds here is replaced in SetInitPos by the overlay's colour at that
    /// moment, and that colour is the target of each fade-in.
    /// </summary>
    public Color initBlackOutImageColor;
    public GameObject clockGrpObj;
    public GameObject clockGrpOriginalObj;
    /// <summary>
    /// Guards SetInitPos so only the first call records the starting positions and colour.
    /// </summary>
    private bool isInitPos = false;

    public Image animImage;
    public GameObject needleObj;
    public Image needleImage;
    public Image needleReturnHomeImage;
    public GameObject dayTextInitObj;
    public Text dayText;
    public Image dayBgImage;
    public Text dayInfoText;


    private Vector3 clockGrpInitPos = Vector3.zero;
    private Vector3 needleInitPos = Vector3.zero;
    /// <summary>
    /// Shared by the night and dawn animations; each resets the index to 0 when it ends, so the
    /// next animation starts at frame 0.
    /// </summary>
    private float animTime;
    private int animIndex;
    public Sprite[] animSprite;
    /// <summary>
    /// Seconds each frame of animSprite stays on screen, read at the same index, so it needs at
    /// least as many entries as animSprite.
    /// </summary>
    public float[] animSpriteTime;
    private bool isAnim = false;

    public Sprite[] animSprite_dawn;
    /// <summary>
    /// Frame durations for animSprite_dawn. Frames 6 to 12 also move the needle in Update.
    /// </summary>
    public float[] animSpriteTime_dawn;
    private bool isAnim_dawn = false;
    public GameObject dawnTextGrpObj;
    /// <summary>
    /// Set once a dawn or clock sequence has faded out; the next tap in Update finishes the day.
    /// </summary>
    private bool isTapWait = false;

    public List<int> reviewDayList = new List<int>();

    void OnEnable()
    {
    }

    /** 魔法のクロックを再生 */
    public void StartMagicalClock() {

        SoundManager.instance.PlaySE( SoundData.SE.MAGICAL_CLOCK );

        // Positions must be captured before clockGrpInitPos is read just below.
        SetInitPos();
        clockGrpObj.transform.localPosition = clockGrpInitPos;
        clockGrpObj.SetActive(true);
        dawnTextGrpObj.SetActive(false);
        dayText.text = DayManager.instance.dayText.text;
        needleObj.SetActive(false);
        transform.parent.gameObject.SetActive(true);
        // Fades from fully transparent to the captured colour over 1.5 seconds before the needle
        // sequence starts.
        blackOutImage.color = new Color(0f, 0f, 0f, 0f);
        DOTween.To(() => blackOutImage.color, color => blackOutImage.color = color, initBlackOutImageColor, 1.5f)
        .OnComplete(() => {
            // Each nested call fires 0.4 seconds after the one before, so the needle turns from
            // -90 to 0 degrees in four 22.5 degree steps.
            DOVirtual.DelayedCall(0.03f, () => {
                needleObj.SetActive(true);
                needleObj.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, -90f));
                clockGrpObj.SetActive(true);

                DOVirtual.DelayedCall(0.4f, () => {
                    needleObj.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, -67.5f));
                }).OnComplete(() => {
                    DOVirtual.DelayedCall(0.4f, () => {
                        needleObj.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, -45f));
                    }).OnComplete(() => {
                        DOVirtual.DelayedCall(0.4f, () => {
                            needleObj.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, -22.5f));
                        }).OnComplete(() => {
                            DOVirtual.DelayedCall(0.4f, () => {
                                needleObj.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                                // The previous day is shown when the needle reaches 0, and the
                                // label copies the text DayManager shows at that point.
                                DayManager.instance.DispPrevDay();
                                dayText.text = DayManager.instance.dayText.text;
                            }).OnComplete(() => {
                                DOVirtual.DelayedCall(0.2f, () => {
                                    // The dawn text is hidden only on the dayMax day, and
                                    // isBackDate shows it even then.
                                    if( DayManager.instance.GetDay() != ConstantParam.instance.GetIntValue("dayMax")) {
                                        dawnTextGrpObj.SetActive( true );
                                    }
                                    else if( DayManager.instance.isBackDate ) {
                                        dawnTextGrpObj.SetActive( true );
                                    }
                                // Fades out over one second. On dayMax without isBackDate no tap
                                // wait is set, so Update's tap step does not run after this
                                // sequence.
                                DOTween.ToAlpha(() => blackOutImage.color, color => blackOutImage.color = color, 0f, 1f)
                                .OnComplete(() => {
                                    clockGrpObj.SetActive(false);
                                    if( DayManager.instance.GetDay() != ConstantParam.instance.GetIntValue("dayMax") ) {
                                        isTapWait = true;
                                    }
                                    else if( DayManager.instance.isBackDate ) {
                                        isTapWait = true;
                                    }
                                });

                                });
                            });
                        });
                    });
                });
            });
        });
    }

    public void SetNightEvent(bool isLoad) {

        SetInitPos();

        // A night event log is created only when isLoad is false.
        if( !isLoad ) {
            OdekakeManager.instance.CreateEventLog_Night();
        }

        // Clears the coin and ticket results and sets the result flags before the night result
        // flow begins.
        GameManager.instance.resultCoin = 0;
        GameManager.instance.resultLotteryTicket = 0;
        OdekakeResultManager.instance.isResultEnd = false;
        OdekakeResultManager.instance.isNight = true;
        clockGrpObj.transform.localPosition = clockGrpInitPos;
        clockGrpObj.SetActive(true);
        dawnTextGrpObj.SetActive(false);
        dayText.text = DayManager.instance.dayText.text;
        needleObj.SetActive(true);
        transform.parent.gameObject.SetActive(true);
        blackOutImage.color = new Color(0f, 0f, 0f, 0f);
        DOTween.To(() => blackOutImage.color, color => blackOutImage.color = color, initBlackOutImageColor, 1.5f)
        .OnComplete(() => {
            // The needle is hidden 0.03 seconds after the fade-in, and isAnim hands control to
            // Update's frame loop.
            DOVirtual.DelayedCall( 0.03f, () => {
                needleObj.SetActive(false);
                isAnim = true;
            });
        });
    }

    /// <summary>
    /// Called from Awake, StartMagicalClock and SetNightEvent. Only the first call takes effect, so
    /// later moves of the needle or clock do not change the stored start values.
    /// </summary>
    void SetInitPos() {
        if (!isInitPos) {
            needleInitPos = needleObj.transform.localPosition;
            clockGrpInitPos = clockGrpOriginalObj.transform.localPosition;
            isInitPos = true;
            initBlackOutImageColor = blackOutImage.color;
            // The day label's parent is placed at dayTextInitObj's position.
            dayText.transform.parent.localPosition = dayTextInitObj.transform.localPosition;
        }
    }

    void Awake()
    {
        SetInitPos();
    }

    void Start() {
    }

    void Update() {
        if (isAnim) {
            // Each frame holds until its time runs out, and the timer then restarts at 0, dropping
            // any excess; with times {0.1, 0.2}, frame 0 shows for at least 0.1 seconds.
            animImage.sprite = animSprite[animIndex];
            animTime += Time.deltaTime;
            if (animTime >= animSpriteTime[animIndex]) {
                animIndex++;
                animTime = 0f;
                if ( animIndex >= animSprite.Length ) {

                    animIndex = 0;
                    isAnim = false;

                    // 1.5 seconds after the last frame, the results are reset and the first
                    // matching screen opens: the memory window if event results exist, else the
                    // story window if story results exist, else the night count.
                    DOVirtual.DelayedCall(1.5f, () => {
                        OdekakeResultManager.instance.InitResult(true);

                        if( OdekakeManager.instance.odekakeEventList_result.Count == 0 ) {
                            if (OdekakeManager.instance.storyEventParam_result.Count == 0 ) {
                                OdekakeResultManager.instance.SetOdekakeCount_night();
                            }
                            else {
                                OdekakeResultManager.instance.SetStoryWindow();
                            }
                        }
                        else {
                            OdekakeResultManager.instance.SetMemoryWindow_First();
                        }
                    });
                }
            }
        }

        if (isAnim_dawn) {
            animImage.sprite = animSprite_dawn[animIndex];
            // Frames 6 to 12 raise the needle from 46 units below its start back to it, about 7 to
            // 8 units per frame. CloseBlackOut sets the 46 offset before starting, so frames 0 to
            // 5 keep the needle there.
            switch (animIndex) {
                case 6:
                    needleObj.transform.localPosition = needleInitPos - new Vector3(0f, 46f, 0f);
                    break;
                case 7:
                    needleObj.transform.localPosition = needleInitPos - new Vector3(0f, 39f, 0f);
                    break;
                case 8:
                    needleObj.transform.localPosition = needleInitPos - new Vector3(0f, 32f, 0f);
                    break;
                case 9:
                    needleObj.transform.localPosition = needleInitPos - new Vector3(0f, 24f, 0f);
                    break;
                case 10:
                    needleObj.transform.localPosition = needleInitPos - new Vector3(0f, 16f, 0f);
                    break;
                case 11:
                    needleObj.transform.localPosition = needleInitPos - new Vector3(0f, 8f, 0f);
                    break;
                case 12:
                    needleObj.transform.localPosition = needleInitPos - new Vector3(0f, 0f, 0f);
                    break;
                    
            }

            animTime += Time.deltaTime;
            if (animTime >= animSpriteTime_dawn[animIndex]) {
                animIndex++;
                animTime = 0f;
                if (animIndex >= animSprite_dawn.Length) {
                    animIndex = 0;
                    isAnim_dawn = false;
                    // Unlike StartMagicalClock, this path has no isBackDate exception, so on the
                    // dayMax day neither the dawn text nor the tap wait appears.
                    if( DayManager.instance.GetDay() != ConstantParam.instance.GetIntValue("dayMax") ) {
                        dawnTextGrpObj.SetActive( true );
                    }
                    DOTween.ToAlpha(() => blackOutImage.color, color => blackOutImage.color = color, 0f, 1f)
                    .OnComplete(() => {
                        clockGrpObj.SetActive(false);
                        if( DayManager.instance.GetDay() != ConstantParam.instance.GetIntValue("dayMax") ) {
                            isTapWait = true;
                        }
                    });
                }
            }
        }

        if (isTapWait) {
            // GetMouseButton reports a held button, so a press already down when the wait begins
            // counts as a tap.
            var _isTap = Input.GetMouseButton(0);
            if (Debug.isDebugBuild && debugManager.instance.isAutoPlay && debugManager.instance.canAutoAction()) {
                debugManager.instance.resetActionWait();
                _isTap = true;
            }
            if (_isTap) {
                isTapWait = false;
                transform.parent.gameObject.SetActive(false);

                // Grants the item of each story result; null entries and entries whose ITEM is -1
                // are skipped.
                for (int i = 0; i < OdekakeManager.instance.storyEventParam_result.Count; i++) {
                    if (OdekakeManager.instance.storyEventParam_result[i] != null) {
                        if (OdekakeManager.instance.storyEventParam_result[i].ITEM != -1) {
                            ItemManager.instance.AddItem(OdekakeManager.instance.storyEventParam_result[i].ITEM, OdekakeManager.instance.storyEventParam_result[i].ITEM_NUM);
                        }
                    }
                }

                storyScript.transform.parent.gameObject.SetActive(false);
                OdekakeResultManager.instance.isResultEnd = true;
                // With isBackDate set, the day is lowered by one (day 5 becomes 4) and the flag is
                // cleared, so the next tap advances normally.
                if( !DayManager.instance.isBackDate ) {
                    DayManager.instance.SetNextDay();
                }
                else {
                    DayManager.instance.SetDay(DayManager.instance.GetDay() - 1);
                    DayManager.instance.isBackDate = false;
                }

                SoundManager.instance.PlaySE( SoundData.SE.BUTTON_OK );
                OdekakeManager.instance.InitParam();

                

                // Analytics gets status 1 when loopCount is 0 and 2 otherwise, along with the day
                // value read after the change above, minus one.
                int status = DayManager.instance.loopCount;
                if( status == 0 ) {
                    status = 1;
                }
                else {
                    status = 2;
                }

                AnalyticsManager.instance.Send("end", status, DayManager.instance.GetDay() - 1 );
            }
        }
    }

    /** エンディングのやつ */
    public void SetEnding() {
        // After one second the clock rises 200 units over 0.7 seconds. After 1.5 more seconds the
        // overlay hides and the ending is chosen.
        DOVirtual.DelayedCall(1f, () => {
            clockGrpObj.transform.DOLocalMoveY(clockGrpInitPos.y + 200f, 0.7f).OnComplete(() => {
                DOVirtual.DelayedCall(1.5f, () => {
                    transform.parent.gameObject.SetActive(false);
                    int status = DayManager.instance.loopCount;
                    if( status == 0 ) {
                        status = 1;
                    }
                    else {
                        status = 2;
                    }
                    // This path reports the fixed value 31 instead of reading the day.
                    AnalyticsManager.instance.Send("end", status, 31 );

                    // The true-ending branch needs collections 29 and 30. Story 207 picks ending
                    // story 2 over 0, and any other case plays ending story 1.
                    if( CollectionManager.instance.HasCollection(29) && CollectionManager.instance.HasCollection(30) )
                    {
                        if( StoryManager.instance.IsGet( 207 ) )
                        {
                            AnalyticsManager.instance.Send("true_ending_end");
                            EndingStoryManager.instance.SetEndingStory(2);
                        }
                        else {
                            AnalyticsManager.instance.Send("true_ending_end");
                            EndingStoryManager.instance.SetEndingStory(0);
                        }
                    }
                    else {
                        AnalyticsManager.instance.Send("fake_ending_end");
                        EndingStoryManager.instance.SetEndingStory(1);
                    }
                });
            });
        });
    }

    /** スキップボタンで動作する朝の終了報告 */
    public void CloseBlackOut() {

        // In the tutorial the day advances at once, with no needle, dawn animation or tap wait.
        if (GameManager.instance.isTutorial) {

            storyScript.transform.parent.gameObject.SetActive(false);
            OdekakeResultManager.instance.isResultEnd = true;
            DayManager.instance.SetNextDay();
        } else {
            needleObj.SetActive(true);
            needleObj.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
            clockGrpObj.SetActive(true);
            GameManager.instance.magicalClockSound.Invoke();

            // Mirrors StartMagicalClock from +90 degrees: four steps 0.4 seconds apart bring the
            // needle to 0, where the next day is shown.
            DOVirtual.DelayedCall(0.4f, () => {
                needleObj.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 67.5f));
            }).OnComplete(() => {
                DOVirtual.DelayedCall(0.4f, () => {
                    needleObj.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 45f));
                }).OnComplete(() => {
                    DOVirtual.DelayedCall(0.4f, () => {
                        needleObj.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 22.5f));
                    }).OnComplete(() => {
                        DOVirtual.DelayedCall(0.4f, () => {
                            needleObj.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                            DayManager.instance.DispNextDay();
                            dayText.text = DayManager.instance.dayText.text;
                        }).OnComplete(() => {
                            // 0.2 seconds later the needle drops to its offset start and Update
                            // begins the dawn frames.
                            DOVirtual.DelayedCall(0.2f, () => {
                                needleObj.transform.localPosition = needleInitPos - new Vector3(0f, 46f, 0f);
                                isAnim_dawn = true;
                            });
                        });
                    });
                });
            });
        }
    }
}

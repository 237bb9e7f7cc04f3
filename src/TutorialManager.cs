/*
 * Steps the player through the tutorial as a state machine held in state. Update advances the
 * states that wait for a tap anywhere on screen, and TapButton advances the ones that wait for the
 * guide button (3, 5, 6, 7 and 11), so the two never handle the same state. Most steps hide one
 * sectionObj, show the next and drive the real views, bag and outing managers as if the player
 * acted. From state 12 on, taps page through endText, then the tutorial clears isTutorial and
 * deactivates itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.UI;
using Pririmex;
using DG.Tweening;

public class TutorialManager : UniqueObject<TutorialManager>
{
  /******************************/
  // MEMO:
  // セクション数: 13セクション
  /******************************/
  // 状態推移番号
  public int state;

  // 外出処理管理スクリプト
  public ExecManager odekakeExecManagerScript;

  [SerializeField] public GameObject[] sectionObj;   // チュートリアル区切りオブジェクト
  [SerializeField] public Button tapButton;          // タップ誘導画像
  [SerializeField] public GlobalViewObserver globalScript; // グローバルメニュースクリプト
  [SerializeField] public ViewObserver_Bag bagScript;            // 鞄画面のスクリプト
  [SerializeField] public ViewObserver_BagPopup bagPopupScript;  // 鞄詳細画像のスクリプト
  [SerializeField] public ViewObserver_Reward rewardScript;    // リワード画像のスクリプト
  public Vector3[] tapImagePos;                              // タップイメージの位置
  public Vector3[] tapImageScale;                            // タップイメージのスケール
  [SerializeField] public GameObject[] lightLineObj;         // 光の線オブジェクト
  [SerializeField] public GameObject memoryCanvasObj;         // メモリー画面オブジェクト

  // テキスト
  [TextArea(1, 6)]
  public List<string> endText;    // 13セクションのテキスト
  [SerializeField] public Text section13Text;

  protected override void OnAwake()
  {
    tapButton.onClick.AddListener(TapButton);
  }
  private void Start()
  {
    // 光の線のY座標修正
    lightLineObj[2].transform.position = new Vector3(lightLineObj[2].transform.position.x, 203, 0);
    for (int i = 0; i < lightLineObj.Length; i++)
    {
      // The copy gives each alpha lambda its own index; capturing i would see its final value when
      // the tween runs.
      int j = i;
      Sequence sequence = DOTween.Sequence();
      // Each line grows to 1.3x over 1 s while its first child's image fades to transparent in the
      // second half, restarting forever.
      sequence.Append(lightLineObj[i].transform.DOScale(lightLineObj[i].transform.localScale * 1.3f, 1f));
      sequence.Join(DOTween.ToAlpha(() => lightLineObj[j].transform.GetChild(0).GetComponent<Image>().color, color =>
      { lightLineObj[j].transform.GetChild(0).GetComponent<Image>().color = color; },
       0f, 0.5f).SetEase(Ease.Linear).SetDelay(0.5f));
      sequence.SetLoops(-1);
    }
  }

  private void Update()
  {
    switch (state)
    {
      case 0:
        // State 0 only shows the first section on the first frame, so the first tap lands in state
        // 1.
        sectionObj[0].SetActive(true);
        state++;
        break;
      case 1:
        if (Input.GetMouseButtonDown(0))
        {
          SoundManager.instance.PlaySE(SoundData.SE.BUTTON_OK);
          sectionObj[0].SetActive(false);
          sectionObj[1].SetActive(true);
          state++;
        }
        break;
      case 2:
        if (Input.GetMouseButtonDown(0))
        {
          SoundManager.instance.PlaySE(SoundData.SE.BUTTON_OK);
          sectionObj[1].SetActive(false);
          sectionObj[2].SetActive(true);
          tapButton.gameObject.SetActive(true);
          state++;
        }
        break;
      case 4:
        if (Input.GetMouseButtonDown(0))
        {
          SoundManager.instance.PlaySE(SoundData.SE.BUTTON_OK);
          sectionObj[3].SetActive(false);
          sectionObj[4].SetActive(true);
          state++;
          tapButton.gameObject.SetActive(true);
          // tapImagePos and tapImageScale need three entries, set at states 4, 5 and 6 in turn.
          tapButton.transform.position = tapImagePos[0];
          tapButton.transform.localScale = tapImageScale[0];
        }
        break;
      case 8:         // セーフルーム入退室時
        if (Input.GetMouseButtonDown(0))
        {
          SoundManager.instance.PlaySE(SoundData.SE.BUTTON_OK);
          sectionObj[7].SetActive(false);
          sectionObj[8].SetActive(true);
          state++;
          // The tap at state 8 starts an outing and the demo day; the tap at state 9 finishes and
          // reports it, then ends the demo.
          OdekakeManager.instance.Odekake();
          DayManager.instance.StartTutorialDemo();
        }
        break;
      case 9:      // 外出処理後
        if (Input.GetMouseButtonDown(0))
        {
          SoundManager.instance.PlaySE(SoundData.SE.BUTTON_OK);
          sectionObj[8].SetActive(false);
          sectionObj[9].SetActive(true);
          state++;
          odekakeExecManagerScript.Finish();
          OdekakeManager.instance.isOutMago = false;
          DayManager.instance.SetNeedleImage();
          GameManager.instance.RefreshTopUI();
          OdekakeManager.instance.Result();
          DayManager.instance.EndTutorialDemo();
        }
        break;
      case 10:      // メモリー進化処理
        // Taps before the memory canvas is in the hierarchy are ignored, so state 10 waits for it
        // to appear.
        if (memoryCanvasObj.activeInHierarchy && Input.GetMouseButtonDown(0))
        {
          SoundManager.instance.PlaySE(SoundData.SE.BUTTON_OK);
          state++;
          sectionObj[9].SetActive(false);
          sectionObj[10].SetActive(true);
          sectionObj[10].transform.GetChild(0).gameObject.SetActive(false);
          // 選定ボタンを光っているが押せないようにしている
          sectionObj[10].transform.GetChild(1).GetChild(0).GetComponent<Image>().raycastTarget = false;
        }
        break;
      default:
        // Only states from 12 act here; state 12 itself is passed over, as TapButton at 11 already
        // shows endText[0] and adds two.
        if (state >= 12 && Input.GetMouseButtonDown(0))
        {
          int textIndex = state - 12;
          SoundManager.instance.PlaySE(SoundData.SE.BUTTON_OK);
          // With three texts: state 13 shows endText[1], 14 shows endText[2], 15 (index 3) swaps
          // section 12 for 11, and 16 (index 4) ends the tutorial.
          if (endText.Count > textIndex)
          {
            section13Text.text = LocalizeManager.instance.GetString(endText[textIndex]);
            state++;
          }
          else if (textIndex == endText.Count)
          {
            sectionObj[11].SetActive(true);
            sectionObj[12].SetActive(false);
            state++;
          }
          else if (textIndex == endText.Count + 1)
          {
            GameManager.instance.isTutorial = false;
            sectionObj[12].SetActive(false);
            // Deactivating this object stops Update, so state is not advanced after the last step.
            gameObject.SetActive(false);
            sectionObj[11].SetActive(false);
            AnalyticsManager.instance.Send("tutorial_end", -1, -1);
          }
        }
        break;
    }
  }

  public void TapButton()
  {
    switch (state)
    {
      case 3:
        sectionObj[2].SetActive(false);
        sectionObj[3].SetActive(true);
        globalScript.OnClick(0);
        state++;
        // The guide button hides here; state 4 then waits for a screen tap in Update.
        tapButton.gameObject.SetActive(false);
        break;
      case 5:
        sectionObj[4].SetActive(false);
        sectionObj[5].SetActive(true);
        state++;
        bagScript.TapItemButton(0);
        tapButton.transform.position = tapImagePos[1];
        tapButton.transform.localScale = tapImageScale[1];
        break;
      case 6:
        sectionObj[5].SetActive(false);
        sectionObj[6].SetActive(true);
        bagPopupScript.TapEquipButton(1);
        tapButton.transform.position = tapImagePos[2];
        tapButton.transform.localScale = tapImageScale[2];
        state++;
        break;
      case 7:
        sectionObj[6].SetActive(false);
        sectionObj[7].SetActive(true);
        state++;
        globalScript.OnClick(0);
        tapButton.gameObject.SetActive(false);
        break;
      case 11:
        sectionObj[10].SetActive(false);
        sectionObj[12].SetActive(true);
        // endText must hold at least one entry.
        section13Text.text = LocalizeManager.instance.GetString(endText[0]);
        state++;
        state++;
        break;
    }
  }
}

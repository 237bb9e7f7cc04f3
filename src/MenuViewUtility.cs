/*
 * Sits on a menu window: on enable it wires the window's back or close button, gets a stacking
 * level from MenuStatusManager, and lets Escape close only the topmost menu. Closing hides the
 * parent object, which fires OnDisable and lowers the open-menu count again, so each enable is
 * paired with a disable. An optional pop-in scale plays on the parent's DocumentRoot, and the
 * button helpers find buttons by name under that same root.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System;

public class MenuViewUtility : MonoBehaviour
{
  public bool enableBackKey = true;
  private Button refCloseButton = null;
  public bool closeButtonOverride = true;
  public bool enableOpenAnimation = false;

  public int level = -1;

  private Action closeAction = null;

  private bool isTitle = false;

  void Awake()
  {
    // デバッグ
    if (Debug.isDebugBuild)
    {
      // In debug builds a script reference that no longer resolves appears as a null entry here,
      // so each one logs a warning.
      foreach (Component comp in gameObject.GetComponents<Component>())
      {
        if (comp == null)
        {
          UnityEngine.Debug.LogWarning(name + "にMissingが存在します!");
        }
      }
    }
  }
  void OnEnable()
  {
    // オートプレイ
    if (Debug.isDebugBuild)
    {
      if ((GameObject.Find("TitleManager") == null) && debugManager.instance.isAutoPlay)
      {
        debugManager.instance.resetActionWait();
      }
    }

    if (GameObject.Find("TitleManager") != null)
    {
      isTitle = true;
    }

    if (closeButtonOverride)
    {
      // BUTTON_back is tried before BUTTON_close; earlier listeners are removed so only this close
      // handler stays on the button.
      Transform closeButton = transform.parent.Find("DocumentRoot/BUTTON_back");
      if (closeButton == null)
      {
        closeButton = transform.parent.Find("DocumentRoot/BUTTON_close");
      }
      if (closeButton != null)
      {
        refCloseButton = closeButton.gameObject.GetComponent<Button>();
        refCloseButton.onClick.RemoveAllListeners();
        refCloseButton.onClick.AddListener(() =>
        {
          OnCLickCloseButton();
        });
        // Escape runs closeAction, which SetCloseButtonAction may replace later; a button click
        // still calls OnCLickCloseButton either way.
        closeAction = OnCLickCloseButton;
      }
    }

    // IsTop(level) in Update checks this value so Escape reaches only the menu opened last.
    level = MenuStatusManager.instance.GetNextLevel();
    MenuStatusManager.instance.AddMenuOpenCount();
    if (enableOpenAnimation)
    {
      WindowMoveStart(transform.parent.Find("DocumentRoot").gameObject);
    }
  }

  public void WindowMoveStart(GameObject obj)
  {
    obj.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 0.9f);
    // Pop-in: scale goes from 0.9 to 1.05 in 0.1 s, then settles to 1.0 in another 0.1 s.
    obj.GetComponent<RectTransform>().DOScale(new Vector3(1.05f, 1.05f, 1.05f), 0.1f).OnComplete(() => { enableOpenAnimationComplete(obj); });
  }

  private void enableOpenAnimationComplete(GameObject obj)
  {
    obj.GetComponent<RectTransform>().DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.1f);
  }

  public void OnDisable()
  {
    if (MenuStatusManager.instance)
    {
      MenuStatusManager.instance.DeleteMenuOpenCount();
    }
  }

  public void SetCloseButtonAction(Action action)
  {
    closeAction = action;
  }

  public void Update()
  {
    if (!isTitle)
    {
      // Outside the title scene Escape is ignored during the tutorial, before the outing result
      // has ended, and while the ending plays.
      if (GameManager.instance.isTutorial || !OdekakeResultManager.instance.isResultEnd || EndingStoryManager.instance.isShowEnding())
      {
        return;
      }
    }
    if (Input.GetKeyUp(KeyCode.Escape) && MenuStatusManager.instance.IsTop(level) && enableBackKey)
    {
      if (closeAction != null)
      {
        closeAction();
      }
    }
  }

  public void OnCLickCloseButton()
  {
    // 外出処理等画面演出中の場合キャンセルの連打を防ぐために少し待機
    if (GameObject.Find("GameManager"))
    {
      GameManager.instance.skipQuit = 0.5f;
    }
    SoundManager.instance.PlaySE(SoundData.SE.BUTTON_CANSEL);
    // Hiding the parent disables this component too, so OnDisable lowers the menu open count.
    transform.parent.gameObject.SetActive(false);
  }

  public void initButton(string buttonName, UnityAction call)
  {
    // Button names are paths under the parent's DocumentRoot; a name that isn't found throws
    // NullReferenceException on .gameObject.
    GameObject targetObject = transform.parent.Find("DocumentRoot/" + buttonName).gameObject;
    targetObject.GetComponent<Button>().onClick.RemoveAllListeners();
    targetObject.GetComponent<Button>().onClick.AddListener(call);
  }

  public void disactiveButton(string buttonName)
  {
    GameObject targetObject = transform.parent.Find("DocumentRoot/" + buttonName).gameObject;
    targetObject.GetComponent<Button>().interactable = false;
  }

  public void activeButton(string buttonName)
  {
    GameObject targetObject = transform.parent.Find("DocumentRoot/" + buttonName).gameObject;
    targetObject.GetComponent<Button>().interactable = true;
  }

  public void hideButton(string buttonName)
  {
    GameObject targetObject = transform.parent.Find("DocumentRoot/" + buttonName).gameObject;
    targetObject.SetActive(false);
  }
}

/*
 * Runs the title screen. Awake creates the shared managers from Resources when they are absent and
 * reads saved flags that decide whether the logo wait and fade play. Start begins loading the main
 * scene in the background with activation held back. Update counts the logo wait down, then once
 * starts BGM and shows the ATT dialog and possibly the update notice. A screen tap through Clicked
 * first skips the logo; a later tap sets isTap so the main scene can activate.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Pririmex;

public class TitleManager : MonoBehaviour
{
  private string adUrl = "";
  private string storeUrl = "";
  public RemoteConfigInitializer remoteConfigInitializer;
  [SerializeField] public GameObject _aTTDialogCanvas;
  private AsyncOperation async;
  private string adId;
  public Canvas refQuitWindow;
  public Canvas refOption;
  public Canvas refUpdate;
  private const float fadeoutDuration = 0.5f;
  public bool isTap = false;
  public bool isFading = true;
  private bool backTitle = false;
  private bool fromEnding = false;
  private float logoWait = 2.0f;
  private bool isVip = false;
  private bool isShowUpdateInfo = false;
  private bool isDrag = false;

  void Awake()
  {
    QualitySettings.vSyncCount = 0;
    // targetFrameRate only takes effect with vSyncCount at 0, so the 30 fps cap depends on the
    // line above.
    Application.targetFrameRate = 30;
    if (!Debug.isDebugBuild)
    {
      // logを無効
      Debug.unityLogger.logEnabled = false;
    }
    CreateObject("VipManager");
    CreateObject("SaveManager");
    CreateObject("LocalizeManager");
    CreateObject("SoundManager");


    initButton("Canvas-title/DocumentRoot/BUTTON_recommend", OnClickRecommend);
    initButton("Canvas-title/DocumentRoot/BUTTON_option", OnClickOption);

    if (PlayerPrefs.HasKey("isVip"))
    {
      SaveManager.instance.Read("isVip", ref isVip);
    }

    // update前のゲームシーンロードを防ぐ
    if (PlayerPrefs.HasKey("isShowUpdateInfo"))
    {
      isShowUpdateInfo = true;
    }


    // もし本来画面が立ち上がっていない中で、coinが存在しなければ、すでにupdate前のゲームを起動させている
    if (!PlayerPrefs.HasKey("gameManager_nowCoin"))
    {
      // isShowUpdateInfo true means Update skips the update notice; without a saved coin key the
      // notice is never shown.
      isShowUpdateInfo = true;
    }

    backTitle = false;

    if (PlayerPrefs.HasKey("backTitle"))
    {
      SaveManager.instance.Read("backTitle", ref backTitle);
    }

    // タイトルに戻ってきた場合はロゴスキップ
    if (backTitle)
    {
      // Returning to the title skips the logo: no wait, no fade, and the ATT dialog canvas appears
      // at once.
      isFading = false;
      logoWait = 0;
      _aTTDialogCanvas.SetActive(true);
    }

    fromEnding = false;

    if (PlayerPrefs.HasKey("fromEnding"))
    {
      SaveManager.instance.Read("fromEnding", ref fromEnding);
    }
    // エンディングから来ていたらフェードアウトありでタイトルへ
    if (fromEnding)
    {
      // fromEnding is checked after backTitle, so when both are set the 2-second logo and fade
      // win.
      isFading = true;
      logoWait = 2.0f;
    }
    // Both flags are reset so a later launch takes the normal logo path unless they are written
    // again.
    SaveManager.instance.Write("backTitle", false);
    SaveManager.instance.Write("fromEnding", false);
  }

  // Use this for initialization
  void Start()
  {
    // widnow-openとインスタンスが順番を守って初期化してくれないので、一個一个初期化する
    adId = LocalizeManager.instance.GetString("Android_AdMobHouseAd");
    adUrl = LocalizeManager.instance.GetString("Android_PRIRIMEX_SelfAdURL");
    storeUrl = LocalizeManager.instance.GetString("Android_PRIRIMEX_StoreURL");
    adId = LocalizeManager.instance.GetString("Android_AdMobHouseAd");
    adUrl = LocalizeManager.instance.GetString("Android_PRIRIMEX_SelfAdURL");
    storeUrl = LocalizeManager.instance.GetString("Android_PRIRIMEX_StoreURL");
    // 起動を少しはやくするために、メインシーンをロードしておば表示しない
    async = SceneManager.LoadSceneAsync("main");
    // With activation held back the load pauses near completion until Update sets
    // allowSceneActivation after a tap.
    async.allowSceneActivation = false;

    bool isSEPlay = true;
    if (SaveManager.instance.HasKey("isSEPlay"))
    {
      SaveManager.instance.Read("isSEPlay", ref isSEPlay);
    }

    if (isSEPlay)
    {
      // The logo sound plays one second in, only with SE enabled, and PlaySE also skips it on
      // backTitle or fromEnding.
      Invoke("PlaySE", 1.0f);
    }
  }

  // Update is called once per frame
  void Update()
  {
    if (logoWait > 0)
    {
      logoWait -= Time.deltaTime;
    }

    // On a normal launch logoWait starts at 2.0, so this runs after about two seconds of frames;
    // clearing isFading makes it run once.
    if (logoWait <= 0)
    {
      if (isFading)
      {
        isFading = false;
        PlayBGM();
        _aTTDialogCanvas.SetActive(true);
        if (!isShowUpdateInfo)
        {
          refUpdate.gameObject.SetActive(true);
        }
        else
        {
          SaveManager.instance.Write("isShowUpdateInfo", true);
        }
      }
    }

    if (isTap)
    {
      async.allowSceneActivation = true;

    }

    if (Input.GetKeyUp(KeyCode.Escape))
    {
      // Escape opens the quit window only when none of the quit, option or update windows is
      // already open.
      if (!refQuitWindow.gameObject.activeSelf && !refOption.gameObject.activeSelf && !refUpdate.gameObject.activeSelf)
      {
        refQuitWindow.gameObject.SetActive(true);
      }
    }
  }

  private void CreateObject(string name)
  {
    if (GameObject.Find(name) == null)
    {
      // The instance is renamed to drop the (Clone) suffix, so the GameObject.Find above detects
      // it on a later visit and no duplicate is made.
      UnityEngine.Object tmpObj = Instantiate(Resources.Load(name), new Vector3(0, 0, 0), Quaternion.identity);
      (tmpObj as GameObject).name = name;
    }
  }

  public void BeginDrag(BaseEventData eventData)
  {
    isDrag = true;
    Debug.Log("BeginDrag");
  }

  public void EndDrag(BaseEventData eventData)
  {
    isDrag = false;
    Debug.Log("EndDrag");
  }

  public void Clicked(BaseEventData eventData)
  {
    Debug.Log("Clicked");
    // 各画面表示中はタップしてもタイトル遷移しないようにする
    if (GameObject.Find("Canvas-windowQuitGame") == null && GameObject.Find("Canvas-option") == null && GameObject.Find("Canvas-windowReview") == null && GameObject.Find("Canvas-update") == null)
    {
      // These guards drop the tap while the quit window is up, during a drag, after a tap was
      // already taken, or before the ATT dialog reports it is finished.
      if (refQuitWindow.gameObject.activeSelf)
      {
        return;
      }
      if (isDrag)
      {
        return;
      }
      if (isTap)
      {
        return;
      }

      if (_aTTDialogCanvas != null && !_aTTDialogCanvas.GetComponent<ATTDialogManager>().isFinish)
      {
        return;
      }

      SoundManager.instance.PlaySE(SoundData.SE.BUTTON_OK);
      logoWait = 0;
      // A tap during the logo fade only ends the fade and starts BGM; a second tap is needed to
      // set isTap.
      if (isFading)
      {
        isFading = false;
        PlayBGM();
      }
      else
      {
        isTap = true;
      }
    }
  }

  /// <summary>
  /// フッター「おすすめ」押下時
  /// </summary>
  public void OnClickRecommend()
  {
    SoundManager.instance.PlaySE(SoundData.SE.BUTTON_OK);
    Application.OpenURL(storeUrl);
  }

  /// <summary>
  /// オプション画面表示
  /// </summary>
  public void OnClickOption()
  {
    SoundManager.instance.PlaySE(SoundData.SE.BUTTON_OK);
    refOption.gameObject.SetActive(true);
  }

  /// <summary>
  /// ボタン作成
  /// </summary>
  /// <param name="buttonName"></param>
  /// <param name="call"></param>
  public void initButton(string buttonName, UnityAction call)
  {
    // GameObject.Find takes a hierarchy path here and finds only active objects; a miss throws on
    // .gameObject.
    GameObject targetObject = GameObject.Find(buttonName).gameObject;
    targetObject.GetComponent<Button>().onClick.RemoveAllListeners();
    targetObject.GetComponent<Button>().onClick.AddListener(call);
  }

  private void PlaySE()
  {
    //外出から戻った際は表示しない
    if( !backTitle && !fromEnding )
    {
      SoundManager.instance.PlaySE(SoundData.SE.PRIRIMEX);
    }
  }

  private void PlayBGM()
  {
    // BGM defaults to on when no preference has been saved.
    if (SaveManager.instance.HasKey("isBGMPlay"))
    {
      bool isBGMPlay = true;
      SaveManager.instance.Read("isBGMPlay", ref isBGMPlay);
      if (isBGMPlay)
      {
        SoundManager.instance.PlayBGM(SoundData.BGM.BGM1, true);
      }
    }
    else
    {
      SoundManager.instance.PlayBGM(SoundData.BGM.BGM1, true);
    } 
  }

  void OnApplicationPause(bool pauseStatus)
  {

  }
}

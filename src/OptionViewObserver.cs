using UnityEngine;
using UnityEngine.UI;

public class OptionViewObserver : MonoBehaviour
{
	private GameObject[] bgmButtons = new GameObject[2];
	private GameObject[] seButtons = new GameObject[2];
	private GameObject[] pushButtons = new GameObject[2];

	private bool isInitialized = false;
	//読み込むことで初期化する
	private bool isBGMPlay = true;
	private bool isSEPlay = true;
	private bool isPushNotifySend = true;

	//ヘルプ
	public GameObject help;

	void Start()
	{ }

	/// <summary>
	/// クリックのイベント設定
	/// </summary>
	void Update()
	{
#if UNITY_WEBGL && !UNITY_EDITOR
		bool escKeyFlag = false;
#else
        bool escKeyFlag = true;
#endif
        if (escKeyFlag && Input.GetKeyUp (KeyCode.Escape)) {
			OnCLickCLose ();
		}
	}

	void OnEnable()
	{
		initButton("Canvas-option/DocumentRoot/BUTTON_close", OnCLickCLose);


		if (!isInitialized)
		{
			Load();
			//初期化
			initButton("Canvas-option/DocumentRoot/SECTION_bgm/SECTION_on/BUTTON_on", OnBGM);
			initButton("Canvas-option/DocumentRoot/SECTION_bgm/SECTION_off/BUTTON_off", OffBGM);
			initButton("Canvas-option/DocumentRoot/SECTION_se/SECTION_on/BUTTON_on", OnSE);
			initButton("Canvas-option/DocumentRoot/SECTION_se/SECTION_off/BUTTON_off", OffSE);
			initButton("Canvas-option/DocumentRoot/SECTION_push/SECTION_on/BUTTON_on", OnPush);
			initButton("Canvas-option/DocumentRoot/SECTION_push/SECTION_off/BUTTON_off", OffPush);

			//オブジェクトノード取得
			bgmButtons[0] = GameObject.Find("Canvas-option/DocumentRoot/SECTION_bgm/SECTION_on").gameObject;
			bgmButtons[1] = GameObject.Find("Canvas-option/DocumentRoot/SECTION_bgm/SECTION_off").gameObject;
			seButtons[0] = GameObject.Find("Canvas-option/DocumentRoot/SECTION_se/SECTION_on").gameObject;
			seButtons[1] = GameObject.Find("Canvas-option/DocumentRoot/SECTION_se/SECTION_off").gameObject;
			pushButtons[0] = GameObject.Find("Canvas-option/DocumentRoot/SECTION_push/SECTION_on").gameObject;
			pushButtons[1] = GameObject.Find("Canvas-option/DocumentRoot/SECTION_push/SECTION_off").gameObject;

			//ゲーム開始時に音オンにしておく
			bgmButtons[1].SetActive(false);
			seButtons[1].SetActive(false);
			pushButtons[1].SetActive(false);

			//データを読み込んだ時に表示を切り替える
			if (isBGMPlay)
			{
				bgmButtons[0].SetActive(true);
				bgmButtons[1].SetActive(false);
			}
			else
			{
				bgmButtons[0].SetActive(false);
				bgmButtons[1].SetActive(true);
			}
			if (isSEPlay)
			{
				seButtons[0].SetActive(true);
				seButtons[1].SetActive(false);
			}
			else
			{
				seButtons[0].SetActive(false);
				seButtons[1].SetActive(true);
			}
			if (isPushNotifySend)
			{
				pushButtons[0].SetActive(true);
				pushButtons[1].SetActive(false);
			}
			else
			{
				pushButtons[0].SetActive(false);
				pushButtons[1].SetActive(true);
			}

			initButton("Canvas-option/DocumentRoot/SECTION_help/BUTTON_look", OnClickHelp);
			initButton("Canvas-option/DocumentRoot/BUTTON_rule", OnClickTermsOfService);
			initButton("Canvas-option/DocumentRoot/BUTTON_privacy", OnClickPrivacyPolicy);

			// Webはis_enableフラグをFalseに書かれたとしても表示している為、暫定的に非表示にする
			hideButton("Canvas-option/DocumentRoot/BUTTON_restore");
			hideButton("Canvas-option/DocumentRoot/BUTTON_rule");
		}
		isInitialized = true;
	}


	/// <summary>
	/// 音オフ
	/// </summary>
	void OnBGM()
	{
		isBGMPlay = false;
		bgmButtons[0].SetActive(false);
		bgmButtons[1].SetActive(true);
		UniqueObject<SoundManager>.instance.OffBGM();
		UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
		Save();

	}


	void OffBGM()
	{
		isBGMPlay = true;
		bgmButtons[0].SetActive(true);
		bgmButtons[1].SetActive(false);
		UniqueObject<SoundManager>.instance.OnBGM();
		UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
		UniqueObject<SoundManager>.instance.PlayBGM(SoundData.BGM.BGM1, true);
		Save();
	}

	// SE
	void OnSE()
	{
		isSEPlay = false;
		seButtons[0].SetActive(false);
		seButtons[1].SetActive(true);
		UniqueObject<SoundManager>.instance.OffSE();
		UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
		Save();

	}

	void OffSE()
	{
		isSEPlay = true;
		seButtons[0].SetActive(true);
		seButtons[1].SetActive(false);
		UniqueObject<SoundManager>.instance.OnSE();
		UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
		Save();
	}

	void OnPush()
	{
		pushButtons[0].SetActive(false);
		pushButtons[1].SetActive(true);
		isPushNotifySend = false;
		UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);

		Save();
	}

	void OffPush()
	{
		pushButtons[0].SetActive(true);
		pushButtons[1].SetActive(false);
		isPushNotifySend = true;
		UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
		Save();

	}

	/// <summary>
	/// 利用規約
	/// </summary>
	void OnClickTermsOfService()
	{
		UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
        Application.OpenURL(UniqueObject<LocalizeManager>.instance.GetString("TermsOfService"));
	}
	/// <summary>
	/// プライバシーポリシー
	/// </summary>
	void OnClickPrivacyPolicy()
	{
		UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
        Application.OpenURL(UniqueObject<LocalizeManager>.instance.GetString("PrivacyPolicy"));
	}
	/// <summary>
	/// 特定商法取引に関する法律
	/// </summary>
	void OnClickSpecifiedCommercial()
	{
		UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
		Application.OpenURL (UniqueObject<LocalizeManager>.instance.GetString("SpecifiedCommercial"));	
	}

	/// <summary>
	/// 「遊び方」ページ
	/// </summary>
	void OnClickHelp()
	{
		//ヘルプ画面生成.
		GameObject helpInstance = Instantiate(help);
		helpInstance.transform.parent = GameObject.Find("Canvas-option").transform;
		helpInstance.transform.position = new Vector3(0, 0, 0);
	}

	//ボタン機能追加
	public void initButton(string buttonName, UnityEngine.Events.UnityAction call)
	{
		var button = GameObject.Find(buttonName).gameObject.GetComponent<Button>();
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(call);
	}

	//ボタン非表示
	public void hideButton(string buttonName)
	{
		GameObject.Find(buttonName).gameObject.SetActive(false);
	}



	/// <summary>
	/// 閉じるボタン
	/// </summary>
	void OnCLickCLose()
	{
		Save();
		UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
		transform.parent.gameObject.SetActive(false);
	}

	/// <summary>
	/// デバッグとしてオプション保存のSave,Loadを使う
	/// </summary>
	public void Load()
	{

        if (UniqueObject<SaveManager>.instance.HasKey("isBGMPlay"))
        {
            UniqueObject<SaveManager>.instance.Read("isBGMPlay", ref isBGMPlay);
        }

		if (UniqueObject<SaveManager>.instance.HasKey("isSEPlay"))
        {
            UniqueObject<SaveManager>.instance.Read("isSEPlay", ref isSEPlay);
        }

		if (UniqueObject<SaveManager>.instance.HasKey("isPushNotifySend"))
        {
            UniqueObject<SaveManager>.instance.Read("isPushNotifySend", ref isPushNotifySend);
        }
		

	}

	public void Save()
	{
		UniqueObject<SaveManager>.instance.Write("isBGMPlay", isBGMPlay);
		UniqueObject<SaveManager>.instance.Write("isSEPlay", isSEPlay);
		UniqueObject<SaveManager>.instance.Write("isPushNotifySend", isPushNotifySend);
        UniqueObject<SaveManager>.instance.Flush();
	}
}

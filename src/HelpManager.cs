/*
 * Drives a horizontally paged help view whose pages sit 640 units apart. OnEnable picks
 * single-page or five-page mode depending on whether an options canvas exists, and each frame
 * eases the view toward the current page and reads mouse input. On release, a tap advances one
 * page, while a swipe is passed to AddPage, which steps by direction. Reaching the last page
 * destroys the view; in the main scene without the options canvas it first sets up the tutorial
 * story.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class HelpManager : MonoBehaviour
{
	private int nowPage = 0;
	Vector2 touchPosition = Vector2.zero;
	Vector2 touchStartPosition = Vector2.zero;
	private bool isSwipe = false;
	float moveSpeed = 0f;
	bool isStartPosition = false;

	/// <summary>
	/// Time constant of the easing: each frame covers deltaTime/moveTime of the remaining distance.
	/// </summary>
	float moveTime = 0.25f;

	private SoundManager soundManagerScript;
	/// <summary>
	/// Used both to tell a swipe from a tap and to decide the view is near enough its target to
	/// accept a release.
	/// </summary>
	const float swipeRange = 50f;

	public int zukanPageMax = 3;

	public GameObject lasePage;

	void Start()
	{
		UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.PAGE);
	}

	void OnEnable()
	{
		//Mainかどうか
		if (GameObject.Find("Canvas-option") == null)
		{
			nowPage = 0;
			zukanPageMax = 1;
			lasePage.gameObject.SetActive(false);
		}
		else
		{
			zukanPageMax = 5;
			lasePage.gameObject.SetActive(true);
		}
	}

	void Update()
	{
		UpdatePage();
	}


	public void UpdatePage()
	{
		Vector3 nowPosition = transform.localPosition;
		Vector3 nextPosition = new Vector3(nowPage * -640, 0, transform.localPosition.z);

		float deltaTime = Time.deltaTime;
		// The 0.02 cap limits a step to 8% of the remaining gap. For example, 640 units away gives
		// a speed of 2560 and a step of 51.2, so a long frame cannot overshoot.
		deltaTime = Mathf.Min(0.02f, deltaTime);
		moveSpeed = Vector3.Distance(nextPosition, nowPosition) / moveTime;
		Vector3 dir = nextPosition - nowPosition;
		dir.Normalize();
		nowPosition += dir * moveSpeed * deltaTime;
		if (Vector3.Distance(nowPosition, nextPosition) < swipeRange)
		{
			isStartPosition = true;
		}
		// Snapping within 1 unit ends the easing, which would otherwise only creep ever closer.
		if (Vector3.Distance(nowPosition, nextPosition) < 1f)
		{
			nowPosition = nextPosition;
			moveSpeed = 0f;

			//つかったら消えます
			if (nowPage == zukanPageMax)
			{
				Destroy(gameObject);
			}

		}

		//関連辞典はスワイプ動かないので、特例
		if (zukanPageMax != 1)
		{
			transform.localPosition = nowPosition;
		}


		if (nowPage != zukanPageMax)
		{
			Vector3 scPos = GameObject.Find("UICamera").GetComponent<Camera>().WorldToScreenPoint(transform.localPosition);
			var worldPos = GameObject.Find("UICamera").GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, scPos.z));
			touchPosition = worldPos;
			TapButtonDawn();
			TapButton();

			//Swapの処理
			//TouchをしてSwapしてない時にAddPageして先に進む・戻る
			if (Input.GetMouseButtonUp(0) && isStartPosition)
			{
				if (isSwipe)
				{
					isSwipe = false;
					AddPage();
				}
				else
				{
					// A release without a swipe counts as a tap and moves forward one page.
					if (nowPage < zukanPageMax)
					{
						nowPage++;
						if (nowPage == zukanPageMax)
						{
							//最後に来たらチュートリアルセットして終了
							// 図鑑系から来るとoptionのViewが生成されています。読み込みのためMainSceneのゲームオブジェクトのccheckで判断する
							if (SceneManager.GetActiveScene().name == "main" && GameObject.Find("Canvas-option") == null)
							{
								SetTutorialStoryObj();
								Destroy(gameObject);
							}
						}
						UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.PAGE);
					}
				}
			}
		}
	}

	void TapButtonDawn()
	{

		if (Input.GetMouseButtonDown(0))
		{
			touchStartPosition = touchPosition;
		}
	}

	void TapButton()
	{
		if (Input.GetMouseButton(0))
		{
			float dis = Mathf.Abs(touchPosition.x - touchStartPosition.x);

			// While the drag stays under 50 units the start point follows the pointer, so only a
			// 50-unit move from where it last rested counts as a swipe.
			if (dis < swipeRange)
			{
				isSwipe = false;
				touchStartPosition = touchPosition;
			}
			else
			{
				isSwipe = true;
			}
		}
	}

	//前破棄に戻る or 次画面
	void AddPage()
	{
		if (nowPage == zukanPageMax)
		{
			return;
		}

		//最初の用語辞典ではきれないように
		if (zukanPageMax == 1)
		{
			// In single-page mode a swipe in either direction advances, ending the view.
			nowPage++;
			// 図鑑系から来るとoptionのViewが生成されています。読み込みのためMainSceneのゲームオブジェクトのccheckで判断する
			if (SceneManager.GetActiveScene().name == "main" && GameObject.Find("Canvas-option") == null)
			{
				if (nowPage == zukanPageMax)
				{
					SetTutorialStoryObj();
					Destroy(gameObject);
				}
			}

			return;
		}



		// Start minus current x below zero means the pointer moved right, which goes back a page;
		// above zero goes forward.
		if (touchStartPosition.x - touchPosition.x < 0 && nowPage > 0)
		{
			UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.PAGE);
			nowPage--;
		}
		else if (touchStartPosition.x - touchPosition.x > 0 && nowPage < zukanPageMax)
		{
			UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.PAGE);
			nowPage++;
			// 図鑑系から来るとoptionのViewが生成されています。読み込みのためMainSceneのゲームオブジェクトのccheckで判断する
			if (SceneManager.GetActiveScene().name == "main" && GameObject.Find("Canvas-option") == null)
			{
				if (nowPage == zukanPageMax)
				{
					SetTutorialStoryObj();
					Destroy(gameObject);
				}
			}
		}
	}

	void SetTutorialStoryObj()
	{
		//チュートリアルの物語だけ生成する
		UniqueObject<OdekakeManager>.instance.CreateEventLog_tutorial();
		UniqueObject<OdekakeResultManager>.instance.InitResult(true);
		UniqueObject<OdekakeResultManager>.instance.SetStoryWindow(null);
	}
}

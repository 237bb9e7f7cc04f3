/*
 * Plays an ending sequence in several stages. SetEndingStory fades an intro text in and out, then
 * flashes white into an ending letter that Update scrolls automatically. Tapping the letter's
 * close button plays a photo collage (every ending except id 1) and then a congratulations screen,
 * whose title fade sets tapState to 0. The next mouse release is handled in Update. For a night
 * event it saves flags and returns to the title; otherwise it fades the ending out and may show
 * one closing line. endingId and tapState carry state between these stages, so SetEndingStory must
 * run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class EndingStoryManager : UniqueObject<EndingStoryManager> {
	public GameObject endingObj;
	public Text text;
	public Button storyCloseButton;
	public ScrollRect scrollRect;
	/// <summary>
	/// Scroll content; setSize sets its height, and Update divides by that height to get the scroll
	/// speed.
	/// </summary>
	public RectTransform countentRectTransform;

	public Image photoImage;
	/// <summary>
	/// Captured in Start; SetCongratulations offsets the photo from this point and tweens it back.
	/// </summary>
	public Vector3 photoImageInitPos = Vector3.zero;
	public ViewObserver_Story storyScript;
	public Image bgImage;
	public Image congratulationsTextImage;
	public Image endingEffectImage;
	public Image endingYearsLaterBgImage;
	public Text endingYearsLaterBg_Text;
	public Image endingFlashCoverImage;
	public Image goodEndCoverImage;
	public GameObject CreateConfettiPrefab;
	public GameObject textWindowGrpObj;
	[TextArea(1, 6)]
	public List<string> endText_normal;    
	[TextArea(1, 6)]
	public List<string> endText_good;
	public Text section13Text;
	/// <summary>
	/// -1 ignores taps. SetCongratulations sets 0, and Update's case 0 increments it on the first
	/// release, so later taps match no case; the fade-out callback can raise it again to 2.
	/// </summary>
	int tapState = -1;
	int endingId;
	public GameObject photoGrpObj;
	public GameObject[] photoGrpImage;
	/// <summary>
	/// Resting positions of the collage images, because TapCloseButton moves each one to an offset
	/// before tweening it home.
	/// </summary>
	Vector3[] photoGrpInitPos;
	public GameObject chracterCanvas;
	protected override void OnAwake () {

	}
	void Start () {
		// Positions are read here, before any tween moves them. TapCloseButton indexes images 0 to
		// 9, so the array needs at least ten entries.
		photoGrpInitPos = new Vector3[photoGrpImage.Length];
		for(int i = 0; i < photoGrpImage.Length; i++)
		{
			photoGrpInitPos[i] = photoGrpImage[i].transform.localPosition;
		}
		photoImageInitPos = photoImage.transform.localPosition;
		storyCloseButton.onClick.AddListener (delegate {TapCloseButton ();});
		Sequence mySequence = DOTween.Sequence ();
		// Wiggle: rotating to 10 degrees for 0.1 s with 6 yoyo loops gives a 0.6 s shake; the
		// outer sequence repeats without end after a 1.5 s delay.
		mySequence.Append (storyCloseButton.transform.DORotate (new Vector3 (0.0f, 0.0f, 10.0f), 0.1f).SetLoops (6, LoopType.Yoyo).SetEase (Ease.Linear));
		mySequence.SetLoops (-1).SetDelay (1.5f);
		endingEffectImage.color = new Color (1f, 1f, 1f, 0f);
		Sequence mySequence2 = DOTween.Sequence ();
		mySequence2.Append (endingEffectImage.DOFade (1f, 1.2f));
		// Each 2.4 s fade cycle ends by negating both x and y scale, so the effect shows turned
		// 180 degrees on alternate cycles.
		mySequence2.Append (endingEffectImage.DOFade (0f, 1.2f).OnComplete (delegate {endingEffectImage.transform.localScale = new Vector3(endingEffectImage.transform.localScale.x * -1,endingEffectImage.transform.localScale.y * -1,1.0f);}));
		mySequence2.SetLoops (-1);
	}

	void Update () {
		if (endingObj.activeInHierarchy) {
			// Debug auto-play taps the button only once the letter has scrolled to the bottom
			// (normalized position 0).
			if (Debug.isDebugBuild && UniqueObject<debugManager>.instance.isAutoPlay && UniqueObject<debugManager>.instance.canAutoAction () && scrollRect.verticalNormalizedPosition <= 0) {
				UniqueObject<debugManager>.instance.resetActionWait ();
				TapCloseButton ();
			}
			// Moves 33 content pixels per second. With content 1650 high, the position drops 0.02
			// per second, about 50 s from top to bottom; the next lines clamp it at 0.
			scrollRect.verticalNormalizedPosition -= ((33.0f / countentRectTransform.sizeDelta.y)) * Time.deltaTime;
			if (scrollRect.verticalNormalizedPosition < 0) {
				scrollRect.verticalNormalizedPosition = 0;
			}
		}
		if(tapState != -1)
		{
			if (Input.GetMouseButtonUp (0))
			{
				// Only case 0 acts, and it increments first, so it runs once per ending.
				switch (tapState) {
				case 0:
					tapState++;
					// Night-event ending: advances the day, adds friend points and marks the
					// outing result done, then fades to white over 2 s before saving and leaving.
					if (UniqueObject<DayManager>.instance.GetIsNightEvent ()) {
						UniqueObject<DayManager> .instance.SetNextDay ();
						UniqueObject<CharacterManager>.instance.AddFriendPoint ();
						UniqueObject<OdekakeResultManager>.instance.isResultEnd = true;
						endingFlashCoverImage.gameObject.SetActive (true);
						endingFlashCoverImage.color = new Color (1f, 1f, 1f, 0f);
						endingFlashCoverImage.DOFade (1f, 2f).SetEase (Ease.Linear).OnComplete (delegate {
							UniqueObject<SaveManager>.instance.Write ("fromEnding", true);
							UniqueObject<SaveManager>.instance.Write ("AddMagicalClock", true);

							// The ending id picks which flag is saved; ids other than 0 to 2 write
							// none of the three.
							switch (endingId) {
							case 0:
								UniqueObject<SaveManager>.instance.Write ("showGoodEnd", true);
								break;
							case 1:
								UniqueObject<SaveManager>.instance.Write ("showNormalEnd", true);
								break;
							case 2:
								UniqueObject<SaveManager>.instance.Write ("showGoodEndVer2", true);
								break;
							}
							UniqueObject<StoryManager>.instance.ResetIsGetLoop();
							int loopValue = UniqueObject<DayManager>.instance.loopCount;
							// loopCount 0 is reported as 1 and any other value as 2.
							if(loopValue == 0)		loopValue = 1;
							else					loopValue = 2;
							UniqueObject<AnalyticsManager>.instance.Send("end",loopValue,31);
							UniqueObject<GameManager>.instance.BackTitle();
						});
					} else {
						// Non-night path: fades the ending screen over 1 s. When the cover's fade
						// completes it hides the pieces and restores bgImage to full alpha.
						endingEffectImage.gameObject.SetActive (false);
						congratulationsTextImage.DOFade (0f, 1f);
						photoImage.DOFade (0f, 1f);
						bgImage.DOFade (0f, 1f);
						goodEndCoverImage.DOFade (0f, 1f).OnComplete (delegate {
							endingObj.SetActive (false);
							photoImage.gameObject.SetActive (false);
							goodEndCoverImage.gameObject.SetActive (false);
							congratulationsTextImage.gameObject.SetActive (false);
							bgImage.color = new Color (1f, 1f, 1f, 1f);
							// The closing line appears only if the character canvas is inactive;
							// id 1 uses the normal text, any other id the good one.
							if(!chracterCanvas.activeInHierarchy)
							{
								textWindowGrpObj.SetActive (true);
								if(endingId == 1)
								section13Text.text = endText_normal[0];
								else
								section13Text.text = endText_good[0];
								tapState++;
							}
						});
						if (photoGrpObj.activeInHierarchy) {
							for (int i = 0; i < photoGrpImage.Length; i++) {
								// Copying i gives each callback its own index. After fading, each
								// image is reset to alpha 0.7, and the group hides when the last
								// image's fade completes.
								int id = i;
								photoGrpImage [id].GetComponent<Image> ().DOFade (0f, 1f).OnComplete (delegate {
									photoGrpImage [id].GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0.7f);
									if (id == (photoGrpImage.Length - 1)) {
										photoGrpObj.SetActive (false);
									}
								});
							}
						}
					}
					break;
				}
			}
		}
	}
	/// <summary>
	/// Resets tapState so taps are ignored. The chain fades the text in over 2 s, waits 1 s, fades
	/// it out over 1 s and flashes in over 0.5 s. The letter therefore appears about 4.5 s after
	/// the call, and the flash then fades out over 0.8 s.
	/// </summary>
	public void SetEndingStory(int id)
	{
		endingId = id;
		tapState = -1;
		text.transform.parent.gameObject.SetActive (true);
		storyCloseButton.gameObject.SetActive (true);
		storyCloseButton.GetComponent<Image> ().sprite = UniqueObject<atlasManager>.instance.LoadSpriteFromAtlas ("btnLetter01");
		storyCloseButton.interactable = true;
		storyCloseButton.DOPlay ();
		scrollRect.verticalNormalizedPosition = 1;
		endingYearsLaterBgImage.gameObject.SetActive (true);
		// Template white with alpha 0, so the fade starts from invisible.
		endingYearsLaterBg_Text.color = new Color (UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.White).r, 
			UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.White).g, 
			UniqueObject<TemplateFontReference>.instance.GetFontColor(TemplateFontParameter.ColorType.White).b, 0f);
		endingYearsLaterBg_Text.DOFade (1f,2f).SetEase (Ease.Linear).OnComplete (delegate{endingYearsLaterBg_Text.DOFade (0f, 1f).SetEase (Ease.Linear).SetDelay (1f).OnComplete (delegate{
			endingFlashCoverImage.gameObject.SetActive (true);
			endingFlashCoverImage.color = new Color (1f, 1f, 1f, 0f);
			endingFlashCoverImage.DOFade (1f, 0.5f).SetEase (Ease.Linear).OnComplete (delegate{
				endingObj.SetActive (true);
				// The key comes from id + 1 padded to two digits, e.g. id 2 gives "ENDING03".
				text.text = UniqueObject<LocalizeManager>.instance.GetString ("ENDING" + (id + 1).ToString ("D2"));
				// setSize runs 0.1 s later and reads the text's size at that time rather than in
				// this frame.
				Invoke ("setSize", 0.1f);
				text.color = new Color (text.color.r, text.color.g, text.color.b, 0f);
				text.DOFade (1f, 4f).SetEase (Ease.Linear);
				endingYearsLaterBgImage.gameObject.SetActive (false);
				endingFlashCoverImage.DOFade (0f, 0.8f).SetEase (Ease.Linear).OnComplete (delegate {
					endingFlashCoverImage.gameObject.SetActive (false);
				});
			});
		});});
		// Sprites are set now, before the delayed chain shows them; an id outside 0 to 2 keeps the
		// previous sprites.
		switch(id) {
		case 0:
			photoImage.sprite = UniqueObject<atlasManager>.instance.LoadSpriteFromAtlas ("goodEndPhoto");
			bgImage.sprite = UniqueObject<atlasManager>.instance.LoadSpriteFromAtlas ("goodEndBg");
			congratulationsTextImage.sprite = UniqueObject<atlasManager>.instance.LoadSpriteFromAtlas ("goodEndTitle");
			break;
		case 1:
			photoImage.sprite = UniqueObject<atlasManager>.instance.LoadSpriteFromAtlas ("normalEndPhoto");
			bgImage.sprite = UniqueObject<atlasManager>.instance.LoadMemorySpriteFromAtlas ("normaleEndBg");
			congratulationsTextImage.sprite = UniqueObject<atlasManager>.instance.LoadSpriteFromAtlas ("normalEndTitle");
			break;
		case 2:
			photoImage.sprite = UniqueObject<atlasManager>.instance.LoadSpriteFromAtlas ("goodEndPhotoVer2");
			bgImage.sprite = UniqueObject<atlasManager>.instance.LoadSpriteFromAtlas ("goodEndBg");
			congratulationsTextImage.sprite = UniqueObject<atlasManager>.instance.LoadSpriteFromAtlas ("goodEndTitle");
			break;
		}
	}
	/// <summary>
	/// The text's parent takes the text's size. Content height is text height plus button height,
	/// e.g. 1500 + 150 = 1650, which Update uses for scroll speed.
	/// </summary>
	void setSize()
	{
		text.transform.parent.GetComponent<RectTransform> ().sizeDelta = text.rectTransform.sizeDelta;
		countentRectTransform.sizeDelta = new Vector2 (countentRectTransform.sizeDelta.x, text.rectTransform.sizeDelta.y + storyCloseButton.GetComponent<RectTransform> ().sizeDelta.y);
	}
	void TapCloseButton()
	{
		// Disabling the button blocks repeat taps while the bounce and the later steps run.
		storyCloseButton.interactable = false;
		storyCloseButton.GetComponent<Image> ().sprite = UniqueObject<atlasManager>.instance.LoadSpriteFromAtlas ("btnLetter02");
		UniqueObject<SoundManager>.instance.PlaySE (SoundData.SE.BUTTON_OK);
		storyCloseButton.DOPause();
		Sequence mySequence = DOTween.Sequence ();
		// Scales to 1.2 times the current scale, then back to 1 with an overshooting ease; the
		// rest starts 0.1 s after that ends.
		mySequence.Append (storyCloseButton.transform.DOScale (storyCloseButton.transform.localScale*1.2f, 0.15f));
		mySequence.Append (storyCloseButton.transform.DOScale (new Vector3 (1, 1, 1), 0.15f).SetEase (Ease.OutBack, 10)).OnComplete(delegate {
			DOVirtual.DelayedCall (0.1f, delegate {
				// A dim cover fades from alpha 0.2 to 0.4 behind the next stage.
				goodEndCoverImage.color = new Color (1f, 1f, 1f, 0.2f);
				goodEndCoverImage.gameObject.SetActive (true);
				goodEndCoverImage.DOFade (0.4f, 0.5f).SetEase (Ease.Linear);
				text.transform.parent.gameObject.SetActive (false);
				storyCloseButton.gameObject.SetActive (false);
				// Ending 1 goes straight to the congratulations screen; the others first build the
				// photo collage.
				if(endingId == 1)
				{
					SetCongratulations ();
				}
				else
				{				
					// Every collage image is hidden, then shown one after another. Each starts at
					// a 50 or 30 unit offset and slides home in 0.1 s or less, with pairs 2 and 3
					// and pairs 5 and 6 moving together.
					photoGrpObj.SetActive (true);
					for (int i = 0; i < photoGrpImage.Length; i++) {
						photoGrpImage [i].SetActive (false);
					}
					photoGrpImage [0].SetActive (true);
					photoGrpImage [0].transform.localPosition = photoGrpInitPos [0] + new Vector3 (50, -50, 0);
					photoGrpImage [0].transform.DOLocalMove (photoGrpInitPos [0], 0.1f).OnComplete (delegate {
						photoGrpImage [1].SetActive (true);
						photoGrpImage [1].transform.localPosition = photoGrpInitPos [1] + new Vector3 (50, 50, 0);
						photoGrpImage [1].transform.DOLocalMove (photoGrpInitPos [1], 0.1f).OnComplete (delegate {
							photoGrpImage [2].SetActive (true);
							photoGrpImage [3].SetActive (true);
							photoGrpImage [2].transform.localPosition = photoGrpInitPos [2] + new Vector3 (-50, 30, 0);
							photoGrpImage [3].transform.localPosition = photoGrpInitPos [3] + new Vector3 (-50, 30, 0);
							photoGrpImage [2].transform.DOLocalMove (photoGrpInitPos [2], 0.09f);
							photoGrpImage [3].transform.DOLocalMove (photoGrpInitPos [3], 0.09f).OnComplete (delegate {
								photoGrpImage [4].SetActive (true);
								photoGrpImage [4].transform.localPosition = photoGrpInitPos [4] + new Vector3 (50, 50, 0);
								photoGrpImage [4].transform.DOLocalMove (photoGrpInitPos [4], 0.08f).OnComplete (delegate {
									photoGrpImage [5].SetActive (true);
									photoGrpImage [6].SetActive (true);
									photoGrpImage [5].transform.localPosition = photoGrpInitPos [5] + new Vector3 (50, 30, 0);
									photoGrpImage [6].transform.localPosition = photoGrpInitPos [6] + new Vector3 (-50, -30, 0);
									photoGrpImage [5].transform.DOLocalMove (photoGrpInitPos [5], 0.08f);
									photoGrpImage [6].transform.DOLocalMove (photoGrpInitPos [6], 0.08f).OnComplete (delegate {
										photoGrpImage [7].SetActive (true);
										// Images 7 to 9 get no offset, so they tween from wherever
										// they already are, each after a 0.05 s delay.
										photoGrpImage [7].transform.DOLocalMove (photoGrpInitPos [7], 0.05f).SetDelay (0.05f).OnComplete (delegate {
											photoGrpImage [8].SetActive (true);
											photoGrpImage [8].transform.DOLocalMove (photoGrpInitPos [8], 0.05f).SetDelay (0.05f).OnComplete (delegate {
												photoGrpImage [9].SetActive (true);
												photoGrpImage [9].transform.DOLocalMove (photoGrpInitPos [9], 0.05f).SetDelay (0.05f).OnComplete (delegate {
													// After the last image, a 0.4 s pause comes before
													// the congratulations screen.
													DOVirtual.DelayedCall (0.4f, delegate {
														SetCongratulations ();
													});
												});
											});
										});
									});
								});
							});
						});
					});
				}
			});
		});
	}
	/// <summary>
	/// True while either the intro background or the ending screen is active, which covers the
	/// whole sequence from SetEndingStory until the ending hides.
	/// </summary>
	public bool isShowEnding()
	{
		if (endingObj.activeInHierarchy || endingYearsLaterBgImage.gameObject.activeInHierarchy) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Spawns a confetti instance without keeping a reference to it. The photo starts 50 left and
	/// 50 up from its resting point and slides back while fading in over 0.5 s. The title then
	/// fades in over 1 s, and only then does tapState become 0, enabling the tap in Update.
	/// </summary>
	void SetCongratulations()
	{
		GameObject particle = Instantiate (CreateConfettiPrefab);
		photoImage.gameObject.SetActive (true);
		photoImage.color = new Color (1f,1f,1f,0f);
		photoImage.transform.localPosition = new Vector3 (photoImageInitPos.x + -50.0f, photoImageInitPos.y + 50.0f, photoImageInitPos.z);
		photoImage.transform.DOLocalMove (photoImageInitPos, 0.5f);
		photoImage.gameObject.SetActive (true);

		photoImage.DOFade (1f, 0.5f).SetEase (Ease.Linear).OnComplete (delegate{
			endingEffectImage.gameObject.SetActive (true);
			congratulationsTextImage.gameObject.SetActive (true);
			congratulationsTextImage.color = new Color (1f, 1f, 1f, 0f);
			congratulationsTextImage.DOFade (1f, 1f).OnComplete (delegate {tapState = 0;});
		});
	}
}

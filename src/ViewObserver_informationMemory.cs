/*
 * Plays a two-step reveal driven by taps: first a set of images and texts fade in, then a place
 * icon and name for the current outing result replace a comment bubble, and a final tap fades
 * everything out and hands control to OdekakeResultManager. The integer state ties the steps
 * together, rising from 0 to 4 as fades complete and as taps arrive. Init1 must be called to start
 * the sequence; Update and Init2 then advance it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ViewObserver_informationMemory : MonoBehaviour
{
    public GameObject commentObj;
    public Text commentText;
    public Image placeIconImage;
    public GameObject placeIconBgObj;
    public Text placeText;

    public Image[] imageColorObj;
    public Text[] textColorObj;

    /// <summary>
    /// Even values mean a fade is running and taps are ignored (0 after Init1, 2 after the first
    /// tap, 4 when finished); 1 and 3 mean the view is waiting for a tap.
    /// </summary>
    int state;
    bool isStory;

    System.Action setAction;

    void Awake()
    {
        // Each of the four elements bobs 3 units down and back every 0.3 seconds forever,
        // independent of the state sequence.
        placeIconImage.transform.DOLocalMoveY(placeIconImage.transform.localPosition.y - 3.0f, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        placeIconBgObj.transform.DOLocalMoveY(placeIconBgObj.transform.localPosition.y - 3.0f, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        commentObj.transform.DOLocalMoveY(commentObj.transform.localPosition.y - 3.0f, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        commentText.transform.DOLocalMoveY(commentText.transform.localPosition.y - 3.0f, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }

    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {

    }

    public void Init1(bool setIsStory = false, System.Action action = null)
    {
        setAction = action;

        // Resetting state here lets the same object be replayed with a fresh sequence.
        state = 0;

        placeIconImage.gameObject.SetActive(false);
        placeIconBgObj.SetActive(false);
        placeText.gameObject.SetActive(false);

        // All images and texts are made fully transparent first so the following tweens fade them
        // in from zero.
        for (int i = 0; i < imageColorObj.Length; i++)
        {
            imageColorObj[i].color = new Color(255, 255, 255, 0);
        }

        for (int i = 0; i < textColorObj.Length; i++)
        {
            textColorObj[i].color = new Color(textColorObj[i].color.r, textColorObj[i].color.g, textColorObj[i].color.b, 0);
        }

        for (int i = 0; i < imageColorObj.Length; i++)
        {
            int index = i;

            // Only the first image's fade advances state to 1; the rest run in parallel with the
            // same 0.2 second duration, so with an empty imageColorObj state would stay at 0 and
            // taps would never be accepted.
            if (i == 0)
            {
                DOTween.ToAlpha(() => imageColorObj[index].color, color => imageColorObj[index].color = color, 1f, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    state++;
                });
            }
            else
            {
                DOTween.ToAlpha(() => imageColorObj[index].color, color => imageColorObj[index].color = color, 1f, 0.2f).SetEase(Ease.Linear);
            }

        }

        for (int i = 0; i < textColorObj.Length; i++)
        {
            int index = i;

            DOTween.ToAlpha(() => textColorObj[index].color, color => textColorObj[index].color = color, 1f, 0.2f).SetEase(Ease.Linear);
        }

        isStory = setIsStory;
    }

    void Init2()
    {
        placeIconImage.gameObject.SetActive(true);
        placeIconBgObj.SetActive(true);
        placeText.gameObject.SetActive(true);

        placeIconImage.color = new Color(255, 255, 255, 0);
        placeIconBgObj.transform.GetChild(0).GetComponent<Image>().color = new Color(255, 255, 255, 0);
        placeText.color = new Color(placeText.color.r, placeText.color.g, placeText.color.b, 0);

        // Only the place icon's fade advances state from 2 to 3, making the view ready for the
        // final tap.
        DOTween.ToAlpha(() => placeIconImage.color, color => placeIconImage.color = color, 1f, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
        {
            state++;
        });

        DOTween.ToAlpha(() => placeIconBgObj.transform.GetChild(0).GetComponent<Image>().color, color => placeIconBgObj.transform.GetChild(0).GetComponent<Image>().color = color, 1f, 0.2f).SetEase(Ease.Linear);
        DOTween.ToAlpha(() => placeText.color, color => placeText.color = color, 1f, 0.2f).SetEase(Ease.Linear);

        // The place ID is shifted by one and padded to two digits, so ID 4 gives the key
        // PLACENAME05; the current result index from OdekakeResultManager picks which event's
        // place is shown.
        placeText.text = LocalizeManager.instance.GetString("PLACENAME" + (PlaceManager.instance.GetPlaceID(OdekakeManager.instance.odekakeEventParamList.param[OdekakeManager.instance.odekakeEventList_result[OdekakeResultManager.instance.count]].PLACE) + 1).ToString("D2"));

        // ID 0 is overridden to PLACENAME00 instead of the PLACENAME01 the formula would give.
        if (PlaceManager.instance.GetPlaceID(OdekakeManager.instance.odekakeEventParamList.param[OdekakeManager.instance.odekakeEventList_result[OdekakeResultManager.instance.count]].PLACE) == 0)
        {
            placeText.text = LocalizeManager.instance.GetString("PLACENAME00");
        }

        // The icon uses the same plus-one, two-digit naming, but the ID is looked up with the
        // extra true argument, so it can differ from the one used for the name.
        placeIconImage.sprite = Resources.Load<Sprite>("slideLandIcon" + (PlaceManager.instance.GetPlaceID(OdekakeManager.instance.odekakeEventParamList.param[OdekakeManager.instance.odekakeEventList_result[OdekakeResultManager.instance.count]].PLACE, true) + 1).ToString("D2"));

        // The comment bubble and its text fade out as the place information fades in, so the two
        // never show at full opacity together.
        DOTween.ToAlpha(() => commentObj.transform.GetChild(0).GetComponent<Image>().color, color => commentObj.transform.GetChild(0).GetComponent<Image>().color = color, 0f, 0.2f).SetEase(Ease.Linear);
        DOTween.ToAlpha(() => commentText.color, color => commentText.color = color, 0f, 0.2f).SetEase(Ease.Linear);
    }

    // Update is called once per frame
    void Update()
    {
        bool tapFlg = Input.GetMouseButtonDown(0);

        if (Debug.isDebugBuild)
        {
            // Auto-play only simulates taps up to state 3, after which the view has already handed
            // control onward.
            if (state <= 3)
            {
                if (debugManager.instance.isAutoPlay)
                {
                    if (debugManager.instance.canAutoAction())
                    {
                        debugManager.instance.resetActionWait();
                        tapFlg = true;
                    }
                }
            }
        }
        if (tapFlg)
        {
            // A tap at state 1 moves to 2 before Init2 runs, so further taps are ignored until the
            // place icon has finished fading in.
            if (state == 1)
            {
                state++;
                Init2();
            }
            else if (state == 3)
            {
                // State 4 is terminal; no branch reacts to it, so later taps do nothing.
                state++;
                
                DOTween.ToAlpha(() => placeIconImage.color, color => placeIconImage.color = color, 0f, 0.2f).SetEase(Ease.Linear);
                DOTween.ToAlpha(() => placeIconBgObj.transform.GetChild(0).GetComponent<Image>().color, color => placeIconBgObj.transform.GetChild(0).GetComponent<Image>().color = color, 0f, 0.2f).SetEase(Ease.Linear);
                DOTween.ToAlpha(() => placeText.color, color => placeText.color = color, 0f, 0.2f).SetEase(Ease.Linear);
                
                for (int i = 0; i < imageColorObj.Length; i++)
                {
                    int index = i;

                    DOTween.ToAlpha(() => imageColorObj[index].color, color => imageColorObj[index].color = color, 0f, 0.2f).SetEase(Ease.Linear);
                }

                for (int i = 0; i < textColorObj.Length; i++)
                {
                    int index = i;

                    DOTween.ToAlpha(() => textColorObj[index].color, color => textColorObj[index].color = color, 0f, 0.2f).SetEase(Ease.Linear);
                }

                // Outside story mode the memory window opens next; in story mode the action passed
                // to Init1 is forwarded to the story window instead.
                if (!isStory)
                {
                    OdekakeResultManager.instance.OpenMemoryWindow_First();
                }
                else
                {
                    OdekakeResultManager.instance.SetStoryWindow(setAction);
                }
            }
        }
    }
}

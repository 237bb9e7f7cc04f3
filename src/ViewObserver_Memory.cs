/*
 * Fills a detail panel for one entry of OdekakeManager's event list and wires its close and share
 * buttons. Callers pick the entry with SetObj_Omoide and the close behaviour with SetCloseButton.
 * Update fires the close button's own onClick, so debug auto-play and the Escape key take the same
 * path as a real tap.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ViewObserver_Memory : MonoBehaviour {
    public  Image   collectionImage;
    public  Image   omideImage;
    public  Text    placeText;
    public  Image   placeIconImage;
    public  Text    titleText;
    public  Text    explainText;
    public  Button  closeButton;

    void Start() {
        // The PointerDown trigger is added in code, so the press feedback runs on touch-down while
        // the close action itself stays on onClick.
        var _eventTrigger = closeButton.gameObject.AddComponent<EventTrigger>();
        var _entry = new EventTrigger.Entry();
        _entry.eventID = EventTriggerType.PointerDown;
        _entry.callback.AddListener((eventData) => {
            GameManager.instance.TapDownButtonMove(closeButton.gameObject, 1.0F);
        });
        _eventTrigger.triggers.Add(_entry);

        GetComponent<MenuViewUtility>().initButton("BUTTON_sns", new UnityEngine.Events.UnityAction(OnScreenShotClick));
    }
    void Update() {
        // Auto-play presses close only when the debug manager allows an action, then resets its
        // wait so the next automatic action is delayed.
        if (Debug.isDebugBuild && debugManager.instance.isAutoPlay && debugManager.instance.canAutoAction()) {
            debugManager.instance.resetActionWait();
            closeButton.onClick.Invoke();
        }
        // Escape only closes this view when its MenuViewUtility level is the top menu level, so a
        // view stacked above it handles the key instead.
        if (Input.GetKeyUp(KeyCode.Escape) && MenuStatusManager.instance.IsTop(GetComponent<MenuViewUtility>().level)) {
            closeButton.onClick.Invoke();
        }
    }


    /// <summary>
    /// Shows the event image in place of the collection image, then fills the place, icon and texts
    /// from entry id, and records a view of that entry.
    /// </summary>
    public void SetObj_Omoide(int id, bool isNight = false ) {
        collectionImage.gameObject.SetActive(false);


        omideImage.gameObject.SetActive(true);

        omideImage.sprite = OdekakeManager.instance.GetSprite(OdekakeManager.instance.odekakeEventParamList.param[id].PLACE, OdekakeManager.instance.odekakeEventParamList.param[id].IMAGE_ID);

        // The text key is the place index plus one as two digits, so index 3 reads "PLACENAME04".
        placeText.text = LocalizeManager.instance.GetString("PLACENAME" + (PlaceManager.instance.GetPlaceID(OdekakeManager.instance.odekakeEventParamList.param[id].PLACE) + 1).ToString("D2"));

        // Index 0 would give "PLACENAME01" above, so it is replaced with the "PLACENAME00" key.
        if (PlaceManager.instance.GetPlaceID(OdekakeManager.instance.odekakeEventParamList.param[id].PLACE) == 0) {
            placeText.text = LocalizeManager.instance.GetString("PLACENAME00");
        }

        // The icon asks GetPlaceID with true as a second argument, so its index can differ from
        // the one used for the name.
        placeIconImage.sprite = Resources.Load<Sprite>("LandIcon" + (PlaceManager.instance.GetPlaceID(OdekakeManager.instance.odekakeEventParamList.param[id].PLACE, true) + 1).ToString("D2"));

        titleText.text = OdekakeManager.instance.GetOdekakeNameText(id, isNight);
        explainText.text = OdekakeManager.instance.GetOdekakeInfoText(id, isNight);

        // The view count rises by one per call and is clamped to 10000.
        OdekakeManager.instance.odekakeEventCount[id]++;
        OdekakeManager.instance.odekakeEventCount[id] = Mathf.Min(OdekakeManager.instance.odekakeEventCount[id], 10000);

        OdekakeManager.instance.isView[id] = true;

        if (Debug.isDebugBuild && debugManager.instance.isAutoPlay) {
            debugManager.instance.resetActionWait();
        }
    }

    public void SetCloseButton( System.Action action ) {
        // Old listeners are cleared first, so repeated calls leave only the latest action on the
        // button.
        closeButton.onClick.RemoveAllListeners();
        closeButton.onClick.AddListener(() => {
            action.Invoke();
        });

        GetComponent<MenuViewUtility>().SetCloseButtonAction(action);


    }

    private void OnScreenShotClick() {
        SoundManager.instance.PlaySE(SoundData.SE.BUTTON_OK);
        SnsManager.instance.StartCapture();
    }
}

/*
 * Shows an item's sprite and name in a popup and closes it through one path, OnClose, which runs a
 * caller-supplied callback and then hides the parent object. SetCloseButton must be called before
 * any close input has an effect, because it wires the button and the MenuViewUtility close action
 * to OnClose.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewObserver_ItemPopup : MonoBehaviour
{
	public Image itemImage;
	public Text itemNameText;
	public Button closeButton;

	private System.Action closeAction;

	// Use this for initialization
	void Start()
	{
		
	}

	void Update()
	{
        // In debug builds with auto-play on, the close button is pressed automatically whenever
        // the debug manager allows an action, and the wait is reset so the next press is delayed
        // again.
        if (Debug.isDebugBuild)
        {
            if (debugManager.instance.isAutoPlay)
            {
                if (debugManager.instance.canAutoAction())
                {
                    debugManager.instance.resetActionWait();
                    closeButton.onClick.Invoke();
                }
            }
        }

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape closes the popup only when its menu level is the topmost open menu, so a key
            // press does not close popups stacked underneath.
            if (MenuStatusManager.instance.IsTop(this.GetComponent<MenuViewUtility>().level))
            {
                closeButton.onClick.Invoke();
            }
        }
    }

    public void SetObj(int id)
	{
		itemImage.sprite =ItemManager.instance.GetSprite(id);
		itemNameText.text = ItemManager.instance.GetItemName(id);
	}


	public void SetCloseButton(System.Action action)
	{
        SoundManager.instance.PlaySE(SoundData.SE.BUTTON_OK);

        closeAction = action;
        // Earlier listeners are cleared so that reusing the popup does not run OnClose, and the
        // old callback, more than once per click.
        closeButton.onClick.RemoveAllListeners();
        closeButton.onClick.AddListener(OnClose);
        this.GetComponent<MenuViewUtility>().SetCloseButtonAction(OnClose);
	}

	private void OnClose()
	{
		if (closeAction != null)
		{
			closeAction();
		}
		// The parent is deactivated, not this object, so the whole popup container disappears; the
		// callback runs first while it is still active.
		transform.parent.gameObject.SetActive(false);
	}
}

// The conversation window (its parent is the window root); StoryManager types the lines into it.
using UnityEngine;
using UnityEngine.UI;

public class ViewObserver_Story : MonoBehaviour
{
	public Text messageText;
	public Text talkerText;
	public Image faceImage;
	public GameObject nextArrowObj;
	public Button closeButton;

	// A replay from the character book may be closed at any time; a new story only at its end.
	public void Init(Entity_StoryEventParam.Param param, bool isReplay)
	{
		messageText.text = "";
		talkerText.text = "";
		faceImage.gameObject.SetActive(false);
		nextArrowObj.SetActive(false);
		closeButton.gameObject.SetActive(isReplay);
	}

	public void SetFace(string face, string talker)
	{
		talkerText.text = talker;
		faceImage.gameObject.SetActive(!string.IsNullOrEmpty(face));
		if (!string.IsNullOrEmpty(face))
		{
			faceImage.sprite = Resources.Load<Sprite>(face);
		}
	}

	public void SetCloseButton(System.Action action)
	{
		closeButton.onClick.RemoveAllListeners();
		closeButton.onClick.AddListener(() => { action(); });
	}
}

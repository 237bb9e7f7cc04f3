// Reports press and pointer exit on a node of the character list.
using UnityEngine;
using UnityEngine.EventSystems;

public class ContentClickListener_CharacterScroll : MonoBehaviour, IPointerDownHandler, IPointerExitHandler
{
	public System.Action downAction;
	public System.Action exitAction;

	public void OnPointerDown(PointerEventData eventData)
	{
		if (downAction != null)
		{
			downAction();
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (exitAction != null)
		{
			exitAction();
		}
	}
}

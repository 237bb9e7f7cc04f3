// Runs its action when the list node it sits on is clicked.
using UnityEngine;
using UnityEngine.EventSystems;

public class ContentClickListener : MonoBehaviour, IPointerClickHandler
{
	public System.Action action;

	public void OnPointerClick(PointerEventData eventData)
	{
		if (action != null)
		{
			action();
		}
	}
}

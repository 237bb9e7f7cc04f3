// A short notice text that rises, fades out and removes itself.
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Infomation : MonoBehaviour
{
	public Text text;

	private const float MOVE_Y = 30f;
	private const float SHOW_TIME = 1.5f;
	private const float FADE_TIME = 0.5f;

	public void SetText(string message)
	{
		text.text = message;
		transform.DOLocalMoveY(transform.localPosition.y + MOVE_Y, SHOW_TIME + FADE_TIME);
		text.DOFade(0, FADE_TIME)
			.SetDelay(SHOW_TIME)
			.SetEase(Ease.Linear)
			.OnComplete(() => { Destroy(gameObject); });
	}
}

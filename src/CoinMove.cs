// A dropped coin or lottery ticket: it flies to its counter on the top bar and is added on arrival.
using UnityEngine;
using DG.Tweening;

public class CoinMove : MonoBehaviour
{
	public bool isLotteryTicket;

	private const float MOVE_TIME = 0.8f;
	private const float MAX_DELAY = 0.4f;

	private Tween moveTween;
	private bool isFinished;

	private void Start()
	{
		if (isFinished)
		{
			return;
		}
		ViewObserver_Top top = GameManager.instance.viewObserverTop;
		Vector3 target = isLotteryTicket ? top.lotteryTicketText.transform.position : top.coinText.transform.position;
		moveTween = transform.DOMove(target, MOVE_TIME)
			.SetDelay(Random.Range(0f, MAX_DELAY))
			.SetEase(Ease.Linear)
			.OnComplete(Arrive);
	}

	private void Arrive()
	{
		SoundManager.instance.PlaySE(SoundData.SE.MONEY);
		Add();
		coinManager.instance.Remove(gameObject);
		Destroy(gameObject);
	}

	// coinManager.ForceAdd clears its own list after calling this.
	public void ForceFinish()
	{
		if (isFinished)
		{
			return;
		}
		if (moveTween != null)
		{
			moveTween.Kill();
		}
		Add();
		Destroy(gameObject);
	}

	private void Add()
	{
		isFinished = true;
		if (isLotteryTicket)
		{
			GameManager.instance.AddLotteryTicketFromCoin();
		}
		else
		{
			GameManager.instance.AddMoneyFromCoin();
		}
	}
}

// The top bar: coins, lottery tickets and magical clocks (unlimited for a VIP).
using UnityEngine;
using UnityEngine.UI;

public class ViewObserver_Top : MonoBehaviour
{
	public Text coinText;
	public Text lotteryTicketText;
	public Text magicalClockText;

	public void Refresh()
	{
		coinText.text = GameManager.instance.nowCoin.ToString();
		lotteryTicketText.text = GameManager.instance.nowLotteryTicket.ToString();
		magicalClockText.text = VIPManager.instance.isVip ? "∞" : GameManager.instance.nowMagicClock.ToString();
	}

	// Pressing the clock count uses one: DayManager turns the clock back a day (StartMagicalClock) and the next dawn rings the clock.
	public void UseMagicalClock()
	{
		if (GameManager.instance.nowMagicClock <= 0 && !VIPManager.instance.isVip)
		{
			return;
		}
		GameManager.instance.magicalClockSound.AddListener(GameManager.instance.SetMagicalClockSound);
		GameManager.instance.UseMagicalClock();
		DayManager.instance.isBackDate = true;
	}
}

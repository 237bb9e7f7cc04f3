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
}

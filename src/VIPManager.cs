// The VIP state: bought through the store, kept in the save under "isVip".
using UnityEngine;

public class VIPManager : UniqueObject<VIPManager>
{
	public const string PRODUCT_ID = "vip";

	public bool isVip = false;

	protected override void OnAwake()
	{
	}

	public void BuyVip()
	{
		Billing.Store.Purchase(PRODUCT_ID, (isPaid) =>
		{
			Debug.Log("BuyVip isPaid=" + isPaid);
			if (isPaid)
			{
				GameManager.instance.BeVIP();
			}
		});
	}

	public void Save()
	{
		SaveManager.instance.Write("isVip", isVip);
	}

	public void Load()
	{
		if (SaveManager.instance.HasKey("isVip"))
		{
			SaveManager.instance.Read("isVip", ref isVip);
		}
	}
}

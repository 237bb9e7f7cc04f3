// Stand-in for the app store's purchase flow: logs the request; the answer comes from `answer`, which is always unpaid here.
using System;
using UnityEngine;

namespace Billing
{
	public static class Store
	{
		public static Func<string, bool> answer = productId => false;

		public static void Purchase(string productId, Action<bool> onResult)
		{
			bool paid = answer(productId);
			Engine.Print("Store: purchase " + productId + (paid ? " paid" : " not paid"));
			onResult?.Invoke(paid);
		}
	}
}

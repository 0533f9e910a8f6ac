// Stand-in for the Prime31 in-app billing plug-ins: StoreKit (iOS) and IAB (Android). No payment is
// ever taken: a purchase ends failed, unless a test's own call (Billing.approveNextPurchase,
// cancelNextPurchase, stopAnswering) says otherwise. IAB reports billing supported only after init
// with a key.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Billing
{
	public enum Answer { Failed, Succeeded, Cancelled }

	public class Request
	{
		public string store, productId;
		public int quantity;
		/// <summary>How the store answered; null while unanswered.</summary>
		public Answer? answer;
	}

	/// <summary>Every purchase asked of either store, in order.</summary>
	public static readonly List<Request> Requests = new List<Request>();

	static Answer _next = Answer.Failed;
	static bool _silent;

	/// <summary>Test only: the next purchase asked for succeeds.</summary>
	public static void approveNextPurchase() { _next = Answer.Succeeded; }

	/// <summary>Test only: the user cancels the next purchase.</summary>
	public static void cancelNextPurchase() { _next = Answer.Cancelled; }

	/// <summary>Test only: the stores leave every purchase unanswered (until the next reset).</summary>
	public static void stopAnswering() { _silent = true; }

	/// <summary>The failure text both stores give when a purchase fails.</summary>
	internal const string FailureText = "Cannot connect to the store: no payment was made";

	internal static void Ask(string store, string productId, int quantity, Action<Request> answer)
	{
		Request r = new Request { store = store, productId = productId, quantity = quantity };
		Requests.Add(r);
		Debug.Log(store + ".purchaseProduct: " + productId + " x" + quantity);
		if (_silent)
		{
			Debug.Log(store + ": no answer");
			return;
		}
		Answer a = _next;
		_next = Answer.Failed;
		Native.Later(() =>
		{
			r.answer = a;
			Debug.Log(store + ": purchase of " + productId + " " + a);
			answer(r);
		});
	}

	internal static void Reset()
	{
		Requests.Clear();
		_next = Answer.Failed;
		_silent = false;
		IABAndroid.Reset();
		StoreKitManager.Reset();
		IABAndroidManager.Reset();
	}
}

public class StoreKitBinding
{
	public static bool canMakePayments() { return true; }

	public static void purchaseProduct(string productId, int quantity)
	{
		Billing.Ask("StoreKit", productId, quantity, StoreKitManager.Answer);
	}
}

public class StoreKitManager : MonoBehaviour
{
	public static event Action<string, string, int> purchaseSuccessful;
	public static event Action<string> purchaseFailed;
	public static event Action<string> purchaseCancelled;

	internal static void Reset() { purchaseSuccessful = null; purchaseFailed = null; purchaseCancelled = null; }

	internal static void Answer(Billing.Request r)
	{
		switch (r.answer)
		{
			case Billing.Answer.Succeeded:
				if (purchaseSuccessful != null) purchaseSuccessful(r.productId, "receipt-" + Billing.Requests.IndexOf(r), r.quantity);
				break;
			case Billing.Answer.Cancelled:
				if (purchaseCancelled != null) purchaseCancelled("Payment cancelled by the user");
				break;
			default:
				if (purchaseFailed != null) purchaseFailed(Billing.FailureText);
				break;
		}
	}
}

public class IABAndroid
{
	/// <summary>The public key given to init, and whether the billing service runs.</summary>
	internal static string Key;
	internal static bool ServiceStarted;

	public static void init(string key)
	{
		Key = key;
		ServiceStarted = true;
		Debug.Log("IABAndroid.init");
	}

	public static void stopBillingService()
	{
		ServiceStarted = false;
		Debug.Log("IABAndroid.stopBillingService");
	}

	public static void startCheckBillingAvailableRequest()
	{
		Debug.Log("IABAndroid.startCheckBillingAvailableRequest");
		Native.Later(IABAndroidManager.BillingSupported);
	}

	public static void purchaseProduct(string productId)
	{
		Billing.Ask("IABAndroid", productId, 1, IABAndroidManager.Answer);
	}

	internal static void Reset()
	{
		Key = null;
		ServiceStarted = false;
	}
}

public class IABAndroidManager : MonoBehaviour
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action purchaseCancelledEvent;

	internal static void Reset()
	{
		billingSupportedEvent = null;
		purchaseSucceededEvent = null;
		purchaseFailedEvent = null;
		purchaseCancelledEvent = null;
	}

	internal static void BillingSupported()
	{
		if (billingSupportedEvent != null) billingSupportedEvent(IABAndroid.ServiceStarted && !string.IsNullOrEmpty(IABAndroid.Key));
	}

	internal static void Answer(Billing.Request r)
	{
		switch (r.answer)
		{
			case Billing.Answer.Succeeded:
				if (purchaseSucceededEvent != null) purchaseSucceededEvent(r.productId);
				break;
			case Billing.Answer.Cancelled:
				if (purchaseCancelledEvent != null) purchaseCancelledEvent();
				break;
			default:
				if (purchaseFailedEvent != null) purchaseFailedEvent(Billing.FailureText);
				break;
		}
	}
}

// Stand-in for Prime31's billing plug-ins (IABAndroid, IABAndroidManager, StoreKit): it answers unpaid; only the manager's platform callback makes a purchase paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IABAndroid
{
	public static readonly List<string> log = new List<string>();

	public static void init(string publicKey)
	{
		log.Add("init " + publicKey);
		IABAndroidManager.Supported();
	}

	/// <summary>There is no account to pay with: the purchase fails.</summary>
	public static void purchaseProduct(string productId)
	{
		log.Add("purchaseProduct " + productId);
		IABAndroidManager.Failed(productId);
	}

	/// <summary>Nothing was bought, so nothing is restored: the answer comes on the next frame, after Shop shows its loading.</summary>
	public static void restoreTransactions()
	{
		log.Add("restoreTransactions");
		IABAndroidManager manager = (IABAndroidManager)UnityEngine.Object.FindObjectOfType(typeof(IABAndroidManager));
		(manager != null ? manager : new GameObject("IABAndroidManager").AddComponent<IABAndroidManager>()).restorePending = true;
	}
}

/// <summary>The object the billing platform reports to.</summary>
public class IABAndroidManager : MonoBehaviour
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string, string> purchaseSucceededEvent, purchaseCancelledEvent, purchaseFailedEvent;
	public static event Action transactionsRestoredEvent;
	public static event Action<string> transactionRestoreFailedEvent;

	// The stand-in platform's own answers: at once, billing is supported and a purchase fails; a restore finds nothing on the next frame.
	internal static void Supported() { billingSupportedEvent?.Invoke(true); }
	internal static void Failed(string productId) { purchaseFailedEvent?.Invoke(productId, string.Empty); }
	internal bool restorePending;

	void Update()
	{
		if (!restorePending) return;
		restorePending = false;
		transactionsRestoredEvent?.Invoke();
	}

	/// <summary>The platform's report of a paid purchase (only a test calls it).</summary>
	public void purchaseSucceeded(string productId) { purchaseSucceededEvent?.Invoke(productId, string.Empty); }
}

public class StoreKitManager : MonoBehaviour { }

public class StoreKitProduct { }

public class StoreKitTransaction
{
	public string productIdentifier;
}

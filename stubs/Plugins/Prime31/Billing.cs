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

	/// <summary>Nothing was bought, so nothing is restored.</summary>
	public static void restoreTransactions()
	{
		log.Add("restoreTransactions");
		IABAndroidManager.Restored();
	}
}

/// <summary>The object the billing platform reports to.</summary>
public class IABAndroidManager : MonoBehaviour
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string, string> purchaseSucceededEvent, purchaseCancelledEvent, purchaseFailedEvent;
	public static event Action transactionsRestoredEvent;
	public static event Action<string> transactionRestoreFailedEvent;

	// The stand-in platform's own answers, at once: billing is supported, a purchase fails, a restore finds nothing.
	internal static void Supported() { billingSupportedEvent?.Invoke(true); }
	internal static void Failed(string productId) { purchaseFailedEvent?.Invoke(productId, string.Empty); }
	internal static void Restored() { transactionsRestoredEvent?.Invoke(); }

	/// <summary>The platform's report of a paid purchase (only a test calls it).</summary>
	public void purchaseSucceeded(string productId) { purchaseSucceededEvent?.Invoke(productId, string.Empty); }
}

public class StoreKitManager : MonoBehaviour { }

public class StoreKitProduct { }

public class StoreKitTransaction
{
	public string productIdentifier;
}

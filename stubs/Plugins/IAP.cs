// Stand-in for the Prime31 IAP combo (as changed by the company) and the Amazon IAP manager: billing answers unpaid, nothing is bought or restored.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IAPProduct { public string productId, title, price, description, currencyCode; }
public class GooglePurchase { public string originalJson, signature; }
public class AmazonReceipt { public string token; }
public class AmazonIAPManager : MonoBehaviour { }

public static class IAP
{
    public static string amazonUserId_;

    static void Log(string call, string answer) { Debug.Log("[IAP] " + call + " -> " + answer); }

    public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
    {
        Log("requestProductData(" + string.Join(",", androidSkus) + ")", "billing unavailable, no products");
        // The handler runs at once, before requestProductData returns, and gets null instead of a
        // list, whereas the plugin answers later after asking the store.
        completionHandler(null);
    }

    public static void purchaseConsumableProduct(string productId, Action<bool, string, string> completionHandler) { Unpaid("purchaseConsumableProduct", productId, completionHandler); }
    public static void purchaseNonconsumableProduct(string productId, Action<bool, string, string> completionHandler) { Unpaid("purchaseNonconsumableProduct", productId, completionHandler); }
    static void Unpaid(string call, string productId, Action<bool, string, string> completionHandler)
    {
        Log(call + "(" + productId + ")", "not purchased (unpaid)");
        completionHandler(false, null, null);
    }

    public static GooglePurchase GetGooglePurchaseFromPlatformId(string productId) { Log("GetGooglePurchaseFromPlatformId(" + productId + ")", "none"); return null; }
    public static AmazonReceipt GetAmazonPurchaseFromPlatformId(string productId) { Log("GetAmazonPurchaseFromPlatformId(" + productId + ")", "none"); return null; }

    public static void restoreCompletedTransactionsAndroid(string[] skus, Action<string, string, string> onRestore) { NoRestore("restoreCompletedTransactionsAndroid", skus, onRestore); }
    public static void restoreCompletedTransactionsAmazon(string[] skus, Action<string, string, string> onRestore) { NoRestore("restoreCompletedTransactionsAmazon", skus, onRestore); }
    static void NoRestore(string call, string[] skus, Action<string, string, string> onRestore)
    {
        Log(call + "(" + string.Join(",", skus) + ")", "nothing to restore");
        onRestore(null, "nothing to restore", null);
    }
}

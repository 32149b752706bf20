// Stand-in for Prime31 StoreKit (iOS billing) and its MonoBehaviourGUI base: every purchase is cancelled unless a test marked the product paid (for its next purchase only); restore finishes with nothing restored.
using System;
using System.Collections.Generic;
using UnityEngine;
using VendorStandIns;

namespace Prime31
{
    public class MonoBehaviourGUI : MonoBehaviour { }

    public class StoreKitProduct
    {
        public string productIdentifier, title, description, price, currencySymbol;
    }

    public class StoreKitTransaction
    {
        public string productIdentifier, transactionIdentifier, base64EncodedTransactionReceipt;
        public int quantity;
    }

    public static class StoreKitBinding
    {
        static readonly HashSet<string> s_Paid = new HashSet<string>();

        // Test-only: the next purchase of this product succeeds with a receipt (one payment, one purchase).
        public static void TestMarkPaid(string productIdentifier) { s_Paid.Add(productIdentifier); }

        internal static void Reset() { s_Paid.Clear(); }

        public static void purchaseProduct(string productIdentifier, int quantity)
        {
            bool paid = s_Paid.Remove(productIdentifier);
            SdkCallbacks.Later(() =>
            {
                if (paid)
                    StoreKitManager.RaisePurchaseSuccessful(new StoreKitTransaction
                    {
                        productIdentifier = productIdentifier,
                        transactionIdentifier = "test-transaction-" + productIdentifier,
                        base64EncodedTransactionReceipt = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("test-receipt:" + productIdentifier)),
                        quantity = quantity,
                    });
                else
                    StoreKitManager.RaisePurchaseCancelled("Cannot connect to iTunes Store");
            });
        }

        public static void restoreCompletedTransactions()
        {
            SdkCallbacks.Later(StoreKitManager.RaiseRestoreTransactionsFinished);
        }
    }

    public static class StoreKitManager
    {
        public static event Action<StoreKitTransaction> purchaseSuccessfulEvent;
        public static event Action<string> purchaseCancelledEvent;
        public static event Action restoreTransactionsFinishedEvent;

        internal static void RaisePurchaseSuccessful(StoreKitTransaction t) { if (purchaseSuccessfulEvent != null) purchaseSuccessfulEvent(t); }
        internal static void RaisePurchaseCancelled(string error) { if (purchaseCancelledEvent != null) purchaseCancelledEvent(error); }
        internal static void RaiseRestoreTransactionsFinished() { if (restoreTransactionsFinishedEvent != null) restoreTransactionsFinishedEvent(); }
    }
}

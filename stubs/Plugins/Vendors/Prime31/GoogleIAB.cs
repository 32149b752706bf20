// Stand-in for Prime31 Google IAB (Android billing): every purchase fails as cancelled unless a test marked the product paid; the inventory query (restore) returns nothing.
using System;
using System.Collections.Generic;
using VendorStandIns;

namespace Prime31
{
    public class GooglePurchase
    {
        public string productId, originalJson, signature;
    }

    public class GoogleSkuInfo { }

    public static class GoogleIAB
    {
        static readonly HashSet<string> s_Paid = new HashSet<string>();

        // Test-only: the next purchase of this product succeeds with a receipt (one payment, one purchase).
        public static void TestMarkPaid(string sku) { s_Paid.Add(sku); }

        internal static void Reset() { s_Paid.Clear(); }

        /// <summary>
        /// No Google Play purchase dialog appears. The purchase fails later as "User canceled" with
        /// response 1 unless TestMarkPaid named the product.
        /// </summary>
        public static void purchaseProduct(string sku)
        {
            bool paid = s_Paid.Remove(sku);
            SdkCallbacks.Later(() =>
            {
                if (paid)
                    GoogleIABManager.RaisePurchaseSucceeded(new GooglePurchase
                    {
                        productId = sku,
                        originalJson = "{\"orderId\":\"test-order-" + sku + "\",\"productId\":\"" + sku + "\",\"purchaseState\":0,\"purchaseToken\":\"test-token-" + sku + "\"}",
                        signature = "test-signature",
                    });
                else
                    GoogleIABManager.RaisePurchaseFailed("User canceled", 1);
            });
        }

        /// <summary>
        /// The SKUs are ignored and both lists are always empty, so nothing owned is ever restored.
        /// </summary>
        public static void queryInventory(string[] skus)
        {
            SdkCallbacks.Later(() => GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), new List<GoogleSkuInfo>()));
        }
    }

    public static class GoogleIABManager
    {
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;

        internal static void RaisePurchaseSucceeded(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
        internal static void RaisePurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
        internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, s); }
    }
}

// Stand-in for the in-app billing SDK class Day7InappManager: no store is reachable, so every
// purchase and restore answers unpaid: it is logged and no success event is raised.
// Only a test's own call to SimulatePurchaseSuccess / SimulateRestoreSuccess raises a success event.
using System;
using UnityEngine;

public class Day7InappManager
{
    public class Product
    {
        public string product_id;
        public int product_cost;
    }

    static Day7InappManager _instance;
    public static Day7InappManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new Day7InappManager();
            return _instance;
        }
    }

    public static event Action<Product> PurchaseSucceedEvent;
    public static event Action<string> RestoreSucceedEvent;

    public string UserId { get; set; }

    public void InappPurchase(string productId)
    {
        Debug.Log("Day7InappManager.InappPurchase " + productId + " : unpaid (no store)");
    }

    public void RestorePurchasedItem()
    {
        Debug.Log("Day7InappManager.RestorePurchasedItem : nothing paid (no store)");
    }

    /// <summary>For tests only: answers as if the store had charged for productId. No game path calls this.</summary>
    public static void SimulatePurchaseSuccess(string productId)
    {
        Product product = new Product();
        product.product_id = productId;
        product.product_cost = 0;
        if (PurchaseSucceedEvent != null)
            PurchaseSucceedEvent(product);
    }

    /// <summary>For tests only: answers as if the store had restored productId. No game path calls this.</summary>
    public static void SimulateRestoreSuccess(string productId)
    {
        if (RestoreSucceedEvent != null)
            RestoreSucceedEvent(productId);
    }
}

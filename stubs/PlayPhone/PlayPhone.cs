// Stand-in for PlayPhone's plugin and billing: the plugin initialises at once and its store lists no products; every purchase answers unpaid (an error).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlayPhone
{
    public static class Plugin
    {
        public static event Action OnInit;
        public static event Action<string> OnInitError;
        public static event Action<string> OnInAppProducts;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            EngineHooks.Reset += () =>
            {
                OnInit = null;
                OnInitError = null;
                OnInAppProducts = null;
                Billing.Clear();
            };
        }

        public static void Init()
        {
            OnInit?.Invoke();
        }

        public static void IncrementTracking()
        {
        }

        public static void DecrementTracking()
        {
        }

        public static void ShowIcon()
        {
        }

        public static void GetLaunchScreen()
        {
        }

        public static void GetInAppProductsData()
        {
            OnInAppProducts?.Invoke("[]");
        }
    }

    public static class Billing
    {
        public class PurchaseDetails
        {
            public string Name, ItemId, OrderId;
            public int Quantity;
        }

        public static event Action<PurchaseDetails> OnSuccess;
        public static event Action<string> OnError;
        public static event Action OnCancel;
        public static event Action<string> OnConsumeSuccess;
        public static event Action<string, string> OnConsumeError;
        public static event Action<PurchaseDetails> OnRestore;

        static readonly Dictionary<string, PurchaseDetails> owned = new Dictionary<string, PurchaseDetails>();

        internal static void Clear()
        {
            OnSuccess = null;
            OnError = null;
            OnCancel = null;
            OnConsumeSuccess = null;
            OnConsumeError = null;
            OnRestore = null;
            owned.Clear();
        }

        public static void Purchase(string itemId)
        {
            OnError?.Invoke("Payment declined for " + itemId);
        }

        public static void Consume(string orderId)
        {
            if (orderId != null && owned.Remove(orderId))
            {
                OnConsumeSuccess?.Invoke(orderId);
            }
            else
            {
                OnConsumeError?.Invoke(orderId, "Unknown order");
            }
        }

        public static void RestorePurchases()
        {
            foreach (PurchaseDetails details in owned.Values)
            {
                OnRestore?.Invoke(details);
            }
        }

        // Tests only: the store answers that the item was paid for.
        public static void SimulateSuccessfulPurchase(string itemId, int quantity)
        {
            PurchaseDetails details = new PurchaseDetails { Name = itemId, ItemId = itemId, OrderId = Guid.NewGuid().ToString("N"), Quantity = quantity };
            owned[details.OrderId] = details;
            OnSuccess?.Invoke(details);
        }
    }
}

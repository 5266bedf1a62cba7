// Stand-in for the maker's billing (FENNERA.FENNERA_IAPManager): there is no store here, so nothing is paid: a purchase ends in
// its failure callback. Only a test's own call to SetPaidForTest lets the next purchase of that product succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FENNERA
{
    public class FENNERA_IAPManager
    {
        private static FENNERA_IAPManager instance;

        // Products a test has set paid; each lets one purchase succeed.
        private static readonly List<string> paidForTest = new List<string>();

        static FENNERA_IAPManager()
        {
            Engine.Resetting += () =>
            {
                instance = null;
                paidForTest.Clear();
            };
        }

        public static FENNERA_IAPManager GetInstance()
        {
            if (instance == null)
            {
                instance = new FENNERA_IAPManager();
            }
            return instance;
        }

        // For tests only: the next purchase of this product succeeds.
        public static void SetPaidForTest(string productId)
        {
            paidForTest.Add(productId);
        }

        // The product ids the game asked to buy, in order.
        public readonly List<string> PurchaseRequests = new List<string>();

        // Asks the store for the non-consumables already bought: no store here, so there are none.
        public void GetNonConsumeList()
        {
        }

        public void Buy(string productId, Action onPaid, Action onFailed)
        {
            PurchaseRequests.Add(productId);
            if (paidForTest.Remove(productId))
            {
                if (onPaid != null)
                {
                    onPaid();
                }
            }
            else if (onFailed != null)
            {
                onFailed();
            }
        }
    }
}

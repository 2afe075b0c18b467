/*
 * Connects the Store's products to OpenIAB billing and fetches their store details. Initialize
 * must run first: it maps each IAP product's Id to its IdIAP for the Google store, starts OpenIAB,
 * and waits for the billing events that set the initialized flag. QueryProductDetails reads that
 * flag, keeps one pending callback and id list in fields, and hands them to the inventory
 * handlers, which detach themselves before answering the callback. OnDestroy detaches every
 * handler and unbinds the billing service.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OnePF;

namespace Market
{
    public class StoreOpenIAB : MonoBehaviour
    {

		[SerializeField]protected string m_marketKey;
        /// <summary>
        /// Stays false until OpenIAB reports billing supported; queries made while it is false
        /// answer with an empty array at once.
        /// </summary>
        private bool m_initialized;
        /// <summary>
        /// Gets or sets the market key.
        /// </summary>
        /// <value>The market key.</value>
        public virtual string MarketKey
        {
            get { return m_marketKey; }
            set { m_marketKey = value; }
        }
        /// <summary>
        /// Gets a value indicating whether this StoreOpenIAB is initialized.
        /// </summary>
        /// <value><c>true</c> if initialized; otherwise, <c>false</c>.</value>
        public bool initialized { get { return m_initialized; } }
        /// <summary>
        /// Initialize this StoreOpenIAB.
        /// </summary>
        public void Initialize()
        {
            m_initialized = false;
            // The handlers are attached before OpenIAB.init is called, so the billing result that
            // init reports reaches them.
            OpenIABEventManager.billingSupportedEvent += OnBillingSupported;
            OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupported;
            foreach (Product product in Store.Current.Products)
            {
                // Only IAP products are mapped, so later calls can pass product.Id as the OpenIAB
                // sku and have it resolved to the store's IdIAP.
                if (product.IsIAP())
                {
                    OpenIAB.mapSku(product.Id, OpenIAB_Android.STORE_GOOGLE, product.IdIAP);
                }
            }
            Options options = new Options();
            //RSA public key to verify signature:
            options.storeKeys = new Dictionary<string, string>{{OpenIAB_Android.STORE_GOOGLE, MarketKey}};
            //Transaction verification is highly recommended for security reasons. 
            options.verifyMode = OptionsVerifyMode.VERIFY_ONLY_KNOWN;
            //Store preferences.
            options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
            //If false will skip query inventory on startup for faster initialization, but inventory will be empty
            options.checkInventory = false;
            // Billing support is not returned here; it arrives later through billingSupportedEvent
            // or billingNotSupportedEvent.
            OpenIAB.init(options);

        }
        
        private void OnBillingNotSupported(string obj)
        {
            m_initialized = false;
        }

        private void OnBillingSupported()
        {
            m_initialized = true;
        }
        /// <summary>
        /// Raises the destroy event.
        /// </summary>
        protected virtual void OnDestroy()
        {
            // Removes every handler this class attaches, including inventory handlers a pending
            // query may have left, before unbinding the service.
            OpenIABEventManager.billingSupportedEvent -= OnBillingSupported;
            OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupported;
            OpenIABEventManager.queryInventorySucceededEvent -= QueryInventorySucceded;
            OpenIABEventManager.queryInventoryFailedEvent -= QueryInventoryFailed;
            OpenIAB.unbindService();
        }

        /// <summary>
        /// Collects each product's Id, in order, and forwards to the string overload; a null array
        /// throws when its Length is read.
        /// </summary>
        public virtual void QueryProductDetails(Product[] products, Action<SkuDetails[]> callback)
        {
            string[] ids = new string[products.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = products[i].Id;
            }
            QueryProductDetails(ids, callback);
        }

        public virtual void QueryProductDetails(string[] ids, Action<SkuDetails[]> callback)
        {
            // Before billing is supported no query is made: a non-null callback gets an empty
            // array synchronously.
            if (!initialized)
            {
                if (callback != null)
                {
                    callback(new SkuDetails[0]);
                }
                return;
            }
            // Only one query is tracked: a second call before the first answers replaces the
            // callback and id list that the pending handlers will use.
            m_queryInventoryCallback = callback;
            m_queryInventoryProductIds = ids;
            // Removing before adding keeps at most one copy of each handler attached, so one
            // inventory result cannot invoke the callback twice.
            OpenIABEventManager.queryInventorySucceededEvent -= QueryInventorySucceded;
            OpenIABEventManager.queryInventoryFailedEvent -= QueryInventoryFailed;
            OpenIABEventManager.queryInventorySucceededEvent += QueryInventorySucceded;
            OpenIABEventManager.queryInventoryFailedEvent += QueryInventoryFailed;
            OpenIAB.queryInventory(ids);
        }
        

        private Action<SkuDetails[]> m_queryInventoryCallback;
        private string[] m_queryInventoryProductIds;
        /// <summary>
        /// Raises the query inventory succeded event.
        /// </summary>
        /// <param name="inventory">Inventory.</param>
        protected virtual void QueryInventorySucceded(Inventory inventory)
        {
            // The handlers detach first, so each query is answered once.
            OpenIABEventManager.queryInventorySucceededEvent -= QueryInventorySucceded;
            OpenIABEventManager.queryInventoryFailedEvent -= QueryInventoryFailed;
            List<SkuDetails> results = new List<SkuDetails>();
            // Details follow the order of the requested ids and missing ones are skipped: ids {a,
            // b, c} with no details for b give [a, c].
            for (int i = 0; i < m_queryInventoryProductIds.Length; i++)
            {
                SkuDetails details = inventory.GetSkuDetails(m_queryInventoryProductIds[i]);
                if (details != null)
                {
                    results.Add(details);
                }
            }
            if (m_queryInventoryCallback != null)
            {
                m_queryInventoryCallback(results.ToArray());
            }
        }
        /// <summary>
        /// Raises the query inventory failed event.
        /// </summary>
        /// <param name="error">Error.</param>
        protected virtual void QueryInventoryFailed(string error)
        {
            // A failure detaches the same handlers and answers with an empty array, the same
            // result as the not-initialized case.
            OpenIABEventManager.queryInventorySucceededEvent -= QueryInventorySucceded;
            OpenIABEventManager.queryInventoryFailedEvent -= QueryInventoryFailed;
            if (m_queryInventoryCallback != null)
            {
                m_queryInventoryCallback(new SkuDetails[0]);
            }
        }
    }
}

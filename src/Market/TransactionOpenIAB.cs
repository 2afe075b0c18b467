/*
 * Buys a product through the OpenIAB store and credits it only when the store reports the matching
 * purchase. Excecute attaches three OpenIAB event handlers and starts the purchase; a matching
 * success, a failure or billing-not-supported each raise Success or Fail and detach all three
 * handlers.
 */
using UnityEngine;
using OnePF;


namespace Market
{
    public class TransactionOpenIAB : ITransaction
    {
		
        protected float m_quantity;
        protected Product m_Product;
        private bool m_buyOnce;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Market.TransactionOpenIAB"/> class.
        /// </summary>
        /// <param name="Product">Product.</param>
        /// <param name="quantity">Quantity.</param>
        /// <param name="buyOnce">If set to <c>true</c> buy once.</param>
        public TransactionOpenIAB(Product Product, float quantity, bool buyOnce)
        {
            this.m_Product = Product;
            this.m_buyOnce = buyOnce;
			this.m_quantity = quantity;
        }
        #region ITransaction implementation
		
        public event TransactionHandler Success;
        public event TransactionHandler Fail;

        public float Price { 
			get { return 0f; }
			set { } 
		}
        public float Quantity
        {
            get { return m_quantity; }
            set { m_quantity = value; }
        }
        public Product Product
        {
            get { return m_Product; }
            set { m_Product = value; }
        }
        public Currency Exchange { 
			get { return null; }
			set { } 
		}
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Market.TransactionOpenIAB"/> buy once.
        /// </summary>
        /// <value><c>true</c> if buy once; otherwise, <c>false</c>.</value>
        public bool BuyOnce
        {
            get { return m_buyOnce; }
            set { m_buyOnce = value; }
        }
        /// <summary>
        /// Execute the current transaction.
        /// </summary>
        public virtual void Excecute()
        {
            // A buy-once product already owned fails at once, before any store call.
            if (BuyOnce && Product.IsBought())
            {
                if (Fail != null) { Fail(this); }
                return;
            }
            // Only IAP products start a purchase; for other products this method raises neither
            // event.
            if (Product.IsIAP())
            {
				OpenIABEventManager.purchaseSucceededEvent += PurchaseSucceded;
				OpenIABEventManager.purchaseFailedEvent += PurchaseFailed;
                OpenIABEventManager.billingNotSupportedEvent += BillingNotSupported;
                // The product Id goes in as the OpenIAB sku with an empty developer payload;
                // StoreOpenIAB.Initialize maps that Id to the store's IdIAP.
                OpenIAB.purchaseProduct(Product.Id, string.Empty);
            }
        }
        #endregion

        protected virtual void PurchaseSucceded(Purchase obj)
        {
            // Repeatable products are consumed so the store lets them be bought again, while
            // buy-once products stay owned. This runs before the Sku check, for whatever purchase
            // the event carries.
            if (!BuyOnce)
          {
              OpenIAB.consumeProduct(obj);
          }
			// Success events for other skus are ignored and leave the handlers attached for the
			// expected one; Success is raised only if the Store also accepts the Give.
			if (obj.Sku.Equals(Product.Id))
            {
                if (Store.Current.Give(Product, Quantity)) { if (Success != null) { Success(this); } }
				OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceded;
				OpenIABEventManager.purchaseFailedEvent -= PurchaseFailed;
                OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupported;
            }
        }

        /// <summary>
        /// The error code and message are not passed on; listeners only learn that this transaction
        /// failed.
        /// </summary>
        protected virtual void PurchaseFailed(int codError, string obj)
        {
            if (Fail != null) { Fail(this); }
			OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceded;
			OpenIABEventManager.purchaseFailedEvent -= PurchaseFailed;
            OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupported;
        }
        /// <summary>
        /// Called when Billings are not supported.
        /// </summary>
        /// <param name="obj">Obj.</param>
        protected virtual void BillingNotSupported(string obj)
        {
            if (Fail != null) { Fail(this); }
			OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceded;
			OpenIABEventManager.purchaseFailedEvent -= PurchaseFailed;
            OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupported;
        }
    }
}

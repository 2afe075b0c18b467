using UnityEngine;

namespace Market
{
    /// <summary>
    /// Transaction Gift, used to give money to the player.
    /// </summary>
    public class TransactionGift : ITransaction
    {
		
        private float m_quantity;
        private Product m_Product;
        private bool m_buyOnce;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Market.TransactionGift"/> class.
        /// </summary>
        /// <param name="quantity">Quantity.</param>
        /// <param name="Product">Product.</param>
        /// <param name="buyOnce">If set to <c>true</c> buy once.</param>
        public TransactionGift(float quantity, Product Product, bool buyOnce)
        {
            m_quantity = quantity;
            m_Product = Product;
            m_buyOnce = buyOnce;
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
        /// Gets or sets a value indicating whether this <see cref="Market.TransactionGift"/> buy once.
        /// </summary>
        /// <value><c>true</c> if buy once; otherwise, <c>false</c>.</value>
        public bool BuyOnce
        {
            get { return m_buyOnce; }
            set { m_buyOnce = value; }
        }
        /// <summary>
        /// Excecute the selected transaction.
        /// </summary>
        public void Excecute()
        {
            if (BuyOnce && Product.IsBought())
            {
                if (Fail != null) { Fail(this); }
                return;
            }
            if (Store.Current.Give(Product, Quantity))
            {
                if (Success != null) { Success(this); }
            }
            else
            {
                if (Fail != null) { Fail(this); }
            }
        }
        #endregion
    }
}

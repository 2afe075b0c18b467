/*
 * Buys a product with an in-game currency through the global Store, charging Price times Quantity
 * in one step.
 */
using UnityEngine;

namespace Market
{
    /// <summary>
    /// Transacción virtual.
    /// </summary>
    public class TransactionVirtual : ITransaction
    {
		
        private float m_price;
        private float m_quantity;
        private Product m_Product;
        private Currency m_currency;
        private bool m_buyOnce;
        /// <summary>
        /// Initializes a new instance of the <see cref="Market.TransactionVirtual"/> class.
        /// </summary>
        public TransactionVirtual(float price, float quantity, Product Product, Currency currency, bool buyOnce)
        {
			m_price = price;
            m_currency = currency;
            m_quantity = quantity;
            m_Product = Product;
            m_buyOnce = buyOnce;
        }
        #region ITransaction implementation
        public event TransactionHandler Success;
        public event TransactionHandler Fail;
        public float Price
        {
            get { return m_price; }
            set { m_price = value; }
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
        public Currency Exchange
        {
            get { return m_currency; }
            set { m_currency = value; }
        }
        public bool BuyOnce
        {
            get { return m_buyOnce; }
            set { m_buyOnce = value; }
        }

        public void Excecute()
        {
            // Owning a buy-once product fails the purchase before any currency is checked.
            if (BuyOnce && Product.IsBought())
            {
                if (Fail != null) { Fail(this); }
                return;
            }
            // The flag routes every path that does not reach Success, including a false result
            // anywhere in the condition, to a single Fail call.
            bool success = false;
            // The three Store calls short-circuit in order: the affordability check, then giving
            // the product, then taking payment; Success needs all three to return true. With Price
            // 10 and Quantity 3, Enough and Take both use 30.
            if (Store.Current.Enough(Exchange, Price * Quantity) && Store.Current.Give(Product, Quantity) && Store.Current.Take(Exchange, Price * Quantity))
            {
                if (Success != null)
                {
                    Success(this);
                }
                success = true;
            }
            if (!success && Fail != null)
            {
                Fail(this);
            }
        }

        #endregion
    }
}

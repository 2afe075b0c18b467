/*
 * Buys a whole number of product packs with an in-game currency, one pack at a time. Each pack is
 * checked for affordability, given, unpacked into the products or currencies its items name, and
 * then paid for; the run ends with a single Success or Fail covering all packs.
 */
using UnityEngine;

namespace Market
{
    /// <summary>
    /// Transacción virtual.
    /// </summary>
    public class TransactionVirtualPack : ITransaction
    {
        private float m_price;
        /// <summary>
        /// Quantity is held as an int, so setting 2.7 keeps 2.
        /// </summary>
        private int m_quantity;
        private ProductPack m_Product;
        private Currency m_currency;
        private bool m_buyOnce;


        /// <summary>
        /// Initializes a new instance of the <see cref="Market.TransactionVirtualPack"/> class.
        /// </summary>
        public TransactionVirtualPack(float price, int quantity, ProductPack Product, Currency currency, bool buyOnce)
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
            set { m_quantity = (int)value; }
        }
        public Product Product
        {
            get { return m_Product; }
            // Only a ProductPack can be assigned; any other Product throws an
            // InvalidCastException.
            set { m_Product = (ProductPack)value; }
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
            if (BuyOnce && Product.IsBought())
            {
                if (Fail != null) { Fail(this); }
                return;
            }
            // One flag covers all packs: a failing pack marks the whole run failed, but the loop
            // still tries the remaining packs, and packs already given and paid stay so.
            bool success = true;
            // With quantity 3 and Price 50 the loop makes three passes, each checking and taking
            // 50, for 150 in total when all succeed.
            for (int i = 0; i < m_quantity; i++)
            {
                if (Store.Current.Enough(Exchange, Price))
                {
                    if (Store.Current.Give(Product, 1))
                    {
                        foreach (var item in m_Product.Items)
                        {
                            // Each item id is looked up as a product first, then as a currency; an
                            // id matching neither is skipped, and the results of these Give calls
                            // do not affect success.
                            Product itemP = Store.Current.FindProduct(item.item);
                            if (itemP != null)
                            {
                                Store.Current.Give(itemP, item.quantity);
                                continue;
                            }
                            Currency itemC = Store.Current.FindCurrency(item.item);
                            if (itemC != null)
                            {
                                Store.Current.Give(itemC, item.quantity);
                                continue;
                            }
                        }
                        // Payment is taken only after the pack and its items have been given.
                        if (!Store.Current.Take(Exchange, Price))
                        {
                            success = false;
                        }
                    }
                    else
                    {
                        success = false;
                    }
                }
                else
                {
                    success = false;
                }
            }
            if (success)
            {
                if (Success != null)
                {
                    Success(this);
                }
            }
            else
            {
                if (Fail != null)
                {
                    Fail(this);
                }
            }
        }

        #endregion
    }
}

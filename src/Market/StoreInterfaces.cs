/*
 * Defines the contract between the store, its transactions and its listeners. A transaction
 * carries price, quantity, product, exchange currency and a buy-once flag, runs through Excecute
 * and raises Success or Fail. A listener hears about transaction stages, equipping and stock
 * changes.
 */
using UnityEngine;

namespace Market {
    /// <summary>
    /// The signature shared by Success, Fail and the callbacks that ZombieStore.BuyInapp attaches.
    /// </summary>
    public delegate void TransactionHandler(ITransaction transaction);

    public interface ITransaction {
        event TransactionHandler Success;
        event TransactionHandler Fail;
        float Price { get; set; }
        float Quantity { get; set; }
        Product Product { get; set; }
        Currency Exchange { get; set; }
        bool BuyOnce { get; set; }
        void Excecute();
    }

    public interface IStoreListener {
        void TransactionBegin(ITransaction transaction);
        void TransactionEnd(ITransaction transaction);
        void TransactionSuccess(ITransaction transaction);
        void TransactionFail(ITransaction transaction);
        void ProductEquipped(Product product);
        void ProductUnequipped(Product product);
        void StockIncrease(Product product, float quantity);
        void StockDecrease(Product product, float quantity);
    }
}

/*
 * Runs the in-game shop: it keeps the lists of products, currencies and listeners, moves stock in
 * and out, tracks equipping and drives purchases. Buy hooks the store's own handlers onto a
 * transaction's Success and Fail events, tells listeners the transaction began, and executes it.
 * Whichever event fires then notifies listeners of the outcome and the end, and detaches the
 * handlers. Product stock and equip changes are reported to listeners, while currency changes are
 * not. Awake must run before any other call because it creates the lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Market {
    public class Store : MonoBehaviour {

        /// <summary>
        /// Assigned through Current; ZombieStore and MyStoreTest set it to themselves in Start.
        /// </summary>
        private static Store g_current;

        /// <summary>
        /// Listas de objetos sobre los que se
        /// van a realizar transacciones
        /// </summary>
        [SerializeField]
        protected List<Product> m_products;
        [SerializeField]
        protected List<Currency> m_currencies;

        protected List<IStoreListener> m_listeners;

        private bool m_initialized;

        #region Public properties
        public static Store Current {
            get {
                return g_current;
            }
            set {
                g_current = value;
            }
        }
        public virtual List<Product> Products {
            get {
                return m_products;
            }
        }
        public virtual List<Currency> Currencies {
            get {
                return m_currencies;
            }
        }
        public virtual bool Initialized {
            get {
                return m_initialized;
            }
        }

        #endregion

        #region Protected methods
        protected virtual void Awake () {
            // The flag limits this to one run per instance. It replaces any inspector-assigned
            // lists with empty ones, so their contents come only from later Add calls.
            if (m_initialized == false) {

                m_products = new List<Product>();
                m_currencies = new List<Currency>();
                m_listeners = new List<IStoreListener>();

                m_initialized = true;
            }
        }

        protected virtual void OnEnabled () {
        }

        protected virtual void OnDisabled () {
        }

        protected virtual void Start () {
        }

        protected virtual void OnDestroy () {
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Duplicates are allowed, and a listener added twice receives every notification twice.
        /// </summary>
        public virtual bool AddListener (IStoreListener listener) {
            if (listener == null) {
                return false;
            }

            m_listeners.Add(listener);

            return true;
        }

        public virtual bool RemoveListener (IStoreListener listener) {
            if (listener == null) {
                return false;
            }

            // Removes one occurrence and returns false if the listener was not registered.
            return m_listeners.Remove(listener);
        }

        public virtual bool AddCurrency (Currency c) {
            if (c == null) {
                return false;
            }

            Currencies.Add(c);

            return true;
        }

        public virtual bool AddCurrency (IEnumerable<Currency> collection) {
            if (collection == null) {
                return false;
            }

            // Null elements are skipped by the single-item overload, and this method returns true
            // regardless.
            foreach (Currency c in collection) {
                AddCurrency(c);
            }

            return true;
        }

        public virtual bool AddProduct (Product p) {
            if (p == null) {
                return false;
            }

            // There is no duplicate check: a second product with the same Id is added as well, and
            // FindProduct returns the first one registered.
            Products.Add(p);

            return true;
        }

        public virtual bool AddProduct (IEnumerable<Product> collection) {
            if (collection == null) {
                return false;
            }

            foreach (Product p in collection) {
                AddProduct(p);
            }

            return true;
        }

        public virtual bool RemoveProduct (Product p) {
            if (p == null) {
                return false;
            }

            // Matching uses Product.Equals, so the first registered product with the same Id is
            // removed.
            return Products.Remove(p);
        }

        /// <summary>
        /// Busca un producto con el Id dado
        /// </summary>
        /// <returns>The product.</returns>
        /// <param name="id">Identifier.</param>
        public virtual Product FindProduct (string id) {
            foreach (var p in m_products) {
                if (p.Id == id) {
                    return p;
                }
            }

            return null;
        }

        public virtual T FindProduct<T> (string id) where T : Product {
            Product p = FindProduct(id);

            // Returns null both when the id is unknown and when the product is not of type T.
            return (p is T) ? (T)p : null;
        }

        public virtual bool Buy (ITransaction transaction) {
            if (transaction == null) {
                return false;
            }

            //Subscribimos el evento que nos informa de que se ha terminado la transacciones
            transaction.Success += TransactionCompleted;
            transaction.Fail += TransactionRejected;

            foreach (IStoreListener i in m_listeners) {
                i.TransactionBegin(transaction);
            }

            // Listeners get TransactionBegin before Excecute runs, so the begin notice comes
            // before any success or fail notice raised during it. The returned true only means the
            // transaction was started; its outcome arrives through the events.
            transaction.Excecute();

            return true;
        }


        /// <summary>
        /// Da la moneda direconta para e jugador
        /// </summary>
        /// <param name="c">C.</param>
        /// <param name="quantity">Quantity.</param>
        public virtual bool Give (Currency c, float quantity) {
            if (c == null) {
                return false;
            }

            // No zero check and no listener notice; a negative quantity lowers the stock, with no
            // floor.
            c.Stock += quantity;

            return true;
        }

        public virtual bool Give (string id, float quantity) {
            // Products are searched first, so if a product and a currency share an id, only the
            // product receives the amount.
            Product p = FindProduct(id);
            if (p != null) {
                return Give(p, quantity);
            }

            Currency c = FindCurrency(id);
            if (c != null) {
                return Give(c, quantity);
            }

            return false;
        }

        public virtual bool Give (Product product, float quantity) {
            if (product == null) {
                return false;
            }

            // A zero amount returns false with no notice; a negative amount passes, lowers the
            // quantity and is still reported as StockIncrease.
            if (quantity == 0) {
                return false;
            }

            product.Quantity += quantity;

            foreach (IStoreListener i in m_listeners) {
                i.StockIncrease(product, quantity);
            }

            return true;
        }


        public virtual bool Take (Product product, float quantity) {
            if (product == null) {
                return false;
            }

            if (quantity == 0) {
                return false;
            }

            // The amount may not exceed what is held: with quantity 3, taking 3 succeeds and
            // leaves 0, and taking 4 fails with nothing changed.
            if (product.Quantity < quantity) {
                return false;
            }

            product.Quantity -= quantity;

            foreach (IStoreListener i in m_listeners) {
                i.StockDecrease(product, quantity);
            }
            if (product.Quantity <= 0 && product.Equipped) {
                Unequip(product);
            }

            return true;
        }

        public virtual bool Take (Currency exchange, float quantity) {
            if (exchange == null) {
                return false;
            }

            // Succeeds only when the stock covers the amount: with stock 5, taking 5 leaves 0 and
            // taking 6 returns false. Listeners are not told.
            if (Enough(exchange, quantity)) {
                exchange.Stock -= quantity;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Comprueba si hay suficiente cuantity
        /// </summary>
        /// <returns><c>true</c>, if enough was possed, <c>false</c> otherwise.</returns>
        public virtual bool Enough (Currency exchange, float quantity) {
            if (exchange == null) {
                return false;
            }

            // Equal stock counts as enough, since the comparison is a strict less-than.
            if (exchange.Stock < quantity) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Comprueba si un producto esta equipado
        /// </summary>
        /// <returns><c>true</c>, if equipped was ised, <c>false</c> otherwise.</returns>
        /// <param name="t">T.</param>
        public virtual bool IsEquipped (Product t) {
            if (t == null) {
                return false;
            }

            // A product counts as equipped only while it is owned, whatever its Equipped flag
            // says.
            if (t.Quantity <= 0) {
                return false;
            }

            return t.Equipped;
        }

        /// <summary>
        /// Equipa un objeto determinado
        /// </summary>
        /// <param name="t">T.</param>
        public virtual bool Equip (Product t) {
            if (t == null) {
                return false;
            }

            // Equipping needs a quantity above zero; re-equipping an already equipped product
            // succeeds and notifies listeners again.
            if (t.Quantity <= 0) {
                return false;
            }

            t.Equipped = true;
            foreach (IStoreListener i in m_listeners) {
                i.ProductEquipped(t);
            }

            return true;
        }

        /// <summary>
        /// Desequipa un objeto determinado
        /// </summary>
        /// <param name="t">T.</param>
        public virtual bool Unequip (Product t) {
            if (t == null) {
                return false;
            }

            // Only the flag is checked, not the quantity, so a product at zero stock with the flag
            // still set can be unequipped; an already unequipped product returns false with no
            // notice.
            if (t.Equipped == false) {
                return false;
            }

            t.Equipped = false;
            foreach (IStoreListener i in m_listeners) {
                i.ProductUnequipped(t);
            }

            return true;
        }

        public virtual Currency FindCurrency(string id) {
            foreach (Currency c in m_currencies) {
                // Linear search in which the first currency with a matching id wins; null if none
                // matches.
                if (c.Id == id) {
                    return c;
                }
            }

            return null;
        }

        protected virtual void TransactionCompleted (ITransaction transaction) {
            // Each listener gets its outcome call followed at once by TransactionEnd, before the
            // next listener is called.
            foreach (IStoreListener i in m_listeners) {
                i.TransactionSuccess(transaction);
                i.TransactionEnd(transaction);
            }

            // Detaching both handlers keeps a reused transaction object from calling back into
            // this store twice; Buy subscribes them again on each call.
            transaction.Success -= TransactionCompleted;
            transaction.Fail -= TransactionRejected;
        }

        protected virtual void TransactionRejected (ITransaction transaction) {
            foreach (IStoreListener i in m_listeners) {
                i.TransactionFail(transaction);
                i.TransactionEnd(transaction);
            }

            transaction.Success -= TransactionCompleted;
            transaction.Fail -= TransactionRejected;
        }
        #endregion
    }
}

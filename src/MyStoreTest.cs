/*
 * Sets up a concrete store object. On start it becomes the global current store, registers the
 * products and currencies assigned in the inspector, restores their saved amounts from the sibling
 * JSON storage component, and tries one coin purchase of product-1. On destroy it writes every
 * registered item back into storage and saves the file.
 */
using UnityEngine;
using Market;

[RequireComponent(typeof(StorageSJSON))]
public class MyStoreTest : Store {
    private StorageSJSON storage;
    [SerializeField]
    private ZombieProduct[] products;
    [SerializeField]
    private Currency[] currencies;

	protected virtual void Start () {
        base.Start();

        Store.Current = this;


        foreach (Product product in products) {
            AddProduct(product);
        }

        foreach (Currency c in currencies){
            AddCurrency(c);
        }

        storage = GetComponent<StorageSJSON>();

        Read();
        BuyMyProductX();
    }

    protected virtual void OnDestroy() {
        base.OnDestroy();

        Save();
    }

    public void BuyMyProductX() {
        Product product = FindProduct("product-1");
        Currency currency = FindCurrency("coin");

        if (product != null && currency != null) {
            TransactionVirtual t = new TransactionVirtual(5f, 1, product, currency, false);
            t.Success += ProductXSuccess;
            t.Fail += ProductXFail;
            Buy(t);
        }
    }

    private void ProductXFail(ITransaction transaction) {
        Debug.LogError("Product X transaction faileded");
    }

    private void ProductXSuccess(ITransaction transaction) {
        Debug.Log("Product X transaction succeded");
    }

    public void Read() {
        string errorMsg = string.Empty;
        storage.Read(out errorMsg);

        foreach (Product p in products) {
            Product savedProduct = storage.GetProduct(p.Id);
            // Saved amounts are added on top of the inspector quantity rather than replacing it: a
            // product set to 1 with 3 saved ends at 4. Entries absent from the file come back as
            // zero, which Give rejects, so they change nothing.
            Give(p, savedProduct.Quantity);

            // Equip succeeds only if the quantity is now above zero.
            if (savedProduct.Equipped) {
                Equip(p);
            }
        }

        foreach(Currency c in currencies) {
            Currency savedCurrency = storage.GetCurrency(c.Id);
            Give(c, savedCurrency.Stock);
        }
    }

    public void Save() {
        foreach (Product p in products) {
            storage.SetProduct(p);
        }

        foreach (Currency c in currencies) {
            storage.SetCurrency(c);
        }

        string errorMsg = string.Empty;
        storage.Save(out errorMsg);
    }
}

// Stand-in for OnePF's OpenIAB billing entry points; not the real library. Billing that
// answers unpaid: init reports billing supported, an inventory query answers with no product
// details, and every purchase fails.
namespace OnePF
{
    public static class OpenIAB
    {
        public static void mapSku(string sku, string storeName, string storeSku) { }

        public static void init(Options options)
        {
            if (OpenIABEventManager.billingSupportedEvent != null)
                OpenIABEventManager.billingSupportedEvent();
        }

        public static void unbindService() { }

        public static void queryInventory(string[] skus)
        {
            if (OpenIABEventManager.queryInventorySucceededEvent != null)
                OpenIABEventManager.queryInventorySucceededEvent(new Inventory());
        }

        public static void purchaseProduct(string sku, string payload)
        {
            if (OpenIABEventManager.purchaseFailedEvent != null)
                OpenIABEventManager.purchaseFailedEvent(-1, "Billing is not available: purchase of " + sku + " failed");
        }

        public static void consumeProduct(Purchase purchase) { }
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "google";
    }
}

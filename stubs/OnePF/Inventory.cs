// Stand-in for OnePF's OpenIAB inventory, product details and purchase; not the real library.
// The inventory has no product details.
namespace OnePF
{
    public class Inventory
    {
        public SkuDetails GetSkuDetails(string sku) { return null; }
    }

    public class SkuDetails
    {
        public string Sku { get; set; }
        public string Price { get; set; }
    }

    public class Purchase
    {
        public string Sku { get; set; }
    }
}

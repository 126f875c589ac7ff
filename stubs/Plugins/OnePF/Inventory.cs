// Stand-in for the OpenIAB plug-in (OnePF, in-app billing): the products owned.
using System.Collections.Generic;

namespace OnePF
{
    public class Inventory
    {
        private readonly Dictionary<string, Purchase> purchaseMap = new Dictionary<string, Purchase>();

        internal Inventory(IEnumerable<Purchase> purchases)
        {
            foreach (Purchase purchase in purchases)
            {
                purchaseMap[purchase.Sku] = purchase;
            }
        }

        /// <summary>The owned purchase of that product, or null.</summary>
        public Purchase GetPurchase(string sku)
        {
            Purchase purchase;
            return purchaseMap.TryGetValue(sku, out purchase) ? purchase : null;
        }

        public override string ToString()
        {
            return "{purchaseMap:{" + string.Join(",", purchaseMap.Keys) + "}}";
        }
    }
}

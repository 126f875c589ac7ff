// Stand-in for the OpenIAB plug-in (OnePF, in-app billing): a bought product.
namespace OnePF
{
    /// <summary>
    /// Holds no purchase time, state, signature or original JSON, which the plug-in's Purchase also
    /// carries.
    /// </summary>
    public class Purchase
    {
        public string ItemType { get; private set; }

        public string OrderId { get; private set; }

        public string Sku { get; private set; }

        public string DeveloperPayload { get; private set; }

        public string Token { get; private set; }

        public string AppstoreName { get; private set; }

        public static Purchase CreateFromSku(string sku, string developerPayload = "")
        {
            Purchase purchase = new Purchase();
            purchase.ItemType = "inapp";
            purchase.OrderId = System.Guid.NewGuid().ToString();
            purchase.Sku = sku;
            purchase.DeveloperPayload = developerPayload;
            purchase.Token = System.Guid.NewGuid().ToString();
            purchase.AppstoreName = OpenIAB_Android.STORE_GOOGLE;
            return purchase;
        }

        public override string ToString()
        {
            return "SKU:" + Sku + ";OrderId:" + OrderId + ";Token:" + Token + ";DeveloperPayload:" + DeveloperPayload;
        }
    }
}

// Stand-in for the OpenIAB plug-in (OnePF, in-app billing): a product as the store describes it.
namespace OnePF
{
    public class SkuDetails
    {
        public string Sku { get; private set; }

        public string Title { get; private set; }

        public string Description { get; private set; }

        public string Price { get; private set; }
    }
}

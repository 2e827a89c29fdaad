// Stand-in for Unity IAP (UnityEngine.Purchasing). Initializing hands the listener a store
// controller with the builder's products. A product is available, at a price, only where a
// test's own call offers it, and a purchase fails as unpaid unless a test's own call set the
// store to pay.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable = 1,
        PaymentDeclined = 2
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public interface IPurchasingModule { }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString = "";
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
        public bool availableToPurchase;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored here, while Unity IAP builds its stores from them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static readonly Dictionary<string, string> offered = new Dictionary<string, string>();
        private static bool pays;

        static UnityPurchasing()
        {
            Host.Resetting += () =>
            {
                offered.Clear();
                pays = false;
            };
        }

        /// <summary>For tests only: the store sells the product at this price.</summary>
        public static void OfferForTest(string productId, string localizedPrice) => offered[productId] = localizedPrice;

        /// <summary>For tests only: purchases are paid (true) or declined (false, the default).</summary>
        public static void PayForTest(bool paid) => pays = paid;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController { listener = listener };
            foreach (ProductDefinition definition in builder.products)
                controller.products.all.Add(new Product
                {
                    definition = definition,
                    availableToPurchase = offered.ContainsKey(definition.id),
                    metadata = new ProductMetadata { localizedPriceString = offered.TryGetValue(definition.id, out string price) ? price : "" }
                });
            // Calls back before Initialize returns and passes null extensions; Unity IAP calls
            // back later, from the store, with an extension provider.
            listener.OnInitialized(controller, null);
        }

        private class StoreController : IStoreController
        {
            internal IStoreListener listener;

            public ProductCollection products { get; } = new ProductCollection();

            /// <summary>
            /// Answers at once and ignores what ProcessPurchase returns; in Unity IAP the outcome
            /// arrives later, and a Pending result keeps the purchase open.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                if (!product.availableToPurchase)
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                else if (!pays)
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                else
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
        }
    }
}

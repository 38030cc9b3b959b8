// Stand-in for Unity IAP (UnityEngine.Purchasing and .Security), written from the calls in BillingManager.cs: it answers unpaid — initialisation offers the declared products, every purchase is cancelled by the user, a restore finds nothing, and the validator accepts no receipt — unless a test itself sets PurchasingStandIn.Pay.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    /// <summary>Stand-in only. Nothing in the stand-in or the game sets Pay; only a test's own call may.</summary>
    public static class PurchasingStandIn
    {
        /// <summary>When true, InitiatePurchase delivers a purchase with a stand-in receipt instead of a cancellation.</summary>
        public static bool Pay;

        // Receipts this stand-in issued while Pay was set: transaction ID -> product ID.
        internal static readonly Dictionary<string, string> Issued = new Dictionary<string, string>();

        public static void Reset()
        {
            Pay = false;
            Issued.Clear();
        }
    }

    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IPurchasingModule { }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
        public ProductDefinition(string id, ProductType type) : this(id, id, type) { }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        // Unity compares definitions by id.
        public override bool Equals(object obj) { ProductDefinition o = obj as ProductDefinition; return o != null && o.id == id; }
        public override int GetHashCode() { return id == null ? 0 : id.GetHashCode(); }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
        // Unity gives null when there is no receipt.
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly Product[] m_Products;
        internal ProductCollection(Product[] products) { m_Products = products; }

        public Product[] all { get { return m_Products; } }
        public Product WithID(string id) { return Array.Find(m_Products, p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; private set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return s_Instance; }
    }

    public class ConfigurationBuilder
    {
        private ConfigurationBuilder() { products = new HashSet<ProductDefinition>(); }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public HashSet<ProductDefinition> products { get; private set; }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Calls back at once: OnInitialized with exactly the declared products (available, no receipt),
        /// or, as Unity does when none is available, OnInitializeFailed(NoProductsAvailable).
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> list = new List<Product>();
            foreach (ProductDefinition d in builder.products)
                list.Add(new Product(d, new ProductMetadata("$0.01", d.id, "USD", 0.01m)));
            if (list.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            listener.OnInitialized(new StandInController(listener, list.ToArray()), new StandInExtensions());
        }

        private class StandInController : IStoreController
        {
            private readonly IStoreListener m_Listener;
            private readonly ProductCollection m_Products;

            public StandInController(IStoreListener listener, Product[] products)
            {
                m_Listener = listener;
                m_Products = new ProductCollection(products);
            }

            public ProductCollection products { get { return m_Products; } }

            public void InitiatePurchase(string productId)
            {
                Product p = m_Products.WithID(productId);
                if (p == null)
                {
                    m_Listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable),
                        new ProductMetadata("", "", "", 0m)) { availableToPurchase = false }, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                InitiatePurchase(p);
            }

            public void InitiatePurchase(Product product)
            {
                if (!PurchasingStandIn.Pay)
                {
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    return;
                }
                string transaction = Guid.NewGuid().ToString();
                PurchasingStandIn.Issued[transaction] = product.definition.id;
                // The layout follows Unity's receipt, but Validate requires the store name
                // StandIn, so a receipt naming a real store such as GooglePlay fails there.
                JObject receipt = new JObject(
                    new JProperty("Store", "StandIn"),
                    new JProperty("TransactionID", transaction),
                    new JProperty("Payload", "{\"json\":\"{}\",\"signature\":\"\"}"));
                product.transactionID = transaction;
                product.receipt = receipt.ToString(Newtonsoft.Json.Formatting.None);
                // The returned Complete or Pending is ignored and there is no
                // ConfirmPendingPurchase, so a pending purchase is never delivered again; Unity
                // repeats ProcessPurchase on a later initialisation until it is confirmed.
                m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

        }

        private class StandInExtensions : IExtensionProvider, IAppleExtensions
        {
            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T ? (T)(object)this : default(T);
            }

            // A restore finds nothing.
            public void RestoreTransactions(Action<bool> callback)
            {
                // false reports the restore as failed, where Unity passes true for a finished
                // restore even when nothing was restored.
                if (callback != null) callback(false);
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException() { }
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public GooglePlayReceipt(string productID, string orderID, string packageName, string purchaseToken, DateTime purchaseTime, GooglePurchaseState purchaseState)
        {
            this.productID = productID;
            this.orderID = orderID;
            this.packageName = packageName;
            this.purchaseToken = purchaseToken;
            purchaseDate = purchaseTime;
            this.purchaseState = purchaseState;
        }

        public string productID { get; private set; }
        public string orderID { get; private set; }
        public string transactionID { get { return orderID; } }
        public string packageName { get; private set; }
        public string purchaseToken { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public GooglePurchaseState purchaseState { get; private set; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public string transactionID { get; internal set; }
        public DateTime purchaseDate { get; internal set; }
        public string originalTransactionIdentifier { get; internal set; }
        public DateTime cancellationDate { get; internal set; }
        public int quantity { get; internal set; }
    }

    public class CrossPlatformValidator
    {
        private readonly string m_BundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            // Both keys are ignored and no signature is checked; Unity's validator uses them and
            // the bundle ID to reject receipts.
            m_BundleId = appBundleId;
        }

        /// <summary>
        /// Validates nothing real: only a receipt this stand-in issued while a test set
        /// PurchasingStandIn.Pay passes, giving one GooglePlayReceipt; anything else throws.
        /// </summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            string store = null, transaction = null;
            try
            {
                JObject o = JObject.Parse(unityIAPReceipt ?? "");
                store = (string)o["Store"];
                transaction = (string)o["TransactionID"];
            }
            catch (Exception)
            {
                throw new IAPSecurityException("Receipt is not valid JSON");
            }
            string productId;
            // Pay must still be true at validation time and Reset empties Issued, so a receipt
            // issued before a Reset, or checked after Pay is cleared, fails.
            if (store != "StandIn" || !PurchasingStandIn.Pay || transaction == null
                || !PurchasingStandIn.Issued.TryGetValue(transaction, out productId))
                throw new IAPSecurityException("Receipt not issued by a paying stand-in store");
            // This is always a GooglePlayReceipt, even on Apple. The transaction ID serves as both
            // order ID and purchase token, and the date is the current UTC time.
            return new IPurchaseReceipt[]
            {
                new GooglePlayReceipt(productId, transaction, m_BundleId, transaction, DateTime.UtcNow, GooglePurchaseState.Purchased)
            };
        }
    }
}

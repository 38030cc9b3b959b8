/*
 * Connects the game's in-app product list to Unity IAP. InitBilling registers each product and
 * starts store initialization, and the store answers through the IStoreListener callbacks on this
 * object. On success, localized prices are copied back into ProductDataManager. On failure, or
 * when offline, products are switched to their offline state and the init callback receives false.
 * PurchaseProduct stores a result callback and the chosen product, then starts the purchase;
 * ProcessPurchase or OnPurchaseFailed later reports Success, Fail or Cancel through that callback.
 * The controller, extensions and result callback are static, so every instance shares them.
 */
using System.Collections.Generic;
using UnityEngine;


using tangent.callerel.constant;
using tangent.callerel.data;

using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Google.Developers;


namespace tangent.callerel.billing
{
    public class BillingManager : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Holds the object that Instance returns; it is created on first access.
        /// </summary>
        private static BillingManager s_objSingleton;
        // Unity IAP objects
        private static IStoreController m_controller;
        /// <summary>
        /// Read only by RestoreTransaction, to reach the Apple extension.
        /// </summary>
        private static IExtensionProvider m_extensions;

        /// <summary>
        /// Field names must match the receipt JSON keys, because JsonUtility maps by field name.
        /// Payload is itself a JSON string, parsed again into IAPReceiptJsonData.
        /// </summary>
        public class IAPReceipt
        {
            public string Store;
            public string TransactionID;
            public string Payload;
            public string json;
        }

        /// <summary>
        /// Shape of the Payload string: json is a further JSON document, parsed into IAPPayLoad,
        /// and signature accompanies it.
        /// </summary>
        public class IAPReceiptJsonData
        {
            public string json;
            public string signature;
        }

        /// <summary>
        /// Parsed from the innermost json string; in ProcessPurchase these fields are only logged.
        /// </summary>
        public class IAPPayLoad
        {
            public string orderId;
            public string packageName;
            public string productId;
            public string purchaseTime;
            public string purchaseState;
            public string developerPayload;
            public string purchaseToken;
        }

        /// <summary>
        /// ProcessPurchase passes the raw receipt to it; Validate throws IAPSecurityException for a
        /// receipt it rejects.
        /// </summary>
        private CrossPlatformValidator validator;

        public delegate void Result_Buy(ProductData objProductData, BILLING_RESULT eResult);
        /// <summary>
        /// Static and overwritten by each PurchaseProduct call, so ProcessPurchase and
        /// OnPurchaseFailed invoke only the most recent caller's callback.
        /// </summary>
        private static Result_Buy m_fnOnResultBuy;
        /// <summary>
        /// Stored by InitBilling only on the online path; OnInitialized and OnInitializeFailed
        /// invoke it if it is set.
        /// </summary>
        private System.Action<bool> m_InitCallBack;
        private System.Action<bool> m_RestoreCallBack;

        //Callback Result Billing
        public enum BILLING_RESULT
        {
            /// <summary>
            /// Success is 0, Fail 1 and Cancel 2. ProcessPurchase writes the number for Success
            /// into inAppPurchaseState, so renumbering changes that string.
            /// </summary>
            Success = 0,
            Fail,
            Cancel
        }

        //Product
        private static string kProductIDConsumable = "consumable";
        private static string kProductIDNonConsumable = "nonconsumable";
        private static string kProductIDSubscription = "subscription";

        /// <summary>
        /// Set by PurchaseProduct so that OnPurchaseFailed can report which product failed; it is
        /// null when the Id matches no in-app product.
        /// </summary>
        private ProductData m_buyProduct;

        public static BillingManager Instance
        {
            get
            {
                if (s_objSingleton == null)
                {
                    s_objSingleton = new BillingManager();
                }
                return s_objSingleton;
            }
        }


        /// <summary>
        /// When offline, the method marks products offline and answers false before any store call.
        /// In that case neither store callback runs, and m_InitCallBack keeps whatever value it had
        /// before.
        /// </summary>
        public void InitBilling(System.Action<bool> callBack)
        {
            TLog.Log("Start BilingManager");

            List<ProductData> productList = ProductDataManager.Instance.GetInAppProductList();

            if (!SharedData.Instance.isOnline)
            {
                ProductDataManager.Instance.OfflineInAppProduct();
                if (null != callBack)
                {
                    callBack(false);
                }
                return;
            }

            m_InitCallBack = callBack;

            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (ProductData item in productList)
            {
                TLog.Log("Add ProductItem Id : " + item.ID);
                // Each product is registered under its int ID as a string; for example, ID 1001
                // becomes "1001". PurchaseProduct and ProcessPurchase convert the ID back and
                // forth in the same way.
                builder.AddProduct(item.ID.ToString(), item.Consumable ? ProductType.Consumable : ProductType.NonConsumable);
            }
            // Completes asynchronously: the store later calls OnInitialized or OnInitializeFailed
            // on this object.
            UnityPurchasing.Initialize(this, builder);

        }

        public void DataClear()
        {
        }

        /// <summary>
        /// Marks in-app purchasing as available and stores the controller. It then copies the
        /// localized price string and ISO currency code of each purchasable store product into the
        /// matching ProductData, and reports through the init callback.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            SharedData.Instance.isInApp = true;
            m_controller = controller;
            m_extensions = extensions;
            List<ProductData> dataList = ProductDataManager.Instance.GetInAppProductList();

            foreach (UnityEngine.Purchasing.Product item in m_controller.products.all)
            {
                if (item.availableToPurchase)
                {
                    // Matches a store product to a game product by comparing ID.ToString() with
                    // the store's product id, the same form used when registering it.
                    ProductData data = dataList.Find(x => x.ID.ToString().Equals(item.definition.id));

                    data.CashPrice = item.metadata.localizedPriceString;
                    data.CurrencyCode = item.metadata.isoCurrencyCode;
                    TLog.Log("metadata.localizedPrice: " + item.metadata.localizedPrice);
                    TLog.Log("metadata.localizedPriceString: " + item.metadata.localizedPriceString);

                    // Writes the updated price and currency back through ProductDataManager, keyed
                    // by the product's ID.
                    ProductDataManager.Instance.SetInAppPrice(data.ID, data);
                }

            }

            TLog.Log("success init");

            if (null != m_InitCallBack)
            {
                // When the store's product list is null, products are marked offline and the init
                // callback receives false instead of true.
                if (m_controller.products.all == null)
                {
                    ProductDataManager.Instance.OfflineInAppProduct();
                    m_InitCallBack(false);
                    return;
                }

                m_InitCallBack(true);
            }
        }

        /// <summary>
        /// Marks in-app purchasing as unavailable and logs the failure reason. If InitBilling
        /// stored a callback, it switches products to offline and answers false.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            SharedData.Instance.isInApp = false;
            TLog.Log("Billing failed to initialize!");

            switch (error)
            {
                case InitializationFailureReason.AppNotKnown:
                    TLog.LogError("Is your App correctly uploaded on the relevant publisher console?");
                    break;
                case InitializationFailureReason.PurchasingUnavailable:
                    TLog.Log("Billing disabled!");
                    break;
                case InitializationFailureReason.NoProductsAvailable:
                    TLog.Log("No products available for purchase!");
                    break;
            }

            if (null != m_InitCallBack)
            {
                ProductDataManager.Instance.OfflineInAppProduct();
                m_InitCallBack(false);
            }
        }


        /// <summary>
        /// Returns Complete on every path that does not throw, so the store treats the transaction
        /// as finished whether or not the receipt passed validation.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            TLog.Log("Purchase OK: " + e.purchasedProduct.definition.id);
            TLog.Log("Receipt: " + e.purchasedProduct.receipt);
            TLog.Log("localizedPrice: " + e.purchasedProduct.metadata.localizedPrice);
            TLog.Log("transactionID: " + e.purchasedProduct.transactionID);

            if (null != e.purchasedProduct.receipt)
            {
                // Written before validation, in the form "id;result"; for product "1001" this
                // gives "1001;0".
                SharedData.Instance.inAppPurchaseState = string.Format("{0};{1}", e.purchasedProduct.definition.id, (int)BILLING_RESULT.Success);

                // The receipt is parsed in three layers: the outer receipt, then its Payload
                // string, then the json string inside that.
                IAPReceipt receiptData = JsonUtility.FromJson<IAPReceipt>(e.purchasedProduct.receipt);
                IAPReceiptJsonData jsondata = new IAPReceiptJsonData();
                IAPPayLoad payload = new IAPPayLoad();

                string jsonStr = "";
                string sigData = "";
                string transactionID = receiptData.TransactionID;

                jsondata = JsonUtility.FromJson<IAPReceiptJsonData>(receiptData.Payload);
                TLog.Log("IAP_Helper::ProcessPurchase() / json : " + jsondata.json);

                payload = JsonUtility.FromJson<IAPPayLoad>(jsondata.json);
                sigData = jsondata.signature;
                jsonStr = jsondata.json;

                TLog.LogError("receiptdata !!!!!!!!!!!!!!! : " + jsondata.json + " / " +receiptData.Payload);

                if (payload != null)
                {
                    TLog.Log("payload : " + payload.developerPayload);
                    TLog.Log("oderid : " + payload.orderId);
                    TLog.Log("packagename : " + payload.packageName);
                    TLog.Log("purchasestate : " + payload.purchaseState);
                    TLog.Log("signature : " + jsondata.signature);
                    TLog.Log("productid : " + payload.productId);
                    TLog.Log("purchasetime : " + payload.purchaseTime);
                    TLog.Log("token : " + payload.purchaseToken);
                }


                // Only IAPSecurityException is caught. When it is thrown, the result callback is
                // not invoked for this purchase.
                try
                {
                    IPurchaseReceipt[] result = validator.Validate(e.purchasedProduct.receipt);
                    TLog.Log("Receipt is valid. Contents:");
                    foreach (IPurchaseReceipt data in result)
                    {
                        TLog.Log(data.productID);
                        TLog.Log(data.purchaseDate);
                        TLog.Log(data.transactionID);

                        // The "as" casts pick out platform-specific receipt types; each one's
                        // extra fields are only logged.
                        GooglePlayReceipt google = data as GooglePlayReceipt;
                        if (null != google)
                        {
                            TLog.Log(google.purchaseState);
                            TLog.Log(google.purchaseToken);
                        }

                        AppleInAppPurchaseReceipt produckt = data as AppleInAppPurchaseReceipt;
                        if (null != produckt)
                        {
                            TLog.Log(produckt.originalTransactionIdentifier);
                            TLog.Log(produckt.cancellationDate);
                            TLog.Log(produckt.quantity);
                        }
                    }

                    TLog.LogError("m_fnOnResultBuy : " + (null == m_fnOnResultBuy).ToString());
                    // Success is reported only after Validate returns without throwing. The
                    // product is looked up by int.Parse of the store id, the reverse of the
                    // ToString in InitBilling.
                    if (null != m_fnOnResultBuy)
                    {
                        // 구매완료/실패 처리
                        ProductData data = ProductDataManager.Instance.GetById(int.Parse(e.purchasedProduct.definition.id));
                        m_fnOnResultBuy(data, BillingManager.BILLING_RESULT.Success);
                    }
                }
                catch (IAPSecurityException)
                {
                    TLog.Log("Invalid receipt, not unlocking content");

                }
            }

            return PurchaseProcessingResult.Complete;
        }


        /// <summary>
        /// Logs the failure. If a result callback is set, it reports the product stored by the last
        /// PurchaseProduct: Cancel when the user cancelled, otherwise Fail.
        /// </summary>
        public void OnPurchaseFailed(UnityEngine.Purchasing.Product i, UnityEngine.Purchasing.PurchaseFailureReason p)
        {
            TLog.Log("Purchase failed Reason : " + p);
            TLog.Log("Purchase failed:: " + i.definition.id);
            TLog.Log("Receipt failed:: " + i.receipt);
            TLog.Log("localizedPrice failed:: " + i.metadata.localizedPrice);
            TLog.Log("transactionID failed:: " + i.transactionID);

            if (null == m_fnOnResultBuy)
            {
                return;
            }

            //유저 취소
            if (p == PurchaseFailureReason.UserCancelled)
            {
                m_fnOnResultBuy(m_buyProduct, BILLING_RESULT.Cancel);
            }
            else
            {
                m_fnOnResultBuy(m_buyProduct, BILLING_RESULT.Fail);
            }
        }

        private void OnDeferred(UnityEngine.Purchasing.Product item)
        {
            TLog.Log("Purchase deferred: " + item.definition.id);
        }

        /// <summary>
        /// Replaces the shared result callback, resets the store UI data and closes the loading
        /// indicator. Only then, if the store is initialized, does it record the product and start
        /// the purchase.
        /// </summary>
        public void PurchaseProduct(int Id, Result_Buy resultBuyCallBack)
        {
            m_fnOnResultBuy = null;
            m_fnOnResultBuy = resultBuyCallBack;

            // 상품구매전 LoadingIndicator 제거
            if (tangent.callerel.ui.lobby.store.TabAsset.OnResetData != null)
            {
                tangent.callerel.ui.lobby.store.TabAsset.OnResetData();
            }
            if (tangent.callerel.ui.popup.StorePopup.OnResetData != null)
            {
                tangent.callerel.ui.popup.StorePopup.OnResetData();
            }

            tangent.callerel.ui.popup.PopupManager.Instance.i_objLoadingIndicator.Close();

            // When the store is not initialized, no purchase starts and the result callback is
            // never invoked.
            if (IsInitialized())
            {
                m_buyProduct = ProductDataManager.Instance.GetInAppProductList().Find(x => x.ID == Id);
                // Uses the same ID-to-string form under which InitBilling registered the product.
                m_controller.InitiatePurchase(Id.ToString());
            }
        }

        private bool IsInitialized()
        {
            return m_controller != null ? true : false;
        }

        /// <summary>
        /// Stores the callback, then asks the Apple extension to restore transactions.
        /// OnTransactionsRestored forwards the success flag.
        /// </summary>
        public void RestoreTransaction(System.Action<bool> callBack)
        {

            m_RestoreCallBack = callBack;
            m_extensions.GetExtension<IAppleExtensions>().RestoreTransactions(OnTransactionsRestored);
        }

        /// <summary>
        /// Passes the restore result to the stored callback, if one is set.
        /// </summary>
        private void OnTransactionsRestored(bool success)
        {
            if (null != m_RestoreCallBack)
            {
                m_RestoreCallBack(success);
            }
        }
    }
}

/*
 * Wraps Unity IAP for consumable shop products, with a server round trip on both sides of each
 * store transaction. The flow runs in this order: purchase checks state, startPurchase gets a
 * server purchase index, and that index becomes the payload for InitiatePurchase. The store then
 * calls ProcessPurchase, which sends the receipt through finishPurchase. On an accepted reply it
 * confirms the pending transaction and adds the items unless the server says the purchase was
 * already completed. _pendingProducts marks products with an open receipt or an unfinished
 * confirmation. On iOS, Settings also holds the index per product. Either mark blocks buying the
 * same product again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Pelteto;

namespace Pelteto
{
    public class InAppPurchaseManager : Singleton<InAppPurchaseManager>, IStoreListener
    {
        /// <summary>
        /// Public static field that is not assigned in this class.
        /// </summary>
        public static string currencySymbol;

        private IStoreController _storeController;
        private IAppleExtensions _appleExtensions;
        /// <summary>
        /// Set just before the server starts a purchase. Cleared on a server error, a store
        /// failure, a confirmation, or a call to initialize after initialization has finished.
        /// </summary>
        private bool _isPurchasing;
        /// <summary>
        /// Product ids whose store receipt exists but whose purchase has not been confirmed yet.
        /// </summary>
        private HashSet<string> _pendingProducts = new HashSet<string>();
        /// <summary>
        /// initializing and reqInitializeTime throttle initialize. While a request is outstanding,
        /// calls within 5 seconds of it (measured in server UTC) are ignored, and later calls start
        /// a new request.
        /// </summary>
        private bool initializing;
        private DateTime reqInitializeTime;        

        public IStoreController storeController { get { return _storeController; } }
        public bool isInitialized{  get{ return (null != _storeController); } }

        public void initialize()
        {
            if(isInitialized)
            {
                // already initialized - check purchase and return
                _isPurchasing = false;
                return;
            }
            
            if ( initializing )
            {
                var time = (TimeManager.serverTimeUTC - reqInitializeTime).TotalSeconds;
                // Example: a second call 3 seconds after the first returns here, while a call at 6
                // seconds runs initialization again.
                if ( time < 5 )
                {
                    return;
                }
            }
            initializing = true;
            reqInitializeTime = TimeManager.serverTimeUTC;
            
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            registerProducts(builder);
            UnityPurchasing.Initialize(this, builder);
        }

        public void purchase(ShopItemTemplate itemTemplate)
        {
            if(false == isInitialized)
            {
                string errorMessage = L10n.getText("txt_msg_inapp_initialization_product");
                // If the store is not ready, the OK button retries initialization rather than
                // buying. The user has to start the purchase again afterwards.
                MonoSingleton<CommonMessageBox>.instance.showOk(errorMessage, (action) =>{
                    initialize();
                });
                return;
            }

            if(_isPurchasing)
            {
                return;
            }

            string productId = itemTemplate.productId;
            IapTemplate iapTemplate = IapTable.instance.getTemplate(productId);

            Product product = getProduct(productId);
            if(null == product)
            {
                string errorMessage = L10n.getText("txt_msg_inapp_notfound_product");
                MonoSingleton<CommonMessageBox>.instance.showOk(errorMessage, null);
                return;
            }

            // On iOS a product also counts as pending while Settings still holds a purchase index
            // for it. requestPurchase writes that index, and a confirmation or a store failure
            // removes it.
            bool isPending = isPendingProduct(productId);
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                isPending |= !string.IsNullOrEmpty(Settings.getIapPurchaseIdx( productId ));
            }

            if(isPending)
            {
                string txt = L10n.getText("txt_msg_inapp_buying_product");
                MonoSingleton<CommonMessageBox>.instance.showOk(txt, null);
                return;
            }

            beforePurchase(() => {
                purchase(product, itemTemplate, iapTemplate);
            });
        }

        public void restorePendingProducts()
        {
        }

        /// <summary>
        /// On iOS, a guest account with no default platform linked first sees a warning popup,
        /// which receives the purchase callback. Every other case continues at once.
        /// </summary>
        void beforePurchase(Action purchaseCallback)
        {
            if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Account account = Singleton<Account>.instance;

                if(account.isPlatformLinked(Rs2AppInfo.PlatformCode.Guest) && !account.isDefaultPlatformLinked())
                {
                    GuestPurchaseWarningPopup.show(purchaseCallback);
                    return;
                }
            }

            purchaseCallback();
        }

        void purchase(Product product, ShopItemTemplate itemTemplate, IapTemplate iapTemplate)
        {
            // Set before the server call, so purchase refuses new requests while this one is in
            // flight.
            _isPurchasing = true;

            string googleSku = product.definition.id;
            AccountId accountId = Singleton<Account>.instance.id;
            string price = product.metadata.localizedPriceString;
            string currency = product.metadata.localizedPriceString; 
            string platform = getPlatform();
            int currencyNumber = Rs2AppInfo.getCurrencyNumber(product.metadata.isoCurrencyCode);

            MonoSingleton<SessionManager>.instance.startPurchase(
                accountId, itemTemplate.shopItemCode, googleSku, Rs2AppInfo.market, price, currency, platform, currencyNumber,
                (requestResultCode, result, retryCallback) => {
                    if(false == SessionManager.isOK(requestResultCode))
                    {
                        _isPurchasing = false;
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                        return;
                    }

                    // The server's purchase_idx becomes the store payload. On iOS it is also saved
                    // per product by requestPurchase.
                    string googlePay = result.purchase_idx.ToString();
                    requestPurchase(product, googlePay);
                }
            );
        }

        /// <summary>
        /// Registers each IapTable template as a consumable under its productId, mapped to AOS_Id
        /// for Google Play. Stores without a mapping use productId itself.
        /// </summary>
        void registerProducts(ConfigurationBuilder builder)
        {
            foreach(IapTemplate iapTemplate in IapTable.instance.templates)
            {
                builder.AddProduct(iapTemplate.productId, ProductType.Consumable, new IDs
                {
                    {iapTemplate.AOS_Id, GooglePlay.Name }
                });
            }
        }

        /// <summary>
        /// Runs after initialization. Any purchasable product that still holds a receipt is marked
        /// pending, so purchase will not start it again before ProcessPurchase finishes it.
        /// </summary>
        void checkAvailableItems()
        {
            Product[] allProductes = _storeController.products.all;
            int count = allProductes.Length;
            for(int i =0; i < count; ++i)
            {
                Product product = allProductes[i];
                if(false == product.availableToPurchase)
                {
                    continue;
                }
                
                // ios, android 소멸성 플랫폼은 구매 후 소비되지 않았다면 무조건 미지급이기 때문에 옵션은 적용하지 않음
                if(false == product.hasReceipt)
                {
                    continue;
                }

                string productId = product.definition.id;
                addPendingProduct(productId);
            }
        }
        
        void requestPurchase(Product product, string payload)
        {
            string productId = product.definition.id;

            // The index is stored on iOS before the store call, so productPurchased can read it
            // back when the store reports the purchase.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Settings.addIapPurchase( productId, payload );
            }

            _storeController.InitiatePurchase(product, payload);
        }

        /// <summary>
        /// Tells the store the consumable was delivered, which ends redelivery. It then clears the
        /// purchasing flag and the pending mark, sends a Kochava purchase event with price,
        /// currency and title, and on iOS removes the stored index.
        /// </summary>
        void confirmPurchase(Product product, string purchaseIdx)
        {
            string productId = product.definition.id;

            _storeController.ConfirmPendingPurchase(product);

            _isPurchasing = false;
            removePendingProduct(productId);
            
            Kochava.Event evt = new Kochava.Event( Kochava.EventType.Purchase );
            evt.price = Convert.ToDouble(product.metadata.localizedPrice);
            evt.currency = product.metadata.isoCurrencyCode;
            evt.name = product.metadata.localizedTitle;
            Kochava.Tracker.SendEvent( evt );

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Settings.removeIapPurchase( productId );
            }
        }

        void productPurchased(Product product)
        {
            string productId = product.definition.id;

            string purchaseIdx = string.Empty;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Only iOS has a stored index here. On Android it starts empty and is taken from
                // the server reply.
                purchaseIdx = Settings.getIapPurchaseIdx( productId );
            }

            // The product is marked pending before the server call. If the call fails, the product
            // stays blocked until a later ProcessPurchase completes it.
            addPendingProduct(productId);

            string googleSign = product.receipt;
            AccountId accountId = Singleton<Account>.instance.id;
            MonoSingleton<SessionManager>.instance.finishPurchase(
                accountId, productId, purchaseIdx, Rs2AppInfo.market, googleSign, product.metadata.localizedPriceString,
                (requestResultCode, serverResult, retryCallback) => {
                    // An ordinary error goes to requestErrorAction with retryCallback and leaves
                    // the store transaction unconfirmed. An unrecoverable-purchase code falls
                    // through and still confirms, keeping the index from before the call.
                    if(false == requestResultCode.isSucceeded() && false == requestResultCode.isUnrecoverablePurchase())
                    {
                        _isPurchasing = false;
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                        return;
                    }

                    if ( requestResultCode.isUnrecoverablePurchase() == false )
                    {
                        purchaseIdx = serverResult.purchase_idx.ToString();
                    }

                    confirmPurchase(product, purchaseIdx);

                    // Items are granted only when the server did not already complete this
                    // purchase. This stops a redelivered receipt from granting the items twice.
                    if ( serverResult.isAlreadyCompleted == false )
                    {
                        Singleton<Account>.instance.addPurchasedItemsToInventory( productId );
                    }
                }
            );
        }

        void addPendingProduct(string productId)
        {
            if(false == _pendingProducts.Contains(productId))
            {
                _pendingProducts.Add(productId);
            }
        }

        void removePendingProduct(string productId)
        {
            _pendingProducts.Remove(productId);
        }

        bool isPendingProduct(string productId)
        {
            return _pendingProducts.Contains(productId);
        }

        Product getProduct(string productId)
        {
            return this._storeController.products.WithID( productId );
        }

        /// <summary>
        /// Android maps to googlePlus, iOS to gameCenter, and any other platform to None. The
        /// enum's integer value is sent as a decimal string.
        /// </summary>
        string getPlatform()
        {
            Rs2AppInfo.PlatformCode hardCodedPlatform = Rs2AppInfo.PlatformCode.None;
            if(Application.platform == RuntimePlatform.Android)
            {
                hardCodedPlatform = Rs2AppInfo.PlatformCode.googlePlus;
            }
            else if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                hardCodedPlatform = Rs2AppInfo.PlatformCode.gameCenter;
            }

            return ((int)hardCodedPlatform).ToString();
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            initializing = false;
            MonoSingleton<GameManager>.instance.purchaseInitState = 99;
            // Storing the controller is what makes isInitialized true.
            _storeController = controller;
            _appleExtensions = extensions.GetExtension<IAppleExtensions>();

            if(Application.platform == RuntimePlatform.IPhonePlayer)
            {   
                _appleExtensions.RegisterPurchaseDeferredListener(delegate(Product product) { });
            }

            // Must run after _storeController is set, because it reads the controller's product
            // list.
            checkAvailableItems();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Clears the throttle, so the next initialize call retries immediately. The failure
            // reason is stored as an int in GameManager.
            initializing = false;
            MonoSingleton<GameManager>.instance.purchaseInitState = (int)error;
            switch(error)
            {
                case InitializationFailureReason.PurchasingUnavailable:
                case InitializationFailureReason.NoProductsAvailable:
                case InitializationFailureReason.AppNotKnown:
                break;
            }
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            productPurchased(e.purchasedProduct);
            // Returning Pending keeps the transaction open until confirmPurchase calls
            // ConfirmPendingPurchase after the server replies. Unity IAP redelivers unconfirmed
            // purchases on a later initialization.
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product p, PurchaseFailureReason reason)
        {
            // Clears the purchasing flag and, on iOS, the stored index. It then maps the reason to
            // a localization key, and a reason with no mapped key shows nothing.
            _isPurchasing = false;

            if(Application.platform == RuntimePlatform.Android)
            {
            }
            else if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Settings.removeIapPurchase( p.definition.id );
            }

            string msg = null;
            switch(reason)
            {
                case PurchaseFailureReason.PurchasingUnavailable:
                msg = "txt_msg_inapp_invigorate_payment";
                break;
                case PurchaseFailureReason.ExistingPurchasePending:
                msg = "txt_msg_inapp_buying_otherproduct";
                break;
                case PurchaseFailureReason.ProductUnavailable:
                msg = "txt_msg_inapp_notfound_product";
                break;
                case PurchaseFailureReason.SignatureInvalid :
                msg = "txt_msg_inapp_signature_invalid";
                break;
                case PurchaseFailureReason.UserCancelled :
                msg = "txt_msg_inapp_cancel_buy";
                break;
                case PurchaseFailureReason.PaymentDeclined :
                msg = "txt_msg_inapp_refusal_payment";
                break;
                case PurchaseFailureReason.DuplicateTransaction :
                msg = "txt_msg_inapp_duplicate_transaction";
                break;
                case PurchaseFailureReason.Unknown :
                msg = "txt_msg_inapp_error_buying";
                break;
            }

            if(string.IsNullOrEmpty(msg))
            {
                return;
            }

            string errorMessage = L10n.getText(msg);
            MonoSingleton<CommonMessageBox>.instance.showOk(errorMessage, null);
        }
    }
}

/*
 * Runs in-app purchases through Unity Purchasing for the products listed in an InAppAssetManager
 * asset. On Start the manager creates its product maps and, unless the shared static controller
 * already exists, registers every asset product with the store; OnInitialized then stores the
 * controller. A buy call records the wanted id in currentProductId and starts the purchase.
 * ProcessPurchase accepts only that id and sends the receipt with the asset's diamond count to the
 * server, whose reply sets the player's diamonds. Success and failure go out through
 * InAppEventManager, and restores run only on Apple platforms.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using Tellazo.Communication.Server;

namespace juego.inapp {
    /// <summary>
    /// Project asset listing the sellable products; InAppManager reads it for registration, name
    /// lookup and diamond counts.
    /// </summary>
    [CreateAssetMenu(menuName = "InApp/InApp Products")]
    public class InAppAssetManager : ScriptableObject {

        public InApp.Product.Product[] myStore;
    }

    public class InAppManager : Singleton.GenericSingleton<InAppManager>, IStoreListener {

        /// <summary>
        /// Id of the purchase this manager started; ProcessPurchase matches incoming purchases
        /// against it and resets it to empty afterwards.
        /// </summary>
        string currentProductId;

        /// <summary>
        /// Store-specific ids under which subscription products are registered for the Apple and
        /// Google Play stores.
        /// </summary>
        private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
        private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";
        public delegate void OnPurchaseIncreaseDiamondDelegate ();
        /// <summary>
        /// Raised after the server has confirmed a diamond purchase and the profile's diamond value
        /// has been updated.
        /// </summary>
        public static event OnPurchaseIncreaseDiamondDelegate IncreaseDiamond;

        /// <summary>
        /// Keyed by store product id; purchasedProductsMap holds only the products that carry a
        /// receipt.
        /// </summary>
        private Dictionary<string, Product> allProductsMap;
        private Dictionary<string, Product> purchasedProductsMap;
        [SerializeField]
        private InAppAssetManager inAppAssetManager;

        public void BuyConsumableById (string productId){
            currentProductId = productId;
            BuyProductID (productId);
        }

        public void BuyNonConsumableById (string productId) {
            currentProductId = productId;
            BuyProductID (productId);
        }

       

        /// <summary>
        /// Looks up the asset entry whose productName equals the argument and buys its productId.
        /// When none matches, the previous value of currentProductId is passed on. Also plays the
        /// PopupButton sound.
        /// </summary>
        public void BuyConsumableByName (string productId) {
			Debug.Log("btn click");
            FindObjectOfType<AudioManager>().PlaySound("PopupButton");
            foreach (InApp.Product.Product product in inAppAssetManager.myStore) {
                if (product.productName.Equals(productId)) {
                    currentProductId = product.productId;
                    break;
                }
            }
            BuyProductID (currentProductId);
        }

        /// <summary>
        /// Same name lookup as BuyConsumableByName, without the sound.
        /// </summary>
        public void BuyNonConsumableByName (string productId) {
            foreach (InApp.Product.Product product in inAppAssetManager.myStore) {
                if (product.productName.Equals(productId)) {
                    currentProductId = product.productId;
                    break;
                }
            }
            BuyProductID (currentProductId);
        }

       
        public void BuySubscription (string productId) {
            currentProductId = productId;
            BuyProductID (productId);
        }

        /// <summary>
        /// True once AddAll has collected at least one product that has a receipt.
        /// </summary>
        public bool IsRestoreAvailable () {
            if (purchasedProductsMap.Count > 0) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Needs OnInitialized to have run, since it reads the static controller's product list.
        /// </summary>
        public Dictionary<string, ProductMetadata> GetLocalizationData () {
            Dictionary<string, ProductMetadata> productList = new Dictionary<string, ProductMetadata> ();
            foreach(Product product in m_StoreController.products.all) {
                productList.Add(product.definition.id, product.metadata);
            }
            return productList;
        }


        /// <summary>
        /// Adds without clearing, so it relies on both maps still being empty; UpdateProducts is
        /// the variant that clears first.
        /// </summary>
        private void AddAllProductsToMap () {
            if (m_StoreController != null) {
                AddAll (m_StoreController.products.all);
            }
        }

        private void UpdateProducts () {
            if (m_StoreController != null) {
                purchasedProductsMap.Clear ();
                allProductsMap.Clear ();
                var productsInStore = m_StoreController.products.all;
                AddAll (productsInStore);
            }
        }

        /// <summary>
        /// Every product goes into allProductsMap, and those with a receipt also go into
        /// purchasedProductsMap; Dictionary.Add throws on an id already present.
        /// </summary>
        private void AddAll (Product[] products) {
            
            for (int i = 0; i < products.Length; i++) {
                if (products[i].hasReceipt) {
                    purchasedProductsMap.Add (products[i].definition.id, products[i]);
                }
                allProductsMap.Add (products[i].definition.id, products[i]);
            }
        }

        /// <summary>
        /// Must run before any map access, which is why Start calls it first.
        /// </summary>
        private void Initialize () {
            purchasedProductsMap = new Dictionary<string, Product> ();
            allProductsMap = new Dictionary<string, Product> ();
        }

        public Dictionary<string, Product> GetPurchasedProducts () {
            return this.purchasedProductsMap;
        }

        public Dictionary<string, Product> GetAllProducts () {
            return this.allProductsMap;
        }

        /// <summary>
        /// Static, so one controller is shared across instances, and Start skips initialization
        /// when it is already set.
        /// </summary>
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

        /// <summary>
        /// Adds our products to the builder used to trigger initialisation.
        /// </summary>
        /// <returns>The products.</returns>
        private ConfigurationBuilder AddProducts () {
            // Each asset entry is registered by productId with the matching store type.
            // Subscriptions also get their Apple and Google Play ids, and entries of any other
            // type are not registered.
            ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
            //add product from our own product
            for (int i = 0, n = inAppAssetManager.myStore.Length; i < n; i++) {
                if(inAppAssetManager.myStore[i].productType == InApp.Product.ProductType.Consumable) {
                    builder.AddProduct (inAppAssetManager.myStore[i].productId, UnityEngine.Purchasing.ProductType.Consumable);
                } else if(inAppAssetManager.myStore[i].productType == InApp.Product.ProductType.NonConsumable) {
                    builder.AddProduct (inAppAssetManager.myStore[i].productId, UnityEngine.Purchasing.ProductType.NonConsumable);
                } else if (inAppAssetManager.myStore[i].productType == InApp.Product.ProductType.Subscription) {
                    builder.AddProduct (inAppAssetManager.myStore[i].productId, UnityEngine.Purchasing.ProductType.Subscription, new IDs {
                        { kProductNameAppleSubscription, AppleAppStore.Name },
                        { kProductNameGooglePlaySubscription, GooglePlay.Name }
                    });
                }
            }

            return builder;
        }

        /// <summary>
        /// Order matters: the maps must exist before AddAllProductsToMap fills them. That fill only
        /// takes effect when the controller is already set, because initialization completes later
        /// in OnInitialized.
        /// </summary>
        private void Start () {
            Initialize ();
            if (m_StoreController == null) {
                InitializePurchasing ();
            }
            AddAllProductsToMap ();
        }

        public void InitializePurchasing () {
            if (IsInitialized ()) {
                return;
            }
            // Asynchronous: the store later calls OnInitialized or OnInitializeFailed on this
            // listener.
            UnityPurchasing.Initialize (this, AddProducts ());
        }

        /// <summary>
        /// OnInitialized sets both references together, so either one being null means the store is
        /// not ready.
        /// </summary>
        private bool IsInitialized () {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        /// <summary>
        /// Buys only a product the store knows and marks available; otherwise PurchaseFailed
        /// receives the product, which can be null for an unknown id. Before initialization it only
        /// logs.
        /// </summary>
        private void BuyProductID (string productId) {
            if (IsInitialized ()) {
                Product product = m_StoreController.products.WithID (productId);

                if (product != null && product.availableToPurchase) {
                    Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_StoreController.InitiatePurchase (product);
                } else {
                    if(InAppEventManager.PurchaseFailed != null) {
                        InAppEventManager.PurchaseFailed (product);
                    }
                    Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            } else {
                 Debug.Log ("BuyProductID FAIL. Not initialized.");
            }
        }

        public void RestorePurchases () {
            if (!IsInitialized ()) {
                Debug.Log ("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // RestoreTransactions exists only in the Apple extension, so other platforms just log.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer) {
                Debug.Log ("RestorePurchases started ...");
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
                apple.RestoreTransactions ((result) => {
                    Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                    if (result) {
                       
                        // Rebuilds both maps from the store so that restored receipts reach
                        // purchasedProductsMap before listeners receive it.
                        UpdateProducts();
                        InAppEventManager.OnPurchasedListing(this.purchasedProductsMap);
                        
                    }else {
                        Debug.Log("Restore is failed");
                    }
                });
            } else {
                Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }



        public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
            Debug.Log ("OnInitialized: PASS");
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;
        }


        public void OnInitializeFailed (InitializationFailureReason error) {
            Debug.Log ("OnInitializeFailed InitializationFailureReason:" + error);
        }

        public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args) {
            // Ordinal comparison against the id this manager started; any other purchase,
            // including one arriving with no buy pending, takes the failure branch.
            if (String.Equals (args.purchasedProduct.definition.id, currentProductId, StringComparison.Ordinal)) {
                currentProductId = String.Empty;
                Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                // Unity receipts are JSON with Store and Payload fields. On Android the payload is
                // itself JSON, and its json field is what goes to the server; on iPhone the whole
                // receipt string is sent. Other platforms grant no diamonds.
                var dict = MiniJson.JsonDecode (args.purchasedProduct.receipt) as Dictionary<string, object>;

                string store = (string)dict["Store"];
                string payload = (string)dict["Payload"];
                

                if (Application.platform == RuntimePlatform.Android) {
                    
                    var payloaddict = MiniJson.JsonDecode(payload) as Dictionary<string, object>;
                    string json = (string)payloaddict["json"];
                    AddDiamonds (args.purchasedProduct.definition.id,json);
                    AddAchievement();

                } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                    AddDiamonds (args.purchasedProduct.definition.id,args.purchasedProduct.receipt);
                    AddAchievement();
                }

                if(InAppEventManager.PurchaseSuccess != null) {
                    InAppEventManager.PurchaseSuccess (args.purchasedProduct);
                }

            } else {
                Debug.Log (string.Format ("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
                if (InAppEventManager.PurchaseFailed != null) {
                    InAppEventManager.PurchaseFailed (args.purchasedProduct);
                }
            }

            currentProductId = String.Empty;
            // Complete tells the store on every path that the transaction is finished, so it is
            // not delivered again.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason) {
            Debug.Log (string.Format ("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
            if (InAppEventManager.PurchaseFailed != null) {
                InAppEventManager.PurchaseFailed (product);
            }
        }


        /// <summary>
        /// The diamond count comes from the asset, not from the receipt. On the server reply the
        /// profile takes the reply's diamond total, so a reply of 250 sets PlayerDiamond to 250
        /// whatever the local count was, and then IncreaseDiamond fires.
        /// </summary>
        private void AddDiamonds (string pPurchaseId, string _productJson) {
            ServerCommunicator.Main.InAppPurchase (PlayerPrefs.GetInt ("userId"), PlayerPrefs.GetString ("accessToken"), GetGainedDiamonds (pPurchaseId), _productJson, (InAppPurchase obj) => {
                Debug.Log("you bought diamonds!!" + GetGainedDiamonds (pPurchaseId));
                Tellazo.PlayerProfile.ActivePlayerProfile.Main.PlayerDiamond = obj.diamond;
                if (IncreaseDiamond != null) {
                    IncreaseDiamond();
                }
            });
        }

        private void AddAchievement () {
            ServerCommunicator.Main.UserAddIapAchievement (PlayerPrefs.GetInt ("userId"), PlayerPrefs.GetString ("accessToken"), (UserAddIapAchievementResponse response) => {

            });
        }

        /// <summary>
        /// Returns the diamonds of the first asset entry with this productId, or 0 when no entry
        /// matches.
        /// </summary>
        private int GetGainedDiamonds (string pId) {
            foreach (var product in inAppAssetManager.myStore) {
                if (product.productId == pId) {
                    return product.diamonds;
                }
            }
            return 0;
        }
    }
}

using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;


namespace CompleteProject
{
    // Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Assigned in Start, so it stays null until this component's Start has run.
        /// </summary>
        public static Purchaser Singleton;

        /// <summary>
        /// Static, so it outlives this instance; once OnInitialized sets it, later
        /// InitializePurchasing calls return early.
        /// </summary>
        private static IStoreController m_StoreController;// The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider;// The store-specific Purchasing subsystems.

        private static string kProductID1000Coins = "1000coins"; // General product identifiers for the consumable and non-consumable products.

        private static string kProductIDNoAds = "noAds";

        // Apple App Store-specific product identifier for the consumable and non-consumable product.
        private static string kProductNameApple1000Coins = "com.TallaNor.LocksDots.1000coins02";
        private static string kProductNameAppleNoAds = "com.TallaNor.LocksDots.noAds01";

        // Google Play Store-specific product identifier consumable and non-consumable product.
        private static string kProductNameGooglePlay1000Coins = "com.unity3d.test.services.purchasing.consumable";
        private static string kProductNameGooglePlayNoAds = "com.unity3d.test.services.purchasing.nonconsumable";

        private static Action<bool> sp;

        void Start()
        {
            // Set before initialization starts, so the static reference exists before any store
            // callback can arrive.
            Singleton = this;
            InitializePurchasing();
        }

        // Call this to initialize a consumable and a non-consumable.
        public void InitializePurchasing()
        {
            // If we have already connected to Purchasing, skip initialization.
            if (IsInitialized())
            {
                return;
            }

            // Create a builder, first passing iap products that provide content.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            // Each product maps only an App Store identifier; for any other store, Unity
            // Purchasing uses the general identifier as the store ID.
            builder.AddProduct(kProductID1000Coins, ProductType.Consumable, new IDs 
            {
                { kProductNameApple1000Coins, AppleAppStore.Name },
            });
            builder.AddProduct(kProductIDNoAds, ProductType.NonConsumable, new IDs
            {
                { kProductNameAppleNoAds, AppleAppStore.Name },
            });


            // Asynchronous. The result arrives in OnInitialized or OnInitializeFailed, and until
            // then IsInitialized is false and BuyProductID refuses purchases.
            UnityPurchasing.Initialize(this, builder);
        }


        /// <summary>
        /// Both references are assigned together in OnInitialized, so either both are null or both
        /// are set.
        /// </summary>
        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }


        public void BuyConsumable()
        {
            BuyProductID(kProductID1000Coins);
        }

        public void BuyNonConsumable()
        {
            BuyProductID(kProductIDNoAds);
        }

        public void BuySubscription()
        {
        }


        public void Buy1000Coins()
        {
            // The tap sound plays even when the purchase is later refused as not initialized.
            FileManager.Instance.playSound(FileManager.Instance.tap);
            // Buy the consumable product using its general identifier. Expect a response either through ProcessPurchase.
            BuyProductID(kProductID1000Coins);
        }

        public void BuyNoAds()
        {
            FileManager.Instance.playSound(FileManager.Instance.tap);
            // This condition governs only the BuyProductID call below, even with the comment in
            // between. Owners of no-ads never start a second purchase.
            if(!FileManager.Instance.hasPurchasedNoAds)
            // Buy the non-consumable product using its general identifier. Expect a response either through ProcessPurchase.
            BuyProductID(kProductIDNoAds);
        }


        void BuyProductID(string productId)
        {
            // Any exception from the product lookup or purchase start is logged and swallowed, so
            // a UI button handler never throws from here.
            try
            {
                // If Purchasing has been initialized ...
                if (IsInitialized())
                {
                    // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
                    Product product = m_StoreController.products.WithID(productId);

                    // If the look up found a product for this device's store and that product is ready to be sold ... 
                    if (product != null && product.availableToPurchase)
                    {
                        Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                        // Returns at once. The outcome comes later through ProcessPurchase or
                        // OnPurchaseFailed.
                        m_StoreController.InitiatePurchase(product);
                    }
                    // Otherwise ...
                    else
                    {
                        // ... report the product look-up failure situation  
                        Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    }
                }
                // Otherwise ...
                else
                {
                    // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
                    Debug.Log("BuyProductID FAIL. Not initialized.");
                }
            }
            catch (Exception e)
            {
                Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            }
        }


        // Restore purchases previously made by this customer. Some platforms automatically restore purchases. Apple currently requires explicit purchase restoration for IAP.
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) =>
                {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            // Otherwise ...
            else
            {
                // We are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }


        // --- IStoreListener


        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.
            Debug.Log("OnInitialized: PASS");
            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;


        }


        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }


        /// <summary>
        /// Also runs for transactions replayed by RestorePurchases. Identifiers are compared
        /// ordinally, so a case difference counts as an unrecognized product.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // A consumable product has been purchased by this user.
            if (String.Equals(args.purchasedProduct.definition.id, kProductID1000Coins, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                // The consumable item has been successfully purchased, add 1000 coins to the player's balance.

                FileManager.Instance.coins += 1000;
                // Requires MainMenu.Singleton to exist. Both coin labels are refreshed from the
                // new balance.
                MainMenu.Singleton.coinsTxT.text = FileManager.Instance.coins.ToString();
                MainMenu.Singleton.coinsShopTxT.text = FileManager.Instance.coins.ToString();
                // Saved immediately after crediting, because returning Complete below tells the
                // store not to deliver this purchase again.
                FileManager.Instance.Save();
            }
            // Or ... a non-consumable product has been purchased by this user.
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNoAds, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                // New purchases and restored ones both go through RestoreNoAds.
                FileManager.Instance.RestoreNoAds();
            }
            // Or ... an unknown product has been purchased by this user.
            else
            {
                // Unrecognized products still fall through to Complete, so the store will not
                // redeliver them.
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            }

            // Return a flag indicating whether this product has completely been received, or if the application needs to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still saving purchased products to the cloud, and when that save is delayed.
            return PurchaseProcessingResult.Complete;
        }


        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing this reason with the user.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }
    }
}

using UnityEngine;
using System;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using UnityShared.Analytics;

/// <summary>
/// A store manager.
/// </summary>
public class StoreManager : MonoBehaviour, IStoreListener
{
    // T_IAP_PRODUCT.
    // A struct used to hold data on an IAP product.
    [Serializable]
    public struct TIapProduct
    {
        public ProductType	m_eProductType;	// The product type of IAP product.
        public string 		m_sIapName;		// The name of the IAP product.
    }
    
    public TIapProduct[] 	m_tIapProducts;	// An array of IAP products held by the store manager.
    
    // StoreEvent.
    // A custom event that uses an IAP product as an argument.
    [Serializable]
    public class StoreEvent : UnityEvent<Product> {}

    public StoreEvent		m_tStoreEvent;	// The store event. This is called for each available product when the store manager has successfully initialized.
    
    IExtensionProvider 		m_tExtensionProvider;	// The extension provider for the store manager.
    IStoreController 		m_tStoreController;		// The store controller for the store manager.
    bool					m_bIsInitializing = false;	// Whether or not the store manager is currently initializing.
    Action<EStoreResult,string> m_tCallback = null;	// Callback for when a purchase is completed.
    
    // Currently this is not used.
    static Action<bool> s_tRestoreCallback;
    
#region UNITY
    // Instance.
    public static StoreManager Instance { get; private set; }
    // Sets the callback function when a purchase is complete.
    public void SetPurchaseCallback(Action<EStoreResult,string> cb)
    {
        m_tCallback = cb;
    }
    
    // Awake.
    // Grab a reference to the instance on awake.
    void Awake()
    {
        Instance = this;
    }
    
    // Update.
    // Perform initialization on update; when we have an active internet connection.
    void Update()
    {
        if((IsInitialized() == false) && (IsInitializing() == false) && (m_tIapProducts.Length > 0) && (Application.internetReachability != NetworkReachability.NotReachable)) 
        {
            Initialize();
        }
    }
#endregion
    
#region INITIALIZATION
    // Initialize.
    // Initialize the store manager by creating and registering all purchasable products.
    void Initialize()
    {
        // If we haven't set up the Unity purchasing reference.
        if (IsInitialized() == false)
        {
            // Begin to configure our connection to Purchasing.
            StandardPurchasingModule tStandardPurchasingModule = StandardPurchasingModule.Instance();
            
            // Create a builder for our first products.
            ConfigurationBuilder tConfigurationBuilder = ConfigurationBuilder.Instance(tStandardPurchasingModule);
    
            // Go through each element in the array of Iap products.
            foreach(TIapProduct tIapProduct in m_tIapProducts)
            {
                // Add the product to the list of IAP products with its Iap name and type.
                tConfigurationBuilder.AddProduct(tIapProduct.m_sIapName.ToLower(), tIapProduct.m_eProductType);
                Debug.Log(string.Format("IAP: Adding {0}.", tIapProduct.m_sIapName));
            }
            
            // Set the extension provider and store controller to null.
            m_tExtensionProvider = null;
            m_tStoreController = null;
            
            // Initialize the store manager with the above parameters.
            UnityPurchasing.Initialize(this, tConfigurationBuilder);
            
            // We are initializing!
            m_bIsInitializing = true;
            
            Debug.Log("IAP: Initializing...");
        }
    }

    // RestorePurchases. 
    // Restore all purchased products; iOS only, other platforms just log an error.
    public void RestorePurchases()
    {
        // If we are initialized.
        if(IsInitialized() == true)
        {
            // If we are on the iOS platform.
            if((Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.OSXPlayer)) 
            {
                Debug.Log("IAP: Restoring purchases...");

                // Grab a reference to the Apple extension.
                IAppleExtensions tApple = m_tExtensionProvider.GetExtension<IAppleExtensions>();

                // Restore purchases for the extension and return a result value when it has completed.
                tApple.RestoreTransactions(
                (success) =>
                {
                    // If it did not restore.
                    if (!success) 
                    {
                        Debug.Log("IAP: Restoring purchases complete.");
                    }
                });

                // Grab a reference to the controller's collection of IAP products.
                ProductCollection tProducts = m_tStoreController.products;
                
                // Go through each product.
                foreach (Product tProduct in tProducts.all)
                {
                    // If it is available to purchase.
                    if (tProduct.availableToPurchase == true)
                    {
                        iOSHelpers.Log(string.Format("IAP: Product saved = {0} - {1} - {2} - {3} - {4} - {5}.", tProduct.definition.id, 
                            tProduct.metadata.localizedTitle, tProduct.metadata.localizedDescription, tProduct.metadata.localizedPriceString, tProduct.hasReceipt, tProduct.receipt));
                    }
                    // Else.
                    else
                    {
                        Debug.LogError(string.Format("IAP: Product {0} not available to purchase.", tProduct.definition.id));
                    }
                 }
				
			}
			// Else, we are not on the iOS platform.
			else 
			{
				Debug.LogError("IAP: Fail. Platform not supported");
			}
		}
        // Else.
        else 
        {
            Debug.LogError("IAP: Fail. Not initialized.");
        }
    }
#endregion

#region PURCHASING
    // BuyProduct.
    // Attempt to purchase a specific IAP product from the store.
    public void BuyProduct(string i_sIapName)
    {
        // Attempt to purchase the item.
        Debug.Log(string.Format("IAP: Attempting to purchase: {0}.", i_sIapName));
        Purchase(i_sIapName);
    }

    // Purchase.
    // Purchase the product with the matching identifier.
    void Purchase(string i_sIapName)
    {
        try
        {
            // If we are initialized.
            if (IsInitialized() == true)
            {
                // Convert the Iap name to lower case to match the Iap names created in the store manager config.
                string sLowerKey = i_sIapName.ToLower();

                // Get the product collection from the store manager.
                ProductCollection tProducts = m_tStoreController.products;
                foreach (Product tFoundProduct in tProducts.all)
                    {
                        Debug.Log("Found iap transaction id = " + tFoundProduct.transactionID);
                        Debug.Log("Found iap store specific id = " + tFoundProduct.definition.storeSpecificId);
                        Debug.Log("Found iap id = " + tFoundProduct.definition.id);
                    }
                // Get a reference to the specific product.
                Product tProduct = m_tStoreController.products.WithID(sLowerKey);
                
                // If the product is not null and it can be purchased.
                if ((tProduct != null) && (tProduct.availableToPurchase == true))
                {
                	// If the purchase does not have a receipt.
                    if (tProduct.hasReceipt == false)
                    {
                      	Debug.Log(string.Format("IAP: Purchasing product: {0}.", tProduct.definition.id));
                        m_tStoreController.InitiatePurchase(tProduct);
                    }
					// Else, we have already purchased the product.
					else
					{
						HandleResult(EStoreResult.AlreadyPurchased, i_sIapName);
					}
                }
                // Else.
                else
                {
                    Debug.LogError("IAP: Fail. Product does not exist or was not available to purchase.");
		            HandleResult(EStoreResult.Failed, i_sIapName);
                }
            }
            // Else, we are not. 
            else 
            {
                Debug.LogError("IAP: Fail. Not initialized.");
		        HandleResult(EStoreResult.Failed, i_sIapName);
            }
        }
        // Catch the exception.
        catch (Exception tException)
        {
            Debug.LogError(string.Format("IAP: Fail. Exception during purchase: {0}.", tException));
		    HandleResult(EStoreResult.Failed, i_sIapName);
        }
    }

    // OnInitialized.
    // Callback for when the store manager has initialized all products.
    // Stores the controller and extension provider, logs each product and invokes the store event for each available one.
    public void OnInitialized(IStoreController i_tStoreController, IExtensionProvider i_tExtensionProvider)
    {
        Debug.Log("IAP: Initialize success.");
        
        // Set the extension provider and the store controller.
        m_tExtensionProvider = i_tExtensionProvider;
        m_tStoreController = i_tStoreController;
        
        // Go through each purchasable item.
        foreach (Product tProduct in m_tStoreController.products.all)
        {
            // If it is available to be purchased.
            if (tProduct.availableToPurchase == true)
            {
                Debug.Log(string.Format("IAP: Product saved = {0} - {1} - {2} - {3} - {4} - {5}.", tProduct.definition.id, 
                         tProduct.metadata.localizedTitle, tProduct.metadata.localizedDescription, tProduct.metadata.localizedPriceString, tProduct.hasReceipt, tProduct.receipt));

                // Invoke the store event.
                if (m_tStoreEvent != null)
                {
                    m_tStoreEvent.Invoke(tProduct);
                }
            }
            // Else.
            else
            {
                Debug.LogError(string.Format("IAP: Product {0} not available to purchase.", tProduct.definition.id));
            }
        }
        
        // We are not initializing anymore.
        m_bIsInitializing = false;
       
    }

    // OnInitializeFailed.
    // Callback for when the store manager fails to initialize all the products.
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("IAP: Initialize fail.");

        // We are not initializing anymore.
        m_bIsInitializing = false;
    }

    // ProcessPurchase. 
    // Default callback function for processing a purchase.
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs i_tArgs)
    {
        Debug.Log(string.Format("IAP: Success. {0}.", i_tArgs.purchasedProduct.definition.id));
		
		HandleResult(EStoreResult.Success, i_tArgs.purchasedProduct.definition.id);

        AnalyticsManager tAnalyticsManager = AnalyticsManager.Get();

        tAnalyticsManager.m_analyticsData.spentCount++;
        tAnalyticsManager.m_analyticsData.lifeTimeSpent += (float)i_tArgs.purchasedProduct.metadata.localizedPrice;
        
        AnalyticsData.SaveAnalyticsData(tAnalyticsManager.m_analyticsData);

        return PurchaseProcessingResult.Complete;
    }

    // OnPurchaseFailed.
    // Callback for when the store manager fails to purchase a product.
    public void OnPurchaseFailed(Product i_tProduct, PurchaseFailureReason i_eReason)
    {
        Debug.LogError(string.Format("IAP: Fail. {0}. Reason = {1}.", i_tProduct.definition.id, i_eReason));
		
		HandleResult(EStoreResult.Failed, i_tProduct.definition.id);
    }
    #endregion

    #region HANDLE
    // HandleResult. 
    // Invoke the callback when a purchase attempt has been made.
    void HandleResult(EStoreResult i_eStoreResult, string i_sID)
    {
        if (m_tCallback != null)
        {
            m_tCallback(i_eStoreResult, i_sID);
        }
    }
    #endregion

    #region HELPERS
    // IsInitialized.
    // Returns true if the store manager is initialized; meaning it has a reference to both the store controller and the extension provider.
    public bool IsInitialized()
    {
        return ((m_tStoreController != null) && (m_tExtensionProvider != null));
    }
    
    // IsInitializing.
    // Returns true if the store manager is currently initializing.
    public bool IsInitializing ()
    {
        return m_bIsInitializing;
    }
	
	// GetPriceStringForIAP.
	// Returns a string representation of the price of the IAP item.
	public string GetPriceStringForIAP(string i_sIapName)
	{
		try
        {        
            // If we are initialized.
            if (IsInitialized() == true)
            {
                // Convert the Iap name to lower case to match the Iap names created in the store manager config.
                string sLowerKey = i_sIapName.ToLower();

                // Get a reference to the specific product.
                Product tProduct = m_tStoreController.products.WithID(sLowerKey);
                
                // If the product is not null and it can be purchased.
                if ((tProduct != null) && (tProduct.availableToPurchase == true))
                {
                	return tProduct.metadata.localizedPriceString;
                }
            }
        }
        // Catch the exception.
        catch (Exception tException)
        {
            Debug.LogError(string.Format("IAP: Fail. Exception during getting price of item: {0}.", tException));
		    HandleResult(EStoreResult.Failed, i_sIapName);
        }
        
        return "n/a";
	}
    #endregion
}

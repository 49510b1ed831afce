/*
 * Sells and restores a single non-consumable no-ads product through Unity Purchasing, and mirrors
 * its state in the UI and GameGlobals. The controller and extension references are static, so they
 * outlive this object. Awake starts initialization only when no controller exists yet, and
 * otherwise refreshes the UI at once. Unity Purchasing then calls OnInitialized or
 * OnInitializeFailed, and each purchase ends in ProcessPurchase or OnPurchaseFailed. These
 * callbacks update flags and UI, and report through LogToServer.
 */
using UnityEngine;
using System.Collections;
using System; 
using System.Collections.Generic;

using UnityEngine.Purchasing;

public class StoreHandler : MonoBehaviour, IStoreListener {
    

    public static IStoreController m_StoreController;          // The Unity Purchasing system.
    public static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
	/// <summary>
	/// Set in OnInitialized and used by OnRestore.
	/// </summary>
	public static IAppleExtensions m_AppleExtensions;

	public UILabel uiLabelPrice;
	public UIButton uiButtonBuy;
	public UIButton uiButtonRestore;
	
	public UILabel uiLabelRestore;

	public bool isPurchasingReady = false;
	public bool isPurchaseCompleted = false;

	int retryCounter = 0;
	string logToServerHeader = string.Empty;
	string logToServerData = string.Empty;
	
	void Awake () 
	{
		// The buy button stays disabled until UpdatePurchaseInfo finds the no-ads product.
		uiButtonBuy.isEnabled = false;

		if (m_StoreController == null)
        {
            InitializePurchasing();
        }
		else
		{
			UpdatePurchaseInfo();
		}
	}
	

	/// <summary>
	/// Walks every product the controller knows, logs its details, and configures the UI from the
	/// product with id noads; nothing is enabled when that product is absent. Requires
	/// m_StoreController to be set.
	/// </summary>
	void UpdatePurchaseInfo () 
	{
		for (int i = 0; i < m_StoreController.products.all.Length; i++)
		{
			CGUtils.DebugLog ("Found products: " + m_StoreController.products.all[i].definition.id);
			CGUtils.DebugLog ("product owned: " + m_StoreController.products.all[i].receipt);
			CGUtils.DebugLog ("product availableToPurchase: " + m_StoreController.products.all[i].availableToPurchase);
			CGUtils.DebugLog ("product localizedPrice: " + m_StoreController.products.all[i].metadata.localizedPrice);
			CGUtils.DebugLog ("product localizedPriceString: " + m_StoreController.products.all[i].metadata.localizedPriceString);

			if (m_StoreController.products.all[i].definition.id == "noads")
			{
				uiLabelPrice.text = "only " + m_StoreController.products.all[i].metadata.localizedPriceString;
				// A non-null receipt marks the product as owned, which turns ads off and replaces
				// the price with owned. The buy button is still enabled afterwards.
				if (m_StoreController.products.all[i].receipt != null )
				{
					GameGlobals.isNoAdsIAPowned = true;
					GameGlobals.showAds = false;
					uiLabelPrice.text = "owned";
				}
				
				uiButtonBuy.isEnabled = true;
				isPurchasingReady = true;
				GameGlobals.isIAPsAvailable = true;
			}
			
			CGUtils.DebugLog ("Found IAP: " + m_StoreController.products.all[i].definition.id + " " + m_StoreController.products.all[i].receipt + " " + m_StoreController.products.all[i].metadata.localizedPriceString);
		}
	}
	
	
	public void OnBuy() 
	{
		// Needs a completed initialization; the outcome arrives later in ProcessPurchase or
		// OnPurchaseFailed.
		m_StoreController.InitiatePurchase ("noads");
	}
	
	
	public void OnRestore() 
	{
		// Only a failure changes the UI here; restored products come back through ProcessPurchase.
		m_AppleExtensions.RestoreTransactions((result) => 
		{
			if (result)
			{			
				CGUtils.DebugLog ("Restore called OK");
			}
			else
			{
				CGUtils.DebugLog ("Restore FAILED");
				uiLabelRestore.text = "FAILED, TRY AGAIN!";
			}
		});
	}
	
	
	public void InitializePurchasing() 
    {	
        // Stops a second Initialize call once both static references exist.
        if (IsInitialized())
        {
            return;
        }
         
        var builder = ConfigurationBuilder.Instance( StandardPurchasingModule.Instance() );         
        // Registers noads as a non-consumable product. The Apple store uses the identifier
        // noadsfixed, while the other listed stores use noads.
        builder.AddProduct("noads", ProductType.NonConsumable, new IDs{
			{ "noads", GooglePlay.Name },
			{ "noads", WinRT.Name },
			{ "noadsfixed", AppleAppStore.Name },						
			{ "noads", AmazonApps.Name },
									});
		
		CGUtils.DebugLog ("UnityPurchasing.Initialize");
		UnityPurchasing.Initialize(this, builder);
		 
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        CGUtils.DebugLog("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;		  
		m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();

		// Products and receipts are known now, so the price label and ownership flags can be
		// filled in.
		UpdatePurchaseInfo();
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        CGUtils.DebugLog("OnInitializeFailed InitializationFailureReason:" + error); 

		// The failure flag is shared through GameGlobals and is set before the retry, so any later
		// failure skips this block. At most one report and one retry come from here while the flag
		// stays set.
		if(!GameGlobals.isIAPFailureAlreadyReported) 
		{ 
			LogToServer ("IAP_INIT_FAILED", error.ToString ());
			GameGlobals.isIAPFailureAlreadyReported = true; 

			if (retryCounter < 2)
				InitializePurchasing();

			retryCounter++;
		}
    }
	
	
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
		CGUtils.DebugLog ("PurchaseProcessingResult : " + args.purchasedProduct.receipt);
		// The product is not checked, so any processed purchase turns ads off.
		GameGlobals.isNoAdsIAPowned = true;
		GameGlobals.showAds = false;
		isPurchaseCompleted = true;
		// Refreshes the UI from the controller's current products.
		UpdatePurchaseInfo();
		LogToServer ("IAP_PURCHASE_OK", "OK");

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        CGUtils.DebugLog (string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId,failureReason));
        
		// Reports a purchase failure with the saved country code only while the shared flag is
		// unset; initialization failures set the same flag.
		if(!GameGlobals.isIAPFailureAlreadyReported) 
		{
			LogToServer ("IAP_PURCHASE_FAILED", failureReason.ToString() + ";" + PlayerPrefs.GetString ("CountryCode"));
			GameGlobals.isIAPFailureAlreadyReported = true;
		}
    }
	
	
	
	public void LogToServer(string header, string data)
    {
		// StartCoroutine runs LogToServerCo up to its first yield at once, so the form copies
		// these fields before another call can overwrite them.
		logToServerHeader = header;
		logToServerData = data;
		StartCoroutine("LogToServerCo");		
    }
    
	
	IEnumerator LogToServerCo()
    {
        WWWForm form = new WWWForm();
        form.AddField ("gameName", GameGlobals.gameName);
        form.AddField ("gameVersion", GameGlobals.gameVersion);
        form.AddField ("platform", Application.platform.ToString());
        
        form.AddField ("logHeader", logToServerHeader);
        form.AddField ("logData", logToServerData);

        form.AddField ("numberOfTimesPlayed", PlayerPrefs.GetInt ("numberOfTimesPlayed"));
        form.AddField ("playerUniqueID", PlayerPrefs.GetString ("playerUniqueID"));
        form.AddField ("countryCode", PlayerPrefs.GetString ("CountryCode"));

        // randValue makes each request URL differ; the result is only logged.
        WWW wwwRequest = new WWW("http://www.stats-server.example/API_General.asmx/SetLogger?randValue=" + UnityEngine.Random.Range (0, 10000), form);
        yield return wwwRequest;

        if (string.IsNullOrEmpty(wwwRequest.error))
        {
            CGUtils.DebugLog ("WWW LogToServerCo Result:" + wwwRequest.text);
        }
        else
        {
            CGUtils.DebugLog ("WWW LogToServerCo Error:" + wwwRequest.error);
        }
    }

}

/*
 * Keeps one store object alive across scene loads, initializes the Soomla store with the
 * ASFTFAssets catalog on Start, and drives a No Ads button. ShowStore caches the button's child
 * components and starts the in-app billing service in the background. While isVisible is true,
 * Update writes the market price into the title and toggles the purchased stamp from the inventory
 * balance. HideStore stops the service and clears the flag. buyItem and checkItemBalance are
 * static entry points into the inventory.
 */
using UnityEngine;


using Soomla;
using Soomla.Store;
using UnityEngine.UI;

public class ASFTFInGameStore : MonoBehaviour {

	/// <summary>
	/// Update only touches the cached UI fields while this is true, so ShowStore must run first to
	/// fill them.
	/// </summary>
	public static bool isVisible;
	
    private static ASFTFInGameStore instance = null;

    /// <summary>
    /// Filled by ShowStore from children of the object named btn_NoAds, and null until then.
    /// </summary>
    public static Text txt_NoAdsTitle;
    public static Text txt_NoAdsDescription;
    public static Image img_NoAdsPurchasedStamp;
	
    void Awake()
    {
        // If there is not already an instance of the store, set it to this and keep it across scene loads.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        //If an instance already exists, destroy this component to enforce the singleton.
        else
        {
            Destroy(this);
        }
    }

    void Start()
	{
		// The handlers are attached before Initialize so an event raised during initialization
		// still reaches them.
		StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
        StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
        SoomlaStore.Initialize(new ASFTFAssets());
	}

	public static void ShowStore() 
	{

        txt_NoAdsTitle = GameObject.Find("btn_NoAds").transform.FindChild("Title").GetComponent<Text>();
        txt_NoAdsDescription = GameObject.Find("btn_NoAds").transform.FindChild("Description").GetComponent<Text>();
        img_NoAdsPurchasedStamp = GameObject.Find("btn_NoAds").transform.FindChild("Image").transform.FindChild("Purchased").GetComponent<Image>();
		
		SoomlaStore.StartIabServiceInBg();
        isVisible = true;
	}
	
	public static void HideStore()
	{
		SoomlaStore.StopIabServiceInBg();
		isVisible = false;		
	}
		
	/** Event Handling **/
    public void onUnexpectedStoreError(int errorCode) 
    {
        SoomlaUtils.LogError("ExampleEventHandler", "**********************error with code: " + errorCode);
        Debug.Log("**********************error with code: " + errorCode);  
    }

    public void onSoomlaStoreInitialized() 
    {
        Debug.Log("onSoomlaStoreInitialized");
    }
	
	public static void buyItem(string itemID) {

        foreach (VirtualGood good in StoreInfo.Goods)
        {
           // Only a good whose id matches is bought, so an unknown id does nothing. An exception
           // from BuyItem is logged, not rethrown.
           if(good.ItemId == itemID)
               {
                	Debug.Log("*************SOOMLA/UNITY wants to buy: " + good.Name);
                	
                    try {
                    		StoreInventory.BuyItem(good.ItemId);
                    		} 
                    catch (System.Exception e) 
                    		{
                    			Debug.LogError("*************SOOMLA/UNITY " + e.Message); 
                    		}
        		}
        } 
      
	}

    public static int checkItemBalance(string itemID)
    {
      int balance = StoreInventory.GetItemBalance(itemID);
      return balance;
    }
	
	void Update () {

        if (isVisible)
        {
            foreach (VirtualGood good in StoreInfo.Goods)
            {
                if (good.ItemId == ASFTFAssets.NO_ADS_LIFETIME_PRODUCT_ID)
                {


                    // The localized price string from the market is preferred; if it is null or
                    // empty, the catalog price is used instead, e.g. 1.99 formatted as "1.99".
                    string moneyAmountWithCurrencyString = ((PurchaseWithMarket)good.PurchaseType).MarketItem.MarketPriceAndCurrency;

                    if (string.IsNullOrEmpty(moneyAmountWithCurrencyString))
                    {
                        moneyAmountWithCurrencyString = ((PurchaseWithMarket)good.PurchaseType).MarketItem.Price.ToString("0.00");
                    }


                    txt_NoAdsTitle.text = moneyAmountWithCurrencyString + " - No Ads!";

                    // A lifetime good with a balance above zero has been bought, so the stamp is
                    // shown.
                    if (checkItemBalance(ASFTFAssets.NO_ADS_LIFETIME_PRODUCT_ID) > 0)
                    {
                        img_NoAdsPurchasedStamp.enabled = true;
                    }
                    else
                    {
                        img_NoAdsPurchasedStamp.enabled = false;
                    }
                }
            }
        }

	}
}

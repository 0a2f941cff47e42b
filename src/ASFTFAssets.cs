/*
 * Describes the Soomla store catalog: one lifetime virtual good named No Ads, bought through the
 * market for 1.99, with no categories, currencies or currency packs. The in-game store passes an
 * instance to SoomlaStore.Initialize.
 */
using Soomla.Store;

public class ASFTFAssets : IStoreAssets
{

    /// <summary>
    /// This static field uses the const id declared below it; a const is fixed at compile time, so
    /// declaration order does not matter.
    /// </summary>
    public static VirtualGood NO_ADS_LTVG = new LifetimeVG(
        "No Ads",							                            // name
        "No More Ads!",				  	                                // description
        NO_ADS_LIFETIME_PRODUCT_ID,	                                    // item id
        new PurchaseWithMarket(NO_ADS_LIFETIME_PRODUCT_ID, 1.99));    // the way this virtual good is purchased

    
    public const string NO_ADS_LIFETIME_PRODUCT_ID = "no_ads_product";

    /** IStoreAssets **/

    public int GetVersion() {
        return 0;
    }

    public VirtualGood[] GetGoods() {
        return new VirtualGood[] {NO_ADS_LTVG};
    }

    public VirtualCategory[] GetCategories() {
        return new VirtualCategory[]{};
    }

    public VirtualCurrency[] GetCurrencies() {
        return new VirtualCurrency[]{};
    }

    public VirtualCurrencyPack[] GetCurrencyPacks() {
        return new VirtualCurrencyPack[]{};
    }
}

/*
 * Checks the no-ads store and the rules for video ads. Buying without payment leaves the balance
 * at 0. An item given for the test shows as purchased and disables the buy button, and the restore
 * button closes the store panel. The menu shows a video ad only when enough time and views have
 * passed and the no-ads item is not owned.
 */
using Soomla.Store;
using Soomla.Store.Example;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
	[Fact]
	public void NoAdsStoreShowsThePriceAndBuyingStaysUnpaid()
	{
		using(Play play = new Play())
		{
			play.Do("click btn_Store");
			Assert.Equal("1.99 - No Ads!", Play.Text("Title"));
			Image stamp = Play.Find("Purchased").GetComponent<Image>();
			Assert.False(stamp.enabled);

			Assert.Contains("not paid", play.Do("click btn_NoAds"));
			Assert.Equal(0, ASFTFInGameStore.checkItemBalance(ASFTFAssets.NO_ADS_LIFETIME_PRODUCT_ID));
			Assert.False(stamp.enabled);

			StoreInventory.GiveForTest(ASFTFAssets.NO_ADS_LIFETIME_PRODUCT_ID, 1);
			play.Do("frames 1", "click btn_NoAds");
			Assert.True(stamp.enabled);
			Assert.False(Play.Find("btn_NoAds").GetComponent<Button>().interactable);

			play.Do("click btn_RestorePurchases");
			Assert.Contains("off screen", play.Do("print Panel_Store"));
			Assert.Contains("on screen", play.Do("print btn_Store"));
		}
	}

	[Fact]
	public void VideoAdNeedsTimeAndViewsAndNoPurchase()
	{
		using(Play play = new Play())
		{
			int shown = Advertisement.ShownCount;
			PlayerPrefs.SetInt("TimeSinceLastVideoAd", 0);
			PlayerPrefs.SetInt("MainMenuViews", 100000);
			play.Do("load Main");
			Assert.Equal(shown + 1, Advertisement.ShownCount);
			// Showing the ad resets the view count.
			Assert.Equal(0, PlayerPrefs.GetInt("MainMenuViews"));

			// Less than 1800 seconds since that ad.
			PlayerPrefs.SetInt("MainMenuViews", 100000);
			play.Do("load Main");
			Assert.Equal(shown + 1, Advertisement.ShownCount);

			PlayerPrefs.SetInt("TimeSinceLastVideoAd", 0);
			// The time is reset, so only the owned item keeps the ad from showing.
			StoreInventory.GiveForTest(ASFTFAssets.NO_ADS_LIFETIME_PRODUCT_ID, 1);
			play.Do("load Main");
			Assert.Equal(shown + 1, Advertisement.ShownCount);
		}
	}

	[Fact]
	public void StoreExampleOpensItsWindowOnStart()
	{
		using(Play play = new Play())
		{
			// The store example window is already open as soon as Play starts.
			Assert.NotNull(ExampleWindow.Current);
			Assert.Contains("Soomla example store window open", play.Printed);
		}
	}
}

/*
 * Declares the contracts a platform ad client implements. The listener receives ad lifecycle
 * callbacks, and the banner and interstitial clients create, load, show and destroy ads.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
	interface IAdListener
	{
		void FireAdLoaded();
		
		void FireAdFailedToLoad(string message);
		
		void FireAdOpened();

		void FireAdClosing();

		void FireAdClosed();

		void FireAdLeftApplication();
	}

	interface IGoogleMobileAdsBannerClient
	{
		void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

		void LoadAd(AdRequest request);

		void ShowBannerView();

		void HideBannerView();

		void DestroyBannerView();
	}

	interface IGoogleMobileAdsInterstitialClient
	{
		void CreateInterstitialAd(string adUnitId);

		void LoadAd(AdRequest request);

		bool IsLoaded();

		void ShowInterstitial();

		void DestroyInterstitial();
	}
}

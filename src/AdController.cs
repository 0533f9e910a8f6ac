/*
 * Picks and shows one banner ad at a time from three providers, chosen by ComponentController
 * flags in the order iAd, AdMob, Tapjoy. Each show method destroys the other providers' banners
 * before creating its own. It then records the result in the shared static CurrentADType, which
 * blocks creating the same type twice in a row unless CanShowSameADType is set. A single
 * persistent instance listens for iAd changes and for Tapjoy display-ad responses on Android. When
 * no iAd shows, it falls back to AdMob. destroyAD clears every banner.
 */
using UnityEngine;

public class AdController : MonoBehaviour {
	/// <summary>
	/// Tapjoy banner position; on Android it is cast to int when the loaded ad is shown, so 80.7
	/// becomes 80.
	/// </summary>
	public static float TapjoyBannerX = 80f, TapjoyBannerY;
	public static ADType CurrentADType = ADType.None;
	public static bool CanShowSameADType;

	public enum ADType { iAD, ADMob, TapjoyBanner, None }

	void Awake() {
		// FindObjectsOfType counts this instance too, so a count above one means another
		// controller exists; this one then neither persists across scenes nor subscribes to the ad
		// events.
		if(FindObjectsOfType(typeof(AdController)).Length > 1) {
			Debug.LogWarning("More than 1 ad controller, delete self one");
			return;
		}

		DontDestroyOnLoad(gameObject);
		AdManager.adViewDidChange += adViewDidChange;
		TapjoyAndroidManager.getDisplayAdResponseEvent += tapjoyAndroidGetDisplayAdSuccess;
		TapjoyAndroidManager.getDisplayAdResponseFailedEvent += tapjoyAndroidGetDisplayAdFail;
	}

	private void adViewDidChange(bool adDidShow) {
		if(!adDidShow && ComponentController.IsOn_AdMob) {
			Debug.Log("No iAD can be shown, show admob instead");
			showADMob();
		}
	}

	private void tapjoyAndroidGetDisplayAdSuccess() {
		Debug.Log("Tap banner loaded*************");
		TapjoyAndroid.showDisplayAd((int)TapjoyBannerX, (int)TapjoyBannerY);
	}

	private void tapjoyAndroidGetDisplayAdFail(string error) {
		Debug.Log("Failed to get Tapjoy ad: " + error);
	}

	public static void showAD() {
		if(ComponentController.IsOn_iAd) {
			showiAD();
		}
		else if(ComponentController.IsOn_AdMob) {
			showADMob();
		}
		else if(ComponentController.IsOn_BannerAd) {
			AdController.showTapjoyBanner();
		}
		Debug.Log("showAD");
	}

	private static void showiAD() {
		Debug.Log("AdController::showiAD()");
		// Reduces to CanShowSameADType or a different current type: with the flag false and iAd
		// already current, nothing is recreated.
		if(CanShowSameADType || (!CanShowSameADType && CurrentADType != ADType.iAD)) {
			if (Application.platform != RuntimePlatform.Android) {
				AdMobBinding.destroyBanner();
				TapjoyController.destroyBanner();

				AdBinding.createAdBanner(false);
				CurrentADType = ADType.iAD;
			}
			else {
				// CurrentADType is left unchanged on Android.
				Debug.LogWarning("Andriod platform, no iAD can be shown");
			}
		}
	}

	private static void showADMob() {
		Debug.Log("AdController::showADMob()");
		if(CanShowSameADType || (!CanShowSameADType && CurrentADType != ADType.ADMob)) {
			if (Application.platform == RuntimePlatform.Android) {
				TapjoyController.destroyBanner();
				AdMobAndroidAdapter.createBanner();
			}
			else {
				AdBinding.destroyAdBanner();
				TapjoyController.destroyBanner();
				
				AdMobAdapter.createBanner(true);
			}
			CurrentADType = ADType.ADMob;
		}
	}

	private static void showTapjoyBanner() {
		Debug.Log("AdController::showTapjoyBanner()");
		if(CanShowSameADType || (!CanShowSameADType && CurrentADType != ADType.TapjoyBanner)) {
			if (Application.platform == RuntimePlatform.Android) {
				AdMobAndroid.destroyBanner();
			}
			else {
				AdBinding.destroyAdBanner();
				AdMobBinding.destroyBanner();
			}
			TapjoyController.createBanner(TapjoyBannerX, TapjoyBannerY);
			CurrentADType = ADType.TapjoyBanner;
		}
	}

	public static void destroyAD() {
		if(Application.platform == RuntimePlatform.Android) {
			AdMobAndroid.destroyBanner();
		}
		else {
			AdBinding.destroyAdBanner();
			AdMobBinding.destroyBanner();
		}
		TapjoyController.destroyBanner();
		// Resetting to None lets the next show call of any type pass its guard.
		CurrentADType = ADType.None;
		Debug.Log("destroyAD");
	}
}

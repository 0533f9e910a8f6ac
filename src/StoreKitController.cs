/*
 * Routes in-app purchase calls to the Android billing plugin when running on Android, and to the
 * StoreKit binding on every other platform. It also keeps a shared CanMakePayments flag. On
 * Android that flag is set only later, by the billing-supported event this component subscribes to
 * in Awake.
 */
using UnityEngine;

public class StoreKitController : MonoBehaviour
{
	public static bool CanMakePayments = false;
	
	void Awake()
	{
	    IABAndroidManager.billingSupportedEvent += OnCheckedBillingSupported;
	}

	public void OnCheckedBillingSupported( bool isBillingSupported )
	{
	    CanMakePayments = isBillingSupported;
	}

	public static void init () {
		if(Application.platform == RuntimePlatform.Android) {
			// Reads the static product key, so CurrentPlatformSetting must have woken before this
			// is called.
			IABAndroid.init(CurrentPlatformSetting.productKey);
		} else {
			Debug.Log("No need to init in-app purchase in iOS");
		}
	}

	public static void stopBillingService() {
		if(Application.platform == RuntimePlatform.Android) {
			IABAndroid.stopBillingService();
		} else {
			Debug.Log("No need to stop billing service in iOS");
		}
	}

	public static void canMakePayments ()
	{
		if (Application.platform == RuntimePlatform.Android) {
			Debug.Log ("No atomic canMakePayments method is provided in android, wait for callback event");
			IABAndroid.startCheckBillingAvailableRequest();
			return;
		}

		CanMakePayments = StoreKitBinding.canMakePayments();
	}

	public static void purchaseProduct(string productIdentifier, int quantity)
	{
		if(Application.platform == RuntimePlatform.Android) {
			// The quantity argument is dropped here, so one unit is bought.
			Debug.Log("Android in-app purchase ignores quantity, use 1");
			IABAndroid.purchaseProduct(productIdentifier);
		} else {
			StoreKitBinding.purchaseProduct(productIdentifier, quantity);
		}
	}


}

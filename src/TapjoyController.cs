/*
 * Wraps each ad and reward call in a static method that checks the runtime platform. On Android it
 * forwards to the Android plugin, and on any other platform, the editor included, it forwards to
 * the iOS binding. Most methods log their own name first. Where the Android side has no matching
 * call, the method only logs a warning, and isFeaturedAppReady reports true.
 */
using UnityEngine;

public class TapjoyController : MonoBehaviour {
	
	public static void actionComplete( string actionID )
	{
		Debug.Log( "TapjoyController::actionComplete - " + actionID );
		
		if( Application.platform == RuntimePlatform.Android )
			TapjoyAndroid.actionComplete( actionID );
		else
			TapjoyBinding.actionComplete( actionID );
	}
	
	
	public static void destroyBanner()
	{
		Debug.Log( "TapjoyController::destroyBanner" );
		
		if( Application.platform == RuntimePlatform.Android )
			Debug.LogWarning( "Andriod version doesnt implement Desroy Banner" );
		else
			TapjoyBinding.destroyBanner();
	}
	
	
	public static void createBanner( float xPos, float yPos )
	{
		Debug.Log( "TapjoyController::createBanner" );
		
		// On Android the position arguments are ignored and a display ad is requested instead.
		if( Application.platform == RuntimePlatform.Android )
			TapjoyAndroid.getDisplayAd();
		else
			TapjoyBinding.createBanner( xPos, yPos );
	}
	
	
	/// <summary>
	/// Both values pass through unchanged; CurrentPlatformSetting exposes tapjoyID and tapjoySKey
	/// as statics that match these two parameters.
	/// </summary>
	public static void init( string tapjoyID, string secretKey )
	{
		Debug.Log( "TapjoyController::init" );
		
		if( Application.platform == RuntimePlatform.Android )
			TapjoyAndroid.init( tapjoyID, secretKey );
		else
			TapjoyBinding.init( tapjoyID, secretKey );
	}
	
	
	
	public static void rotateToOrientation( DeviceOrientation orientation )
	{
		Debug.Log( "TapjoyController::rotateToOrientation" );
		
		if( Application.platform == RuntimePlatform.Android )
			Debug.LogWarning( "Andriod version doesnt implement rotateToOrientation" );
		else
			TapjoyBinding.rotateToOrientation( orientation );
	}
	
	
	/// <summary>
	/// Unlike the other methods this one logs nothing, and it returns no count; the points are not
	/// handed back to the caller by this call.
	/// </summary>
	public static void getTapPoints()
	{
		if( Application.platform == RuntimePlatform.Android )
			TapjoyAndroid.getTapPoints();
		else
			TapjoyBinding.getTapPoints();
	}
	
	
	public static void spendTapPoints( int amount )
	{
		Debug.Log( "TapjoyController::spendTapPoints" );
		
		if( Application.platform == RuntimePlatform.Android )
			TapjoyAndroid.spendTapPoints( amount );
		else
			TapjoyBinding.spendTapPoints( amount );
	}
	
	
	public static void showOffers()
	{
		Debug.Log( "TapjoyController::showOffers" );
		
		if( Application.platform == RuntimePlatform.Android )
			TapjoyAndroid.showOffers();
		else
			TapjoyBinding.showOffers();
	}
	
	
	public static bool isFeaturedAppReady()
	{
		Debug.Log( "TapjoyController::isFeaturedAppReady" );
		
		// Android always reports ready, so on Android a readiness check placed before
		// showFeaturedApp never blocks it.
		if( Application.platform == RuntimePlatform.Android )
		{
			Debug.LogWarning( "Andriod version doesnt implement isFeaturedAppReady" );
			return true;
		}
		else
		{
			return TapjoyBinding.isFeaturedAppReady();
		}
	}
	
	
	public static void showFeaturedApp()
	{
		Debug.Log( "TapjoyController::showFeaturedApp" );
		
		if( Application.platform == RuntimePlatform.Android )
			TapjoyAndroid.showFeaturedApp();
		else
			TapjoyBinding.showFeaturedApp();
	}
	
}

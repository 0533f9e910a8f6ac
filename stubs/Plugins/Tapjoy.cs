// Stand-in for the Tapjoy plug-ins (iOS TapjoyBinding, Android TapjoyAndroid): an offer-wall point
// balance that starts at 0 and grows only by a test's own call, the pay-per-action ids reported and
// the offer walls shown.
// Answers come on the next frame: on iOS as messages to the TapjoyManager object, on Android as
// TapjoyAndroidManager events.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TapjoyBinding
{
	/// <summary>The user's point balance on the Tapjoy server.</summary>
	public static int Points;
	/// <summary>Set by init; getTapPoints and spendTapPoints fail until init was called.</summary>
	internal static bool Connected;
	/// <summary>Pay-per-action ids reported done, in order.</summary>
	public static readonly List<string> CompletedActions = new List<string>();
	public static int OffersShown;

	/// <summary>Test only: the user earns points on the offer wall.</summary>
	public static void addPointsForTest(int points)
	{
		Points += points;
		Debug.Log("Tapjoy: +" + points + " points, balance " + Points);
	}

	public static void init(string appId, string secretKey)
	{
		Connected = true;
		Debug.Log("Tapjoy.init: " + appId);
	}

	public static void actionComplete(string actionId)
	{
		CompletedActions.Add(actionId);
		Debug.Log("Tapjoy.actionComplete: " + actionId);
	}

	public static void createBanner(float x, float y)
	{
		Ads.Show("Tapjoy");
		Debug.Log("TapjoyBinding.createBanner: " + x + ", " + y);
	}

	public static void destroyBanner()
	{
		Ads.Hide("Tapjoy");
		Debug.Log("TapjoyBinding.destroyBanner");
	}

	public static void rotateToOrientation(DeviceOrientation orientation)
	{
		Debug.Log("TapjoyBinding.rotateToOrientation: " + orientation);
	}

	public static void getTapPoints()
	{
		bool connected = Connected;
		Native.Later(() =>
		{
			if (connected) Native.Send("TapjoyManager", "tapPointsDidLoad", Points.ToString());
			else Native.Send("TapjoyManager", "receivedTapPointsFailed", string.Empty);
		});
	}

	public static void spendTapPoints(int points)
	{
		Debug.Log("Tapjoy.spendTapPoints: " + points);
		Native.Later(() =>
		{
			if (Spend(points)) Native.Send("TapjoyManager", "spentTapPoints", Points.ToString());
			else Native.Send("TapjoyManager", "spentTapPointsFailed", string.Empty);
		});
	}

	/// <summary>Lowers the balance; false when not connected or the amount is not in 1..balance.</summary>
	internal static bool Spend(int points)
	{
		if (!Connected || points <= 0 || points > Points)
		{
			Debug.Log("Tapjoy: cannot spend " + points + " of " + Points + " points");
			return false;
		}
		Points -= points;
		Debug.Log("Tapjoy: spent " + points + " points, balance " + Points);
		return true;
	}

	public static void showOffers()
	{
		OffersShown++;
		Debug.Log("Tapjoy.showOffers");
	}

	/// <summary>
	/// No featured app is ever loaded: the stand-in has no featured-app record to answer with.
	/// </summary>
	public static bool isFeaturedAppReady() { return false; }

	public static void showFeaturedApp() { Debug.Log("Tapjoy.showFeaturedApp"); }

	internal static void Reset()
	{
		Points = 0;
		Connected = false;
		CompletedActions.Clear();
		OffersShown = 0;
		TapjoyAndroid.DisplayAdLoaded = false;
		TapjoyAndroidManager.Reset();
	}
}

/// <summary>The Android side shares TapjoyBinding's balance and records.</summary>
public class TapjoyAndroid
{
	internal static bool DisplayAdLoaded;

	public static void init(string appId, string secretKey) { TapjoyBinding.init(appId, secretKey); }

	public static void actionComplete(string actionId) { TapjoyBinding.actionComplete(actionId); }

	public static void showOffers() { TapjoyBinding.showOffers(); }

	public static void showFeaturedApp() { TapjoyBinding.showFeaturedApp(); }

	public static void getTapPoints()
	{
		bool connected = TapjoyBinding.Connected;
		Native.Later(() =>
		{
			if (connected) TapjoyAndroidManager.UpdatePoints(TapjoyBinding.Points);
			else TapjoyAndroidManager.UpdatePointsFailed("Tapjoy is not connected");
		});
	}

	public static void spendTapPoints(int points)
	{
		Debug.Log("Tapjoy.spendTapPoints: " + points);
		Native.Later(() => TapjoyBinding.Spend(points));
	}

	public static void getDisplayAd()
	{
		Debug.Log("TapjoyAndroid.getDisplayAd");
		bool connected = TapjoyBinding.Connected;
		Native.Later(() =>
		{
			if (connected)
			{
				DisplayAdLoaded = true;
				TapjoyAndroidManager.DisplayAdResponse();
			}
			else TapjoyAndroidManager.DisplayAdResponseFailed("Tapjoy is not connected");
		});
	}

	public static void showDisplayAd(int x, int y)
	{
		if (!DisplayAdLoaded)
		{
			Debug.Log("TapjoyAndroid.showDisplayAd: no display ad loaded");
			return;
		}
		Ads.Show("Tapjoy");
		Debug.Log("TapjoyAndroid.showDisplayAd: " + x + ", " + y);
	}
}

public class TapjoyAndroidManager : MonoBehaviour
{
	public static event Action getDisplayAdResponseEvent;
	public static event Action<string> getDisplayAdResponseFailedEvent;
	public static event Action<int> getUpdatePointsEvent;
	public static event Action<string> getUpdatePointsFailedEvent;

	internal static void Reset()
	{
		getDisplayAdResponseEvent = null;
		getDisplayAdResponseFailedEvent = null;
		getUpdatePointsEvent = null;
		getUpdatePointsFailedEvent = null;
	}

	internal static void DisplayAdResponse() { if (getDisplayAdResponseEvent != null) getDisplayAdResponseEvent(); }
	internal static void DisplayAdResponseFailed(string error) { if (getDisplayAdResponseFailedEvent != null) getDisplayAdResponseFailedEvent(error); }
	internal static void UpdatePoints(int points) { if (getUpdatePointsEvent != null) getUpdatePointsEvent(points); }
	internal static void UpdatePointsFailed(string error) { if (getUpdatePointsFailedEvent != null) getUpdatePointsFailedEvent(error); }
}

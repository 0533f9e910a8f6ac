// Stand-in for the banner-ad plug-ins: iAd (AdBinding, AdManager), AdMob (AdMobBinding,
// AdMobAndroid and the AdMobAdapter / AdMobAndroidAdapter wrappers). Nothing is drawn; Ads records
// which banners are on screen.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Ads
{
	/// <summary>The banners on screen ("iAd", "AdMob", "Tapjoy"), oldest first.</summary>
	public static readonly List<string> Showing = new List<string>();

	/// <summary>The banner shown last that is still on screen, or null.</summary>
	public static string Banner { get { return Showing.Count == 0 ? null : Showing[Showing.Count - 1]; } }

	internal static void Show(string banner)
	{
		Showing.Remove(banner);
		Showing.Add(banner);
		Debug.Log("Ads: " + banner + " banner shown");
	}

	internal static void Hide(string banner)
	{
		if (Showing.Remove(banner)) Debug.Log("Ads: " + banner + " banner removed");
	}

	internal static void Reset()
	{
		Showing.Clear();
		AdManager.Reset();
	}
}

public class AdBinding
{
	public static void createAdBanner(bool bannerOnBottom)
	{
		Ads.Show("iAd");
		Native.Later(() => AdManager.ViewDidChange(Ads.Showing.Contains("iAd")));
	}

	public static void destroyAdBanner() { Ads.Hide("iAd"); }

	public static void rotateToOrientation(DeviceOrientation orientation)
	{
		Debug.Log("AdBinding.rotateToOrientation: " + orientation);
	}
}

public class AdManager : MonoBehaviour
{
	/// <summary>Raised when the iAd banner has loaded (true) or could not be shown (false).</summary>
	public static event Action<bool> adViewDidChange;

	internal static void Reset() { adViewDidChange = null; }

	internal static void ViewDidChange(bool shown)
	{
		if (adViewDidChange != null) adViewDidChange(shown);
	}
}

public class AdMobBinding
{
	public static void destroyBanner() { Ads.Hide("AdMob"); }
}

public class AdMobAndroid
{
	public static void destroyBanner() { Ads.Hide("AdMob"); }
}

public class AdMobAdapter
{
	public static void createBanner(bool bannerOnBottom) { Ads.Show("AdMob"); }
}

public class AdMobAndroidAdapter
{
	public static void createBanner() { Ads.Show("AdMob"); }
}

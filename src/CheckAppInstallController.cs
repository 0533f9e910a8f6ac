/*
 * Wraps native iOS functions linked into the player: checking and opening installed apps, and
 * reading device, bundle and version strings. Each public method calls its native function only on
 * the iPhone player. Elsewhere it returns a fixed fallback (false, "0" or "1.0"), so the editor
 * never calls the native symbols.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class CheckAppInstallController : MonoBehaviour {
	[DllImport("__Internal")]
	private static extern bool checkAppInstalled(string id);
	[DllImport("__Internal")]
	private static extern bool openApp(string id);
	[DllImport("__Internal")]
	private static extern string getUDID();
	[DllImport("__Internal")]
	private static extern string getBundleID();
	[DllImport("__Internal")]
	private static extern string getVersion();
	
	public static bool CheckAppInstalled(string bundleID) {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return checkAppInstalled(bundleID);
		}
		return false;
	}
	
	/// <summary>
	/// If the native open fails, the store page for itunesID is opened and false is still returned.
	/// </summary>
	public static bool OpenApp(string bundleID, string itunesID) {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			if (openApp(bundleID)) {
				return true;
			}
			else {
				Application.OpenURL("itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewSoftware?id=" + itunesID);
				return false;
			}
		}
		return false;
	}
	
	public static string GetUDID() {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return getUDID();
		}
		return "0";
	}
	
	public static string GetBundleID() {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return getBundleID();
		}
		return "0";
	}
	
	public static string GetVersion() {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return getVersion();
		}
		return "1.0";
	}
}

// Stand-in for the Prime31 Etcetera plug-ins: the iOS review prompt and local notifications, and
// the Android alert dialog. Nothing is shown; each request is recorded and the user's answer is
// given by a call (rate, clickAlertButton).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class EtceteraBinding
{
	public class ReviewRequest
	{
		public string title, url;
	}

	/// <summary>The last review prompt asked for; null until askForReview is called.</summary>
	public static ReviewRequest LastReviewRequest;

	/// <summary>
	/// Once the player has rated, the file rated under Application.persistentDataPath says so, and
	/// no prompt is asked or answered again, also after a restart.
	/// </summary>
	static string RatedFile { get { return Path.Combine(Application.persistentDataPath, "rated"); } }

	public static void askForReview(int launchesUntilPrompt, int hoursUntilPrompt, string title, string message, string url)
	{
		if (File.Exists(RatedFile))
		{
			Debug.Log("EtceteraBinding.askForReview: already rated, no prompt");
			return;
		}
		LastReviewRequest = new ReviewRequest { title = title, url = url };
		Debug.Log("EtceteraBinding.askForReview: " + launchesUntilPrompt + " launches, " + hoursUntilPrompt + " hours, \"" + title + "\" " + url);
	}

	/// <summary>
	/// The user taps "Rate" on the review prompt (a call made between frames): in the coming frame
	/// every RatingAgent gets clickedRating. Returns false (and sends nothing) when no prompt was asked for
	/// or the player has rated already.
	/// </summary>
	public static bool rate()
	{
		if (LastReviewRequest == null)
		{
			Debug.Log("EtceteraBinding.rate: no review prompt was asked for");
			return false;
		}
		if (File.Exists(RatedFile))
		{
			Debug.Log("EtceteraBinding.rate: already rated");
			return false;
		}
		File.WriteAllText(RatedFile, LastReviewRequest.url);
		Debug.Log("EtceteraBinding.rate: " + LastReviewRequest.url);
		Native.Later(() => Native.Send("RatingAgent", "clickedRating", string.Empty), 0);
		return true;
	}

	internal static void Reset()
	{
		LastReviewRequest = null;
	}
}

public class EtceteraTwoBinding
{
	public class LocalNotification
	{
		public int secondsFromNow;
		public string text;
	}

	/// <summary>
	/// The local notifications scheduled and not cancelled, in order, kept as the phone keeps them
	/// across starts: one a line in the file notifications under Application.persistentDataPath.
	/// </summary>
	public static List<LocalNotification> Notifications
	{
		get
		{
			List<LocalNotification> kept = new List<LocalNotification>();
			if (File.Exists(NotificationsFile))
				foreach (string line in File.ReadAllLines(NotificationsFile))
				{
					string[] p = line.Split('\t');
					kept.Add(new LocalNotification { secondsFromNow = int.Parse(p[0]), text = Uri.UnescapeDataString(p[1]) });
				}
			return kept;
		}
	}
	/// <summary>How many notifications the last cancelAllLocalNotifications cancelled.</summary>
	public static int Cancelled;
	/// <summary>The demo-only calls (external screen, movie), one line each.</summary>
	public static readonly List<string> Calls = new List<string>();

	public static void cancelAllLocalNotifications()
	{
		Cancelled = Notifications.Count;
		Debug.Log("EtceteraTwoBinding.cancelAllLocalNotifications: " + Cancelled + " cancelled");
		File.Delete(NotificationsFile);
	}

	static string NotificationsFile { get { return Path.Combine(Application.persistentDataPath, "notifications"); } }

	public static void scheduleLocalNotification(int secondsFromNow, string text, string action, int badgeCount = 0, string sound = "", string launchImage = "")
	{
		File.AppendAllText(NotificationsFile, secondsFromNow + "\t" + Uri.EscapeDataString(text) + "\n");
		Debug.Log("EtceteraTwoBinding.scheduleLocalNotification: in " + secondsFromNow + " s, \"" + text + "\"");
	}

	public static void startListeningForExternalScreens(int seconds) { Record("startListeningForExternalScreens " + seconds); }
	public static void stopScreenMirroring() { Record("stopScreenMirroring"); }
	public static void setExternalScreenMirroringBackgroundColor(uint color) { Record("setExternalScreenMirroringBackgroundColor " + color.ToString("X8")); }
	public static void setExternalScreenMirroringScale(float scale) { Record("setExternalScreenMirroringScale " + scale); }
	public static void playMovie(string url, bool showControls, bool supportLandscape, bool supportPortrait)
	{
		Record("playMovie " + url);
	}

	static void Record(string call)
	{
		Calls.Add(call);
		Debug.Log("EtceteraTwoBinding." + call);
	}

	internal static void Reset()
	{
		Cancelled = 0;
		Calls.Clear();
	}
}

public class EtceteraAndroid
{
	public class Alert
	{
		public string title, positiveButton, negativeButton;
	}

	/// <summary>The alert on screen, or null.</summary>
	public static Alert OpenAlert;

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		OpenAlert = new Alert { title = title, positiveButton = positiveButton, negativeButton = negativeButton };
		Debug.Log("EtceteraAndroid.showAlert: \"" + title + "\" \"" + message + "\" [" + positiveButton + "] [" + negativeButton + "]");
	}

	internal static void Reset()
	{
		OpenAlert = null;
		EtceteraAndroidManager.Reset();
	}
}

public class EtceteraAndroidManager : MonoBehaviour
{
	public static event Action<string> alertButtonClickedEvent;

	/// <summary>
	/// The user taps a button of the open alert (a call made between frames): the alert closes and,
	/// in the coming frame, alertButtonClickedEvent is raised with the button's text. Returns false
	/// when no alert is open or it has no such button.
	/// </summary>
	public static bool clickAlertButton(string buttonText)
	{
		EtceteraAndroid.Alert alert = EtceteraAndroid.OpenAlert;
		if (alert == null || (buttonText != alert.positiveButton && buttonText != alert.negativeButton))
		{
			Debug.Log("EtceteraAndroidManager.clickAlertButton: no open alert with button " + buttonText);
			return false;
		}
		EtceteraAndroid.OpenAlert = null;
		Debug.Log("EtceteraAndroidManager.clickAlertButton: " + buttonText);
		Native.Later(() => { if (alertButtonClickedEvent != null) alertButtonClickedEvent(buttonText); }, 0);
		return true;
	}

	internal static void Reset() { alertButtonClickedEvent = null; }
}

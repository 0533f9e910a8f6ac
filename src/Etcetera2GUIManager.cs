using UnityEngine;


public class Etcetera2GUIManager : MonoBehaviour
{
	void Start()
	{
		// Clears notifications left scheduled by an earlier session.
		EtceteraTwoBinding.cancelAllLocalNotifications();
	}
	
	/// <summary>
	/// Runs one or more times per frame, so the layout is rebuilt on every call.
	/// </summary>
	void OnGUI()
	{
		float ypos = 5f;
		float xpos = 5f;
		float width = 170f;
		float height = 40f;
		// Row step: a 40 px button plus a 10 px gap.
		float pad = height + 10f;
		
		if( GUI.Button( new Rect( xpos, ypos, width, height ), "Start TVOut Monitor" ) )
		{
			EtceteraTwoBinding.startListeningForExternalScreens( 10 );
		}

		// ypos advances before the Rect is built, so this row sits 50 px lower.
		if( GUI.Button( new Rect( xpos, ypos += pad, width, height ), "Stop TVOut Monitor" ) )
		{
			EtceteraTwoBinding.stopScreenMirroring();
		}

		if( GUI.Button( new Rect( xpos, ypos += pad, width, height ), "Set TVOut BG Color" ) )
		{
			EtceteraTwoBinding.setExternalScreenMirroringBackgroundColor( 0xFF9900FF );
		}
		if( GUI.Button( new Rect( xpos, ypos += pad, width, height ), "Set TVOut Scale" ) )
		{
			EtceteraTwoBinding.setExternalScreenMirroringScale( 0.8f );
		}

		// second pane
		xpos = Screen.width - width - 5f;
		// Reset so the right-hand column starts at the top.
		ypos = 5f;

		if( GUI.Button( new Rect( xpos, ypos, width, height ), "Play Remote Video" ) )
		{
			// see README!!! for information on setting up dailymotion or other streaming videos for use on iOS
			string path = "http://www.dailymotion.com/cdn/H264-512x384/video/x4m1t6.mp4?auth=YOUR_AUTH_TOKEN";

			// setting last param to false means we won't wait 10 seconds and stop the video when in background
			EtceteraTwoBinding.playMovie( path, true, true, false );
		}

		if( GUI.Button( new Rect( xpos, ypos += pad, width, height ), "Schedule Local Notification" ) )
		{
			// UILocalNotifications not supported in the Simulator. Wait 20 seconds, then leave the app.
			EtceteraTwoBinding.scheduleLocalNotification( 20, "Check me out!  I've got some stuff for you to see!", "Check it Out", 3, string.Empty, "Icon.png" );
		}

	}

}

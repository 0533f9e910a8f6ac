using UnityEngine;
using System.Collections;
using System;

public class TapjoyManager : MonoBehaviour
{
	/// called when the featured app finishes loading. Passes along the app information.
	public static event Action<Hashtable> featuredAppDidLoadEvent;
	
	/// called when tapPoints are retrieved successfully
	public static event Action<int> tapPointsReceived;
	
	/// called when receiving tapPoints failed
	public static event Action receiveTapPointsFailed;
	
	/// called when tapPoints are spent successfully
	public static event Action<int> tapPointsSpent;
	
	/// called when spending the points fails
	public static event Action spendTapPointsFailed;

	/// called when we receive the total number of items to download
	public static event Action<int> availableItemsReceived;
	
	/// called when we attempt to download the number of items but fail
	public static event Action getAvailableItemsFailed;
	
	/// called when the virtualGood finished downloading
	public static event Action virtualGoodDownloaded;
	
	/// called when the user selected a VirtualGood
	public static event Action virtualGoodPurchased;


	
	void Awake()
	{
		// Renames the object to "TapjoyManager" so messages addressed to that name reach these
		// single-string callback methods.
		this.gameObject.name = this.GetType().ToString();
		// Keeps the receiver alive across scene loads so callbacks still arrive after a scene
		// changes.
		DontDestroyOnLoad( this );
	}
	
	/// <summary>
	/// Each handler raises its event only when someone has subscribed, which avoids a
	/// NullReferenceException. Here the JSON text is turned into a Hashtable first.
	/// </summary>
	public void featuredAppDidLoad( string appInfo ) {if( featuredAppDidLoadEvent != null ) featuredAppDidLoadEvent( appInfo.hashtableFromJson() );}
	/// <summary>
	/// int.Parse throws on empty, non-numeric or out-of-range text, and the event is then not
	/// raised.
	/// </summary>
	public void tapPointsDidLoad( string tapPoints ) {if( tapPointsReceived != null ) tapPointsReceived( int.Parse( tapPoints ) );}
	/// <summary>
	/// The string argument is ignored. Only the failure matters.
	/// </summary>
	public void receivedTapPointsFailed( string empty ) {if( receiveTapPointsFailed != null ) receiveTapPointsFailed();}
	/// <summary>
	/// The argument is the balance left after spending, not the amount spent.
	/// </summary>
	public void spentTapPoints( string remainingTapPoints ) {if( tapPointsSpent != null ) tapPointsSpent( int.Parse( remainingTapPoints ) );}
	public void spentTapPointsFailed( string empty ) {if( spendTapPointsFailed != null ) spendTapPointsFailed();}
	public void receivedAvailableItems( string totalItems ) {if( availableItemsReceived != null ) availableItemsReceived( int.Parse( totalItems ) );}
	public void receivedAvailableItemsFailed( string empty ) {if( getAvailableItemsFailed != null ) getAvailableItemsFailed();}
	public void virtualGoodFinishedDownloading( string empty ) {if( virtualGoodDownloaded != null ) virtualGoodDownloaded();}
	public void virtualGoodDidGetPurchased( string empty ) {if( virtualGoodPurchased != null ) virtualGoodPurchased();}

}

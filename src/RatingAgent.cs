/*
 * A persistent object whose three handlers log which rating choice was made, and only the rating
 * choice raises OnRated.
 */
using UnityEngine;

public class RatingAgent : MonoBehaviour {
	public delegate void RatingEvent();
	public static event RatingEvent OnRated;
	// Use this for initialization
	void Start () {

		DontDestroyOnLoad (gameObject);
	}
	
	void clickedRemindRatingLater(string msg)
	{
		Debug.Log("RatingAgent::clickedRemindRatingLater())");
	}
	
	/// <summary>
	/// The msg argument is ignored.
	/// </summary>
	void clickedRating(string msg)
	{
		Debug.Log("RatingAgent::clickedRating())");
		if (OnRated != null) OnRated ();
	}
	
	void clickedNotAskRatingAgain(string msg)
	{
		Debug.Log("RatingAgent::clickedNotAskRatingAgain())");
	}
	
}

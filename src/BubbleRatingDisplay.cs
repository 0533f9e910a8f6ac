/*
 * Shows a rating text and removes it after destroyTime seconds. displayText starts the countdown;
 * when it ends, or when a game reset arrives, destroyRatingDisplay unsubscribes from both
 * controller events and destroys the object. A return to the main scene only unsubscribes.
 */
using UnityEngine;
using System.Collections;

public class BubbleRatingDisplay : MonoBehaviour {
	/// <summary>
	/// Whole seconds passed to WaitForSeconds; the default removes the text one second after
	/// displayText.
	/// </summary>
	public int destroyTime = 1;

	// Use this for initialization
	public void Start () {
		registerBackToMainListeners();
		registerResetGameControllerListeners();
	}
	
	public void displayText()
	{
		StartCoroutine("countTimeDestroy");
	}

	public IEnumerator countTimeDestroy()
	{
		yield return new WaitForSeconds(destroyTime);
		destroyRatingDisplay();
	}
	
	public void destroyRatingDisplay()
	{
		endListener();
		Destroy(gameObject);
	}
	
	private void registerResetGameControllerListeners()
	{
		MiniGameController.GameReseted += new MiniGameController.GameResetEventHandler(gameReseted);
	}
	
	private void removeResetGameControlListener()
	{
		MiniGameController.GameReseted -= new MiniGameController.GameResetEventHandler(gameReseted);
	}
	
	private void gameReseted()
	{
		// Stopping the countdown first keeps it from running destroyRatingDisplay a second time.
		StopCoroutine("countTimeDestroy");
		destroyRatingDisplay();
	}
	
	
	private void registerBackToMainListeners()
	{
        MiniGameController.backMainScene += new MiniGameController.BackMainSceneEventHandler(backMainScene);
    }
	private void removeBackToMainListener()
	{
        MiniGameController.backMainScene -= new MiniGameController.BackMainSceneEventHandler(backMainScene);
    }
			
	private void backMainScene()
	{
        endListener();
	}

	public void endListener()
	{
		removeBackToMainListener();
        removeResetGameControlListener();
	}
	
}

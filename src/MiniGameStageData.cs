/*
 * At Start, reads how many stages the assigned MiniGameController holds in miniGameStage.
 */
using UnityEngine;

public class MiniGameStageData : MonoBehaviour {
	
	public MiniGameController miniGameController;

	// Use this for initialization
	public void Start () {
		initStage();
	}
	
	public void initStage(){
		int noOfStage = miniGameController.miniGameStage.Count;
		
	}
}

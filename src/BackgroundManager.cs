/*
 * Sets up the scene background: on start it finds the tagged game controller and asks it to build
 * the background, and createBackground swaps in a prefab chosen by index.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour {
	
	
	private GameController _gameController;
	public Transform spwanTran;
	public GameObject spwanPlace;
	
	
	public void Start(){
		initRef();
		initBackground();	
	}
	
	public void initRef(){
		_gameController = GameObject.FindWithTag("gameController").GetComponent<GameController>();	
	}
			
	public void initBackground(){
		_gameController.initBackground();	
	}
	
	public void createBackground(int backgroundIndex){
			if(spwanPlace != null){
 				Destroy(spwanPlace);
			}
			
			// Index 2 loads prefab/background/background_2, which is placed at spwanTran and
			// parented to it.
			spwanPlace = (GameObject)Instantiate(Resources.Load("prefab/background/background_"+backgroundIndex));
			spwanPlace.transform.position = spwanTran.position;
			spwanPlace.transform.parent = spwanTran;
	}
	
	
}

/*
 * On start, sets the ball_play_right clip to 0.3 speed and cross-fades to it.
 */
using UnityEngine;

public class TestAnimationSpeed : MonoBehaviour {
	
	public Animation charAnimation;
	
	// Use this for initialization
	public void Start () {
		charAnimation["ball_play_right"].speed = 0.3f;

		charAnimation.CrossFade("ball_play_right");
		
	}
}

/*
 * Ping-pongs between the idle0 and ball_play_left clips: abc picks which clip this object's
 * animation must stop playing, then the other is cross-faded in on clip and abc flips.
 */
using UnityEngine;
using System.Collections;

public class TestingAnimationCrossFade : MonoBehaviour 
{
	public Animation clip;
	
	public bool abc;
	
	   // Use this for initialization
    public void Start() 
	{
	}
	
	
	
	
	 /// <summary>
	 /// Waits one second, then cross-fades clip to idle0.
	 /// </summary>
	 public IEnumerator testtired()
    {

		yield return new WaitForSeconds(1);
		
		clip.animation.CrossFade("idle0");
	}
	
	
	// Update is called once per frame
	public void Update () 
	{
		
		
		if(abc)
		{
			if (!animation.IsPlaying ("idle0"))
			{
			Debug.Log ("ball");
			clip.animation.CrossFade("ball_play_left");
				abc = false;
			}
		}
		else
		{
			if (!animation.IsPlaying ("ball_play_left"))
			{
			clip.animation.CrossFade("idle0");
			
				Debug.Log ("idle");
				abc = true;
			}
		}
	}
	
}

using UnityEngine;

/// <summary>
/// Per-animation-type clip counts; plain data with no behaviour here.
/// </summary>
public class NumberOfAnimationType{
	public int noOfIdle; // define no of Idle that can be played while it is idle
	public int noOfLHandShaking; 
	public int noOfRHandShaking; 
	public int noOfHappy; 
	public int noOfLJump; 
	public int noOfRJump; 
	public int noOfTummy;
	public int noOfEightyMotion;
	public int noOfNintyMotion;
	public int noOfThinking;
	public int noOfPeekaboo;
	public int noOfTiredThinking;
	public int noOfTiredIdle;
}

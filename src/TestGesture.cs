/*
 * Registers letter, digit and editing gestures on the assigned recognizer at start, each written
 * as a string of direction sectors.
 */
using UnityEngine;

public class TestGesture : MonoBehaviour {

	public GestureRegconition mg;


	// Use this for initialization
	void Start () {

		// Each character is one hex-parsed sector, so "71" becomes [7, 1].
		mg.addGesture("A", "71");
		mg.addGesture("B", "260123401234");
		mg.addGesture("C", "43210");
		mg.addGesture("E", "4321043210");
		mg.addGesture("F", "42");
		mg.addGesture("H", "267012");
		mg.addGesture("I", "2");
		mg.addGesture("J", "234");
		mg.addGesture("K", "3456701");
		mg.addGesture("L", "20");
		mg.addGesture("M", "6172");
		mg.addGesture("N", "616");
		mg.addGesture("R", "267012341");
		mg.addGesture("T", "02");
		mg.addGesture("U", "21076");
		mg.addGesture("V", "17");
		mg.addGesture("W", "2716");
		mg.addGesture("X", "1076543");
		mg.addGesture("Y", "21076234567");
		mg.addGesture("Z", "030");
		mg.addGesture("0", "4321076542");
		// Same flow as "I"; at equal cost the first registered gesture wins.
		mg.addGesture("1", "2");
		mg.addGesture("2", "701230");
		mg.addGesture("3", "0123401234");
		mg.addGesture("4", "302");
		mg.addGesture("7", "03");
		mg.addGesture("8", "4321234567654");
		mg.addGesture("9", "43210762");
		mg.addGesture("BACKSPACE", "4");
		mg.addGesture("SPACE", "0");
		// The dot becomes -1, which costs 0 only when no moves were captured.
		mg.addGesture("DOT", ".");

	}
	
}

using UnityEngine;
using System.Collections.Generic;
using System.Globalization;


/// <summary>
/// A stored pattern: moves holds one sector number per stroke segment, or a single -1 for a pattern
/// that matches only a capture with no moves.
/// </summary>
public class Gesture {

	// description name of gesture
	public string desc;

	// array of numbers corresponding to the direction sector of each move between two consecutive points
	public List<int> moves;

	// text value associated with the gesture
	public string match;

	public Gesture(string d, List<int> ms, string m) {
		desc = d;
		moves = ms;
		match = m;
	}
}

public class GestureMatchInfo {

	// matched gesture
	public Gesture gesture;

	// fiability of the match
	public int fiability; 

	public GestureMatchInfo(Gesture g, int f) {
		gesture = g;
		fiability = f;
	}
}

public class GestureRegconition : MonoBehaviour {

	/******************************
	* public settings 
	*******************************/

	public static int DEFAULT_NB_SECTORS = 8; // number of angle distinctions (e.g. 8 = 45° precision, etc...)
	public static float DEFAULT_TIME_STEP = 0.02f; // interval in seconds between two captures
	public static int DEFAULT_PRECISION = 8; // Minimal Distance between two capture points
	public static int DEFAULT_FIABILITY = 30; // maximum Levenshtein shift cost for a gesture to be considered
	/// <summary>
	/// Only matters up to DEFAULT_FIABILITY, because costs above 30 are dropped before this check.
	/// </summary>
	public int maxCostAsMatch = 5; // maximum levenshtein shift cost accepted as a match

	/******************************
	* events 
	*******************************/

	public delegate void GestureRegCaptureEvent();
	public static event GestureRegCaptureEvent CaptureStart;
	public static event GestureRegCaptureEvent CaptureEnd;

	public delegate void GestureRegGestureEvent(GestureMatchInfo gmi);
	public static event GestureRegGestureEvent GestureMatch;

	private List<int> moves;

	private Vector2 lastVector2;

	private int captureDepth;

	private List<Gesture> gestures;
	private List<Vector2> points;

	/******************************
	* angles definitions 
	*******************************/
	protected float sectorRad; // the angle of a sector in radians
	protected List<int> anglesMap; // contain the representation of 0, PI/4, 2 PI/4... in sector number (1, 2, 3, ...)


	void Awake() {

		init();
	}


	//look for input capture
	void Update(){

		// Pressing the left button starts a capture, and releasing it ends the capture and scores
		// it.
		if (Input.GetMouseButtonDown(0)){
			startCapture();
		}else if (Input.GetMouseButtonUp(0)){
			stopCapture();
		}
	}



	/******************************
	 * public methods 
	*******************************/

	public void addGesture(string desc, string directionFlow) {
		addGesture(desc, directionFlow, string.Empty);
	}

	public void addGesture(string desc, string directionFlow, string matchHandler) {
		List<int> sectors = new List<int>();
		for (var c = 0; c < directionFlow.Length; c++) {
			// Each character is one hex digit, so sectors up to 15 can be written. '.' becomes -1,
			// and any other character makes int.Parse throw.
			sectors.Add(directionFlow [c] == '.' ? -1 : int.Parse(directionFlow [c].ToString(), NumberStyles.AllowHexSpecifier));
		}

		gestures.Add(new Gesture(desc, sectors, matchHandler));
	}

	/******************************
	 * protected methods
	*******************************/

	// called at awake
	protected void init() {
		buildAnglesMap();

		gestures = new List<Gesture>();
	}


	/*
	 * builds the anglesMap list
	 * this list contains, for each hundredth of a full turn, the corresponding sector
	*/

	protected void buildAnglesMap() {
		// DEFAULT_NB_SECTORS is read only here in Awake, so later changes leave the map as built.
		// With 8 sectors this is PI/4.
		sectorRad = (360 * Mathf.Deg2Rad) / DEFAULT_NB_SECTORS; // computes the angle of a sector in radians

		anglesMap = new List<int>();
		float dr = (360 * Mathf.Deg2Rad) / 100f; // a hundredth of a full turn

		int sectorNum;
		// from -sectorRad/2 so that each sector is centered on its angle
		for (float a = -sectorRad/2; a <= (360 * Mathf.Deg2Rad) - (sectorRad / 2); a += dr) {
			// Map index k gives floor(k * 8 / 100) with 8 sectors, so k = 31 gives sector 2.
			sectorNum = (int) Mathf.Floor((a + (sectorRad / 2)) / sectorRad);
			anglesMap.Add(sectorNum);
		}
	}

	/*******************************
	 * captures methods
	 ******************************/

	// add capture of the mouse move
	protected void addMove(int dx, int dy) {
		// y grows downward here, so sector 0 is right, 2 is down, 4 is left and 6 is up.
		float a = Mathf.Atan2(dy, dx);

		a += sectorRad/2;

		// The half-sector shift centres each sector on its direction, and the wrap keeps r within
		// 0..99. For dx = 1, dy = 0: a = PI/8, r = 6, sector 0.
		if (a < 0) a += (360 * Mathf.Deg2Rad);

		int r = (int) Mathf.Floor((a / (360 * Mathf.Deg2Rad)) * 100f);

		moves.Add(anglesMap[r]);
	}

	// start capture
	protected void startCapture() {
		moves = new List<int>();
		points = new List<Vector2>();

		if (CaptureStart != null) CaptureStart();
		lastVector2 = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		// The first sample runs at once, then one every DEFAULT_TIME_STEP seconds until
		// stopCapture cancels it.
		InvokeRepeating("captureHandler", 0f, DEFAULT_TIME_STEP);
	}

	// stop capture
	protected void stopCapture() {
		// Runs before CaptureEnd, so GestureMatch listeners fire first.
		matchGesture();

		if (CaptureEnd != null) CaptureEnd();
		CancelInvoke("captureHandler");
	}

	/*
	*  capture handler
	*  if distance between current mouse position and previous mouse position is larger than a precision, it get added
	*  along with the move direction
	*/
	protected void captureHandler() {
		float x = Input.mousePosition.x;
		float y = Screen.height - Input.mousePosition.y;

		float dx = x - lastVector2.x;
		float dy = y - lastVector2.y;
		float d2 = (dx * dx) + (dy * dy);
		float p2 = DEFAULT_PRECISION * DEFAULT_PRECISION;
		// Squares avoid a square root, so the mouse must move more than 8 pixels to add a point.
		if (d2 > p2) {
			points.Add(new Vector2(x, y));

			addMove((int) dx, (int) dy);

			lastVector2.x = x;
			lastVector2.y = y;
		}
	}


	// match the captured moves against the registered gestures
	protected void matchGesture() {
		Gesture bestGesture = null;
		int c;
		int min = 1000000;
		
		int i, l = gestures.Count;
		for (i = 0; i < l; i++) {
			List<int> vals = gestures[i].moves;
			c = costLeven(vals, moves);


			if (c <= DEFAULT_FIABILITY) {

				// Strict less-than keeps the earlier registered gesture on a tie.
				if (c < min) {
					min = c;
					bestGesture = gestures[i];
				}

			}
		}

		if (bestGesture != null && min <= maxCostAsMatch) {
			if (GestureMatch != null) GestureMatch(new GestureMatchInfo(bestGesture, min));
		}

	}

	/*******************************
	 *  LEVENSHTEIN DISTANCE
	 ******************************/
	// return the difference between two angles
	protected int difAngle(int a, int b) {
		int d = Mathf.Abs(a - b);

		// The distance is circular: with 8 sectors, 7 and 0 differ by 1, and the cost never
		// exceeds 4.
		if (d > DEFAULT_NB_SECTORS/2) d = DEFAULT_NB_SECTORS - d;

		return d;
	}

	// fill a 2D table of specified dimensions
	protected List<List<int>> fill2DTable(int w, int h, int f) {

		List<List<int>> table = new List<List<int>>(w);

		for (int x = 0; x < w; x++) {   
			table.Add(new List<int>(h));
			
			for (var y = 0; y < h; y++) {
				table[x].Add(f);
			}
		}

		return table;
	}

	
	// computes the Levenshtein shift distance between two gestures
	protected int costLeven(List<int> a, List<int> b) {
		// a must hold at least one move, since a[0] is read unconditionally.
		if (a[0] == -1) {
			return (b.Count == 0 ? 0 : 100000);
		}
		int n = a.Count + 1, m = b.Count + 1;
		int i, j;

		List<List<int>> curr = fill2DTable(n, m, 0);
		List<List<int>> dist = fill2DTable(n, m, 0);

		for (i = 1; i <= a.Count; i++) {
				for (j = 1; j <= b.Count; j++) {
						curr[i][j] = difAngle(a[(i - 1)], b[(j - 1)]);
				}
		}
		
		for (j = 1; j <= b.Count; j++) {
				// The 100000 borders force every path to start at dist[0][0].
				dist[0][j] = 100000;
		}
		for (i = 1; i <= a.Count; i++) {
				dist[i][0] = 100000;
		}
		
		dist[0][0] = 0;
		
		int cost = 0;
		for (i = 1; i <= a.Count; i++) {

				for (j = 1; j <= b.Count; j++) {
						cost = curr[i][j];
						int l = dist[i - 1][j] + cost;
						int right = dist[i][j - 1] + cost;
						int diag = dist[i - 1][j - 1] + cost;
						// Every neighbour adds the same cost, so repeating a direction is free: a
						// = [2] against b = [2, 2, 2] costs 0.
						dist[i][j] = Mathf.Min(Mathf.Min(l, right), diag);
				}
		}
		
		return dist[a.Count][b.Count];
	}
}

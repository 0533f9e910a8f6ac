/*
 * Tappable marker that rates how long the player waited before tapping a bubble. playDisplay
 * shrinks and recolors it, instantly for bonus bubbles and by tween otherwise, and starts the
 * timer kept in LateUpdate. The first touch stops the timer and reports the time to the
 * MiniGameController. It then shows a rating text, destroys both itself and its bubble, and plays
 * a sound. sendRef must come before any tap, because ClickButton calls back into the bubble.
 * Rating text appears only after activeDisplayRating.
 */
using UnityEngine;

public class ClickDisplayIcon : GUI3D
{
	private Vector3 _orgScale;
	private Vector3 _scaleSize;
	private bool _isDisplay;

	public GameObject perfectText;
	public GameObject goodText;
	public GameObject missText;
	public GameObject okText;

	private GameObject ratingText;
	
	public bool _canDisplay;
	private float elapsedTime = 0;
	private float colorTrans = 1.3F;
	private float scaleTrans = 1.2F;
	public float scaleSize = 2.0f;
	
	private int _round;
	private int _grid;

	private MiniGameController mgController;
	private BubbleAnimationController _bubbleAnimationController;

	private bool _isClicked;
	
	public Color onTimeColor = new Color(1.0f,1.0f,0.0f,1.0f);
	public Color startUpColor = new Color(1.0f,0.0f,0.0f,1.0f);

	public delegate void ClickedBubbleEventHandler(int round,int grid);
    public static event ClickedBubbleEventHandler ClickedBubble;


	// Use this for initialization
	public new void Awake ()
	{
		base.Awake();
		initRef();
		_orgScale = transform.localScale;
		// Starts at scaleSize times the prefab scale: with the default 2, a scale of (1,1,1)
		// becomes (2,2,2) until playDisplay shrinks it back.
		_scaleSize = new Vector3(_orgScale.x*scaleSize,_orgScale.y*scaleSize, _orgScale.z*scaleSize);
		
		gameObject.transform.localScale = _scaleSize;
		
		
	}
	
	public void initRef()
	{
		// Needs an object tagged gameController that carries a MiniGameController; ClickButton
		// reports to it.
		mgController = GameObject.FindWithTag("gameController").GetComponent<MiniGameController>();
	}
	
	public  void playDisplay(int round, int grid,MiniGameBtnType mgbt)
	{
		switch(mgbt)
		{
			// Bonus icons jump straight to the final color and size.
			case MiniGameBtnType.Bonus:
				gameObject.renderer.material.color = onTimeColor;
				_round = round;
				_grid = grid;
				gameObject.transform.localScale = _orgScale;
				_isDisplay = true;
				elapsedTime = 0;

				break;
			default:
				gameObject.renderer.material.color = startUpColor;
				// Setting sharedMaterial as well recolors every renderer that uses that material,
				// not only this instance.
				gameObject.renderer.sharedMaterial.color = startUpColor;
				_round = round;
				_grid = grid;
				// Shrinks over scaleTrans (1.2 s) while the color fades from startUpColor to
				// onTimeColor over colorTrans (1.3 s).
				iTween.ScaleTo(gameObject,iTween.Hash("easetype",iTween.EaseType.easeInCubic,"time",scaleTrans,"x",_orgScale.x,"y",_orgScale.y,"z",_orgScale.z));
				iTween.ColorTo(gameObject,iTween.Hash("r",onTimeColor.r,"g",onTimeColor.g,"b",onTimeColor.b,"a",onTimeColor.a,"time",colorTrans));
				_isDisplay = true;
				elapsedTime = 0;
				break;
		}

	}
	
	// Update is called once per frame
	public void LateUpdate ()
	{
		// The count stops at the tap, so elapsedTime holds the reaction time that is rated.
		if(_isDisplay && !_isClicked){
			elapsedTime += Time.deltaTime;
		}
	}
		
	public void DestroyDisplay()
	{
		if(gameObject){
			Destroy(gameObject);
		}
	}
	
	
	public void sendRef(BubbleAnimationController bac)
	{
		_bubbleAnimationController = bac;
	}
	
	
	public void displayRating(ClickRating cr)
	{
		// Without _canDisplay no text is spawned; the rating picks which prefab is instantiated.
		if(_canDisplay){
			switch (cr)
			{
				case ClickRating.Good:
					ratingText = (GameObject)Instantiate(goodText);
					break;

			    case ClickRating.Miss:
					ratingText = (GameObject)Instantiate(missText);
					break;

				case ClickRating.Prefect:
					ratingText = (GameObject)Instantiate(perfectText);
					break;

				case ClickRating.OK:
					ratingText = (GameObject)Instantiate(okText);
					break;
			 }	    
			
			ratingText.transform.position = new Vector3(transform.position.x,transform.position.y,transform.position.z);
			// The integer Random.Range excludes its maximum, so the tilt is -30 through 29 degrees
			// around z.
			int randomAngle = UnityEngine.Random.Range(-30,30);
			ratingText.transform.eulerAngles = new Vector3(transform.eulerAngles.x,transform.eulerAngles.y,randomAngle);

	        BubbleRatingDisplay brd = ratingText.GetComponent<BubbleRatingDisplay>();
	        brd.displayText();
		}
	}
		
	public void activeDisplayRating()
	{
		_canDisplay = true;
		
	}
	
	private void FingerBegin(FingerTouch fingerTouch)
	{
		// Only the first touch counts; _isClicked makes later touches do nothing.
		if(!_isClicked){
			_isClicked = true;
			_isDisplay = false;
			Debug.Log ("in click Button "+_round+"   "+_grid);
			ClickButton();
			Debug.Log ("clicked ball "+_round+"   "+_grid);
		}
	}
	
	private void ClickButton()
	{
		Debug.Log ("check rating");
		mgController.clickedDisplay(elapsedTime);
		
	
		// Longer waits rate higher: 1.2 s gives Prefect, 0.7 s Good and 0.3 s OK; exactly 1 is
		// Good and exactly 0.5 is OK.
		if(elapsedTime > 1){
			displayRating(ClickRating.Prefect);
		}
		else if(elapsedTime > 0.5)
		{
			displayRating(ClickRating.Good);
		}else{
			displayRating(ClickRating.OK);
		}

		Debug.Log ("after checking rating");	         
		 // Destroy takes effect at the end of the frame, so the calls below still run.
		 DestroyDisplay();
		Debug.Log ("destory click display seft");	        
				
		// Ending the bubble here stops its LateUpdate from later rating this tap a Miss.
		_bubbleAnimationController.DestroyObj();
		Debug.Log ("destory bubble by clicked display");
		
		AudioController.PlayOneShot(4);
		Debug.Log ("play one shot");


	}
	
	private void FingerEnd(FingerTouch fingerTouch)
	{
		touchEndAction();
	}
	
	private void touchEndAction()
	{
		
	}
	
	private void FingerCancel()
	{
		if (!Application.isEditor) {}
		

	}

}

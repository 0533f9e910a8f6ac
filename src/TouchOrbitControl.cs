/*
 * Turns touches into orbit commands: one finger rotates, two fingers pinch to change distance, and
 * three fingers pan the offset. Only finger 0's move events drive a gesture. Zoom or pan applies
 * only after a move in which all of its fingers moved, so the previous spacing or centre is
 * recorded before it is used. A new touch enables rotation and clears both gates, and ending a
 * touch disables rotation.
 */
using UnityEngine;

public class TouchOrbitControl : UIViewController {
	
	public bool canZoom;
	public bool canPan;
	
	private TouchOrbit _orbit;
	public override void OnTouchBegan (UITouch touch)
	{
		_orbit.canRotate=true;
		canZoom=false;
		canPan=false;
	}
	
	//zoom control
	private Vector2 _previousMeanFingersPos;
	private float _previousTouchSqrDist;
	private float _maxPreviousTouchSqrDist;
	private float _maxTouchDelta;
	
	
	// Use this for initialization
	void Start () {
		 _orbit = GetComponent<TouchOrbit>();
		// These are the squared screen diagonal and the diagonal, which scale pinch and pan to
		// screen size, for example 4852800 and about 2203 at 1920x1080.
		_maxPreviousTouchSqrDist = Screen.height*Screen.height+Screen.width*Screen.width;
		_maxTouchDelta = Mathf.Sqrt(_maxPreviousTouchSqrDist);
	}

	public override void OnTouchMoved (UITouch touch)
	{
		if (Input.touchCount ==3 && touch.fingerId==0){ //pan
			Vector2 meanFingersPosition = getMean3FingerPos();
			
			
			
			if (canPan){
				// Previous minus current, so dragging the fingers right lowers the x offset.
				Vector2 fingersDelta = _previousMeanFingersPos-meanFingersPosition;
	
				Vector2 delta =(fingersDelta/_maxTouchDelta);
				_orbit.setOffset(_orbit.offset + delta*_orbit.translateSensitivity );
							
			}
			
		
			if (Input.touches[0].phase == TouchPhase.Moved &&
				Input.touches[1].phase == TouchPhase.Moved &&
				Input.touches[2].phase == TouchPhase.Moved ){
						
				canPan = true;	
			}
			_previousMeanFingersPos=meanFingersPosition;
			
		} else if (Input.touchCount ==2 && touch.fingerId ==0){ //zoom
			
			
			float currentTouchSqrDist = Vector3.SqrMagnitude(Input.touches[0].position - Input.touches[1].position);	
			// Pinching in gives a positive delta and a larger distance: going from 400 to 300
			// pixels apart, (160000-90000)/4852800 times 0.1 adds about 0.0014.
			float distanceDelta =  (_previousTouchSqrDist - currentTouchSqrDist);
			if (canZoom){				
				
				_orbit.setDistance( _orbit.distance + (distanceDelta/_maxPreviousTouchSqrDist  )*_orbit.zoomSensitivity);
			}
			

			if (Input.touches[0].phase == TouchPhase.Moved && Input.touches[1].phase == TouchPhase.Moved){
				canZoom =true;	
			}
			
			_previousTouchSqrDist = currentTouchSqrDist;

						
		} else if (Input.touchCount ==1&& touch.fingerId ==0){ //rotate
			// The raw pixel delta is passed on, and computeXY multiplies it by the orbit's
			// sensitivities.
			_orbit.computeXY(touch.deltaPosition.x,touch.deltaPosition.y);
			
		}
		
		
	}
	
	/// <summary>
	/// Callers check for three touches before calling this.
	/// </summary>
	private Vector2 getMean3FingerPos(){
		Vector2 sumPos = Vector2.zero;
		for (int i=0;i<3;++i){
			
			sumPos += Input.touches[i].position;
			
		}
		sumPos /=3.0f;
		return sumPos;
	}

	public override void OnTouchEnded (UITouch touch)
	{
		_orbit.canRotate=false;		
	}
	
}

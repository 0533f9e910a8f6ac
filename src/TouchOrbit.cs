/*
 * Orbits the camera around a target with smoothing. Input sets goal yaw, pitch, distance and
 * screen offset within limits, and LateUpdate eases the camera toward them each frame. Angles are
 * relative to the target's own rotation. reset returns every goal to the values captured at Awake,
 * and rotation input is accepted only while canRotate is set.
 */
using UnityEngine;


[AddComponentMenu("Camera-Control/Touch Orbit")]
[RequireComponent(typeof(TouchOrbitControl))]
public class TouchOrbit : MonoBehaviour {

	public Transform target;
	public TouchOrbitControl toc;
	public Vector2 offset;
	private float _currentDistance;
	private Vector2 _currentOffset;
	public Vector2 minOffset=new Vector2(5.0f,5.0f);
	public Vector2 maxOffset=new Vector2(5.0f,5.0f);

	private Vector2 _initialOffset;
	private float _initialDistance;

	public float translateSensitivity = 0.1f;
	public float translateSpeed=10.0f;
	public float distance = 10.0f;
	public float minDistance = 5.0f;
	public float maxDistance = 15.0f;
	public float zoomSensitivity = 0.1f;
	public float zoomSpeed=15.0f;
	public bool enableCamRototion = true;
	
	public float xSensitivity =250.0f;
	public float ySensitivity =120.0f;
	public float xMinLimit=-20f;
	public float xMaxLimit=20f;
	public float yMinLimit=-20f;
	public float yMaxLimit=20f;
	
	public Quaternion rotation;
	public float rotateSpeed; //The higher the number the snappier the transition from view to view
	
	private float x=0.0f;
	private float y=0.0f;
	private Quaternion _targetRotation;
	private float _initialX;
	private float _initialY;
	public bool canRotate=true;
	
	
	/// <summary>
	/// Yaw comes from the y Euler angle and pitch from x, and the initial values must be stored
	/// before reset copies them back.
	/// </summary>
	void Awake () {
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;
		
		_currentDistance = distance;
		_initialOffset=offset;
		_initialDistance = distance;
		
		_initialX=x;
		_initialY =y;
		

		reset ();	

		
		// This keeps physics from turning the camera away from the orbit rotation.
		if (rigidbody){
			rigidbody.freezeRotation=true;
		}
		
		
		
		toc = GetComponent<TouchOrbitControl>();
	}
	
	
	
	void LateUpdate () {
		if (target){			
			
			// Goal angles are added to the target's angles, so the camera follows the target as it
			// turns.
			_targetRotation = Quaternion.Euler(y+target.eulerAngles.x, x+target.eulerAngles.y, 0);
			
		
		
			rotation= Quaternion.Slerp(transform.rotation, _targetRotation, Time.deltaTime*rotateSpeed);
			
			_currentDistance = Mathf.Lerp(_currentDistance,distance,Time.deltaTime*zoomSpeed);
			_currentOffset =Vector2.Lerp(_currentOffset, offset,Time.deltaTime*translateSpeed);
		
			transform.rotation = rotation;
			// The camera sits _currentDistance behind the target along the rotation's back axis,
			// then moves by the offset along its own local axes.
			transform.position = rotation * new Vector3(0.0f,0.0f,-_currentDistance) + target.position;
			transform.Translate(_currentOffset.x,_currentOffset.y,0);

		}
		
		
		
	}
	
	public void computeXY(float xDir,float yDir){
		if (canRotate){
			// Example: x at 15 with xDir 0.1 and sensitivity 250 becomes 40, which is clamped to
			// xMaxLimit 20, and y falls as yDir rises.
			x+= xDir*xSensitivity;
			y-=yDir*ySensitivity;			
			y = ClampAngle (y,yMinLimit,yMaxLimit);
			x=ClampAngle(x,xMinLimit,xMaxLimit);
			
			
		}
		
	}
	
	
	
	public void setDistance(float v){
		distance = Mathf.Clamp(v,minDistance,maxDistance);
	}
	
	public void setOffset(Vector2 v){
		
	
		// With the default limits, both (5,5), every offset clamps to (5,5).
		offset = new Vector2(Mathf.Clamp(v.x,minOffset.x,maxOffset.x),
			                 Mathf.Clamp (v.y,minOffset.y,maxOffset.y));
		
	}
	
	public void reset(){
		offset =_initialOffset;
		distance=_initialDistance;
		x = _initialX;
		y = _initialY;
		
	}
	
	public void enableCamRotate(){
		toc.enabled= true;
	}
	
	public void disableCamRotate(){
		toc.enabled = false;
	}
	
	
	/// <summary>
	/// The angle is wrapped once by 360 when it lies beyond ±360, then clamped, so -370 becomes -10
	/// before clamping.
	/// </summary>
	static float ClampAngle (float angle, float min, float max) {
		if (angle < -360F)	
		angle += 360F;
		if (angle > 360F)
		angle -= 360F;
		return Mathf.Clamp (angle, min, max);
	}
		
}

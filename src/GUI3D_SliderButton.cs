/*
 * Maps a horizontal drag of the slider object to a value between minValue and maxValue, stored
 * under one PlayerPrefs key. Start loads or seeds that value, turns the local start and end points
 * into world positions and places the knob. The finger callbacks move the knob, and FingerEnd and
 * FingerCancel save the value.
 */
using UnityEngine;

public class GUI3D_SliderButton : MonoBehaviour 
{
	const string ACC_KEY = "ACC_KEY";// accelerameter key
	public GameObject slider; // 滑動物件
	public Vector3 startPt; // 滑動物件開始位置
	public Vector3 endPt; // 滑動物件結束位置
	public float defaultValue ; // 預設值
	public float minValue; // 最小值
	public float maxValue; // 最大值
	public int axisIndex ; // 0: x-axis, 1: y-axis
	
	private Vector3 diff; // diff = endPt - startPt
	private float percentage; // 百分比
	private float curValue; // 當前值
	// Use this for initialization
	void Start () 
	{
		//預設值start時先抓player preference內的值
		if(PlayerPrefs.HasKey(ACC_KEY))
		{
			// Every instance shares ACC_KEY, so all sliders read and write the same stored value.
			curValue = PlayerPrefs.GetFloat(ACC_KEY);
		}else{
			curValue = defaultValue;
			PlayerPrefs.SetFloat(ACC_KEY,curValue);
		}
		 // 將滑動物件移到指定開始點, 以免抓到的startPt和endPt世界座標和本地坐標值對不上
		slider.transform.localPosition = startPt; 
		startPt = slider.transform.position; // 保留滑動物件在開始時的世界座標
		slider.transform.localPosition = endPt; // 將滑動物件移到指定結束點
		endPt = slider.transform.position; // 保留滑動物件在結束點時的世界座標
		// E.g. minValue 0, maxValue 2 and a stored 0.5 give a percentage of 0.25, which places the
		// knob a quarter of the way along.
		percentage = (curValue - minValue) / (maxValue - minValue); // 計算預設值百分比
		diff = new Vector3(endPt.x - startPt.x, endPt.y - startPt.y, endPt.z - startPt.z);
		slider.transform.position = new Vector3(startPt.x + diff.x * percentage, slider.transform.position.y, slider.transform.position.z);
	}
	//-----------------------------------------------------------
	// EzGUI API
	//-----------------------------------------------------------
	private void FingerBegin (FingerTouch fingerTouch)
	{
		changePos(fingerTouch.hitPt);
	}
	private void FingerMove (FingerTouch fingerTouch)
	{
		changePos(fingerTouch.hitPt);
	}
	
	private void FingerEnd(FingerTouch fingerTouch)
	{
		changePos(fingerTouch.hitPt);
		// Converts the final fraction back to a value: a percentage of 0.25 over [0, 2] gives 0.5.
		curValue = minValue+(maxValue-minValue)*percentage;
		PlayerPrefs.SetFloat(ACC_KEY,curValue);
	}
	private void FingerCancel(  ) 
	{
		curValue = minValue+(maxValue-minValue)*percentage;
		PlayerPrefs.SetFloat(ACC_KEY,curValue);
	}
	public void changePos(Vector3 touchPos)
	{
		// With axisIndex 1, percentage is left unchanged and the knob is only redrawn along x.
		if(axisIndex==0)
		{
			// Fraction along the x span, clamped to [0, 1]. E.g. startPt.x 1, diff.x 4 and a touch
			// at x 2 give 0.25; a touch at x 6 clamps to 1.
			percentage = Mathf.Max(Mathf.Min((touchPos.x - startPt.x ) / diff.x,1.0f),0.0f);
		}
		slider.transform.position = new Vector3(
				startPt.x + diff.x * percentage,
				slider.transform.position.y,
				slider.transform.position.z
			);
	}
	public float getCurValue()
	{
		return curValue;
	}
	[ContextMenu("Fix Dimension")]
	public void fixDimension()
	{
		// Fix dimension
		Texture tex = renderer.sharedMaterial.mainTexture;
		// Scale is the texture size in pixels divided by a tenth of GUI3D.ScreenHeight. E.g. a
		// 256x64 texture with ScreenHeight 640 gives (4, 1, 1).
		transform.localScale = new Vector3(tex.width,tex.height,1)/(GUI3D.ScreenHeight/10f);
	}
}

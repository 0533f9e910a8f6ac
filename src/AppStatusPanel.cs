/*
 * Lays out promoted-app buttons in a paged grid and lets the user swipe between pages. init
 * rebuilds all buttons from an AppData array, placing each by page, row and column and applying
 * any thumbnail already in the texture map. setButtonTexture fills thumbnails later by the same
 * index. Update drags the button container with one finger, snaps to a page on release and sets
 * isVisuallyMoving, which AppStatusButton checks before acting on a touch.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// App status panel. This is meant as a container for all app status buttons.
/// </summary>
public class AppStatusPanel : MonoBehaviour {
	public int numButtonsPerRow = 3;
	public int numRowsPerPage = 4;
	public float pageLerpSpeed = 10f;
	public float pageFlipSpeed = 6f;
	public float pageDragSensitivity = 0.02f;

	public Transform p_panelButton;
	public Transform container_btns;
	public Transform panel;

    public float firstRowY;
	public float firstColX;
	public float xOffset;
	public float yOffset;
	[System.NonSerialized]
	public bool isVisuallyMoving;

    private List<AppStatusButton> _appStatusButtons = new List<AppStatusButton>();
	private float _previousTouchDelta;
	private int _previousTouchCount;
	private Vector3 _targetPos;
	private int _currentPage;
	private int _maxPage;

	void Start() {
		_targetPos = new Vector3(_currentPage * panel.localScale.x, container_btns.localPosition.y, container_btns.localPosition.z);
	}

    /// <summary>
    /// Init the specified appData.
    /// </summary>
    /// <param name="appData">App data.</param>
    public void init(AppData[] appData, Dictionary<AppData, Texture2D> textureMap) {
		int numButtonsPerPage = numRowsPerPage * numButtonsPerRow;
		int row = 0;
		int col = 0;
		int currentPage = 0;

		// Integer division of the last item's index: 12 items give a last page of 0, 13 give 1.
		_maxPage = (appData.Length - 1) / numButtonsPerPage;
		// An empty array also yields 0, since -1 / 12 truncates toward zero; clamping keeps the
		// page index valid when a rebuild has fewer pages.
		_currentPage = Mathf.Clamp(_currentPage, 0, _maxPage);
		
		// Destroy all app status buttons
		for(int i = 0; i < _appStatusButtons.Count; i++) {
			Destroy(_appStatusButtons[i].gameObject);
		}
		_appStatusButtons = new List<AppStatusButton>();
			
		for(int i = 0; i < appData.Length; i++) {
			// With 3 per row and 4 rows, index 13 sits on page 1, row 0, column 1; each page is
			// offset by the panel's x scale.
			currentPage = i / numButtonsPerPage;
			row = (i % numButtonsPerPage) / numButtonsPerRow;
			col = ((i % numButtonsPerPage) % numButtonsPerRow);
			Transform newPanelButton = Instantiate(p_panelButton) as Transform;
			newPanelButton.parent = container_btns;
			Debug.Log(getOffsetScale());
			newPanelButton.localPosition = new Vector3(col * xOffset * getOffsetScale() + firstColX * getOffsetScale() + currentPage * panel.localScale.x, Mathf.FloorToInt(row) * yOffset + firstRowY, 0f);
			AppStatusButton appButton = newPanelButton.GetComponent<AppStatusButton>();
			_appStatusButtons.Add(appButton);
			appButton.init(this, appData[i]);
			
			if(textureMap.ContainsKey(appData[i])) {
				setButtonTexture(i, textureMap[appData[i]]);
			}
		}
	}

	public void setButtonTexture(int index, Texture2D thumbnail) {
		if(index >= _appStatusButtons.Count) {
			Debug.LogWarning("Index out of range: " + index);
			return;
		}

		Material mat = _appStatusButtons[index].renderer.material;
		// Only a button still showing the default thumbnail is changed, so a thumbnail already
		// applied is not replaced.
		if(mat.mainTexture == AppStatusPanelController.DefaultThumbnail) {
			mat.mainTexture = thumbnail;
		}
	}

	void Update() {
		if(gameObject.active) {
			if(Input.touchCount == 1) {
				_previousTouchDelta = Input.touches[0].deltaPosition.x;
				// Each pixel of finger movement shifts the target by pageDragSensitivity, so 50
				// pixels at 0.02 move it one unit.
				_targetPos = new Vector3(_targetPos.x + Input.touches[0].deltaPosition.x * pageDragSensitivity,
					_targetPos.y, _targetPos.z);
				container_btns.localPosition = Vector3.Lerp(container_btns.localPosition, _targetPos, Time.deltaTime * pageLerpSpeed);
			}
			else if(Input.touchCount == 0) {
				// A release is detected as the touch count dropping from one to zero since the
				// previous frame.
				if(_previousTouchCount == 1) {
					// Rounds the container's offset to a page: with a panel width of 10, x = -14
					// gives 1.9, truncated to page 1, and x = -16 gives page 2.
					int nearestPage = Mathf.Clamp((int)Mathf.Abs((container_btns.localPosition.x - panel.localScale.x * 0.5f) / panel.localScale.x), 0, _maxPage);

					if(nearestPage != _currentPage) {
						_currentPage = nearestPage;	
					}
					else if(_previousTouchDelta > 1f) {
						_currentPage = Mathf.Clamp(_currentPage - 1, 0, _maxPage);
					}
					else if(_previousTouchDelta < -1f) {
						_currentPage = Mathf.Clamp(_currentPage + 1, 0, _maxPage);
					}

                    _targetPos = new Vector3(-_currentPage * panel.localScale.x, _targetPos.y, _targetPos.z);
				}

				_previousTouchDelta = 0f;
				container_btns.localPosition = Vector3.Lerp(container_btns.localPosition, _targetPos, Time.deltaTime * pageFlipSpeed);
			}

			if(Mathf.Abs(container_btns.localPosition.x - _targetPos.x) < 0.1f) {
				isVisuallyMoving = false;
			}
			else {
				isVisuallyMoving = true;
			}

			_previousTouchCount = Input.touchCount;
		}
	}
	
	float getOffsetScale(){
		float offsetScale = 1f;

		if(CurrentPlatformSetting.getCurrentPlatform() == Platform.Android){
			if(Screen.height > Screen.width){
				// Scales spacing on Android portrait screens by their aspect relative to 2:3, so
				// 720 by 1280 gives about 0.84 and 640 by 960 gives 1.
				offsetScale = (float)Screen.width/(float)Screen.height/0.6666667f;
			}
		}
		
		return offsetScale;
	}
}

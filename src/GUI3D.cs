/*
 * Moves and scales an object that is laid out for a fixed screen shape so that it fits the real
 * screen, once, in Awake. On iPad and the Default platform the layout ratio is treated as 3:2 and
 * the target as 4:3. On Android the target is the actual screen size. In portrait, x position and
 * scale are stretched; in landscape, only y is. fixDimension and applyToChildren are editor
 * context-menu tools, and the subclasses inherit Awake.
 */
using UnityEngine;

public class GUI3D : MonoBehaviour
{
    /// <summary>
    /// Reference height in pixels; fixDimension maps it to 10 world units.
    /// </summary>
    public static float ScreenHeight = 960;
    public bool fixDimensionAtWake = false;
    public bool canChangeResolution = true;
    public bool canScale = true;
	public Camera cam_gui = null;
	
    private float _widthRatio;
    private float _heightRatio;
    private float _newWidthRatio;
    private float _newHeightRatio;

    private float _camSize = 5;

    private bool _isStand;

    protected void Awake()
    {
        if (CurrentPlatformSetting.currentPlatform == Platform.IOS_Ipad ||
		    CurrentPlatformSetting.currentPlatform == Platform.Default)
        {
            // Portrait when taller than wide; the ratio pairs are stored as height and width, so
            // orientation swaps them.
            if (Screen.height > Screen.width)
            {
                _heightRatio = 3;
                _widthRatio = 2;
                _newHeightRatio = 4;
                _newWidthRatio = 3;
                _isStand = true;
            }
            else
            {
                _heightRatio = 2;
                _widthRatio = 3;
                _newHeightRatio = 3;
                _newWidthRatio = 4;
                _isStand = false;
            }

            if (canChangeResolution)
            {
                if (_isStand)
                {
                    // A screen width of 640 or 320 in portrait, or a height of 640 or 320 in
                    // landscape, counts as already matching the layout and is left unchanged.
                    if (Screen.width != 640 && Screen.width != 320)
                    {
                        moveIconForScreenChange();
                    }

                }
                else
                {
                    if (Screen.height != 640 && Screen.height != 320)
                    {
                        moveIconForScreenChange();
                    }
                }
            }
        }
        else if (CurrentPlatformSetting.currentPlatform == Platform.Android)
        {
            if (Screen.height > Screen.width)
            {
                _heightRatio = 3;
                _widthRatio = 2;
                // Android uses the real pixel size as the target ratio; e.g. 720x1280 portrait
                // gives 0.5625 against 2/3, a factor of 0.84375.
                _newHeightRatio = Screen.height;
                _newWidthRatio = Screen.width;
                _isStand = true;
            }
            else
            {
                _heightRatio = 2;
                _widthRatio = 3;
                _newHeightRatio = Screen.height;
                _newWidthRatio = Screen.width;
                _isStand = false;
            }

            if (canChangeResolution)
            {
                // Unlike the iPad path, there is no pixel-size exemption here, so the adjustment
                // runs on every Android screen.
                moveIconForScreenChange();
            }
        }

        if (fixDimensionAtWake)
        {
            fixDimension();
        }
    }

    // Attach the script to the child to adjust material properties
    [ContextMenu("Attach This Script to Children")]
    public void applyToChildren()
    {
        Component[] components = GetComponentsInChildren(typeof(Renderer));
        // Each child renderer other than this object's own gets a new GUI3D copying
        // fixDimensionAtWake and cam_gui; running it twice adds a second component.
        foreach (Renderer renderer in components)
        {
            if (renderer != this.renderer)
            {
                GUI3D script = renderer.gameObject.AddComponent<GUI3D>();
                script.fixDimensionAtWake = this.fixDimensionAtWake;
                script.cam_gui = this.cam_gui;
            }
        }
    }

    [ContextMenu("Fix Dimension")]
    public void fixDimension()
    {
        Texture texture = renderer.sharedMaterial.mainTexture;
        // Sizes the quad to its texture in pixels per 96 units; e.g. a 128x64 texture becomes
        // 1.333 by 0.667, and z stays 1.
        transform.localScale = new Vector3(texture.width, texture.height, 1.0f) / (ScreenHeight / 10.0f);
    }

    void moveIconForScreenChange()
    {
        Vector3 localPosition = this.gameObject.transform.localPosition;
        Vector3 localScale = this.gameObject.transform.localScale;

        Vector3 changedPosition = localPosition; 
        Vector3 changedScale = localScale;

        if (!_isStand)
        {
            // Landscape iPad example: y / (2/3) * (3/4) gives y * 1.125.
            float newY = localPosition.y / (_heightRatio / _widthRatio) * (_newHeightRatio / _newWidthRatio);
            changedPosition = new Vector3(localPosition.x, newY, localPosition.z);
        }
        else
        {
            // Portrait iPad example: (3/4) / (2/3) gives x * 1.125.
            float newX = localPosition.x * ((_newWidthRatio / _newHeightRatio) / (_widthRatio / _heightRatio));
            changedPosition = new Vector3(newX, localPosition.y, localPosition.z);

            // Off Android, portrait scaling depends on canScale; on Android it is applied
            // regardless.
            if (CurrentPlatformSetting.currentPlatform != Platform.Android)
            {
                if (canScale)
                {
                    float scaleFactor = ((_newWidthRatio / _newHeightRatio) / (_widthRatio / _heightRatio));
                    changedScale = new Vector3(localScale.x * scaleFactor, localScale.y * scaleFactor, localScale.z);
                }
            }
            else
            {
                float scaleFactor = ((_newWidthRatio / _newHeightRatio) / (_widthRatio / _heightRatio));
                changedScale = new Vector3(localScale.x * scaleFactor, localScale.y * scaleFactor, localScale.z);
            }
        }

        this.gameObject.transform.localPosition = changedPosition;
        this.gameObject.transform.localScale = changedScale;
    }
}

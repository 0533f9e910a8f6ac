/*
 * Static helpers that temporarily switch off scene parts and later restore them. Disabled cameras
 * and deactivated finger-manager objects are remembered in static lists, so each disable call
 * should be paired with its matching restore call.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneUtils : MonoBehaviour
{
	static List<Camera> _DisabledCameras = new List<Camera>();
	static List<FingerManager> _DisabledFingerManagers = new List<FingerManager>();
	
	public static void EnableNonMainCameras(bool enable)
	{
        // Re-enables the cameras remembered by the last disable call, skipping destroyed ones, and
        // forgets them.
        if (enable) {
			foreach(Camera camera in _DisabledCameras) {
				if(camera) {
					camera.enabled = true;
				}
				_DisabledCameras = new List<Camera>();
			}
		}
		else {
			_DisabledCameras = new List<Camera>();
			Camera[] cameras = FindObjectsOfType(typeof(Camera)) as Camera[];
			foreach(Camera camera in cameras) {
				// Every enabled camera other than Camera.main is turned off and recorded.
				if(camera != Camera.main && camera.enabled) {
					_DisabledCameras.Add(camera);
					camera.enabled = false;
				}
			}
		}
	}
	
	public static void EnableOnlyThisFingerManager(FingerManager fm)
	{
		FingerManager[] fingerManagers = FindObjectsOfType(typeof(FingerManager)) as FingerManager[];
		foreach(FingerManager f in fingerManagers) {
			if(f != fm) {
				// Contains keeps a manager from being recorded twice across repeated calls.
				if(!_DisabledFingerManagers.Contains(f)) {
					_DisabledFingerManagers.Add(f);
					f.gameObject.active = false;
				}
			}
			else {
				// Reactivates the given manager's GameObject in case an earlier call deactivated
				// it.
				f.gameObject.active = true;
			}
		}
	}
	
	public static void RestoreDisabledFingerManagers()
	{
		foreach(FingerManager f in _DisabledFingerManagers) {
			if(f) {
				f.gameObject.active = true;
			}
		}
		_DisabledFingerManagers = new List<FingerManager>();
	}
}

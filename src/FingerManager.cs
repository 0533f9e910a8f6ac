/*
 * Turns raw touches into per-object messages. Each frame, Update reads Input.touches while the
 * static _IsEnabled flag is on and a camera is set. A touch that begins casts a ray from the
 * camera into touchLayer, sends FingerBegin to the colliders it hits, and stores them in a Finger
 * record. Later phases of the same fingerId send FingerMove, FingerEnd or FingerCancel to those
 * stored colliders only. LoadScene transition events switch _IsEnabled off and on for every
 * manager at once.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Per-finger record kept from the Began phase until Ended or Canceled; the stored touch supplies
/// the fingerId used to match later phases, and colliders holds every object that received
/// FingerBegin.
/// </summary>
public class Finger
{
	public Touch touch;
	public bool moved;
	public ArrayList colliders = new ArrayList();
}

public class FingerTouch
{
	/// <summary>
	/// World-space point where the ray met the collider, next to the touch's screen position.
	/// </summary>
	public Vector3 hitPt;
	public Vector2 mousePt;
	
	public FingerTouch(Vector3 hitPt, Vector2 mousePt)
	{
		this.hitPt = hitPt;
		this.mousePt = mousePt;
	}
}

public class FingerManager : MonoBehaviour
{
	public static string DefaultResourcesPath = "prefab/UI/fingerManager";
	/// <summary>
	/// Static, so a transition handler on any manager gates every manager's Update.
	/// </summary>
	public static bool _IsEnabled = true;
	
	public Camera cam;
	public LayerMask touchLayer;
	
	public bool check1FingerOnly;
	public bool checkFirstHitOnly;
	public bool onlyAllowOneManager = true;
	
	public ArrayList fingers = new ArrayList();
	
	void Awake()
	{
		// FindObjectsOfType also returns this instance, so more than one means another manager
		// already exists and this newer one destroys itself.
		if (onlyAllowOneManager) {
            Object[] managers = FindObjectsOfType(typeof(FingerManager));
			if(managers.Length > 1) {
				DestroyImmediate(this.gameObject);
			}
		}
		if (!cam) {
            cam = Camera.main;
        }
		
		// Runs even after DestroyImmediate above; Unity's overloaded == then makes "this" compare
		// equal to null, and the handlers below unsubscribe instead of touching _IsEnabled.
		registerListeners();
	}
	
	void registerListeners()
	{
		LoadScene.TransitionStart += new LoadScene.TransitionEventHandler(transitionStart);
		LoadScene.TransitionComplete += new LoadScene.TransitionEventHandler(transitionComplete);
	}
	
	void removeListeners()
	{
		LoadScene.TransitionStart -= new LoadScene.TransitionEventHandler(transitionStart);
		LoadScene.TransitionComplete -= new LoadScene.TransitionEventHandler(transitionComplete);
	}
	
	void transitionStart(bool isAFadeIn)
	{
		// Input stops when a fade-in transition starts and resumes when a non-fade-in transition
		// completes.
		if (isAFadeIn)
		{
			if (this != null)
			{
				_IsEnabled = false;
			}
			else
			{
				removeListeners();
			}
		}
	}
	
	void transitionComplete(bool isAFadeIn)
	{
		if (!isAFadeIn)
		{
			if (this != null)
			{
				_IsEnabled = true;
			}
			else
			{
				removeListeners();
			}
		}
	}
	
	public static FingerManager CreateInstance()
	{
        return CreateInstance(null);
    }
	
	public static FingerManager CreateInstance(Camera cam)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load(DefaultResourcesPath));
		FingerManager fm = obj.GetComponent<FingerManager>();
        // Awake already ran inside Instantiate, so a given cam overrides its Camera.main fallback;
        // without one the fallback stays.
        if (cam) fm.cam = cam;
		
		return fm;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!_IsEnabled || !cam) {
			return;
		}
		
		int fingerCount = Input.touches.Length;
		// Only Input.touches[0] is handled, so a second simultaneous finger is ignored.
		if(check1FingerOnly) {
			fingerCount = Mathf.Min(1, fingerCount);
		}
		for(int i = 0; i < fingerCount; i++) {
			
			Touch touch = Input.touches[i];
			if(touch.phase == TouchPhase.Began) {
				Finger finger = new Finger();
				finger.touch = touch;
				
				Ray ray = cam.ScreenPointToRay(touch.position);
				
				// Physics.Raycast reports only the nearest collider, so only the front object gets
				// FingerBegin; otherwise every collider along the ray does.
				if(checkFirstHitOnly)
				{
					RaycastHit raycastHit = new RaycastHit();
                    if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, touchLayer))
					{
						finger.colliders.Add(raycastHit.collider);
						raycastHit.collider.gameObject.SendMessage("FingerBegin", new FingerTouch(raycastHit.point, touch.position), SendMessageOptions.DontRequireReceiver);
					}
				}
				else
				{
					RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity, touchLayer);
					foreach(RaycastHit hit in hits) {
						finger.colliders.Add(hit.collider);
						hit.collider.gameObject.SendMessage("FingerBegin", new FingerTouch(hit.point, touch.position), SendMessageOptions.DontRequireReceiver);
					}
				}
				
				// Added even when nothing was hit, so its later phases still find a matching
				// record.
				fingers.Add(finger);
			}
			else if(touch.phase == TouchPhase.Moved) {
				Ray ray = cam.ScreenPointToRay(touch.position);
                RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity, touchLayer);
				
				//sent Touch Move msg
				for(int k = 0; k < fingers.Count; k++) {
					Finger finger = (Finger)fingers[k];
					if(finger.touch.fingerId == touch.fingerId) {
						finger.moved = true;
						
						foreach(Collider collider in finger.colliders) {
							// Unity's null check also skips colliders destroyed since the touch
							// began.
							if(collider == null) {
								continue;
							}
							for(int j = 0; j < hits.Length; j++) {
								RaycastHit hit = hits[j];
								
								if(collider == hit.collider) {
									GameObject hitObj = collider.gameObject;
									FingerTouch ft = new FingerTouch(hit.point, touch.position);
			
									hitObj.SendMessage("FingerMove", ft, SendMessageOptions.DontRequireReceiver);
									break;
								}
							}
						}
					}
				}
			}
			// System sometimes won't sent an TouchCancel event. workaround
			else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				Ray ray = cam.ScreenPointToRay(touch.position);
				RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity, touchLayer);
				
				//sent Touch end msg
				for(int k = 0; k < fingers.Count; ) {
					Finger finger = (Finger)fingers[k];
					
					if(finger.touch.fingerId == touch.fingerId) {
						
						foreach(Collider collider in finger.colliders) {
							if(collider == null) {
								continue;
							}
							
							bool isAborted = true;
							
							// With checkFirstHitOnly the stored collider gets FingerEnd only if it
							// is still the nearest hit; a nearer object in front turns the release
							// into FingerCancel.
							if(checkFirstHitOnly) {
								RaycastHit raycastHit = new RaycastHit();
                                if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, touchLayer) && raycastHit.collider == collider)
								{
									isAborted = false;
									raycastHit.collider.gameObject.SendMessage("FingerEnd", new FingerTouch(raycastHit.point, touch.position), SendMessageOptions.DontRequireReceiver);
								}
							}
							else {
								for(int j = 0; j < hits.Length; j++) {
									RaycastHit hit = hits[j];
									if(hit.collider == collider) {
										isAborted = false;
										hit.collider.gameObject.SendMessage("FingerEnd", new FingerTouch(hit.point, touch.position), SendMessageOptions.DontRequireReceiver);
									}
								}
							}
							
							// Released away from the object it began on, e.g. dragged off a
							// button, so the object gets a cancel rather than an end.
							if(isAborted) {
								collider.gameObject.SendMessage("FingerCancel", SendMessageOptions.DontRequireReceiver);
							}
						}
						
						//remove finger
						fingers[k] = fingers[fingers.Count - 1];
						fingers.RemoveAt(fingers.Count - 1);
					}
					else {
						k++;
					}
				}
			}
		}
	}
}

/*
 * Simulates single-finger input. It finds an object by name, projects its collider centre to the
 * screen through the camera of a finger manager that reads its layer, and hands each touch phase
 * to Engine for one frame.
 */
using System;
using UnityEngine;

/// <summary>
/// A finger on the screen: a tap or a swipe at the screen point where a camera that a FingerManager
/// looks through sees the named object.
/// </summary>
public static class Touches
{
    public static void Tap(string name)
    {
        Vector2 p = ScreenPoint(name);
        Touch(TouchPhase.Began, p, Vector2.zero);
        Touch(TouchPhase.Ended, p, Vector2.zero);
    }

    public static void Swipe(string name, float dx, float dy)
    {
        Vector2 p = ScreenPoint(name);
        // The swipe is cut into ten equal moves: dx 100 gives ten Moved touches 10 pixels apart,
        // each reporting that step as its delta.
        Vector2 step = new Vector2(dx, dy) / 10f;
        Touch(TouchPhase.Began, p, Vector2.zero);
        for (int i = 0; i < 10; i++)
        {
            p += step;
            Touch(TouchPhase.Moved, p, step);
        }
        Touch(TouchPhase.Ended, p, Vector2.zero);
    }

    public static void Touch(TouchPhase phase, Vector2 position, Vector2 delta)
    {
        Touch t = new Touch();
        t.fingerId = 0;
        t.phase = phase;
        t.position = position;
        t.deltaPosition = delta;
        t.deltaTime = Engine.FrameTime;
        t.tapCount = 1;
        Engine.SetTouches(t);
        // Each touch gets one Engine frame, so a tap spans two frames and a swipe twelve.
        Engine.Frame();
    }

    public static Vector2 ScreenPoint(string name)
    {
        GameObject go = Find(name);
        Collider collider = go.GetComponent<Collider>();
        Vector3 world = collider != null ? collider.bounds.center : go.transform.position;
        Camera cam = Camera.main;
        // Each matching manager replaces the camera chosen so far, so the last one found wins;
        // with none, Camera.main is used.
        foreach (FingerManager fm in (FingerManager[])UnityEngine.Object.FindObjectsOfType(typeof(FingerManager)))
        {
            if (fm.cam != null && (fm.touchLayer.value & (1 << go.layer)) != 0)
            {
                cam = fm.cam;
            }
        }
        Vector3 s = cam.WorldToScreenPoint(world);
        return new Vector2(s.x, s.y);
    }

    public static GameObject Find(string name)
    {
        // FindObjectsOfType returns only active objects, so inactive ones such as the screen
        // detector are not found.
        foreach (Transform t in (Transform[])UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
        {
            if (t.gameObject.name == name)
            {
                return t.gameObject;
            }
        }
        throw new ArgumentException("no active object named " + name);
    }
}

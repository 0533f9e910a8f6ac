using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The "show" step: prints an object and its children, one a line, with the textures on their
/// renderers, their texts, the clips their animations play, the effects emitting and their audio
/// sources (clip, playing or not, volume), as the player sees and hears them.
/// </summary>
public static class Show
{
    public static void Print(string name)
    {
        Print(Touches.Find(name).transform, "show ");
    }

    static void Print(Transform t, string indent)
    {
        List<string> seen = new List<string>();
        if (!t.gameObject.active)
        {
            seen.Add("hidden");
        }
        Renderer r = t.GetComponent<Renderer>();
        if (r != null)
        {
            foreach (Material m in r.materials)
            {
                if (m != null && m.mainTexture != null)
                {
                    seen.Add("texture " + m.mainTexture.name);
                }
            }
        }
        Animation anim = t.GetComponent<Animation>();
        if (anim != null)
        {
            foreach (AnimationState s in anim)
            {
                if (anim.IsPlaying(s.name))
                {
                    seen.Add("playing " + s.name);
                }
            }
        }
        TextMesh text = t.GetComponent<TextMesh>();
        if (text != null && !string.IsNullOrEmpty(text.text))
        {
            seen.Add("text \"" + text.text + "\"");
        }
        ParticleEmitter pe = t.GetComponent<ParticleEmitter>();
        if (pe != null && pe.emit)
        {
            seen.Add("emitting");
        }
        foreach (AudioSource a in t.GetComponentsInChildren<AudioSource>())
        {
            if (a.transform == t)
            {
                seen.Add("sound " + (a.clip != null ? a.clip.name : "none") + (a.isPlaying ? " playing" : " not playing") + " at volume " + a.volume);
            }
        }
        Debug.Log(indent + t.name + (seen.Count > 0 ? ": " + string.Join(", ", seen) : ""));
        for (int i = 0; i < t.childCount; i++)
        {
            Print(t.GetChild(i), indent.StartsWith("show") ? "  " : indent + "  ");
        }
    }
}

// Stands in for AudioCenter, the native Android sound-pool plug-in: sounds get ids when loaded and
// each play is logged; nothing is heard.
using System.Collections.Generic;
using UnityEngine;

public class AudioCenter : MonoBehaviour
{
    private static readonly List<string> s_sounds = new List<string>();
    private static bool s_muted;

    public static int loadSound(string audioClip)
    {
        s_sounds.Add(audioClip);
        Debug.Log("AudioCenter: loaded sound " + audioClip);
        return s_sounds.Count - 1;
    }

    public static int playSound(int soundId)
    {
        if (!s_muted)
        {
            Debug.Log("AudioCenter: play " + s_sounds[soundId]);
        }
        return soundId;
    }

    public static void Mute()
    {
        s_muted = true;
        Debug.Log("AudioCenter: muted");
    }

    public static void UnMute()
    {
        s_muted = false;
        Debug.Log("AudioCenter: unmuted");
    }
}

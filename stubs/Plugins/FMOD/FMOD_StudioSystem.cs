// Stands in for FMOD_StudioSystem of the legacy FMOD Studio Unity integration: hands out event instances by path.
// No audio: instances only keep their playback state and parameters.
using FMOD.Studio;
using UnityEngine;

public class FMOD_StudioSystem : MonoBehaviour
{
    static FMOD_StudioSystem _instance;

    /// <summary>Created on first use and kept across scene loads.</summary>
    public static FMOD_StudioSystem instance
    {
        get
        {
            if (_instance == null)
            {
                var system = new GameObject("FMOD_StudioSystem");
                DontDestroyOnLoad(system);
                _instance = system.AddComponent<FMOD_StudioSystem>();
            }
            return _instance;
        }
    }

    /// <summary>A new instance of the event at path (any path: the sound banks are not here).</summary>
    public EventInstance GetEvent(string path)
    {
        return new EventInstance();
    }

    /// <summary>Fire and forget: a new instance of the event is started and released.</summary>
    public void PlayOneShot(string path, Vector3 position)
    {
        var oneShot = GetEvent(path);
        oneShot.start();
        oneShot.release();
    }
}

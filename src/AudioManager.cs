using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public List<AudioClip> Clips;
    AudioSource source;

    void Awake()
    {
        instance = this;
        source = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Plays the clip of that name, only while the sound is on in the settings.
    /// </summary>
    public void PlayClip(string clipName)
    {
        if (PlayerManager.isSoundOn)
        {
            source.PlayOneShot(Clips.Find(clip => clip.name == clipName));
        }
    }
}

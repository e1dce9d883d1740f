using UnityEngine;

/// <summary>
/// Plays the music and the sounds: one looping AudioSource for the music and one for the sound
/// effects, on a GameObject of its own that is kept across scenes. The volumes come from the
/// settings Music and Sound.
/// </summary>
public class SoundControl : MonoBehaviour
{
    private static SoundControl instance;

    public AudioSource MusicObject;
    public AudioSource SoundObject;

    public static SoundControl i
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("SoundControl");
                instance = go.AddComponent<SoundControl>();
            }
            return instance;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        MusicObject = gameObject.AddComponent<AudioSource>();
        MusicObject.loop = true;
        SoundObject = gameObject.AddComponent<AudioSource>();

        SetMusicVolume((float)SettingsModel.i.GetField("Music", 1));
        SoundObject.volume = (float)SettingsModel.i.GetField("Sound", 1);
    }

    public void SetMusicVolume(float volume)
    {
        MusicObject.volume = volume;
    }
}

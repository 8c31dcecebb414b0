using UnityEngine;

/// <summary>
/// Plays the background music, the click and other effects, the quiz's music and its countdown
/// tick, with clips by name from Resources.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
    private AudioSource bgSource;
    private AudioSource effectSource;
    private AudioSource gameSource;
    private AudioSource timeSource;

    private void Awake()
    {
        bgSource = gameObject.AddComponent<AudioSource>();
        effectSource = gameObject.AddComponent<AudioSource>();
        gameSource = gameObject.AddComponent<AudioSource>();
        timeSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlayBgAudio(string name)
    {
        Play(bgSource, name, true);
    }

    public void PlayEffectAudio(string name)
    {
        Play(effectSource, name, false);
    }

    /// <summary>
    /// An empty name stops the quiz's music.
    /// </summary>
    public void PlayGameAudio(string name)
    {
        if (name == "")
        {
            gameSource.Stop();
        }
        else
        {
            Play(gameSource, name, true);
        }
    }

    /// <summary>
    /// Called every frame of the last seconds: starts the tick only when it isn't playing yet.
    /// </summary>
    public void PlaytimeAudio(string name)
    {
        if (!timeSource.isPlaying)
        {
            Play(timeSource, name, true);
        }
    }

    public void StoptimeAudio()
    {
        timeSource.Stop();
    }

    public void SetBgVolum(float volume)
    {
        bgSource.volume = volume;
    }

    public void OnVoiceClose()
    {
        SetMute(true);
    }

    public void OnVoiceOpen()
    {
        SetMute(false);
    }

    private void Play(AudioSource source, string name, bool loop)
    {
        source.clip = Resources.Load<AudioClip>("Audio/" + name);
        source.loop = loop;
        source.Play();
    }

    private void SetMute(bool mute)
    {
        bgSource.mute = mute;
        effectSource.mute = mute;
        gameSource.mute = mute;
        timeSource.mute = mute;
    }
}

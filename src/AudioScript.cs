using UnityEngine;
using System.Collections;
using M_Defines;

/// <summary>
/// One sound object made by AudioManager (BGM, FX or voice). It plays, fades and stops its
/// AudioSource; a stopped BGM object removes itself.
/// </summary>
public class AudioScript : MonoBehaviour
{
    public SOUND_TYPE type = SOUND_TYPE.FX;

    /// <summary>
    /// Time a fade out takes when Stop is called without immediate.
    /// </summary>
    public float fadeOutTime = 0.5f;

    private AudioSource source;
    private Coroutine coFade;
    private bool isStop;

    private AudioSource Source
    {
        get
        {
            if (source == null)
                source = GetComponent<AudioSource>();
            return source;
        }
    }

    public void Play()
    {
        isStop = false;
        StopFade();
        Source.Play();
    }

    /// <summary>
    /// Starts the clip again from the beginning at the volume set for its type.
    /// </summary>
    public void Reset()
    {
        isStop = false;
        StopFade();
        Source.Stop();
        Source.time = 0f;
        Source.volume = GetTypeVolume();
        Source.Play();
    }

    /// <summary>
    /// Moves the volume to the given value over time seconds.
    /// </summary>
    public void FadeIn(float volume, float time)
    {
        // A BGM that is fading out to be removed is not faded back in.
        if (isStop && type == SOUND_TYPE.BGM)
            return;

        StopFade();
        if (!gameObject.activeInHierarchy || time <= 0f)
        {
            Source.volume = volume;
            return;
        }
        coFade = StartCoroutine(Fade(volume, time, false));
    }

    /// <summary>
    /// Stops the sound: at once when immediate, else after a fade out.
    /// </summary>
    public void Stop(bool immediate)
    {
        // A BGM object is finished only once; FX and voice sources may be played and stopped
        // again.
        if (isStop && type == SOUND_TYPE.BGM)
            return;

        isStop = true;
        StopFade();

        if (immediate || !gameObject.activeInHierarchy || fadeOutTime <= 0f)
        {
            Finish();
            return;
        }
        coFade = StartCoroutine(Fade(0f, fadeOutTime, true));
    }

    private IEnumerator Fade(float volume, float time, bool isEnd)
    {
        float start = Source.volume;
        float cur = 0f;
        while (cur < time)
        {
            cur += Time.deltaTime;
            Source.volume = Mathf.Lerp(start, volume, cur / time);
            yield return null;
        }
        Source.volume = volume;
        coFade = null;

        if (isEnd)
        {
            Finish();
        }
    }

    private void StopFade()
    {
        if (coFade != null)
        {
            StopCoroutine(coFade);
            coFade = null;
        }
    }

    private float GetTypeVolume()
    {
        AudioManager manager = MonoSingleton<AudioManager>.Instance;
        switch (type)
        {
            case SOUND_TYPE.BGM:
                return manager.BGMVolume;
            case SOUND_TYPE.VOICE:
                return manager.VoiceVolume;
            default:
                return manager.FXVolume;
        }
    }

    /// <summary>
    /// Stops the source. A BGM object is then taken out of AudioManager's BGM list (which
    /// AudioManager waits on before starting the next track) and destroyed; FX and voice objects
    /// stay, since AudioManager reuses them by name.
    /// </summary>
    private void Finish()
    {
        Source.Stop();

        if (type != SOUND_TYPE.BGM)
            return;

        AudioManager manager = MonoSingleton<AudioManager>.Instance;
        GameObject entry;
        // Only the entry that points at this object is removed; a newer object with the same name
        // stays.
        if (manager != null && manager.listBGM.TryGetValue(name, out entry) && entry == gameObject)
        {
            manager.listBGM.Remove(name);
        }

        Destroy(gameObject);
    }
}

/*
 * Plays sound effects on request, but only while DataHandler.GetSoundStatus allows sound. Each
 * named Play method passes one assigned clip to PlaySound. PlaySound adds a temporary AudioSource
 * to this object, plays the clip once, and removes the source after the clip's length through the
 * DelayedCallback coroutine.
 */
using UnityEngine;
using System.Collections;

public class PlayAudio : MonoBehaviour
{
    public delegate void AudioCallback();

    public AudioClip _aClick;
    public AudioClip _aGameOver;
    public AudioClip _aLevelCleared;
    public AudioClip _aLevelClearedCracker;
    public AudioClip _aObjectDestroyLow;
    public AudioClip _aObjectDestroyMedium;
    public AudioClip _aObjectDestroyHigh;
    public AudioClip _aPowerUp;
    public AudioClip _aObjectSelection;
    public AudioClip _aFinalBreaking;

    public void PlaySound(AudioClip clip)
    {
        if (!DataHandler.GetSoundStatus())
        {
            return;
        }
        // A new source for each call lets overlapping effects play together instead of cutting
        // each other off.
        AudioSource audioSourceTemp = gameObject.AddComponent<AudioSource>();
        audioSourceTemp.volume = 1;

        audioSourceTemp.PlayOneShot(clip);
        // The source is destroyed only after the full clip length has passed, since removing it
        // earlier would stop the sound.
        StartCoroutine(DelayedCallback(clip.length, () =>
        {
            Destroy(audioSourceTemp);
        }));
    }

    IEnumerator DelayedCallback(float time, AudioCallback callback)
    {
        // WaitForSeconds counts scaled time, so while Time.timeScale is 0 the source is not
        // removed until time resumes.
        yield return new WaitForSeconds(time);
        callback();
    }

    public void PlayClickSound()
    {
        PlaySound(_aClick);

    }
    public void PlayGameOverSound()
    {
        PlaySound(_aGameOver);

    }
    public void PlayLevelClearedSound()
    {
        PlaySound(_aLevelCleared);
    }
    public void PlayLevelClearedCrackerSound()
    {
        PlaySound(_aLevelClearedCracker);
    }
    public void PlayObjectDestroySoundLow()
    {
        PlaySound(_aObjectDestroyLow);
    }
    public void PlayObjectDestroySoundMedium()
    {
        PlaySound(_aObjectDestroyMedium);
    }
    public void PlayObjectDestroySoundHigh()
    {
        PlaySound(_aObjectDestroyHigh);
    }
    public void PlayPowerupSound()
    {
        PlaySound(_aPowerUp);
    }
    /*
	 * This cast is called when user selects a group of objects
	 * */
    public void PlayObjectSelectionSound()
    {
        PlaySound(_aObjectSelection);
    }
    public void PlayFinalBreakingSound()
    {
        PlaySound(_aFinalBreaking);
    }
}

/*
 * Keeps one persistent music player: the first instance becomes sInstance and survives scene
 * loads, and any later copy destroys its own GameObject. Clips are loaded by Resources path into
 * the required AudioSource, and the current clip is unloaded before a new one is loaded.
 */
using System;
using UnityEngine;

[AddComponentMenu("Prisavio/Sound/NoMusic")]
[RequireComponent(typeof(AudioSource))]
public class NoMusic : MonoBehaviour
{
    public static NoMusic sInstance;

    AudioSource mAudioSource;

    void Awake()
    {
        if (sInstance == null)
        {
            sInstance = this;

            mAudioSource = GetComponent<AudioSource>();

            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Destroys the whole duplicate GameObject, not just this component.
            Destroy(gameObject);
        }
    }

    public bool isMusicLoaded
    {
        get { return mAudioSource.clip != null; }
    }

    public void LoadMusic(string inFileDir)
    {
        if (mAudioSource.clip != null)
        {
            UnloadMusic();
        }

        AudioClip _clip = Resources.Load(inFileDir) as AudioClip;
        // A failed load leaves the source without a clip, since the previous one was already
        // unloaded.
        if (_clip != null)
        {
            mAudioSource.clip = _clip;
        }
    }

    public void Mute(bool inIsMute)
    {
        mAudioSource.mute = inIsMute;
    }


    public void Play()
    {
        // Calling Play while playing does not restart the clip from the beginning.
        if (mAudioSource.isPlaying)
        {
            return;
        }

        mAudioSource.Play();
    }

    public void Pause()
    {
        mAudioSource.Pause();
    }

    public void Stop()
    {
        mAudioSource.Stop();
    }

    public void UnloadMusic()
    {
        if (mAudioSource.clip != null)
        {
            AudioClip _temp = mAudioSource.clip;
            // The clip is detached from the source before Resources.UnloadAsset frees its data.
            mAudioSource.clip = null;
            Resources.UnloadAsset(_temp);
        }
    }
}

/*
 * Central audio control with one music AudioSource and one effects AudioSource. The enable flags,
 * the restart flag and the playback position are static, so every AudioManager shares them and
 * they outlive any single instance. Each frame, Update starts or stops the music to match
 * musicEnabled. Unless a restart is requested, it also records the current position, which
 * PlayMusic seeks back to, so the music resumes where it left off. ChangeMusic resets that
 * position so a new clip starts from its beginning.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    private static bool restartMusicOnPlay;
    private static bool musicEnabled = true;
    private static bool sfxEnabled = true;

    /// <summary>
    /// Last recorded music position in seconds. It is only updated while music plays and
    /// restartMusicOnPlay is false.
    /// </summary>
    private static float musicTime;

    public AudioSource musicSource;
    public AudioSource SfxSource;

    public void PlayMusic()
    {
        // When a restart is requested, the stored position is not applied before Play.
        if (restartMusicOnPlay == false)
        {
            musicSource.time = musicTime;
        }
        musicSource.Play();
    }

    public void SetRestartMusicOnPlay(bool restart)
    {
        restartMusicOnPlay = restart;
    }

    public bool RestartMusicOnPlay()
    {
        return restartMusicOnPlay;
    }

    public void SetMusicEnabled(bool enabled)
    {
        musicEnabled = enabled;
    }

    public bool MusicEnabled()
    {
        return musicEnabled;
    } 

    public void SetSfxEnabled(bool enabled)
    {
        sfxEnabled = enabled;
    }

    public bool SfxEnabled()
    {
        return sfxEnabled;
    }

    public void SetMusicVolume(float volume)
    {
        musicSource.volume = volume;
    }

    public void SetMusicPitch(float pitch)
    {
        musicSource.pitch = pitch;
    }

    public void SetMusicMute(bool mute)
    {
        musicSource.mute = mute;
    }

    public void SetMusicLoop(bool loop)
    {
        musicSource.loop = loop;
    }

    public void SetMusicPriority(byte priority)
    {
        // A zero priority is ignored, so this setter cannot select Unity's highest priority. The
        // byte type also caps the value at 255.
        if (priority > 0)
        {
            musicSource.priority = priority;
        }
    }

    public void SetMusicPan(float pan)
    {
        // Values outside the stereo range -1 to 1 are ignored, not clamped.
        if (pan >= -1 && pan <= 1)
        {
            musicSource.panStereo = pan;
        }
    }

    public void ChangeMusic(AudioClip OtherClip)
    {
        musicSource.clip = OtherClip;
        musicTime = 0.0f;
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }

    public void PlaySfx(AudioClip sfx, float volume = 1.0f)
    {
        if (sfxEnabled)
        {
            SfxSource.PlayOneShot(sfx, volume);
        }
    }

    public void SetSfxVolume(float volume)
    {
        SfxSource.volume = volume;
    }

    public void SetSfxPitch(float pitch)
    {
        SfxSource.pitch = pitch;
    }

    public void SetSfxMute(bool mute)
    {
        SfxSource.mute = mute;
    }

    public void SetSfxPriority(byte priority)
    {
        if (priority > 0)
        {
            SfxSource.priority = priority;
        }
    }

    public void SetSfxPan(float pan)
    {
        if (pan >= -1 && pan <= 1)
        {
            SfxSource.panStereo = pan;
        }
    }

    void Update()
    {
        if (musicSource.isPlaying==true && musicEnabled== false)
        {
            StopMusic();
        }
        if (musicSource.isPlaying==false && musicEnabled==true)
        {
            PlayMusic();
        }

        if (musicSource.isPlaying==true && restartMusicOnPlay==false)
        {
            musicTime = musicSource.time;
        }
    }

}

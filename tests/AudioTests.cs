/*
 * Tests that drive the menu by tapping named buttons and check how the AudioManager's music and
 * sound sources respond. Each test finds the manager by name and checks its sources' playback,
 * position, priority and pan, or the text it logs.
 */
using UnityEngine;
using Xunit;

// Music and sound.
public class AudioTests : GameTest
{
    [Fact]
    public void MusicStopsWhenDisabledAndResumesWhereItWasInTheRebuiltMenu()
    {
        var music = Find<AudioManager>("AudioManager").musicSource;
        Engine.Run(1);
        Assert.True(music.isPlaying);
        // Tapping MusicEnabled is what switches music off, so the button shown next is
        // MusicDisabled.
        Do("tap Options", "tap MusicEnabled");
        Assert.False(music.isPlaying);
        Do("tap MusicDisabled", "tap Back", "tap Level1", "wait 1", "tap Pause", "tap PauseMainMenu");
        // Leaving the paused level rebuilds the menu, so the AudioManager and its music source
        // must be looked up again.
        var rebuilt = Find<AudioManager>("AudioManager").musicSource;
        Assert.NotSame(music, rebuilt);
        Assert.True(rebuilt.isPlaying);
        // About 2 s is the 1 s run before Options plus the 1 s wait in the level, with 0.3 s
        // slack.
        Assert.InRange(rebuilt.time, 2, 2.3f);
    }

    [Fact]
    public void MusicSetToRestartStartsFromTheBeginning()
    {
        var audio = Find<AudioManager>("AudioManager");
        Engine.Run(1);
        audio.SetRestartMusicOnPlay(true);
        audio.StopMusic();
        Engine.Frame();
        Assert.True(audio.musicSource.isPlaying);
        Assert.InRange(audio.musicSource.time, 0, 0.1f);
    }

    [Fact]
    public void SoundPlaysOnlyWhileEnabled()
    {
        var audio = Find<AudioManager>("AudioManager");
        var clip = new AudioClip { name = "Ping" };
        audio.PlaySfx(clip);
        Do("tap Options", "tap SfxEnabled");
        audio.PlaySfx(clip);
        // The split leaves one non-empty piece per logged "sound: Ping", so this asserts the clip
        // was heard exactly once.
        Assert.Single(output.ToString().Split("sound: Ping"), s => s != "");
        Assert.True(Shown("SfxDisabled"));
    }

    [Fact]
    public void PriorityZeroAndPanOutOfRangeChangeNothing()
    {
        var audio = Find<AudioManager>("AudioManager");
        audio.SetMusicPriority(0);
        audio.SetSfxPriority(7);
        audio.musicSource.panStereo = 0.5f;
        audio.SetMusicPan(2);
        // A priority of 0 is ignored, so the music keeps 128, while 7 is applied to the effects
        // source.
        Assert.Equal(128, audio.musicSource.priority);
        Assert.Equal(7, audio.SfxSource.priority);
        Assert.Equal(0.5f, audio.musicSource.panStereo);
        // A pan of 2 was rejected above, but 0 lies in range and is applied.
        audio.SetMusicPan(0);
        Assert.Equal(0, audio.musicSource.panStereo);
    }
}

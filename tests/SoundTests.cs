/*
 * Checks AudioManager: one-shot sounds by collection name, sounds played from a temporary
 * positioned source, and music that fades between clips. Scene.Sfx records the last one-shot clip
 * and its volume.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
    [Fact]
    public void PlaySoundPlaysAClipOfTheCollectionAndAnUnknownNameOnlyWarns()
    {
        Run(0.1f);
        AudioManager.Instance.PlaySound("click", 0.5f);
        Assert.Contains(Scene.Sfx.lastOneShot, Scene.Clicks);
        Assert.Equal(0.5f, Scene.Sfx.lastOneShotVolume);
        // Pitch is varied within 0.9 to 1.1.
        Assert.InRange(Scene.Sfx.pitch, 0.9f, 1.1f);

        var console = Console.Out;
        var log = new StringWriter();
        // Console output is captured to read the warning, and restored in finally so later tests
        // still write to it.
        Console.SetOut(log);
        try
        {
            Scene.Sfx.lastOneShot = null;
            AudioManager.Instance.PlaySound("roar");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Sound collection 'roar' not found!", log.ToString());
        Assert.Null(Scene.Sfx.lastOneShot);
    }

    [Fact]
    public void SoundAtAPositionPlaysFromATemporarySourceThatGoesAfterTheClip()
    {
        Run(0.1f);
        AudioManager.Instance.PlaySoundAtPosition("click", new Vector3(3, 2, 0));
        // The temporary source is found by a name built from the collection name.
        var source = Array.Find(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.name == "TempAudio_click");
        Assert.Equal(new Vector3(3, 2, 0), source.transform.position);
        Assert.True(source.isPlaying);
        Assert.Equal(1f, source.spatialBlend);
        Assert.Contains(source.clip, Scene.Clicks);
        Run(0.05f);
        Assert.True(source);
        // The source is still there just after the sound starts, and gone once its clip's length
        // has passed.
        Run(source.clip.length + 0.1f);
        Assert.False(source);
    }

    [Fact]
    public void MusicFadesOutToTheNewClipAndBackIn()
    {
        Run(0.1f);
        Scene.Music.volume = 0.8f;
        var song = new AudioClip { name = "song", length = 60f };
        AudioManager.Instance.PlayMusic(song);
        Run(0.5f);
        // Half a second into the change, the old music is fading down and the clip is not yet
        // swapped; by 1.5 s the new clip plays while fading up, and by 2.5 s it is back at 0.8.
        Assert.InRange(Scene.Music.volume, 0.3f, 0.5f);
        Assert.Null(Scene.Music.clip);
        Run(1f);
        Assert.Same(song, Scene.Music.clip);
        Assert.True(Scene.Music.isPlaying);
        Assert.InRange(Scene.Music.volume, 0.3f, 0.5f);
        Run(1f);
        Assert.Equal(0.8f, Scene.Music.volume);

        var next = new AudioClip { name = "next", length = 60f };
        AudioManager.Instance.PlayMusic(song);
        Run(0.5f);
        // Asking for another clip during a fade must still end with that clip playing at full
        // volume.
        AudioManager.Instance.PlayMusic(next);
        Run(2.5f);
        Assert.Same(next, Scene.Music.clip);
        Assert.Equal(0.8f, Scene.Music.volume);
    }
}

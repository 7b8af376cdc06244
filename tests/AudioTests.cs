/*
 * These xUnit tests drive AudioManager through the UnityEngine host. Before each test, the
 * constructor resets the static host, writes two silent WAV clips (a 1 s click and a 2 s music
 * track at base volume 0.5) into a temporary Resources folder, and builds a container allowing 3
 * sfx sources and 1 music source. Each test calls manager methods and moves time with Host.Frame.
 * It then reads back the AudioSourcePlayer objects under the container, told apart by their
 * parent's name, together with their AudioSource. Object.Destroy only takes effect at the end of a
 * frame, so removals are checked only after a Frame call, often Frame(0f).
 */
using System.IO;
using System.Linq;
using Infra.AudioManager;
using UnityEngine;
using Xunit;

public class AudioTests
{
    private const string Click = AudioMap.ButtonClicked;
    private const string Music = AudioMap.Background;

    private readonly AudioContainer _container;
    private readonly AudioManager _manager;

    /// <summary>
    /// xUnit creates a new instance for each test, so this runs before every test. Host.Reset
    /// empties the static lists and the clip cache, so no player, coroutine or clip carries over
    /// from an earlier test.
    /// </summary>
    public AudioTests()
    {
        Host.Reset();
        Host.ResourcesPath = Path.Combine(Path.GetTempPath(), "infra-tests-resources");
        WriteWav("Audio/click", 1000);
        WriteWav("Audio/music", 2000);

        _container = new GameObject("Audio").AddComponent<AudioContainer>();
        Host.SetSerializedField(_container, "SfxSourcesMax", 3);
        Host.SetSerializedField(_container, "MusicSourcesMax", 1);
        _manager = new AudioManager(_container, new AudioList
        {
            List = new[]
            {
                new AudioInfo { Id = Click, Type = AudioType.Sfx, AudioPath = "Audio/click" },
                new AudioInfo { Id = Music, Type = AudioType.Music, AudioPath = "Audio/music", Volume = 0.5f }
            }
        });
    }

    /// <summary>A silent 8-bit mono WAV at 1000 samples a second, so its length is samples / 1000.</summary>
    private static void WriteWav(string path, int samples)
    {
        var file = Path.Combine(Host.ResourcesPath, path + ".wav");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        using var writer = new BinaryWriter(File.Create(file));
        // RIFF size is 36 plus the data bytes. It is followed by a 16-byte fmt chunk holding PCM
        // format 1, 1 channel, 1000 samples a second, byte rate 1000, block align 1 and 8 bits.
        writer.Write("RIFF".ToCharArray()); writer.Write(36 + samples); writer.Write("WAVEfmt ".ToCharArray());
        writer.Write(16); writer.Write((short) 1); writer.Write((short) 1); writer.Write(1000); writer.Write(1000);
        writer.Write((short) 1); writer.Write((short) 8); writer.Write("data".ToCharArray()); writer.Write(samples);
        // The value 128 is the midpoint of unsigned 8-bit samples, which is silence. WavLength
        // divides the data size by the byte rate of 1000, so 1000 samples give 1 s and 2000 give 2
        // s.
        writer.Write(Enumerable.Repeat((byte) 128, samples).ToArray());
    }

    /// <summary>
    /// Keeps only the players whose parent object carries the given name, which separates sfx
    /// players from music players.
    /// </summary>
    private AudioSourcePlayer[] Players(string containerName) => _container.GetComponentsInChildren<AudioSourcePlayer>()
        .Where(player => player.transform.parent.gameObject.name == containerName).ToArray();

    private static AudioSource Source(AudioSourcePlayer player) => player.GetComponent<AudioSource>();

    [Fact]
    public void PlaySound_MakesOneSource_WhichEndsAfterItsClipAndIsDestroyed()
    {
        var view = new GameObject("View").AddComponent<ViewAudioLink>();
        view.ViewAudioManager = _manager;

        view.ViewAudioManager.PlaySound(Click, AudioTags.Popup);
        _manager.PlaySound(Music, isLooped: true);
        // This id is not in the AudioList, and the Single checks below expect it to add no player.
        _manager.PlaySound("Unknown");

        var click = Assert.Single(Players("SfxContainer"));
        // The object name carries the id and the tag in brackets. The click has no Volume set and
        // is expected to have base volume 1.
        Assert.Equal("AudioPlayerSource (ButtonClicked [Popup])", click.gameObject.name);
        Assert.Equal((1f, false, 1f, true), (click.Clip.length, click.IsLooped, click.BaseVolume, Source(click).isPlaying));
        var music = Assert.Single(Players("MusicContainer"));
        Assert.Equal((2f, true, 0.5f), (music.Clip.length, music.IsLooped, music.BaseVolume));

        // At 0.6 s into the 1 s clip the click is still there. After the second 0.6 s frame, 1.2 s
        // has passed, so the click has ended and been destroyed at that frame's end.
        Host.Frame(0.6f);
        Assert.Single(Players("SfxContainer"));
        Host.Frame(0.6f);

        Assert.Empty(Players("SfxContainer"));
        // 5 s is well past the 2 s music clip, but because it is looped it is still expected to be
        // playing.
        Host.Frame(5f);
        Assert.True(Source(Assert.Single(Players("MusicContainer"))).isPlaying);
        // The earlier click is gone, so IfNotPlaying is expected to start a new one.
        _manager.PlaySound(Click, playType: PlayType.IfNotPlaying);
        Assert.Single(Players("SfxContainer"));

        Host.Frame(0.6f);
        _manager.PlaySound(Click);
        Host.Frame(0.6f);
        // Resources.Load returns the same cached AudioClip for the same file, so both clicks share
        // one instance. The first click's end is expected to leave that shared clip Loaded for the
        // second.
        Assert.Equal(AudioDataLoadState.Loaded, Assert.Single(Players("SfxContainer")).Clip.loadState);
    }

    [Fact]
    public void PlayTypes_StopAndPlayReplaces_IfNotPlayingRefuses_IndependentAdds()
    {
        _manager.PlaySound(Click, "first");
        // This play is refused even though its tag differs, so IfNotPlaying checks by id.
        _manager.PlaySound(Click, "refused", PlayType.IfNotPlaying);
        Assert.Single(Players("SfxContainer"));

        _manager.PlaySound(Click, "second", PlayType.Independent);
        // StopAndPlay is expected to stop "first" while "second", which was added as Independent,
        // stays. Frame(0f) lets the end-of-frame destroy remove the stopped player before the
        // names are read.
        _manager.PlaySound(Click, "third", PlayType.StopAndPlay);
        Host.Frame(0f);

        Assert.Equal(new[] { "AudioPlayerSource (ButtonClicked [second])", "AudioPlayerSource (ButtonClicked [third])" },
            Players("SfxContainer").Select(player => player.gameObject.name));
    }

    [Fact]
    public void StopPauseAndResume_ByIdAndByTag()
    {
        _manager.PlaySound(Click, AudioTags.Popup);
        _manager.PlaySound(Music, AudioTags.Popup, isLooped: true);
        _manager.PlaySound(Click, AudioTags.TileBuilder);
        // The test relies on the players being listed in play order: index 0 is the Popup click
        // and index 1 is the TileBuilder click.
        var paused = Players("SfxContainer")[0];
        var other = Players("SfxContainer")[1];

        // Matching by tag pauses both Popup sounds, the click and the music, while the TileBuilder
        // click keeps playing.
        _manager.PauseSounds(AudioTags.Popup, isTag: true);
        Assert.Equal((false, false, true), (Source(paused).isPlaying, Source(Players("MusicContainer")[0]).isPlaying, Source(other).isPlaying));

        // 1.5 s is past the 1 s clip, so the playing TileBuilder click ends and is destroyed,
        // while the paused Popup click is expected to remain.
        Host.Frame(1.5f);
        Assert.Same(paused, Assert.Single(Players("SfxContainer")));

        // The click is resumed by id, and after another 1.1 s it is expected to have ended.
        _manager.ResumeSounds(Click);
        Host.Frame(1.1f);
        Assert.Empty(Players("SfxContainer"));

        _manager.ResumeSounds(AudioTags.Popup, isTag: true);
        Assert.True(Source(Players("MusicContainer")[0]).isPlaying);
        _manager.StopSounds(Music);
        // Stopping by tag is expected to end even a looped sound, so after Frame(0f) no player of
        // any type is left.
        _manager.PlaySound(Click, AudioTags.Popup, isLooped: true);
        _manager.StopSounds(AudioTags.Popup, isTag: true);
        Host.Frame(0f);
        Assert.Empty(_container.GetComponentsInChildren<AudioSourcePlayer>());
    }

    [Fact]
    public void Volume_IsTheProductOfTheMasksTimesTheBaseVolume_DynamicMasksFollowTheirCurve()
    {
        _manager.PlaySound(Music, "bgm", isLooped: true);
        var source = Source(Players("MusicContainer")[0]);
        var half = new VolumeMask { Value = 0.5f };
        var most = new VolumeMask { Value = 0.8f };

        _manager.AddVolumeMask(Music, half);
        _manager.AddVolumeMask("bgm", most, isTag: true);
        Host.Frame(0.1f);
        // The expected volume is 0.5 (half) × 0.8 (most, added by tag "bgm") × 0.5 (the music's
        // base) = 0.2. It is read after a frame has run.
        Assert.Equal(0.2f, source.volume, 5);

        // The mask was added by tag but is removed here by id, and the expected 0.5 × 0.5 = 0.25
        // shows that it is gone.
        _manager.RemoveVolumeMask(Music, most);
        Host.Frame(0.1f);
        Assert.Equal(0.25f, source.volume, 5);

        var fade = new VolumeMask();
        _manager.AddDynamicVolumeMask(Music, fade, AnimationCurve.Linear(0, 1, 1, 0.2f), 1f);
        Host.Frame(0.3f);
        // After 0.3 s on the curve from 1 to 0.2: 1 × 0.7 + 0.2 × 0.3 = 0.76.
        Assert.Equal(0.76f, fade.Value, 5);
        for (var frame = 0; frame < 4; frame++)
            Host.Frame(0.3f);

        // 1.5 s is past the curve's 1 s end, so Evaluate clamps and the value is exactly 0.2.
        Assert.Equal(0.2f, fade.Value);
        Host.Frame(0.3f);
        // 0.2 (fade) × 0.5 (half) × 0.5 (base) = 0.05.
        Assert.Equal(0.05f, source.volume, 5);
    }

    [Fact]
    public void ChangeCurrentTime_IsClampedToTheClip_AndPastTheEndStopsOnTheNextFrame()
    {
        _manager.PlaySound(Click);
        var click = Players("SfxContainer")[0];

        // A negative time is expected to be clamped to 0.
        _manager.ChangeCurrentTime(Click, -1f);
        Assert.Equal(0f, Source(click).time);
        _manager.ChangeCurrentTime(Click, 0.4f);
        Host.Frame(0.5f);
        // The time is still 0.4 after a 0.5 s frame because AudioSource here never advances time
        // on its own, and the click is expected to still be alive.
        Assert.Equal(0.4f, Source(click).time);
        Assert.Single(Players("SfxContainer"));

        _manager.ChangeCurrentTime(Click, 5f);
        // 5 s is clamped to the 1 s clip length, and at the clip's end the next frame is expected
        // to remove the player.
        Assert.Equal(1f, Source(click).time);
        Host.Frame(0f);
        Assert.Empty(Players("SfxContainer"));
    }

    [Fact]
    public void Mute_ReachesLiveSoundsOfThatType_AndLaterPlays()
    {
        _manager.PlaySound(Click);
        _manager.PlaySound(Music, isLooped: true);

        _manager.IsSfxMuted = true;
        // This click is played after the mute, so it is expected to start muted too.
        _manager.PlaySound(Click);

        Assert.All(Players("SfxContainer"), player => Assert.True(player.IsMuted));
        Assert.False(Players("MusicContainer")[0].IsMuted);

        _manager.IsSfxMuted = false;
        // Unmuting sfx reaches the live sfx players, and muting music is expected to leave them
        // unmuted.
        _manager.IsMusicMuted = true;
        Assert.All(Players("SfxContainer"), player => Assert.False(player.IsMuted));
        Assert.True(Players("MusicContainer")[0].IsMuted);
    }

    [Fact]
    public void SourceLimit_StopsTheOldestOfThatTypeFirst()
    {
        // The limit is set after the manager was built, and the lower value of 1 is expected to
        // apply to later plays.
        Host.SetSerializedField(_container, "SfxSourcesMax", 1);

        _manager.PlaySound(Click, "1");
        _manager.PlaySound(Click, "2");
        // The music is played between the clicks and does not count toward the sfx limit, so it
        // neither pushes out a click nor gets removed itself.
        _manager.PlaySound(Music, isLooped: true);
        _manager.PlaySound(Click, "3");
        Host.Frame(0f);

        // Only "1", the oldest click, is expected to have been stopped.
        Assert.Equal(new[] { "AudioPlayerSource (ButtonClicked [2])", "AudioPlayerSource (ButtonClicked [3])" },
            Players("SfxContainer").Select(player => player.gameObject.name));
        Assert.Single(Players("MusicContainer"));
    }
}

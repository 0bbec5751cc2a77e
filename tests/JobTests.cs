// Each job of ../shared/JOBS.md run through the scene that the start builds, by the lines a user types.
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance, and so a new scene, for each test. PlayerPrefs and Time are static
/// and carry over between tests, so tests measure currency as a difference and reset BestScore.
/// </summary>
public class JobTests
{
    readonly Scene scene = new Scene();

    public JobTests()
    {
        // Start's output is discarded, but the call still sets the snapshot, so each later Run
        // reports only the changes its own lines make.
        scene.Start();
    }

    string Run(params string[] lines) => string.Concat(lines.Select(scene.Run));

    // The label rounds the figure to 0.1, so the score is that of the label's figure or of 0.05 less.
    void AssertScoreOfLabel(int score)
    {
        // For a label of "200.0m", the range runs from (int)199.95/100 = 1 to 200/100 = 2, so a
        // score of 1 or 2 passes.
        float figure = float.Parse(scene.game.valueLabel.text.TrimEnd('m'), CultureInfo.InvariantCulture);
        Assert.InRange(score, (int)(figure - 0.05f) / 100, (int)figure / 100);
    }

    [Fact]
    public void BrowseShowsOnlyTheCurrentPreview()
    {
        Assert.True(scene.select.items[0].activeSelf);
        // Checks the exact output: only the two previews change. Carriage returns are removed so
        // the text compares the same on any platform.
        Assert.Equal("preview 0: hidden\npreview 1: shown\n", Run("GGSelect.SwitchRight").Replace("\r", ""));
    }

    [Fact]
    public void BrowseWrapsAndLoadOpensThePreviewAfterClose()
    {
        // Browsing wraps both ways: left from 0 reaches 6, and right from 6 returns to 0.
        Assert.Contains("preview 6: shown", Run("GGSelect.SwitchLeft"));
        Assert.Contains("preview 0: shown", Run("GGSelect.SwitchRight"));
        Run("GGSelect.SwitchRight", "GGSelect.SwitchRight", "GGSelect.Load", "GGSelect.Close", "GGSelect.Load");
        Assert.Equal(new[] { false, false, true, false, false, false, false }, scene.select.items.Select(i => i.activeSelf));
        Assert.True(scene.game.levels[2].activeSelf);
    }

    [Fact]
    public void LoadOpensTheCurrentLaser()
    {
        string output = Run("GGSelect.SwitchRight", "GGSelect.Load");
        // This relies on the order in which Look adds keys: the screens first, then each level.
        Assert.Contains("select screen: hidden\ngame screen: shown\nlevel 1: shown", output.Replace("\r", ""));
        Assert.Same(scene.game.levels[1].GetComponent<Laser>(), scene.game.activeGunScript);
    }

    [Fact]
    public void ShootSwitchesTheBeamOnAndOff()
    {
        int currency = PlayerPrefs.GetInt("Currency");
        // Load without browsing opens level 0.
        string on = Run("GGSelect.Load", "GGGame.Shoot");
        Assert.Contains("value label text: " + scene.game.valueLabel.text, on);
        // The currency gained by the shot must match the figure shown on the label.
        AssertScoreOfLabel(PlayerPrefs.GetInt("Currency") - currency);
        Assert.Contains("oneShotSoundsSource plays once: ", on);
        Assert.Contains("beam 0: shown", on);
        Assert.Contains("power button: on", on);
        string off = Run("GGGame.Shoot");
        Assert.Contains("beam 0: hidden", off);
        Assert.Contains("value label: hidden", off);
        Assert.Contains("power button: off", off);
    }

    [Theory]
    [InlineData(0, 100, 200)]
    [InlineData(1, 200, 400)]
    [InlineData(2, 200, 400)]
    [InlineData(3, 200, 700)]
    [InlineData(4, 300, 800)]
    [InlineData(5, 400, 900)]
    [InlineData(6, 500, 1000)]
    public void EachLevelRollsWithinItsRange(int level, float min, float max)
    {
        Run("GGGame.Open " + level);
        for (int i = 0; i < 100; i++)
        {
            int currency = PlayerPrefs.GetInt("Currency");
            Run("GGGame.SetRandomValue");
            // One decimal and an "m" suffix, such as "345.6m".
            Assert.Matches(@"^\d+\.\dm$", scene.game.valueLabel.text);
            Assert.InRange(float.Parse(scene.game.valueLabel.text.TrimEnd('m'), CultureInfo.InvariantCulture), min, max);
            AssertScoreOfLabel(PlayerPrefs.GetInt("Currency") - currency);
        }
    }

    [Fact]
    public void ColourButtonSetsTheBeamAndLightsItsButton()
    {
        // The fourth button is index 3, Yellow.
        Run("GGSelect.Load", "GGGame.SwitchColor4");
        Assert.Same(scene.game.raySprites[3], scene.game.levels[0].GetComponent<Laser>().laserSprite.sprite2D);
        Assert.Equal(new[] { false, false, false, true, false }, scene.game.colorButtons.Select(b => b.color == Color.white));
    }

    [Fact]
    public void ColourChangePlaysASoundOnlyWhileTheBeamIsOn()
    {
        // The colour change is silent while the beam is off.
        Assert.DoesNotContain("plays once", Run("GGSelect.Load", "GGGame.SwitchColor2"));
        Run("GGGame.Shoot");
        Assert.Contains("plays once", Run("GGGame.SwitchColor5"));
    }

    [Fact]
    public void SaveRecordsKeepsTheHigherRecord()
    {
        // Reset because PlayerPrefs keep their values from earlier tests.
        PlayerPrefs.SetInt("BestScore", 0);
        Run("GGSelect.Load", "GGGame.Shoot", "GGGame.SaveRecords");
        AssertScoreOfLabel(PlayerPrefs.GetInt("BestScore"));
        PlayerPrefs.SetInt("BestScore", 50);
        Run("GGGame.SaveRecords");
        Assert.Equal(50, PlayerPrefs.GetInt("BestScore"));
    }

    [Fact]
    public void CloseGoesBackAndResetsTheLevel()
    {
        Run("GGSelect.SwitchRight", "GGSelect.Load", "GGGame.SwitchColor3", "GGAudioPlayer.PlayLoopSound hum", "GGGame.Shoot");
        string output = Run("GGSelect.Close");
        Assert.True(scene.select.items[1].activeSelf);
        // Close must undo each setting, including Blue back to "Red ray" and the hum on the main
        // loop source.
        foreach (string change in new[] { "select screen: shown", "game screen: hidden", "level 1: hidden",
            "effect 1: hidden", "beam 1: hidden", "beam 1 sprite: Red ray", "power button: off", "loopSoundSource: stopped" })
        {
            Assert.Contains(change, output);
        }
    }

    [Fact]
    public void CloseWithoutDefaultColourKeepsTheColour()
    {
        // With the default colour turned off, the Blue chosen by the third button survives Close.
        scene.game.useDefaultColor = false;
        Run("GGSelect.Load", "GGGame.SwitchColor3", "GGSelect.Close");
        Assert.Equal("Blue ray", scene.game.levels[0].GetComponent<Laser>().laserSprite.sprite2D.name);
    }

    [Fact]
    public void PlaySoundPlaysTheLoadedClipOnce()
    {
        // This needs a file named beam2 under Resources/Sounds beside the test program; "nosuch"
        // arrives as an unknown clip.
        Assert.Equal("oneShotSoundsSource plays once: beam2", Run("GGAudioPlayer.PlaySound beam2").Trim());
        Assert.Equal("warning: Can't find audioclip with name : nosuch", Run("GGAudioPlayer.PlaySound nosuch").Trim());
        Assert.Equal("warning: Audioclip not attached to script", Run("GGAudioPlayer.PlaySound").Trim());
    }

    [Fact]
    public void LoopSoundsPlayOnTheMainSourceOrTheirOwnObject()
    {
        Assert.Contains("loopSoundSource: playing hum, loop True", Run("GGAudioPlayer.PlayLoopSound hum"));
        // A second loop on the busy main source changes nothing visible, so the output is empty.
        Assert.Equal("", Run("GGAudioPlayer.PlayLoopSound beam1"));
        // The arguments are clip, delay and name; a named loop plays on a new child,
        // LoopSoundObject_x.
        Assert.Contains("LoopSoundObject_x: playing beam1, loop True", Run("GGAudioPlayer.PlayLoopSound beam1 0 x"));
        Assert.Equal("", Run("GGAudioPlayer.StopLoopSound nosuch"));
        // Stopping a named loop destroys its object, which Look reports as gone.
        Assert.Contains("LoopSoundObject_x: gone", Run("GGAudioPlayer.StopLoopSound x"));
        Assert.Contains("LoopSoundObject_x: playing hum", Run("GGAudioPlayer.PlayLoopSound hum 0 x"));
        Assert.Contains("loopSoundSource: stopped", Run("GGAudioPlayer.StopLoopSound"));
    }

    [Fact]
    public void DelayedLoopStartsAfterItsDelayUnlessStopped()
    {
        // With a 1 s delay, five frames of 0.1 s start nothing, and the six frames that follow
        // cross the delay.
        Assert.Equal("", Run("GGAudioPlayer.PlayLoopSound hum 1", "wait 0.5"));
        Assert.Contains("loopSoundSource: playing hum", Run("wait 0.6"));
        // Stopping within the delay cancels the pending start.
        Run("GGAudioPlayer.StopLoopSound", "GGAudioPlayer.PlayLoopSound hum 1", "GGAudioPlayer.StopLoopSound");
        Assert.Equal("", Run("wait 2"));
    }

    [Fact]
    public void MuteReachesTheSourcesPitchTheMainLoopAndVolumeEveryLoop()
    {
        Run("GGAudioPlayer.PlayLoopSound hum", "GGAudioPlayer.PlayLoopSound beam1 0 x");
        AudioSource own = scene.audio.transform.Cast<Transform>().Last().gameObject.GetComponent<AudioSource>();
        Run("GGAudioPlayer.MuteSounds true", "GGAudioPlayer.SetLoopPitch 2", "GGAudioPlayer.SetLoopVolume 0.5");
        Assert.True(scene.audio.oneShotSoundsSource.mute && scene.audio.loopSoundSource.mute);
        Assert.Equal((2f, 0.5f), (scene.audio.loopSoundSource.pitch, scene.audio.loopSoundSource.volume));
        // The named loop's source stays unmuted and keeps pitch 1, but takes the new volume.
        Assert.Equal((false, 1f, 0.5f), (own.mute, own.pitch, own.volume));
        Assert.Contains("mute False", Run("GGAudioPlayer.MuteSounds false"));
    }
}

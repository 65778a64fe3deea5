/*
 * Tests of GameOptions' settings file in the game's temp folder, the intro, level loading through
 * LevelInfo and LoadLevel, spawn points chosen from the previous and loaded level, and the level
 * exit. Restart starts a new Host on the same folder, so settings written by one run are read by
 * the next. Tests that need the intro use new Game() directly; the rest start from Game.InLevel.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Settings, intro, level loading, spawn points and the level exit.</summary>
public class LevelTests
{
    static string Config(Game g) => Path.Combine(g.Dir, "Config.ini");

    [Fact]
    public void SettingsWrittenByWriteConfigAreReadBackAndApplied()
    {
        // GameOptions writes and reads the settings file relative to the data folder that
        // Config(g) points at.
        using var g = new Game();
        GameOptions o = Game.Get<GameOptions>("Controller");
        o.Vol = 0.3f;
        o.SFXvol = 0.6f;
        o.AA = 2;
        o.MouseSensitivity = 4.5f;
        o.PlayerKeys = new[] { 1, 2, 3, 4, 5, 7, 8, 9, 10 };
        o.cRes = 2;
        o.WriteConfig("Config.ini");
        g.Restart();
        o = Game.Get<GameOptions>("Controller");
        Assert.Equal((0.3f, 0.6f, 2, 4.5f), (o.Vol, o.SFXvol, o.AA, o.MouseSensitivity));
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 7, 8, 9, 10 }, o.PlayerKeys);
        // cRes 2 selects 1280x720.
        Assert.Equal((1280, 720), (Screen.width, Screen.height));
        // The stored AA is applied only once the intro ends between 4.9 s and 5.1 s: setting 2
        // gives 4x antialiasing.
        g.Do("wait 4.9");
        Assert.Equal(0, QualitySettings.antiAliasing);
        g.Do("wait 0.2");
        Assert.Equal(4, QualitySettings.antiAliasing);
        Assert.True(Game.Get<MainMenu>("IntroCam").EndTime > 0);
    }

    [Fact]
    public void SettingsFileIsRewrittenWhenMissingOfAnotherVersionOrShort()
    {
        using var g = new Game();
        string file = Config(g);
        string[] written = File.ReadAllLines(file);
        // A fresh start writes 16 lines, with the version on the first.
        Assert.Equal(16, written.Length);
        string version = written[0];

        // A file of another version is replaced by the defaults, for example Vol 0.8, and
        // rewritten to match the first file exactly.
        File.WriteAllLines(file, new[] { "another version", "800", "600", "0.1" });
        g.Restart();
        Assert.Equal(0.8f, Game.Get<GameOptions>("Controller").Vol);
        Assert.Equal(written, File.ReadAllLines(file));

        // A short file of the right version keeps the values it has (800x600, volume 0.1), takes
        // the key array below, and is padded back to 16 lines.
        File.WriteAllLines(file, new[] { version, "800", "600", "0.1", "0.2", "1", "3", "40", "41" });
        g.Restart();
        GameOptions o = Game.Get<GameOptions>("Controller");
        Assert.Equal(new[] { 85, 67, 89, 70, 108, 6, 109, 72, 71 }, o.PlayerKeys);
        Assert.Equal((800, 600, 0.1f), (Screen.width, Screen.height, o.Vol));
        Assert.Equal(16, File.ReadAllLines(file).Length);

        // An unparsable height makes the whole file fall back to defaults, width 1024 included.
        File.WriteAllLines(file, new[] { version, "800", "six hundred" });
        g.Restart();
        Assert.Equal(1024, Screen.width);
        Assert.Equal(written, File.ReadAllLines(file));
        // FileShare.None throws if any handle on the file is still open, so this proves the reads
        // and writes closed it.
        new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
    }

    [Fact]
    public void IntroFadesInThenOutIntoDeepTree()
    {
        using var g = new Game();
        // At 1 s the logo is fully opaque; it fades to half by 1.5 s.
        g.Do("wait 1");
        Assert.NotNull(Game.Drawn("Logo"));
        Assert.Equal(1, StandIn.Drawn.Last().Alpha, 2);
        g.Do("wait 0.5");
        Assert.Equal(0.5f, StandIn.Drawn.Last().Alpha, 1);
        g.Do("wait 3");
        Assert.Equal(2, StandIn.Drawn.Count);
        g.Do("wait 1");
        Assert.InRange(StandIn.Drawn.Last().Alpha, 0.2f, 0.8f);
        // At 5.5 s the fade is partway and level 0 is still loaded; Deep Tree loads by 6.1 s,
        // which Game.InLevel's 7 s covers.
        Assert.Equal(0, Application.loadedLevel);
        string screen = g.Do("wait 0.6");
        Assert.Contains("Scene 1 loaded: Deep Tree", screen);
        Assert.Equal("Deep Tree", Game.Get<LevelInfo>("Controller").CurrentLevel);
        Assert.Equal(g.Hud.SpawnPoints[2].rotation, g.Player.rotation);
        foreach (string label in new[] { "Stick: 10", "Wood: 5", "Metal: 2", "Food: 0", "Antidote: 0", "Satchel: 0/30" })
            Assert.Contains("Label: " + label, screen);
    }

    [Fact]
    public void LevelInfoLoadsAndNamesLevelsButNotTheCurrentOne()
    {
        using var g = Game.InLevel();
        LevelInfo info = Game.Get<LevelInfo>("Controller");
        GameObject controller = info.gameObject, player = g.Player.gameObject;
        // Loading the current level through LevelInfo does nothing, so the player survives.
        info.LoadALevel(1);
        g.Do("wait 0.02");
        Assert.True(player);
        info.LoadALevel(4);
        Assert.Contains("Scene 4 loaded: Oasis", g.Do("wait 0.02"));
        Assert.Equal(("Oasis", "Deep Tree"), (info.CurrentLevel, info.PreviousLevel));
        // Loading Oasis destroys the old player but keeps the controller, the only object found
        // with the GameController tag.
        Assert.False(player);
        Assert.True(controller);
        Assert.Same(controller, GameObject.FindWithTag("GameController"));
    }

    [Fact]
    public void LoadLevelComponentReloadsEvenTheCurrentLevel()
    {
        using var g = Game.InLevel();
        var loader = new GameObject("Loader").AddComponent<LoadLevel>();
        g.Do("wait 0.02");
        // Unlike LevelInfo, LoadLevel reloads the current level, with previous and current both
        // Deep Tree.
        loader.LoadALevel(1);
        Assert.Contains("Scene 1 loaded", g.Do("wait 0.02"));
        Assert.Equal(("Deep Tree", "Deep Tree"), (loader.CurrentLevel, loader.PreviousLevel));
        loader.LoadALevel(3);
        g.Do("wait 0.02");
        Assert.Equal(("Canyon", 3), (loader.CurrentLevel, Application.loadedLevel));
        loader.LoadALevel(4);
        g.Do("wait 0.02");
        // LoadLevel names level 4 "Main Menu", where LevelInfo names it "Oasis"; the loader
        // survives every load.
        Assert.Equal(("Main Menu", "Canyon", 4), (loader.CurrentLevel, loader.PreviousLevel, Application.loadedLevel));
        Assert.True(loader);
    }

    [Fact]
    public void SpawnPointFollowsTheCurrentAndPreviousLevel()
    {
        using var g = Game.InLevel();
        LevelInfo info = Game.Get<LevelInfo>("Controller");
        // previous level, level loaded, spawn point (-1: left where the scene placed the player)
        foreach (var (previous, level, point) in new[] {
            ("Rocky Mountains", 1, 0), ("Canyon", 1, 1), ("Oasis", 1, 2), ("Deep Tree", 2, 0), ("Canyon", 2, 1),
            ("Rocky Mountains", 3, 0), ("Deep Tree", 3, 1), ("Oasis", 3, 2), ("Canyon", 4, 0), ("Deep Tree", 4, -1) })
        {
            // Setting CurrentLevel before loading makes it the previous level that picks the spawn
            // point.
            info.CurrentLevel = previous;
            info.LoadALevel(level);
            g.Do("wait 0.02");
            Quaternion expected = point < 0 ? Quaternion.Euler(0, 45, 0) : g.Hud.SpawnPoints[point].rotation;
            // Forward vectors are compared rather than quaternions, so q and -q count as the same
            // rotation.
            Assert.True(Vector3.Distance(expected * Vector3.forward, g.Player.rotation * Vector3.forward) < 1e-3f, $"{previous} to {level}");
        }
    }

    [Fact]
    public void ExitSavesHungerFadesAndLoadsTheNextLevelOnce()
    {
        using var g = Game.InLevel();
        g.Do("wait 1", "turn -90");
        Assert.NotNull(Game.Drawn("Travel to Rocky Mountains"));
        // Activating the exit copies HUD hunger into the equipment, aims at level 2 and pauses
        // both HUD and Arm.
        g.Do("press Mouse1");
        HUD hud = g.Hud;
        Assert.Equal(hud.HungerLevel, g.Equip.HungerLevel, 1);
        Assert.Equal(2, hud.LevelToLoad);
        Assert.True((bool)Game.Field(hud, "Paused"));
        Assert.True((bool)Game.Field(Game.Get<Arm>("Player"), "Paused"));
        float endTime = (float)Game.Field(hud, "EndTime");
        // A second activation and setLoadLevel(3) change neither the target nor EndTime, so the
        // level loads once.
        Game.Get<LoadNewLevel>("Exit").Activated(g.Equip);
        hud.setLoadLevel(3);
        Assert.Equal((2, endTime), (hud.LevelToLoad, (float)Game.Field(hud, "EndTime")));
        g.Do("wait 0.5");
        // Half a second in, the music has dropped below 0.6 and the screen fade is partway; the
        // level loads by 1 s, at spawn point 0.
        Assert.True(Game.Get<RndAudio>("AudioParent").aud[0].volume < 0.6f);
        Assert.InRange(StandIn.Drawn.Last().Alpha, 0.3f, 0.9f);
        Assert.Contains("Scene 2 loaded: Rocky Mountains", g.Do("wait 0.5"));
        Assert.Equal(g.Hud.SpawnPoints[0].rotation, g.Player.rotation);
    }
}

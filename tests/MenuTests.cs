/*
 * Tests of the pause menu driven by Escape and clicks, the inventory's arrow crafting and
 * discarding, and the options screen's volume, key and display settings. Menu entries draw as
 * labels first and turn into buttons after about 0.6 s, so every step that clicks waits that long.
 * Settings changes stay on screen until Save, which applies them to GameOptions and the Config.ini
 * file.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The pause menu, the inventory and the options.</summary>
public class MenuTests
{
    /// <summary>
    /// Opens the pause menu and waits until its entries are clickable.
    /// </summary>
    static Game InMenu()
    {
        Game g = Game.InLevel();
        g.Do("press Escape", "wait 0.6");
        return g;
    }

    [Fact]
    public void EscapeOpensThePauseMenuAndContinueAndLeaveWork()
    {
        using var g = Game.InLevel();
        g.Do("press Escape");
        Assert.True(g.Hud.MenuScreenActive);
        Assert.True((bool)Game.Field(g.Hud, "Paused"));
        // Entries are plain labels at first, so early clicks do nothing.
        Assert.Equal("Label", Game.Drawn("Continue").Kind);
        g.Do("wait 0.6");
        foreach (string button in new[] { "Inventory", "Continue", "Options", "Leave" })
            Assert.Equal("Button", Game.Drawn(button).Kind);
        g.Do("click Continue");
        Assert.False(g.Hud.MenuScreenActive);
        Assert.False((bool)Game.Field(g.Hud, "Paused"));
        // A second Escape closes the menu again.
        g.Do("wait 0.6", "press Escape", "press Escape");
        Assert.False(g.Hud.MenuScreenActive);
        g.Do("press Escape", "wait 0.6");
        Assert.Contains("The game has quit.", g.Do("click Leave"));
        // Leave makes the Host report that the game has quit and end.
        Assert.True(g.Host.Done);
    }

    [Fact]
    public void EscapeClosesAnOpenContainerFirstTakeScreenThenContainer()
    {
        using var g = Game.InLevel();
        g.Do("press Mouse1", "wait 0.4", "click Acquire");
        Assert.True((bool)Game.Field(g.Hud, "TakeScreenActive"));
        // The first Escape closes only the take screen, the second closes the container, and
        // neither opens the pause menu.
        g.Do("press Escape");
        Assert.False((bool)Game.Field(g.Hud, "TakeScreenActive"));
        Assert.True(g.Equip.OpenContainer);
        g.Do("press Escape");
        Assert.False(g.Equip.OpenContainer);
        Assert.False(g.Hud.MenuScreenActive);
        Assert.False((bool)Game.Field(g.Hud, "Paused"));
    }

    [Fact]
    public void InventoryCreatesArrowsBySliderRulesAndDiscards()
    {
        using var g = InMenu();
        PlayerEquipment e = g.Equip;
        e.Items = new[] { 10, 3, 2, 2, 4, 0, 0 };
        g.Do("click Inventory");
        // Slider 0 starts at 0 within 0..8.
        Assert.Equal("0 of 0..8", StandIn.Drawn.Find(x => x.Slider == 0).Text);
        // Sticks are shared: wood 5 with stick 6 leaves stick 10-5=5, then the quiver room 8 gives stick 3.
        g.Do("slide 0 6", "slide 1 5", "wait 0.02");
        Assert.NotNull(Game.Drawn("Stick:  3"));
        // Metal 2 over the room: the larger other count, wood, gives way: 8-3-2=3.
        g.Do("slide 2 2", "wait 0.02");
        Assert.NotNull(Game.Drawn("Wood:  3"));
        Assert.NotNull(Game.Drawn("Metal:  2"));
        g.Do("click Create");
        Assert.Equal(new[] { 13, 8, 4 }, e.Ammo);
        Assert.Equal(new[] { 4, 0, 0, 0, 4, 0, 0 }, e.Items);
        Assert.Equal(8, e.CurrentLoad);

        // Bone is 0 after crafting, so no discard entry appears.
        g.Do("click Bone");
        Assert.Null(Game.Drawn("Discard Bone"));
        // The slider asks for 9 but is held at the 4 rocks owned; discarding 3 leaves 1.
        g.Do("click Rock", "slide 0 9", "wait 0.02");
        Assert.NotNull(Game.Drawn("Discard Rock"));
        Assert.NotNull(Game.Drawn("4"));
        g.Do("click Cancel", "click Rock", "slide 0 3", "click Discard");
        Assert.Equal(1, e.Items[4]);
        g.Do("wait 0.02");
        Assert.NotNull(Game.Drawn("Satchel  5/30"));
        g.Do("click Menu", "wait 0.6");
        Assert.Equal("Button", Game.Drawn("Options").Kind);
    }

    [Fact]
    public void OptionsSaveVolumeAndKeysRefuseBoundKeysAndRevertResolution()
    {
        using var g = InMenu();
        GameOptions o = Game.Get<GameOptions>("Controller");
        RndAudio music = Game.Get<RndAudio>("AudioParent");
        g.Do("click Options", "slide 0 0.4", "slide 1 0.5");
        // Volume sliders apply at once, and the music source follows Vol.
        Assert.Equal((0.4f, 0.5f), (o.Vol, o.SFXvol));
        Assert.Equal(0.4f, music.aud[0].volume, 3);
        g.Do("click Default");
        Assert.Equal((0.8f, 1f), (o.Vol, o.SFXvol));
        // W is already bound, so the control at index 4 stays waiting; G is free and accepted,
        // ending the wait at -1.
        g.Do("slide 0 0.4", "click Control", "click mouse 0", "press W");
        Assert.Equal(4, g.Player.GetComponent<MenuScript>().ActiveControl);
        g.Do("press G");
        Assert.Equal(-1, g.Player.GetComponent<MenuScript>().ActiveControl);
        // The new key is only stored on Save.
        Assert.Equal(108, o.PlayerKeys[4]);
        g.Do("click Save");
        Assert.Equal((int)KeyCode.G, o.PlayerKeys[4]);
        string[] saved = File.ReadAllLines(Path.Combine(g.Dir, "Config.ini"));
        // Volume sits on line index 3 and the fifth key on index 11 of the saved file.
        Assert.Equal(("0.4", ((int)KeyCode.G).ToString()), (saved[3], saved[11]));

        // Cancel discards the slider change.
        g.Do("wait 0.6", "click Options", "slide 0 0.9", "click Cancel");
        Assert.Equal(0.4f, o.Vol);

        g.Do("wait 0.6", "click Options", "click Display", "click 800x600", "click Save", "wait 0.02");
        Assert.Equal(800, Screen.width);
        Assert.NotNull(Game.Drawn("Accept changes?"));
        // The new resolution reverts to 1024 wide if unconfirmed after about 15 s, and cRes
        // returns to 1.
        g.Do("wait 14.8");
        Assert.Equal(800, Screen.width);
        g.Do("wait 0.4");
        Assert.Equal(1024, Screen.width);
        Assert.Equal(1, o.cRes);

        // Yes keeps the new resolution; No reverts to the one in use before.
        g.Do("click 1280x720", "click Save", "wait 1.3", "click Yes");
        Assert.Equal((1280, 2), (Screen.width, o.cRes));
        g.Do("wait 0.6", "click Options", "click Display", "click 800x600", "click Save", "wait 1.3", "click No");
        Assert.Equal((1280, 2), (Screen.width, o.cRes));
        g.Do("click 1280x720", "click 8xAA", "click Save");
        // AA setting 3 gives 8x antialiasing.
        Assert.Equal((8, 3), (QualitySettings.antiAliasing, o.AA));
    }
}

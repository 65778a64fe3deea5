/*
 * Tests of the HUD and the PlayerEquipment around it: interaction prompts and activation, the
 * container and take screens, ContainerPickup's amount rules, ArrowPickup, the message list, the
 * info pane's styles, hunger and poison timing, eating and the antidote, and the Reemen toxin
 * cloud. Most steps drive the Host with commands and then inspect StandIn.Drawn, the GUI entries
 * drawn in the last frame, or private HUD fields through Game.Field. Fixed seed 1 from
 * Game.InLevel keeps the random container amounts repeatable.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Interaction, containers, pickups, messages, the info pane, hunger,
/// poison, eating, the antidote and the toxin cloud.</summary>
public class HudTests
{
    [Fact]
    public void InteractionTextFadesInAndReleasingInteractActivates()
    {
        using var g = Game.InLevel();
        // Facing 45 degrees away shows no interaction box; the next 45 degrees face the arrows.
        g.Do("turn 45", "wait 0.6");
        Assert.DoesNotContain(StandIn.Drawn, e => e.Style == g.Hud.HUDskin.box);
        g.Do("turn 45");
        // The prompt starts almost transparent and is fully opaque after 0.5 s.
        Assert.InRange(Game.Drawn("Pick up arrows").Alpha, 0, 0.1f);
        g.Do("wait 0.5");
        Assert.Equal(1, Game.Drawn("Pick up arrows").Alpha);
        g.Do("press Mouse1");
        Assert.Equal(15, g.Equip.Ammo[0]);
        Assert.Null(GameObject.Find("Arrows"));

        g.Do("turn -90");
        InteractScript text = Game.Get<InteractScript>("Container");
        // With empty prompt text the container cannot be opened.
        text.HUDtext = string.Empty;
        g.Do("press Mouse1");
        Assert.False(g.Equip.OpenContainer);
        text.HUDtext = "Search";
        // Right after Exit, a new press is ignored; after 0.3 s the container opens again.
        g.Do("press Mouse1", "wait 0.3", "click Exit", "press Mouse1");
        Assert.False(g.Equip.OpenContainer);
        g.Do("wait 0.3", "press Mouse1");
        Assert.True(g.Equip.OpenContainer);
    }

    [Fact]
    public void ContainerScreenTakesAllOrAnAcquiredAmountAndExits()
    {
        using var g = Game.InLevel();
        PlayerEquipment e = g.Equip;
        ContainerPickup cache = Game.Get<ContainerPickup>("Container");
        // Slot 0 holds nothing, so the screen starts on the slot with 4, the Bone entry, as the
        // "+4 Bone" message confirms.
        cache.Amounts = new[] { 0, 4, 6, 2, 1 };
        g.Do("press Mouse1", "wait 0.3");
        Assert.True((bool)Game.Field(g.Hud, "Paused"));
        Assert.NotNull(Game.Drawn("Supply cache"));
        Assert.NotNull(Game.Drawn("Amount: 4"));
        g.Do("click All");
        Assert.Equal((4, 0, 4), (e.Items[1], cache.Amounts[1], e.CurrentLoad));
        Assert.Equal("+4 Bone", g.NewestMessage);
        g.Do("wait 0.02");
        Assert.NotNull(Game.Drawn("Amount: 6"));
        // With capacity 8 and a load of 4, taking all 6 does not fit, so nothing of it is taken
        // and a message explains why.
        e.Capacity = 8;
        g.Do("click All");
        Assert.Equal("Not enough capacity", g.NewestMessage);
        Assert.Equal(0, e.Items[4]);

        // The slider asks for 9 but is held at the free capacity, 8 - 4 = 4, which leaves 0.
        g.Do("click Acquire", "slide 0 9", "wait 0.02");
        Assert.NotNull(Game.Drawn("Rock:  4"));
        Assert.NotNull(Game.Drawn("Capacity:  0"));
        // Exit does nothing while the take screen is open.
        g.Do("click Exit");
        Assert.True(e.OpenContainer);
        g.Do("click Acquire");
        // Cache slot 2 falls from 6 to 2 and the load reaches capacity 8.
        Assert.Equal((4, 2, 8), (e.Items[4], cache.Amounts[2], e.CurrentLoad));
        Assert.Equal("+4 Rock", g.NewestMessage);
        g.Do("wait 0.3", "click Acquire", "click Cancel");
        Assert.False((bool)Game.Field(g.Hud, "TakeScreenActive"));
        g.Do("wait 0.3", "click Exit");
        Assert.False(e.OpenContainer);
        Assert.False((bool)Game.Field(g.Hud, "Paused"));
    }

    [Fact]
    public void ContainerAmountsFollowTheirRules()
    {
        using var g = Game.InLevel();
        ContainerPickup c = new GameObject("Box").AddComponent<ContainerPickup>();
        // Sixty types with empty Amounts and RndAmounts make Start draw each amount at random in
        // 1..9; CurrentAmount is their sum.
        c.Types = Enumerable.Range(0, 60).ToArray();
        c.Amounts = c.RndAmounts = new int[0];
        c.Start();
        Assert.All(c.Amounts, a => Assert.InRange(a, 1, 9));
        Assert.Equal(c.Amounts.Sum(), c.CurrentAmount);
        // A RndAmounts entry of 2 limits that slot to 0 or 1; with sixty slots and seed 1, at
        // least one is 1.
        c.RndAmounts = Enumerable.Repeat(2, 60).ToArray();
        c.Start();
        Assert.All(c.Amounts, a => Assert.InRange(a, 0, 1));
        Assert.Contains(1, c.Amounts);
        c.UseRandAmount = false;
        c.Amounts = Enumerable.Repeat(7, 60).ToArray();
        c.Start();
        Assert.All(c.Amounts, a => Assert.Equal(7, a));
        // With random amounts off, Amounts shorter than Types is resized to the sixty types.
        c.Amounts = new[] { 7 };
        c.Start();
        Assert.Equal(60, c.Amounts.Length);
    }

    [Fact]
    public void ArrowPickupAddsWhatFitsPushesItsParentAndEnds()
    {
        using var g = Game.InLevel();
        PlayerEquipment e = g.Equip;
        var body = new GameObject("Body");
        Rigidbody rb = body.AddComponent<Rigidbody>();
        rb.useGravity = false;
        Transform stuck = Game.StuckArrow(1, body.transform);
        stuck.position = new Vector3(0, 0, 1);
        ArrowPickup pickup = stuck.GetComponent<ArrowPickup>();
        pickup.Amount = 5;
        // Ammo totals 10 + 8 + 0 = 18 against ArrowMax 20, so only 2 of the pickup's 5 fit, and
        // they go to slot 1, the stuck arrow's type.
        e.Ammo = new[] { 10, 8, 0 };
        e.ArrowMax = 20;
        g.Do("wait 0.02");
        pickup.Activated(e);
        Assert.Equal((10, 10, 3), (e.Ammo[0], e.Ammo[1], pickup.Amount));
        Assert.Equal("+2 arrow", g.NewestMessage);
        pickup.Activated(e);
        Assert.Equal("Quiver is full", g.NewestMessage);
        e.Ammo = new[] { 0, 0, 0 };
        // With empty quivers all 3 are taken, the parent's rigidbody is pushed along z, and the
        // pickup is destroyed the next frame.
        pickup.Activated(e);
        Assert.Equal(3, e.Ammo[1]);
        Assert.Equal(21.5879f, rb.velocity.z, 3);
        g.Do("wait 0.02");
        Assert.False(pickup);

        Transform other = Game.StuckArrow();
        // An EndArrow message also destroys a stuck arrow.
        other.SendMessage("EndArrow");
        g.Do("wait 0.02");
        Assert.False(other);
    }

    [Fact]
    public void MessagesShowNewestFirstAtMostFiveForFiveSeconds()
    {
        using var g = Game.InLevel();
        // All six messages are added at the current time; only the newest five are drawn, newest
        // first.
        for (int i = 1; i <= 6; i++) g.Equip.AddMessage("m" + i, Time.time);
        g.Do("wait 0.25");
        var shown = StandIn.Drawn.Where(d => d.Text.StartsWith("m")).ToList();
        Assert.Equal(new[] { "m6", "m5", "m4", "m3", "m2" }, shown.Select(d => d.Text));
        // At 0.25 s the newest is about half faded in.
        Assert.Equal(0.5f, shown[0].Alpha, 1);
        g.Do("wait 4.5");
        // After 4.75 s it is fading out, and it is gone after 5.05 s.
        Assert.InRange(Game.Drawn("m6").Alpha, 0.1f, 0.9f);
        g.Do("wait 0.3");
        Assert.Null(Game.Drawn("m6"));
    }

    [Fact]
    public void InfoPaneHighlightsTheEquippedAmmoAndStylesTheHungerBar()
    {
        using var g = Game.InLevel();
        g.Equip.Items[5] = 3;
        g.Equip.CurrentLoad = 3;
        g.Do("wait 0.02");
        // The equipped ammo's label uses style 10 and the others style 7; Satchel shows
        // CurrentLoad against capacity 30.
        Assert.Contains("Label: Stick: 10 [HUDskin 10]", g.Screen);
        Assert.Contains("Label: Wood: 5 [HUDskin 7]", g.Screen);
        Assert.Contains("Label: Food: 3 [HUDskin 7]", g.Screen);
        Assert.Contains("Label: Satchel: 3/30", g.Screen);
        Assert.Contains("Texture: HUDskin 9 normal", g.Screen);
        // Immune switches the hunger bar texture to active; press 2 moves the highlight to Wood.
        g.Hud.Immune = true;
        g.Do("press 2");
        Assert.Contains("Label: Wood: 5 [HUDskin 10]", g.Screen);
        Assert.Contains("Texture: HUDskin 9 active", g.Screen);
        g.Hud.poisoned = 8;
        g.Do("wait 0.02");
        GuiEntry bar = StandIn.Drawn.Single(d => d.Text == "HUDskin 9 hover");
        // The bar height is HungerLevel percent of the screen height, so hunger 50 gives half the
        // screen.
        Assert.Equal(Screen.height * g.Hud.HungerLevel / 100, bar.Rect.height, 1);
    }

    [Fact]
    public void HungerDrainsFasterWhenPoisonedAndStarvingReloadsLevelOne()
    {
        using var g = Game.InLevel();
        HUD hud = g.Hud;
        float start = hud.HungerLevel;
        g.Do("wait 1");
        // Hunger drains 0.16 per second normally and 1.28, eight times as fast, while poisoned.
        Assert.Equal(0.16f, start - hud.HungerLevel, 2);
        g.Player.SendMessage("Poisoned");
        Assert.Equal(8, hud.poisoned);
        start = hud.HungerLevel;
        g.Do("wait 1");
        Assert.Equal(1.28f, start - hud.HungerLevel, 2);
        g.Do("wait 24.1");
        // After another 24.1 s poisoned is back to 1, the unpoisoned value.
        Assert.Equal(1, hud.poisoned);

        hud.Immune = true;
        // Poisoned has no effect while Immune, and immunity is over within 10 s.
        hud.Poisoned();
        Assert.Equal(1, hud.poisoned);
        g.Do("wait 10");
        Assert.False(hud.Immune);
        // PauseIt toggles: poison is ignored while paused, and the second call resumes.
        hud.PauseIt();
        hud.Poisoned();
        Assert.Equal(1, hud.poisoned);
        hud.PauseIt();

        g.Equip.Items[0] = 5;
        // Starving clears all seven item counts, marks the level "Starved", and about 1.1 s later
        // reloads Deep Tree at spawn point 2 with full hunger.
        hud.HungerLevel = 0.001f;
        g.Do("wait 0.02");
        Assert.True(hud.Starved);
        Assert.Equal(new int[7], g.Equip.Items);
        Assert.Equal("Starved", Game.Get<LevelInfo>("Controller").CurrentLevel);
        Assert.Contains("Scene 1 loaded: Deep Tree", g.Do("wait 1.1"));
        Assert.Equal(("Deep Tree", "Starved"), (Game.Get<LevelInfo>("Controller").CurrentLevel, Game.Get<LevelInfo>("Controller").PreviousLevel));
        Assert.Equal(g.Hud.SpawnPoints[2].rotation, g.Player.rotation);
        Assert.Equal(100, g.Hud.HungerLevel, 1);
    }

    [Fact]
    public void EatRefillsHungerAndAntidoteCuresAndGivesTenSecondsOfImmunity()
    {
        using var g = Game.InLevel();
        HUD hud = g.Hud;
        g.Equip.Items[5] = 2;
        g.Equip.Items[6] = 1;
        hud.HungerLevel = 40;
        // F eats one food and refills hunger to 100; E spends the antidote, sets poisoned back to
        // 1 and gives immunity.
        g.Do("press F");
        Assert.Equal(100, hud.HungerLevel, 1);
        Assert.Equal((1, 2), (g.Equip.Items[5], g.Equip.CurrentLoad));
        hud.Poisoned();
        g.Do("press E");
        Assert.Equal((1f, true, 0, 1), (hud.poisoned, hud.Immune, g.Equip.Items[6], g.Equip.CurrentLoad));
        g.Do("wait 9.8");
        // Immunity still holds at 9.8 s and has ended by 10 s.
        hud.Poisoned();
        Assert.Equal(1, hud.poisoned);
        g.Do("wait 0.2");
        hud.Poisoned();
        Assert.Equal(8, hud.poisoned);
        // E with no antidote leaves the poison as it is.
        g.Do("press E");
        Assert.Equal(8, hud.poisoned);
        g.Equip.Items[5] = 0;
        hud.HungerLevel = 50;
        // F with no food leaves hunger draining only by the frame's time.
        g.Do("press F");
        Assert.InRange(hud.HungerLevel, 49, 50);
    }

    [Fact]
    public void ToxinCloudRisesGrowsAndPoisonsThePlayerInside()
    {
        using var g = Game.InLevel();
        Transform toxin = Game.Get<ReemenBrain>("Reemen").toxin;
        // The cloud starts 4 units to the player's side.
        var cloud = ((Transform)Object.Instantiate(toxin, g.Player.position + new Vector3(4, 0, 0), Quaternion.identity)).GetComponent<ReemenToxin>();
        cloud.Player = g.Player;
        g.Do("wait 0.02");
        // After one frame the cloud has risen and its sphere radius is 1.
        Assert.Equal(0.52532f, cloud.transform.position.y, 4);
        Assert.Equal(1, ((SphereCollider)cloud.collider).radius);
        g.Do("wait 1");
        // One second in, the player is still unpoisoned; by 1.6 s the cloud poisons the player,
        // setting poisoned to 8.
        Assert.Equal(1, g.Hud.poisoned);
        g.Do("wait 0.6");
        Assert.Equal(8, g.Hud.poisoned);
        g.Do("wait 1.5");
        Assert.Equal(9, (float)Game.Field(cloud, "toxDist"), 3);
    }
}

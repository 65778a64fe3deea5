/*
 * Tests of the player's bow: the Arm's draw, release and reload timing, ammo slot choice on
 * PlayerEquipment, an Arrow's flight and what a hit sends to its target, and ArrowTrack's limit on
 * stuck arrows. Flying finds the one arrow in flight, and each test destroys a fired arrow before
 * firing again, because SingleOrDefault throws if two are in the air. Timings are steps of the
 * Host's "wait" and "hold" commands.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The bow, the ammo choice, arrow flight and hits, and the arrow limit.</summary>
public class BowTests
{
    /// <summary>
    /// Records the three messages a hit delivers, in the order the test reads them: the stuck arrow
    /// and the struck transform, the velocity passed on, and the damage.
    /// </summary>
    public class Target : MonoBehaviour
    {
        public Transform[] added;
        public Vector3 velocity;
        public float damage;
        public void ArrowAdd(Transform[] arrow) => added = arrow;
        public void ArrowVel(Vector3 v) => velocity = v;
        public void BeenHit(float d) => damage = d;
    }

    /// <summary>
    /// The `a =&gt; a` predicate uses Unity's bool conversion to skip roots with no Arrow; returns
    /// null when nothing is in flight.
    /// </summary>
    static Arrow Flying() => StandIn.Roots.Select(r => r.GetComponent<Arrow>()).SingleOrDefault(a => a);

    [Fact]
    public void HoldingFireDrawsAndALongEnoughReleaseFires()
    {
        using var g = Game.InLevel();
        Arm arm = Game.Get<Arm>("Player");
        g.Do("hold Mouse0 1");
        // A full one-second draw fires and spends one arrow of slot 0.
        Assert.Equal(9, g.Equip.Ammo[0]);
        Arrow arrow = Flying();
        Assert.Equal(40, arrow.rigidbody.velocity.z, 1);
        Assert.Same(g.Player, arrow.Player);
        AudioSource audio = g.Player.GetComponent<AudioSource>();
        Assert.Equal((arm.Woosh, 1f, true), (audio.clip, audio.volume, audio.isPlaying));
        // Reloaded turns false on firing and turns true between 0.9 s and 1.1 s later.
        Assert.False((bool)Game.Field(arm, "Reloaded"));
        Object.Destroy(arrow.gameObject);
        g.Do("wait 0.9");
        Assert.False((bool)Game.Field(arm, "Reloaded"));
        g.Do("wait 0.2");
        Assert.True((bool)Game.Field(arm, "Reloaded"));

        // A 0.7 s draw is too short: no arrow leaves, no ammo is spent, and no drawn arrow is left
        // under BowSpawn (Skip(1) drops BowSpawn itself).
        g.Do("hold Mouse0 0.7", "wait 1.1");
        Assert.Equal(9, g.Equip.Ammo[0]);
        Assert.Null(Flying());
        Assert.Empty(arm.BowSpawn.GetComponentsInChildren(typeof(Transform)).Skip(1));

        g.Equip.EquippedAmmo = 1;
        g.Equip.Ammo[1] = 1;
        // Escape opens the pause menu during the draw, but releasing still fires slot 1's only
        // arrow.
        g.Do("down Mouse0", "wait 0.8", "press Escape", "up Mouse0");
        Assert.Equal(0, g.Equip.Ammo[1]);
        // The 0.8 s draw gives a speed between 32 and 34, below the full draw's 40.
        Assert.InRange(Flying().rigidbody.velocity.magnitude, 32, 34);
        Object.Destroy(Flying().gameObject);
        // The second Escape closes the menu and 1.1 s allows the reload; slot 1 is now empty, so a
        // full draw fires nothing.
        g.Do("press Escape", "wait 1.1", "hold Mouse0 1");
        Assert.Null(Flying());
    }

    [Fact]
    public void AmmoKeysPickTheSlotUnlessFireIsHeld()
    {
        using var g = Game.InLevel();
        // Keys 1 to 3 and their keypad forms pick zero-based slots 0 to 2; a key pressed while
        // fire is held is ignored.
        g.Do("press 2");
        Assert.Equal(1, g.Equip.EquippedAmmo);
        g.Do("press Keypad3");
        Assert.Equal(2, g.Equip.EquippedAmmo);
        g.Do("press 1");
        Assert.Equal(0, g.Equip.EquippedAmmo);
        g.Do("down Mouse0", "press 3", "up Mouse0");
        Assert.Equal(0, g.Equip.EquippedAmmo);
    }

    [Fact]
    public void ArrowFliesAlongItsVelocityAndAHitLeavesAStuckArrow()
    {
        using var g = Game.InLevel();
        var target = new GameObject("Target");
        target.transform.position = new Vector3(0.2f, 1.4f, 8);
        Rigidbody body = target.AddComponent<Rigidbody>();
        body.useGravity = false;
        // Plate, not the rigidbody parent, holds the collider, so the test can show the stuck
        // arrow lands on the collider's transform.
        Target record = target.AddComponent<Target>();
        var plate = new GameObject("Plate");
        plate.transform.parent = target.transform;
        plate.transform.localPosition = Vector3.zero;
        plate.AddComponent<SphereCollider>();
        g.Do("hold Mouse0 1", "wait 0.04");
        Arrow arrow = Flying();
        // The arrow's up axis points along its velocity to within 1e-3.
        Assert.True(Vector3.Distance(arrow.rigidbody.velocity.normalized, arrow.transform.up) < 1e-3f);
        g.Do("wait 0.2");
        Assert.False(arrow);
        Transform stuck = plate.transform.GetComponentsInChildren(typeof(Transform)).Skip(1).Single().transform;
        Assert.Equal("StuckArrow0(Clone)", stuck.name);
        Assert.Equal(new[] { stuck, plate.transform }, record.added);
        // Round handles the small float error in the recorded z speed; the target's body takes
        // exactly the velocity sent.
        Assert.Equal((1f, 40f), (record.damage, (float)System.Math.Round(record.velocity.z)));
        Assert.Equal(record.velocity, body.velocity);
        Assert.Same(stuck, ((Transform[])Game.Field(Game.Get<ArrowTrack>("Player"), "ArrowsAlive"))[0]);

        Object.Destroy(target);
        g.Do("wait 1.1", "hold Mouse0 1");
        // An arrow moved out to z 1001 is removed within one frame.
        Flying().transform.position = new Vector3(0, 0, 1001);
        g.Do("wait 0.02");
        Assert.Null(Flying());
    }

    [Fact]
    public void ArrowTrackEndsTheOldestPastItsLimitAndResizesAsDocumented()
    {
        using var g = Game.InLevel();
        ArrowTrack track = Game.Get<ArrowTrack>("Player");
        Transform[] a = Enumerable.Range(0, 6).Select(i => Game.StuckArrow()).ToArray();
        // The field is read again on each call because ResetMaxOnScreen can replace the array.
        Transform[] Alive() => (Transform[])Game.Field(track, "ArrowsAlive");
        track.ResetMaxOnScreen(2);
        for (int i = 0; i < 3; i++) g.Player.SendMessage("NewArrow", a[i]);
        g.Do("wait 0.02");
        Assert.Equal((false, true, true), ((bool)a[0], (bool)a[1], (bool)a[2]));
        Assert.Equal(new[] { a[2], a[1] }, Alive());
        track.ResetMaxOnScreen(4);
        // Loc is 2 after growing to 4, matching the two arrows kept, so a3 and a4 fill the slots
        // after them.
        Assert.Equal(2, (int)Game.Field(track, "Loc"));
        track.NewArrow(a[3]);
        track.NewArrow(a[4]);
        Assert.Equal(new[] { a[1], a[2], a[3], a[4] }, Alive());
        track.ResetMaxOnScreen(2);
        Assert.Equal(new[] { a[3], a[4] }, Alive());
        track.NewArrow(a[5]);
        track.ResetMaxOnScreen(1);
        g.Do("wait 0.02");
        Assert.Equal(new[] { a[5] }, Alive());
        // a1 to a4 are all destroyed after one frame once only a5 fits.
        Assert.Equal((false, false, false, false), ((bool)a[1], (bool)a[2], (bool)a[3], (bool)a[4]));
    }
}

/*
 * Tests ambient world behaviour by driving a Game harness: each test opens a game (mostly already
 * in a level), advances simulated time with g.Do("wait ...") and then checks components looked up
 * by object name. Scene roots, prefabs and drawn icons are read and created through StandIn. The
 * using declaration disposes each game when its test ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Ambient music, VolSet, the spawner, random animation, the projector,
/// the render queue and the editor icon.</summary>
public class WorldTests
{
    [Fact]
    public void AmbientMusicCrossfadesToANewClipAndFadesOut()
    {
        using var g = Game.InLevel();
        g.Do("wait 0.1");
        RndAudio music = Game.Get<RndAudio>("AudioParent");
        AudioSource[] aud = music.aud;
        Assert.Contains(aud[0].clip, music.Clips);
        Assert.True(aud[0].isPlaying);
        Assert.Equal(0.8f, aud[0].volume);
        // Seeking to just over a second before the clip's end means the next 0.04 s wait reaches
        // the point where the second source starts.
        aud[0].time = aud[0].clip.length - 1.02f;
        g.Do("wait 0.04");
        Assert.True(aud[1].isPlaying);
        Assert.Contains(aud[1].clip, music.Clips);
        g.Do("wait 0.48");
        // Halfway through the crossfade both sources round to 0.4, half of the starting 0.8;
        // rounding to one decimal absorbs the continuous fade.
        Assert.Equal((0.4f, 0.4f), ((float)System.Math.Round(aud[0].volume, 1), (float)System.Math.Round(aud[1].volume, 1)));
        // Lowering the option volume to 0.5 must change the playing source's level from 0.8 to
        // 0.5.
        Game.Get<GameOptions>("Controller").Vol = 0.5f;
        g.Do("wait 0.6");
        Assert.Equal(0.5f, aud[1].volume);
        music.FadeOut();
        g.Do("wait 0.5");
        // After FadeOut, half the time has passed, so 0.5 has dropped to about 0.25, checked to
        // one decimal place.
        Assert.Equal(0.25f, aud[1].volume, 1);
        g.Do("wait 0.5");
        Assert.Equal(0, aud[1].volume);
    }

    [Fact]
    public void VolSetFadesInAndOutWhenTheLevelExitIsUsed()
    {
        using var g = new Game();
        g.Do("wait 6.1");
        AudioSource source = Game.Get<AudioSource>("Ambience");
        g.Do("wait 0.5");
        // Between 0.3 and 0.5 here, then 0.8 after another 0.6 s, so the fade-in is still in
        // progress at this point.
        Assert.InRange(source.volume, 0.3f, 0.5f);
        g.Do("wait 0.6");
        Assert.Equal(0.8f, source.volume);
        // Turning and clicking uses the level exit; volume must pass back through 0.3 to 0.5 and
        // fall under 0.1 within 0.9 s.
        g.Do("turn -90", "press Mouse1", "wait 0.5");
        Assert.InRange(source.volume, 0.3f, 0.5f);
        g.Do("wait 0.4");
        Assert.InRange(source.volume, 0, 0.1f);
    }

    [Fact]
    public void SpawnerPlacesItemsOnItsPointsThenRemovesItself()
    {
        using var g = Game.InLevel();
        Assert.Null(GameObject.Find("Spawner"));
        var spawned = StandIn.Roots.Where(r => r.name == "Mushroom(Clone)" || r.name == "BerryBush(Clone)").ToList();
        Assert.NotEmpty(spawned);
        // Positions are compared as formatted strings rather than exact float vectors.
        string[] points = { "(6, 0, 6)", "(8, 0, 6)", "(10, 0, 6)", "(12, 0, 6)" };
        Assert.All(spawned, s => Assert.Contains(s.transform.position.ToString(), points));

        var items = new[] { new GameObject("A"), new GameObject("B") };
        foreach (GameObject item in items) StandIn.MakePrefab(item);
        // Builds a spawner with 200 child points, lets 0.02 s pass, checks that it destroyed
        // itself, counts roots by name, then destroys every clone so the next call starts with
        // none.
        Dictionary<string, int> Run(float chance, float[] percentages)
        {
            var spawner = new GameObject("Test spawner");
            for (int i = 0; i < 200; i++) new GameObject("P").transform.parent = spawner.transform;
            Spawn spawn = spawner.AddComponent<Spawn>();
            spawn.SpawnItems = items.Select(i => i.transform).ToArray();
            spawn.Chance = chance;
            spawn.Percentages = percentages;
            g.Do("wait 0.02");
            Assert.False(spawner);
            var counts = StandIn.Roots.GroupBy(r => r.name).ToDictionary(x => x.Key, x => x.Count());
            foreach (GameObject r in StandIn.Roots.Where(r => r.name.EndsWith("(Clone)"))) Object.Destroy(r);
            g.Do("wait 0.02");
            return counts;
        }
        // Chance 100 fills all 200 points; percentages {1, 1} give only A and {0, 1} give only B,
        // while chance 0 spawns nothing.
        Assert.Equal(200, Run(100, new[] { 1f, 1f })["A(Clone)"]);
        Assert.Equal(200, Run(100, new[] { 0f, 1f })["B(Clone)"]);
        Assert.False(Run(0, new float[0]).ContainsKey("A(Clone)"));
        Dictionary<string, int> even = Run(50, new[] { 1f });
        // Chance 50 should fill about 100 of the 200 points, allowed between 70 and 130.
        Assert.InRange(even["A(Clone)"] + even["B(Clone)"], 70, 130);
        Assert.InRange(even["A(Clone)"], 25, 75);
    }

    [Fact]
    public void RandomAnimationStartsAnotherClipWhenOneEnds()
    {
        using var g = Game.InLevel();
        RndAnim bird = Game.Get<RndAnim>("Bird");
        var seen = new HashSet<string>();
        for (int i = 0; i < 250; i++)
        {
            g.Do("wait 0.02");
            // Reads the private current-clip field, which must be playing at every step.
            string clip = (string)Game.Field(bird, "rndClp");
            Assert.True(bird.animation.IsPlaying(clip));
            seen.Add(clip);
        }
        // 250 steps of 0.02 s span 5 s, long enough to see every clip in names at least once.
        Assert.True(seen.Count >= 2);
        Assert.Subset(new HashSet<string>(bird.names), seen);
    }

    [Fact]
    public void ProjectorFollowsItsParentBelowTheOffsetFacingDown()
    {
        using var g = Game.InLevel();
        Transform shadow = GameObject.Find("BlobShadow").transform;
        g.Player.position = new Vector3(3, 0, 4);
        g.Do("turn 90");
        // The parent sits at (3, 0, 4) and the shadow at (3, 1, 4), and turning the player moves
        // neither this position nor the downward facing.
        Assert.Equal(new Vector3(3, 1, 4).ToString(), shadow.position.ToString());
        Assert.True(Vector3.Distance(shadow.rotation * Vector3.forward, -Vector3.up) < 1e-3f);
    }

    [Fact]
    public void MaterialRenderQueueIsSetAtStart()
    {
        using var g = Game.InLevel();
        Assert.Equal(2800, Game.Get<Renderer>("Water").material.renderQueue);
    }

    [Fact]
    public void EditorDrawsTheIconAtTheObjectsPositionAndThePlayerNever()
    {
        using var g = Game.InLevel();
        Assert.Empty(StandIn.Icons);
        var marker = new GameObject("Marker");
        marker.transform.position = new Vector3(1, 2, 3);
        marker.AddComponent<GizmoScript>();
        var spawner = new GameObject("Spawner");
        spawner.transform.position = new Vector3(4, 5, 6);
        spawner.AddComponent<Spawn>();
        StandIn.DrawGizmos();
        // Icons are expected in this order: one at the origin, then one for each new object at its
        // own position.
        Assert.Equal(new[] { Vector3.zero, new Vector3(1, 2, 3), new Vector3(4, 5, 6) }, StandIn.Icons.Select(i => i.position));
        Assert.All(StandIn.Icons, i => Assert.EndsWith(".png", i.icon));
    }
}

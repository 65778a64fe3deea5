/*
 * Each animal scenario here runs once per brain in Brains, on a fresh level from Game.InLevel: an
 * arrow in the head, damage by body part, turning away from rocks, and Reemen's response to a
 * nearby player. The brain is held as dynamic because the three brain types are separate classes
 * with the same member names. Private state such as Running or Avoiding is read by reflection
 * through Game.Field. Part and Clouds look objects up again after each step, since the animal is
 * destroyed and replaced by a rag partway through.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The Eup, Gooba and Reemen brains.</summary>
public class AnimalTests
{
    /// <summary>
    /// GetComponentsInChildren includes the animal itself, and Single throws on zero or several
    /// matches, so a missing or duplicated part name fails at this call.
    /// </summary>
    static Transform Part(Transform animal, string name) =>
        animal.GetComponentsInChildren(typeof(Transform)).Select(c => c.transform).Single(t => t.name == name);

    /// <summary>
    /// Each row pairs the scene object name with its brain component type, so every theory below
    /// runs three times.
    /// </summary>
    public static TheoryData<string, System.Type> Brains => new TheoryData<string, System.Type>
    {
        { "Eup", typeof(EupBrain) }, { "Gooba", typeof(GoobaBrain) }, { "Reemen", typeof(ReemenBrain) }
    };

    /// <summary>
    /// Counts instantiated toxin clouds, which sit at the root under Unity's "(Clone)" suffix.
    /// </summary>
    static int Clouds() => StandIn.Roots.Count(r => r.name == "Toxin(Clone)");

    [Theory]
    [MemberData(nameof(Brains))]
    public void ArrowInTheHeadTurnsTheAnimalIntoItsRag(string name, System.Type brainType)
    {
        using var g = Game.InLevel();
        Transform animal = GameObject.Find(name).transform;
        dynamic brain = animal.GetComponent(brainType);
        // The chained assignment sets all three speeds to zero, so the brain neither walks nor
        // turns while the test positions it.
        brain.WalkSpeed = brain.RunSpeed = brain.RotSpeed = 0f;
        Transform tail = Part(animal, "Tail");
        // The earlier arrow starts on the animal's tail; the assertion below shows it ends up on
        // the rag's tail.
        Transform earlier = Game.StuckArrow(0, tail);
        animal.SendMessage("ArrowAdd", new[] { earlier, tail });
        g.Do("down Mouse0", "wait 1");
        // The animal is placed in front of the player during the one-second draw, facing back, so
        // the released arrow strikes the head as asserted below.
        animal.position = new Vector3(0.2f, 0, 6.7f);
        animal.rotation = Quaternion.Euler(0, 180, 0);
        g.Do("up Mouse0", "wait 0.2");
        // Unity's bool conversion of a component is false once it is destroyed, so this shows the
        // brain is gone.
        Assert.False(animal.GetComponent(brainType));
        Transform rag = GameObject.Find(name + "Rag(Clone)").transform;
        // Skip(1) drops the head from its own child list, leaving exactly the one arrow the hit
        // stuck into it.
        Transform head = Part(rag, "Head"), stuck = head.GetComponentsInChildren(typeof(Transform)).Skip(1).Single().transform;
        Assert.Equal("StuckArrow0(Clone)", stuck.name);
        Assert.Same(Part(rag, "Tail"), earlier.parent);
        // Only the head takes the arrow's 40 units of forward speed; the body stays at rest at the
        // same z of 6.7.
        Assert.Equal(40, head.rigidbody.velocity.z, 0);
        Assert.Equal(0, Part(rag, "Body").rigidbody.velocity.z);
        Assert.Equal(6.7f, Part(rag, "Body").position.z, 3);
        // Only Reemen releases a cloud, here one for the single hit.
        Assert.Equal(name == "Reemen" ? 1 : 0, Clouds());
    }

    [Theory]
    [MemberData(nameof(Brains))]
    public void HitsCostDamageScaledByPartAndMakeTheAnimalRun(string name, System.Type brainType)
    {
        using var g = Game.InLevel();
        Transform animal = GameObject.Find(name).transform;
        dynamic brain = animal.GetComponent(brainType);
        float hitPoints = brain.HitPoints;
        // Costs per hit of 1 by part: leg 0.25, body 0.5, tail 1. The head entry is 0 only because
        // its check is skipped at i == 3, and HitPoints is expected to be 0 after that hit.
        float[] damage = { 0.25f, 0.5f, 1, 0 };
        string[] parts = { "Leg", "Body", "Tail", "Head" };
        for (int i = 0; i < 4; i++)
        {
            Transform part = Part(animal, parts[i]);
            Transform arrow = Game.StuckArrow(0, part);
            // SendMessageUpwards from the part reaches the brain on the animal root.
            part.SendMessageUpwards("ArrowAdd", new[] { arrow, part });
            part.SendMessageUpwards("BeenHit", 1f);
            hitPoints -= damage[i];
            if (i < 3)
            {
                // Precision 3 allows float rounding as the costs are subtracted.
                Assert.Equal(hitPoints, (float)brain.HitPoints, 3);
                Assert.True((bool)Game.Field(brain, "Running"));
            }
        }
        Assert.Equal(0, (float)brain.HitPoints);
        // Reemen releases one cloud per hit, so four after four hits.
        Assert.Equal(name == "Reemen" ? 4 : 0, Clouds());
        g.Do("wait 0.02");
        Assert.False(animal);
        Transform rag = GameObject.Find(name + "Rag(Clone)").transform;
        // Every part of the rag carries exactly one ArrowPickup, so the four stuck arrows move
        // from the animal onto its rag.
        foreach (string part in parts)
            Assert.Single(Part(rag, part).GetComponentsInChildren(typeof(ArrowPickup)));
    }

    [Theory]
    [MemberData(nameof(Brains))]
    public void AnimalTurnsAwayFromObstaclesWalksStandsAndIdles(string name, System.Type brainType)
    {
        using var g = Game.InLevel();
        Transform animal = GameObject.Find(name).transform;
        dynamic brain = animal.GetComponent(brainType);
        // One rock sits 4 units ahead and one 3 units to the right, both in the animal's local
        // frame at height 1.6.
        foreach (Vector3 at in new[] { new Vector3(0, 1.6f, 4), new Vector3(3, 1.6f, 0) })
        {
            var rock = new GameObject("Rock");
            rock.transform.position = animal.TransformPoint(at);
            rock.AddComponent<SphereCollider>().radius = 1;
        }
        float yaw = animal.rotation.eulerAngles.y;
        g.Do("wait 0.02");
        Assert.True((bool)Game.Field(brain, "Avoiding"));
        // With the right side blocked, avoidRight stays false.
        Assert.False((bool)Game.Field(brain, "avoidRight"));
        g.Do("wait 0.5");
        // After 0.5 s the yaw has dropped by 17.5 degrees; adding 360 before % 360 keeps the value
        // in the 0..360 range that eulerAngles uses, for example yaw 10 gives 352.5.
        Assert.Equal((yaw - 17.5f + 360) % 360, animal.rotation.eulerAngles.y, 0);
        Assert.False((bool)Game.Field(brain, "Running"));

        Vector3 start = animal.position;
        bool stood = false, idled = false;
        // The loop stops after 1000 frames of 0.02 s, that is 20 s, or as soon as a Graze or
        // LookAround animation plays. |= keeps any Standing seen along the way.
        for (int i = 0; i < 1000 && !idled; i++)
        {
            g.Do("wait 0.02");
            stood |= (bool)Game.Field(brain, "Standing");
            idled |= new[] { "Graze", "LookAround" }.Any(c => animal.animation.IsPlaying(c));
        }
        Assert.True(stood && idled);
        Assert.True(Vector3.Distance(start, animal.position) > 1);
    }

    [Fact]
    public void ReemenRunsFromANearbyPlayerReleasingAToxinCloud()
    {
        using var g = Game.InLevel();
        Transform reemen = GameObject.Find("Reemen").transform;
        reemen.position = g.Player.position + new Vector3(0, 0, 2);
        g.Do("wait 0.02");
        ReemenBrain brain = reemen.GetComponent<ReemenBrain>();
        Assert.True((bool)Game.Field(brain, "Running"));
        Assert.Equal(1, Clouds());
        Assert.Same(g.Player, GameObject.Find("Toxin(Clone)").GetComponent<ReemenToxin>().Player);
    }
}

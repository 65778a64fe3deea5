// Test helper: a fresh world run by the start's Host, with its data folder in a temp folder.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in's world is global, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
    public readonly string Dir;
    public Host Host;
    public string Screen;

    public Game(int seed = 1)
    {
        UnityEngine.Random.seed = seed;
        Dir = Directory.CreateTempSubdirectory("game").FullName;
        Host = new Host(Dir);
    }

    /// <summary>Starts the program again on the same data folder.</summary>
    public void Restart() => Host = new Host(Dir);

    /// <summary>Through the intro into level 1, Deep Tree, facing the container.</summary>
    public static Game InLevel(int seed = 1)
    {
        var game = new Game(seed);
        game.Do("wait 7");
        return game;
    }

    public string Do(params string[] commands)
    {
        foreach (string c in commands) Screen = Host.Do(c);
        return Screen;
    }

    public static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
    public static object Field(object o, string name) =>
        o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
    public static GuiEntry Drawn(string text) => StandIn.Drawn.FirstOrDefault(e => e.Text == text);

    public HUD Hud => Get<HUD>("Player");
    public PlayerEquipment Equip => Get<PlayerEquipment>("Controller");
    public Transform Player => GameObject.Find("Player").transform;
    /// <summary>A stuck arrow as a hit leaves it, of the given ammo type, on parent if one is given.</summary>
    public static Transform StuckArrow(int type = 0, Transform parent = null)
    {
        Transform prefab = Get<Arm>("Player").ArrowsP[type].GetComponent<Arrow>().ArrowP;
        var arrow = (Transform)UnityEngine.Object.Instantiate(prefab, parent ? parent.position : Vector3.zero, Quaternion.identity);
        arrow.parent = parent;
        return arrow;
    }

    public object NewestMessage => ((UnityScript.Lang.Array)Equip.EquipMessages[0])[0];

    public void Dispose()
    {
        Directory.Delete(Dir, true);
        Assert.Empty(StandIn.Log);
    }
}

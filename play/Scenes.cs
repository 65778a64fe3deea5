// The scenes, built as the editor's would be: the objects that the scripts look up, their fields
// wired, the prefabs that they instantiate, and blank placeholder art, clips and skins.
using System.Linq;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Indexed by scene number: 0 is the menu and 1 to 4 are levels; Host.Report and the exit's
    /// text read names from it.
    /// </summary>
    public static readonly string[] Names = { "Main Menu", "Deep Tree", "Rocky Mountains", "Canyon", "Oasis" };

    public static void Build(int scene)
    {
        // Every number other than 0 builds the same level layout; only the exit's destination
        // changes with it.
        if (scene == 0) MainMenuScene();
        else Level(scene);
    }

    static void MainMenuScene()
    {
        // Levels build no object with this tag, yet Walk.Start looks up GameOptions through it, so
        // this controller must survive the load, since LoadLevelNow removes roots that are not
        // kept.
        var controller = new GameObject("Controller") { tag = "GameController" };
        GameOptions options = controller.AddComponent<GameOptions>();
        PlayerEquipment equip = controller.AddComponent<PlayerEquipment>();
        equip.Capacity = 30;
        equip.Ammo = new[] { 10, 5, 2 };
        controller.AddComponent<LevelInfo>();
        var introCam = new GameObject("IntroCam");
        introCam.AddComponent<Camera>();
        MainMenu menu = introCam.AddComponent<MainMenu>();
        menu.MenuSkin = Skin("menuSkin", 2);
        menu.Logo = Blank("Logo", 512, 256);
        menu.DevelopedBy = Blank("DevelopedBy", 256, 64);
        options.IntroCam = menu;
    }

    static void Level(int level)
    {
        // Host finds the player by this name for turn and for bearings; the starting yaw of 45 is
        // the facing those bearings are first measured from.
        var player = new GameObject("Player") { tag = "Player" };
        player.transform.rotation = Quaternion.Euler(0, 45, 0);
        HUD hud = player.AddComponent<HUD>();
        MenuScript menu = player.AddComponent<MenuScript>();
        Arm arm = player.AddComponent<Arm>();
        player.AddComponent<ArrowTrack>();
        player.AddComponent<Walk>();
        player.AddComponent<AudioSource>();
        // The camera sits 1.6 m up, the same height as the interactables placed below.
        GameObject eye = Child(player, "Camera", new Vector3(0, 1.6f, 0));
        hud.cam = eye.AddComponent<Camera>();
        hud.HUDskin = Skin("HUDskin", 11);
        // Three spawn points at the origin, facing 180, 90 and 0 degrees; they are roots, so they
        // show in the host's object list.
        hud.SpawnPoints = new[] { 180f, 90f, 0f }.Select((yaw, i) =>
        {
            var point = new GameObject("SpawnPoint" + i);
            point.transform.rotation = Quaternion.Euler(0, yaw, 0);
            return point.transform;
        }).ToArray();
        menu.menuSkin = Skin("menuSkin", 2);
        menu.TitleTex = Blank("Title", 124, 1024);
        menu.VersionTex = Blank("Version", 124, 1024);

        // The bow and the held arrow appear at BowSpawn, whose local y axis points where the camera looks.
        GameObject bowSpawn = Child(eye, "BowSpawn", new Vector3(0.2f, -0.2f, 0.5f));
        bowSpawn.transform.localRotation = Quaternion.Euler(90, 0, 0);
        arm.BowSpawn = bowSpawn.transform;
        arm.f = Child(eye, "Arm", new Vector3(0.2f, -0.3f, 0.3f)).transform;
        arm.f.gameObject.AddComponent<Animation>();
        GameObject bow = Prefab("Bow");
        bow.AddComponent<Animation>();
        arm.Bow = bow.transform;
        // Held arrows and flying arrows are indexed alike by arrow type 0 to 2; each is a prefab,
        // so only copies made by Instantiate run.
        arm.ArrowsT = Enumerable.Range(0, 3).Select(i => Prefab("HeldArrow" + i).transform).ToArray();
        arm.ArrowsP = Enumerable.Range(0, 3).Select(ArrowPrefab).ToArray();
        arm.Woosh = new AudioClip("Woosh", 0.5f);
        GameObject shadow = Child(player, "BlobShadow", Vector3.zero);
        shadow.AddComponent<ProjectorLook>().offset = new Vector3(0, 6, 0);

        var audioParent = new GameObject("AudioParent");
        RndAudio music = audioParent.AddComponent<RndAudio>();
        music.aud = new[] { audioParent.AddComponent<AudioSource>(), audioParent.AddComponent<AudioSource>() };
        music.Clips = new[] { new AudioClip("Ambient1", 20), new AudioClip("Ambient2", 25), new AudioClip("Ambient3", 30) };
        music.Fade = true;
        GameObject ambience = Child(audioParent, "Ambience", Vector3.zero);
        ambience.AddComponent<AudioSource>().clip = new AudioClip("Wind", 15);
        ambience.AddComponent<VolSet>().Fade = true;

        // Within reach of the camera, at bearings 0 (ahead), 90 (right) and -90 (left) from SpawnPoint2.
        GameObject container = Interactable("Container", new Vector3(0, 1.6f, 2.5f), "Search the supply cache");
        ContainerPickup pickup = container.AddComponent<ContainerPickup>();
        pickup.Types = new[] { 0, 1, 4, 5, 6 };
        // Amounts and RndAmounts share one empty array instance.
        pickup.Amounts = pickup.RndAmounts = new int[0];
        pickup.ContainerName = "Supply cache";
        GameObject arrows = Interactable("Arrows", new Vector3(2, 1.6f, 0), "Pick up arrows");
        arrows.AddComponent<AudioSource>();
        ArrowPickup bundle = arrows.AddComponent<ArrowPickup>();
        bundle.Amount = 5;
        bundle.collectMessage = " stick arrows";
        // Exits cycle through the levels: 1 leads to 2, 2 to 3, 3 to 4 and 4 back to 1, since 4 %
        // 4 + 1 is 1; no exit leads to the menu.
        int next = level % 4 + 1;
        GameObject exit = Interactable("Exit", new Vector3(-3, 1.6f, 0), "Travel to " + Names[next]);
        exit.AddComponent<LoadNewLevel>().LevelToLoad = next;

        // One toxin prefab on layer 2, handed only to the Reemen brain below.
        GameObject toxin = Prefab("Toxin");
        toxin.layer = 2;
        toxin.AddComponent<SphereCollider>();
        toxin.AddComponent<ReemenToxin>();
        // Animals stand at ground level 14 to 16 m from the origin: Eup ahead of SpawnPoint2, the
        // other two behind it to the right and left.
        Animal<EupBrain>("Eup", new Vector3(0, 0, 14), 2);
        Animal<GoobaBrain>("Gooba", new Vector3(12, 0, -8), 3);
        Animal<ReemenBrain>("Reemen", new Vector3(-14, 0, -6), 2).toxin = toxin.transform;

        var spawner = new GameObject("Spawner");
        spawner.transform.position = new Vector3(6, 0, 6);
        // Four child points 2 m apart along the spawner's local x, so at world x 6, 8, 10 and 12
        // with z 6 while the spawner keeps its default rotation.
        for (int i = 0; i < 4; i++) Child(spawner, "Point" + i, new Vector3(i * 2, 0, 0));
        Spawn spawn = spawner.AddComponent<Spawn>();
        spawn.SpawnItems = new[] { Prefab("Mushroom").transform, Prefab("BerryBush").transform };
        spawn.Chance = 50;
        spawn.Percentages = new[] { 0.6f, 1f };
        var bird = new GameObject("Bird");
        bird.transform.position = new Vector3(-5, 3, 5);
        bird.AddComponent<Animation>();
        bird.AddComponent<RndAnim>().names = new[] { "Peck", "Preen", "Look" };
        var water = new GameObject("Water");
        water.transform.position = new Vector3(0, -0.5f, -8);
        water.AddComponent<Renderer>();
        water.AddComponent<MatQueue>();
    }

    /// <summary>A flying arrow whose hit leaves a stuck arrow that can be picked up again.</summary>
    static Transform ArrowPrefab(int type)
    {
        // The stuck arrow is built first because the flying arrow's ArrowP points at it.
        GameObject stuck = Prefab("StuckArrow" + type);
        // Layer 16 and an InteractScript make the stuck arrow take part like the scene's
        // interactables, with a smaller 0.3 m sphere.
        stuck.layer = 16;
        stuck.AddComponent<SphereCollider>().radius = 0.3f;
        stuck.AddComponent<InteractScript>().HUDtext = "Pick up arrow";
        stuck.AddComponent<AudioSource>();
        ArrowPickup pickup = stuck.AddComponent<ArrowPickup>();
        pickup.Type = type;
        pickup.collectMessage = " arrow";
        GameObject flying = Prefab("Arrow" + type);
        flying.AddComponent<Rigidbody>();
        Arrow arrow = flying.AddComponent<Arrow>();
        arrow.ArrowP = stuck.transform;
        // Damage grows by half per type: types 0, 1 and 2 give 1, 1.5 and 2.
        arrow.damage = 1 + type * 0.5f;
        return flying.transform;
    }

    /// <summary>A body with a controller on layer 11, parts on layer 10 that arrows hit, and a
    /// ragdoll prefab with the same hierarchy.</summary>
    static T Animal<T>(string name, Vector3 position, float hitPoints) where T : MonoBehaviour, new()
    {
        // The live body and its ragdoll come from the same Body call, so their part names and
        // layout match; only the ragdoll's parts get Rigidbodies.
        GameObject body = Body(name, false);
        body.transform.position = position;
        body.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        body.AddComponent<Animation>();
        GameObject rag = Body(name + "Rag", true);
        // The ragdoll leaves the world at once, so only its copies ever run.
        StandIn.MakePrefab(rag);
        T brain = body.AddComponent<T>();
        // The three brain types are set through dynamic binding, so each must have fields with
        // these names and assignable types, or building the scene throws at run time.
        dynamic b = brain;
        b.HitPoints = hitPoints;
        b.standingMinMax = new[] { 2f, 5f };
        b.walkingMinMax = new[] { 3f, 8f };
        b.runningMinMax = new[] { 4f, 6f };
        b.rotatingMinMax = new[] { 1f, 4f };
        b.Anims = new[] { "Graze", "LookAround" };
        b.multiHit = new[] { "Leg", "Body" };
        b.multiHitPerc = new[] { 0.25f };
        // Names the Head part that Body builds; multiHit names its Leg and Body parts.
        b.headShot = "Head";
        b.Rag = rag.transform;
        return brain;
    }

    static GameObject Body(string name, bool ragdoll)
    {
        // Layer 11 is only on the root; Part moves each collider child to layer 10.
        var root = new GameObject(name) { layer = 11 };
        Part(root, "Body", new Vector3(0, 1.2f, 0), 0.6f, ragdoll);
        // Head sits 0.7 m forward and Tail 0.8 m back along local z, so the animal's front is +z.
        Part(root, "Head", new Vector3(0, 1.4f, 0.7f), 0.3f, ragdoll);
        Part(root, "Leg", new Vector3(0, 0.4f, 0), 0.35f, ragdoll);
        Part(root, "Tail", new Vector3(0, 1.2f, -0.8f), 0.25f, ragdoll);
        return root;
    }

    static void Part(GameObject root, string name, Vector3 at, float radius, bool ragdoll)
    {
        GameObject part = Child(root, name, at);
        part.layer = 10;
        part.AddComponent<SphereCollider>().radius = radius;
        if (ragdoll) part.AddComponent<Rigidbody>();
    }

    static GameObject Interactable(string name, Vector3 at, string text)
    {
        // Layer 16 with a sphere collider of default size, and the given text set as the
        // InteractScript's HUDtext.
        var go = new GameObject(name) { layer = 16 };
        go.transform.position = at;
        go.AddComponent<SphereCollider>();
        go.AddComponent<InteractScript>().HUDtext = text;
        return go;
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var go = new GameObject(name);
        // The parent is set before the local position and rotation, so both are relative to the
        // parent, and the child moves with it.
        go.transform.parent = parent.transform;
        go.transform.localPosition = localPosition;
        go.transform.localRotation = Quaternion.identity;
        return go;
    }

    static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        // Taken out of the world right after it is made, so its components never receive Awake,
        // Start or Update.
        StandIn.MakePrefab(go);
        return go;
    }

    static Texture2D Blank(string name, int width, int height) => new Texture2D(width, height) { name = name };

    static GUISkin Skin(string name, int customStyles)
    {
        // Custom styles are named after the skin and their index, from "HUDskin 0" to "HUDskin
        // 10"; the built-in styles keep their empty names, so GUI entries drawn with them show no
        // style tag.
        var skin = new GUISkin { name = name, customStyles = Enumerable.Range(0, customStyles).Select(i => new GUIStyle { name = name + " " + i }).ToArray() };
        // Five built-in styles join the custom ones; the slider and scrollbar styles get no
        // textures.
        var styles = skin.customStyles.Select(style => (style, style.name)).Concat(new[] { (skin.box, name + " box"),
            (skin.button, name + " button"), (skin.toggle, name + " toggle"), (skin.label, name + " label"), (skin.window, name + " window") });
        foreach ((GUIStyle style, string styleName) in styles)
            foreach ((GUIStyleState state, string stateName) in new[] { (style.normal, "normal"), (style.hover, "hover"), (style.active, "active"), (style.focused, "focused") })
                state.background = Blank(styleName + " " + stateName, 1, 1);
        return skin;
    }
}

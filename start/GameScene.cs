// The scene's part: builds in code the one scene that the game's scripts expect, with blank
// placeholder art (blank clips, blank room, wall and fence prefabs).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;

public static class GameScene
{
    public const int GroundLayer = 8;

    public static GameObject Child(GameObject parent, string name, bool prefab = false)
    {
        var go = prefab ? GameObject.CreatePrefab(name) : new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    public static T Add<T>(GameObject parent, string name) where T : Component, new() => Child(parent, name).AddComponent<T>();

    /// <summary>Clicks a button or toggle as a pointer would: a locked or hidden one does nothing.</summary>
    public static void Click(string widget) => GameObject.Find(widget).GetComponent<Selectable>().OnSubmit(null);

    public static AudioClip[] Clips(string name) => new[] { new AudioClip(name) };

    /// <summary>A blank room: only its floor, a collider on the ground layer across its cell.</summary>
    static GameObject[] Room(string name)
    {
        var room = Child(null, name, true);
        var floor = Child(room, "Floor");
        floor.layer = GroundLayer;
        var box = floor.AddComponent<BoxCollider>();
        box.center = new Vector3(8, -0.5f, 8);
        box.size = new Vector3(16, 1, 16);
        return new[] { room };
    }

    static GameObject[] Blank(string name) => new[] { Child(null, name, true) };

    /// <summary>Resets the engine and builds the scene: the menu active, the gameplay not yet.</summary>
    public static GameManager Build()
    {
        EngineLoop.Reset();
        var managerObject = new GameObject("GameManager");
        var gm = managerObject.AddComponent<GameManager>();
        var ui = managerObject.AddComponent<UIController>();
        gm.UIControl = ui;
        ui.gameManager = gm;

        gm.scene_Menu = new GameObject("scene_Menu");
        ui.menuObject_Main = Child(gm.scene_Menu, "menuObject_Main");
        ui.menuObject_Info = Child(gm.scene_Menu, "menuObject_Info");
        ui.menuObject_Info.SetActive(false);
        ui.buttons = Child(ui.menuObject_Main, "buttons");
        ui.readmeBox = Child(ui.menuObject_Main, "readmeBox");
        ui.toggle_thumbStickControls = Add<Toggle>(ui.menuObject_Main, "toggle_thumbStickControls");
        ui.toggle_thumbStickControls.isOn = true;
        ui.toggle_thumbStickControls.onValueChanged.AddListener(isOn => ui.ToggleThumbstickButtonPrefs());
        ui.image_thumbStickControls = Add<Image>(ui.menuObject_Main, "image_thumbStickControls");
        ui.Button_Info_Back = Add<Button>(ui.menuObject_Info, "Button_Info_Back");
        ui.Button_Info_Back.onClick.AddListener(ui.GotoMainMenuScreen);
        for (int i = 0; i < 3; i++)
        {
            int difficulty = i;
            var button = Add<Button>(ui.buttons, "Button_Diff" + i);
            button.onClick.AddListener(() => ui.SetDifficulty(difficulty));
            typeof(UIController).GetField("Button_Diff" + i).SetValue(ui, button);
            typeof(UIController).GetField("ButtonImage_Diff" + i).SetValue(ui, button.gameObject.AddComponent<Image>());
            typeof(UIController).GetField("Text_Diff" + i + "Active").SetValue(ui, Add<Text>(button.gameObject, "Text_Active"));
            typeof(UIController).GetField("Text_Diff" + i + "Inactive").SetValue(ui, Add<Text>(button.gameObject, "Text_Inactive"));
        }
        Add<Button>(ui.buttons, "Button_Play").onClick.AddListener(() => ui.PressPlayButton(1));
        Add<Button>(ui.buttons, "Button_Info").onClick.AddListener(ui.GotoInfoScreen);
        Add<Button>(ui.buttons, "Button_ResetProgress").onClick.AddListener(ui.ResetProgress);
        Add<Button>(ui.buttons, "Button_Quit").onClick.AddListener(ui.PressQuitButton);

        gm.scene_Gameplay = new GameObject("scene_Gameplay");
        gm.scene_Gameplay.SetActive(false);
        var generator = Add<LevelGenerator>(gm.scene_Gameplay, "LevelGenerator");
        generator.gm = gm;
        generator.rooms_Starter = Room("Room_Starter");
        generator.rooms_Normal = Room("Room_Normal");
        generator.rooms_JoinedBelow = Room("Room_JoinedBelow");
        generator.goalRooms = Room("Room_Goal");
        foreach (var side in new[] { "North", "South", "West", "East" })
        {
            typeof(LevelGenerator).GetField("walls_" + side).SetValue(generator, Blank("Wall_" + side));
            typeof(LevelGenerator).GetField("walls_Fences_" + side).SetValue(generator, Blank("Fence_" + side));
        }
        BuildPlayer(gm.scene_Gameplay);
        return gm;
    }

    static void BuildPlayer(GameObject gameplay)
    {
        var player = Child(gameplay, "PlayerCharacter");
        player.tag = "Player";
        player.transform.position = new Vector3(8, 1.2f, 8);
        var pc = player.AddComponent<PlayerController>();
        var wc = player.AddComponent<WeaponsController>();
        player.AddComponent<KeyInventory>();
        player.AddComponent<AudioSource>();
        player.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        var body = player.AddComponent<Rigidbody>();
        body.mass = 5000;
        body.useGravity = false;

        var camera = Child(player, "Camera");
        camera.transform.localPosition = new Vector3(0, 0.4f, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<SphereCollider>().enabled = false;
        pc.playerCamera = camera;
        pc.rayCheckOrigin = Child(player, "rayCheckOrigin");
        pc.rayCheckOrigin.transform.localPosition = new Vector3(0, -1, 0);
        pc.groundCheckLayer = 1 << GroundLayer;
        pc.isGrounded = true;
        pc.lockMouseCursor = true;

        var hud = Child(gameplay, "HUD");
        hud.SetActive(false);
        wc.HUD = hud;
        pc.bloodVignette = Add<Image>(hud, "bloodVignette");
        pc.EnergyBar = Add<Slider>(hud, "EnergyBar");
        pc.EnergyBar_Fill = Add<Image>(pc.EnergyBar.gameObject, "Fill");
        wc.AmmoCount_MGBullets = Add<Text>(hud, "AmmoCount_MGBullets");
        wc.AmmoCount_Grenades = Add<Text>(hud, "AmmoCount_Grenades");
        pc.ppVol_SlowMo = Add<PostProcessVolume>(gameplay, "ppVol_SlowMo");

        pc.Jetpack = Child(player, "Jetpack");
        pc.audSrc_Jetpack = pc.Jetpack.AddComponent<AudioSource>();
        pc.particles_Jetpack = pc.Jetpack.AddComponent<ParticleSystem>();
        foreach (var field in typeof(PlayerController).GetFields().Where(f => f.FieldType == typeof(AudioClip[])))
            field.SetValue(pc, Clips(field.Name));
        foreach (var field in typeof(PlayerController).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            field.SetValue(pc, new AudioClip(field.Name));

        wc.ammo_MGBullets = 50;
        wc.ammo_Grenades = 5;
        wc.cyberMG_Mesh = Child(camera, "CyberMG");
        wc.particles_muzzleflash = wc.cyberMG_Mesh.AddComponent<ParticleSystem>();
        wc.MGSpawnPosition = Child(wc.cyberMG_Mesh, "MGSpawnPosition").transform;
        wc.grenadeLauncher_Mesh = Child(camera, "GrenadeLauncher");
        wc.grenadeLauncher_Mesh.SetActive(false);
        wc.grenadeSpawnPosition = Child(camera, "GrenadeSpawnPosition").transform;
        wc.MGBullet = Child(null, "MGBullet", true);
        wc.MGBullet.AddComponent<Rigidbody>().useGravity = false;
        wc.grenade = BuildGrenade();
    }

    /// <summary>The grenade prefab: the grenade itself is a child, since it cleans up its parent.</summary>
    public static GameObject BuildGrenade()
    {
        var root = Child(null, "Grenade", true);
        var grenade = Child(root, "GrenadeBody");
        var behaviour = grenade.AddComponent<GrenadeBehaviour>();
        grenade.AddComponent<Rigidbody>();
        grenade.AddComponent<MeshRenderer>();
        grenade.AddComponent<SphereCollider>().radius = 0.1f;
        grenade.AddComponent<ParticleSystem>();
        behaviour.audSrc_LaunchSound = grenade.AddComponent<AudioSource>();
        behaviour.grenadeBounces = Clips("grenadeBounce");
        behaviour.launchLight = Child(grenade, "LaunchLight");
        behaviour.launchLight.AddComponent<Light>();
        behaviour.explosion = Child(null, "Explosion", true);
        behaviour.explosion.AddComponent<Explosion>();
        behaviour.explosion.AddComponent<AudioSource>();
        behaviour.explosion.AddComponent<SphereCollider>().radius = 4f;
        return root;
    }
}

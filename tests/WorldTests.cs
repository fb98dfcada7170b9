/*
 * Plays a level and checks the interactive world pieces against the player: sliding and locked
 * doors, key pickups, the level-end zone with its unlock and reload flow, and the portal gun and
 * portal teleport. Door and LevelEnd build a fully wired component and step a frame before
 * returning. Tests then send OnTriggerEnter directly with the player's or another collider and
 * read the played clips, flags and positions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game;

public class WorldTests
{
    /// <summary>
    /// This is looked up by name on every use, so it always refers to the player of the level
    /// currently playing.
    /// </summary>
    static Collider PlayerCollider => GameObject.Find("PlayerCharacter").GetComponent<Collider>();

    /// <summary>
    /// The panel starts at (20, 0, 20) and moves by movementOffset (0, 3, 0) when open, and
    /// Obstacle is a child NavMeshObstacle.
    /// </summary>
    static FuncDoor Door()
    {
        var door = Make<FuncDoor>("Door");
        door.gameObject.AddComponent<AudioSource>();
        door.doorObject = GameScene.Child(door.gameObject, "Panel");
        door.doorObject.transform.position = new Vector3(20, 0, 20);
        door.movementOffset = new Vector3(0, 3, 0);
        GameScene.Add<NavMeshObstacle>(door.gameObject, "Obstacle");
        door.doorOpensAutomatically = true;
        (door.doorSound, door.unlockSound, door.errorSound) = (new AudioClip("door"), new AudioClip("unlock"), new AudioClip("error"));
        Frames(1);
        return door;
    }

    [Fact]
    public void AutomaticDoorOpensSlidesAndCloses()
    {
        Play();
        var door = Door();
        var panel = door.doorObject.transform;
        // Any collider, here a crate, opens an automatic door and plays the door clip.
        door.SendMessage("OnTriggerEnter", Make<SphereCollider>("Crate"));
        Assert.True(door.doorIsOpen);
        Assert.Equal(new[] { "door" }, Played(door));
        // The panel is partway up at 1 s and reaches (20, 3, 20) by 2.1 s, moving only in y. The
        // door reports closed by 4.1 s, and by 6.2 s the panel is back down and the door clip has
        // played a second time.
        Seconds(1);
        Assert.InRange(panel.position.y, 0.5f, 2.5f);
        Assert.Equal((20f, 20f), (panel.position.x, panel.position.z));
        Seconds(1.1f);
        Assert.Equal(new Vector3(20, 3, 20), panel.position);
        Seconds(2);
        Assert.False(door.doorIsOpen);
        Seconds(2.1f);
        Assert.Equal(new Vector3(20, 0, 20), panel.position);
        Assert.Equal(new[] { "door", "door" }, Played(door));
    }

    [Fact]
    public void LockedDoorOpensOnlyForItsKey()
    {
        Play();
        var door = Door();
        door.isLocked = true;
        door.requiredKeyName = "red";
        // With no key, and then with only a blue one, each attempt plays error and leaves the door
        // locked, closed and still blocking the nav mesh.
        door.SendMessage("OnTriggerEnter", PlayerCollider);
        PlayerCollider.GetComponent<KeyInventory>().keysOwned.Add("blue");
        door.SendMessage("OnTriggerEnter", PlayerCollider);
        Assert.Equal(new[] { "error", "error" }, Played(door));
        Assert.True(door.isLocked && !door.doorIsOpen);
        Assert.True(door.GetComponentInChildren<NavMeshObstacle>().enabled);

        // With the red key the door unlocks and opens in the same trigger, playing unlock then
        // door after the two earlier errors. The obstacle is then turned off.
        PlayerCollider.GetComponent<KeyInventory>().keysOwned.Add("red");
        door.SendMessage("OnTriggerEnter", PlayerCollider);
        Assert.False(door.isLocked);
        Assert.True(door.doorIsOpen);
        Assert.Equal(new[] { "unlock", "door" }, Played(door).Skip(2));
        Assert.False(door.GetComponentInChildren<NavMeshObstacle>().enabled);
    }

    [Fact]
    public void KeySpinsAndIsPickedUp()
    {
        Play();
        var key = Make<KeyController>("Key");
        key.keyName = "red";
        key.pickUpKey = new AudioClip("pickUpKey");
        // Ten frames turn the key 20 degrees about y.
        Frames(10);
        Assert.Equal(20f, key.transform.eulerAngles.y, 3);
        // Only the player collects the key. Its name joins the inventory, the pickup clip plays on
        // the player's audio source and the key object is destroyed.
        key.SendMessage("OnTriggerEnter", Make<SphereCollider>("Crate"));
        key.SendMessage("OnTriggerEnter", PlayerCollider);
        Frames(1);
        Assert.Equal(new[] { "red" }, PlayerCollider.GetComponent<KeyInventory>().keysOwned);
        Assert.Equal("pickUpKey", Played(PlayerCollider).Last());
        Assert.True(key == null);
    }

    /// <summary>
    /// Sets the unlocked and current difficulty, then creates the three named result panels, each
    /// with a disabled Image and AudioSource. It then wires the zone's audio sources, tower light
    /// and clips, and triggers the zone with the player.
    /// </summary>
    static (GameManager, LevelEndZone) LevelEnd(int unlocked, int current)
    {
        Play();
        var gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        (gm.difficultyLevel_Unlocked, gm.difficultyLevel_Current) = (unlocked, current);
        foreach (var name in new[] { "UI_YouWon", "UI_DifficultyUnlocked", "UI_BeatenImpossible" })
        {
            var ui = new GameObject(name);
            ui.AddComponent<Image>().enabled = false;
            ui.AddComponent<AudioSource>().enabled = false;
        }
        var zone = Make<LevelEndZone>("LevelEnd");
        zone.nextLevelName = "Level2";
        zone.audSrc_Hum = zone.gameObject.AddComponent<AudioSource>();
        zone.audSrc_Signal = GameScene.Add<AudioSource>(zone.gameObject, "Signal");
        zone.towerLight = GameScene.Add<RadioTower>(zone.gameObject, "Tower");
        zone.towerLight.gameObject.AddComponent<Light>();
        (zone.radioHum_Shutdown, zone.radio_ActivateSwitch, zone.music_Win) = (new AudioClip("shutdown"), new AudioClip("switch"), new AudioClip("win"));
        Frames(1);
        zone.SendMessage("OnTriggerEnter", PlayerCollider);
        return (gm, zone);
    }

    /// <summary>
    /// A panel counts as shown when its Image is enabled.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name).GetComponent<Image>().enabled;

    [Fact]
    public void LevelEndWinsUnlocksAndReloadsOnce()
    {
        var (gm, zone) = LevelEnd(0, 0);
        Assert.Equal(new[] { "shutdown" }, Played(zone));
        Assert.Equal(new[] { "switch", "win" }, Played(zone.audSrc_Signal));
        // The tower light's on and off intensities end up equal and its light turns green.
        Assert.Equal(zone.towerLight.lightOnIntensity, zone.towerLight.lightOffIntensity);
        Assert.Equal(Color.green, zone.towerLight.GetComponent<Light>().color);
        Assert.True(Shown("UI_YouWon") && Shown("UI_DifficultyUnlocked"));
        Assert.True(GameObject.Find("UI_DifficultyUnlocked").GetComponent<AudioSource>().enabled);
        Assert.False(Shown("UI_BeatenImpossible"));
        Assert.Equal(1, gm.difficultyLevel_Unlocked);
        // Reloading PlayerPrefs shows the new unlock level was saved under diffUnlocked, not only
        // held on the GameManager.
        PlayerPrefs.Reload();
        Assert.Equal(1, PlayerPrefs.GetInt("diffUnlocked"));

        // A second trigger at difficulty 1 neither raises the unlock above 1 nor plays the
        // shutdown clip again.
        gm.difficultyLevel_Current = 1;
        zone.SendMessage("OnTriggerEnter", PlayerCollider);
        Assert.Equal(1, gm.difficultyLevel_Unlocked);
        Assert.Single(Played(zone));
        // The switch to nextLevelName happens between 6.9 and 7.1 s later. Before it, the active
        // scene has an empty name.
        Seconds(6.9f);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Seconds(0.2f);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void OnlyTheHighestUnlockedUnlocksAndTheLastShowsImpossible()
    {
        // Finishing the highest difficulty with everything unlocked shows the impossible panel
        // instead of an unlock. Finishing below the highest unlocked level shows only YouWon and
        // leaves the unlock at 1.
        var (gm, _) = LevelEnd(2, 2);
        Assert.True(Shown("UI_BeatenImpossible"));
        Assert.False(Shown("UI_DifficultyUnlocked"));
        Assert.Equal(2, gm.difficultyLevel_Unlocked);
        (gm, _) = LevelEnd(1, 0);
        Assert.False(Shown("UI_BeatenImpossible") || Shown("UI_DifficultyUnlocked"));
        Assert.Equal(1, gm.difficultyLevel_Unlocked);
        Assert.True(Shown("UI_YouWon"));
    }

    [Fact]
    public void PortalsArePlacedAndTeleport()
    {
        var player = Play();
        var gun = Make<ThrowPortal>("PortalGun");
        gun.playerCamera = GameObject.Find("PlayerCharacter/Camera").GetComponent<Camera>();
        (gun.leftPortal, gun.rightPortal) = (new GameObject("PortalLeft"), new GameObject("PortalRight"));
        var wall = Make<BoxCollider>("Wall");
        wall.transform.position = new Vector3(8, 1.6f, 14);
        wall.size = new Vector3(4, 4, 2);
        // A left click places the left portal on the wall's near face at z 13, which is the centre
        // 14 minus half the depth 2. After the wall moves to z 16, a right click puts the right
        // portal on its face at z 15. The left portal faces -z, back out of the wall.
        Input.SetMouseButton(0, true);
        Frames(1);
        Input.SetMouseButton(0, false);
        wall.transform.position += new Vector3(0, 0, 2);
        Input.SetMouseButton(1, true);
        Frames(1);
        Assert.Equal(new Vector3(8, 1.6f, 13), gun.leftPortal.transform.position);
        Assert.Equal(new Vector3(8, 1.6f, 15), gun.rightPortal.transform.position);
        Near(new Vector3(0, 0, -1), gun.leftPortal.transform.forward, 1e-4f);

        var portal = Make<PortalTeleport>("PortalA");
        portal.transform.position = new Vector3(4, 1.6f, 4);
        GameScene.Add<Camera>(portal.gameObject, "Camera");
        portal.otherPortal = new GameObject("PortalB");
        portal.otherPortal.transform.position = new Vector3(50, 1, 50);
        portal.otherPortal.transform.eulerAngles = new Vector3(0, 90, 0);
        var otherCamera = GameScene.Add<Camera>(portal.otherPortal, "Camera");
        portal.sound_Teleport = new AudioClip("teleport");
        Frames(2);
        // After two frames the destination camera has a local yaw of 45 degrees.
        Assert.Equal(45f, otherCamera.transform.localEulerAngles.y, 2);
        portal.SendMessage("OnTriggerEnter", PlayerCollider);
        // The player arrives at (53, 1, 50), which is PortalB's position moved 3 units along its
        // forward axis; the 90-degree yaw turns that axis to +x. The teleport clip then plays on
        // the player.
        Near(new Vector3(53, 1, 50), player.transform.position, 1e-4f);
        Assert.Equal("teleport", Played(player).Last());
    }
}

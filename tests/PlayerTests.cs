/*
 * Plays the player character frame by frame through the Game helpers (Play, Frames, Seconds, Make,
 * Played, Near) and checks movement, blocking by walls, jumping, head bob, pickups, damage, death,
 * bullet time and the jetpack. Input comes from the Input axes, keys and buttons and from the
 * InControl active device. Each test sets a value, runs frames or seconds of game time, then reads
 * positions, velocities, hit points, energy, time scale and the names of the clips played.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game;

public class PlayerTests
{
    /// <summary>
    /// Holds the named axis at 1 for the given number of frames, then sets it back to 0 and returns
    /// how far the player moved in world space.
    /// </summary>
    static Vector3 Moved(PlayerController player, string axis, int frames = 10)
    {
        var start = player.transform.position;
        Input.SetAxis(axis, 1);
        Frames(frames);
        Input.SetAxis(axis, 0);
        return player.transform.position - start;
    }

    [Fact]
    public void MovesRelativeToFacingAndLooks()
    {
        var player = Play();
        InControl.InputManager.ActiveDevice.RightStickX.SetValue(5);
        Frames(5);
        InControl.InputManager.ActiveDevice.RightStickX.SetValue(0);
        Frames(40);
        Assert.True(player.transform.forward.x > 0.5f);
        // Ten frames at full input cover 1.8 units along the facing, about 0.18 per frame, the
        // same step AWallOnTheGroundLayerShortensTheStep expects from a single frame.
        Near(player.transform.forward * 1.8f, Moved(player, "VerticalKBPlayer"));
        InControl.InputManager.ActiveDevice.LeftStickX.SetValue(1);
        // The axis named "none" is pressed so that the keyboard axis stays at 0 and only the left
        // stick, pushed sideways, moves the player along its right.
        Near(player.transform.right * 1.8f, Moved(player, "none"));
        InControl.InputManager.ActiveDevice.LeftStickX.SetValue(0);

        Input.SetAxis("Mouse Y", 100);
        Frames(5);
        Near(Vector3.up, GameObject.Find("PlayerCharacter/Camera").transform.forward);
    }

    [Fact]
    public void AWallOnTheGroundLayerShortensTheStep()
    {
        var player = Play();
        var wall = Make<BoxCollider>("Wall");
        wall.gameObject.layer = GameScene.GroundLayer;
        wall.transform.position = player.transform.position + new Vector3(0, 0, 0.7f);
        wall.size = new Vector3(4, 4, 1);
        // The wall's near face lies 0.2 ahead of the player (center 0.7, depth 1), so the step
        // stops short, below 0.02 instead of about 0.18.
        Assert.InRange(Moved(player, "VerticalKBPlayer", 1).z, 0.001f, 0.02f);
        wall.gameObject.layer = 0;
        // On layer 0 the same wall no longer shortens the step, so only colliders on the ground
        // layer block movement.
        Assert.InRange(Moved(player, "VerticalKBPlayer", 1).z, 0.17f, 0.19f);
    }

    [Fact]
    public void JumpsFallsAndLands()
    {
        var player = Play();
        Input.SetKey(KeyCode.Space, true);
        Frames(1);
        Input.SetKey(KeyCode.Space, false);
        Assert.Equal("jumpSounds", Played(player).Last());
        Frames(10);
        Assert.False(player.isGrounded);
        // The upward speed is read mid-jump, so that gravity can be seen lowering it over the next
        // ten frames.
        float rising = player.GetComponent<Rigidbody>().velocity.y;
        Frames(10);
        Assert.True(player.GetComponent<Rigidbody>().velocity.y < rising);
        Assert.DoesNotContain("landSounds", Played(player));
        // Runs at most 120 frames and stops as soon as the player is grounded, after which the
        // landing clip must be the last one played.
        for (int i = 0; i < 120 && !player.isGrounded; i++) Frames(1);
        Assert.Equal("landSounds", Played(player).Last());
    }

    [Fact]
    public void WalkingBobsTheCameraWithFootsteps()
    {
        var player = Play();
        var camera = GameObject.Find("PlayerCharacter/Camera").transform;
        Input.SetAxis("VerticalKBPlayer", 1);
        float highest = 0;
        for (int i = 0; i < 60; i++)
        {
            Frames(1);
            highest = Mathf.Max(highest, camera.localPosition.y);
        }
        Assert.True(highest > player.headBobMidPoint + 0.1f);
        Assert.Contains("footstepSounds", Played(player));
    }

    [Fact]
    public void PickupsAddUpToTheirCaps()
    {
        var player = Play();
        var weapons = player.GetComponent<WeaponsController>();
        var medkit = Make<BoxCollider>("Medkit", "Pickup_MedKit");
        player.SendMessage("OnTriggerEnter", medkit);
        // The first medkit brings the player to 95; the second is capped at 100 and the kit is
        // destroyed, which makes the Unity-style == null check true.
        Assert.Equal(95, player.hitPoints);
        player.SendMessage("OnTriggerEnter", medkit);
        Frames(1);
        Assert.Equal(100, player.hitPoints);
        Assert.True(medkit == null);
        var spare = Make<BoxCollider>("Medkit", "Pickup_MedKit");
        player.SendMessage("OnTriggerEnter", spare);
        Frames(1);
        // At full health a further medkit is left in the scene rather than used.
        Assert.True(spare != null);

        weapons.ammo_MGBullets = 90;
        weapons.ammo_Grenades = 5;
        player.SendMessage("OnTriggerEnter", Make<BoxCollider>("Bullets", "Pickup_MGBullets"));
        player.SendMessage("OnTriggerEnter", Make<BoxCollider>("Grenades", "Pickup_Grenades"));
        // 90 bullets plus a pickup stops at 99, and 5 grenades plus a pickup gives 10.
        Assert.Equal((99, 10), (weapons.ammo_MGBullets, weapons.ammo_Grenades));
        Assert.Equal(new[] { "medKit_Pickup", "medKit_Pickup", "MGBullets_Pickup", "Grenades_Pickup" }, Played(player).Skip(Played(player).Length - 4));
    }

    [Fact]
    public void DamageFromEachSource()
    {
        var player = Play();
        player.hitPoints = 100;
        player.SendMessage("OnTriggerEnter", Make<SphereCollider>("Explosion(Clone)"));
        Assert.Equal(80, player.hitPoints);
        player.SendMessage("OnTriggerEnter", Make<SphereCollider>("KamikazeExplosion(Clone)"));
        Assert.Equal(50, player.hitPoints);
        var hitbox = new GameObject("Slash") { tag = "HitboxMeleeSlash" };
        hitbox.transform.position = player.transform.position + Vector3.forward;
        player.SendMessage("OnCollisionEnter", new Collision { gameObject = hitbox });
        // Explosion takes 20, the kamikaze explosion 30 and the melee slash 20, so 100 goes to 80,
        // then 50, then 30.
        Assert.Equal(30, player.hitPoints);
        Frames(2);
        // The slash came from +z, so two frames later the player is pushed back along -z.
        Assert.True(player.GetComponent<Rigidbody>().velocity.z < 0);

        var ocean = Make<BoxCollider>("OceanKillZone");
        // Eighty frames of OnTriggerStay in the ocean zone take 30 down to 10.
        for (int i = 0; i < 80; i++)
        {
            player.SendMessage("OnTriggerStay", ocean);
            Frames(1);
        }
        Assert.Equal(10, player.hitPoints);
        var zone = Make<HurtZone>();
        zone.dmgAmount = 4;
        zone.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Assert.Equal(6, player.hitPoints);
        Frames(1);
        // Expected alpha is (97 - 6) / 170, about 0.5353, compared to four decimal places.
        Assert.Equal((97 - 6) / 170f, player.bloodVignette.color.a, 4);
    }

    [Fact]
    public void DeathDropsTheCameraAndReloads()
    {
        var player = Play();
        var camera = GameObject.Find("PlayerCharacter/Camera");
        player.hitPoints = 0;
        Frames(1);
        Assert.False(player.isAlive);
        // The second-to-last clip is the death voice, so one more clip is played after it.
        Assert.Equal("VO_die", Played(player)[^2]);
        Assert.Null(camera.transform.parent);
        Assert.True(camera.GetComponent<SphereCollider>().enabled);
        var start = camera.transform.position;
        var position = player.transform.position;
        Input.SetAxis("VerticalKBPlayer", 1);
        Seconds(1.5f);
        Assert.True(camera.GetComponent<Rigidbody>().angularVelocity.magnitude > 0);
        Assert.True(camera.transform.position.y < start.y);
        // Forward input after death must not move the body, while the unparented camera falls and
        // spins under its own rigid body.
        Assert.Equal(position, player.transform.position);
        // The scene is not yet reloaded 1.5 seconds after death, but has been after 0.6 seconds
        // more.
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Seconds(0.6f);
        Assert.Equal("Level100-ProcGenMissions", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Holds SlowMo for a single frame and then releases it, so each call toggles bullet time once.
    /// </summary>
    static void PressSlowMo()
    {
        Input.SetButton("SlowMo", true);
        Frames(1);
        Input.SetButton("SlowMo", false);
    }

    [Fact]
    public void BulletTimeEasesInAndOut()
    {
        var player = Play();
        PressSlowMo();
        Assert.True(player.bulletTimeActive);
        Seconds(0.35f);
        // After the 0.35-second ease the time scale sits at 0.25 and the physics step at 0.005.
        Assert.Equal(0.25f, Time.timeScale);
        Assert.Equal(0.005f, Time.fixedDeltaTime, 5);
        Assert.Equal(1f, player.ppVol_SlowMo.weight);
        Assert.True(player.Energy < 100);
        PressSlowMo();
        Seconds(0.35f);
        Assert.Equal((1f, 0f), (Time.timeScale, player.ppVol_SlowMo.weight));
        Assert.Equal(new[] { "slowMo_On", "slowMo_Off" }, Played(player).Where(c => c.StartsWith("slowMo")));
    }

    [Fact]
    public void BulletTimeNeedsEnergyAndEndsWhenItRunsOut()
    {
        var player = Play();
        player.Energy = 5;
        // 5 energy is not enough to start bullet time, but 11 is, and six seconds later the energy
        // has run out, bullet time has ended and the time scale is back at 1.
        PressSlowMo();
        Assert.False(player.bulletTimeActive);
        player.Energy = 11;
        PressSlowMo();
        Assert.True(player.bulletTimeActive);
        Seconds(6);
        Assert.False(player.bulletTimeActive);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void JetboostPushesUpInTheAir()
    {
        var player = Play();
        var body = player.GetComponent<Rigidbody>();
        // Lifting the player 5 units makes it airborne, so that holding Space drives the jetpack
        // rather than a jump.
        player.transform.position += new Vector3(0, 5, 0);
        Frames(1);
        Input.SetKey(KeyCode.Space, true);
        Frames(10);
        Assert.True(player.jetBoosting);
        Assert.True(body.velocity.y > 0);
        Assert.True(player.Energy < 100);
        Assert.True(player.audSrc_Jetpack.volume > 0.3f);
        Assert.Equal(30, player.particles_Jetpack.emissionRate);

        // Placing the player at a height of 200 keeps it in the air for the whole measurement, so
        // the jetpack keeps draining.
        player.transform.position = new Vector3(8, 200, 8);
        PressSlowMo();
        Seconds(0.35f);
        var (energy, time) = (player.Energy, Time.time);
        Frames(60);
        // Per second of game time: slow motion 12 and jetpack 12 drained, 3 recharged.
        Assert.Equal(21 * (Time.time - time), energy - player.Energy, 0.1f);

        Input.SetKey(KeyCode.Space, false);
        body.velocity = Vector3.zero;
        // Back near the ground, 30 frames are enough to land, and landing must cut the jetpack
        // volume and emission to 0.
        player.transform.position = new Vector3(8, 1.2f, 8);
        Frames(30);
        Assert.True(player.isGrounded);
        Assert.Equal((0f, 0f), (player.audSrc_Jetpack.volume, player.particles_Jetpack.emissionRate));
    }
}

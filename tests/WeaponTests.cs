/*
 * Plays a level and drives the player's WeaponsController through simulated buttons and keys,
 * checking fire rates, ammo counters with their UI text, and weapon switching. Grenade builds a
 * lone grenade from GameScene.BuildGrenade on a reset engine. That lets fuse, impact and cleanup
 * be tested without a player.
 */
using UnityEngine;
using Xunit;
using static Game;

public class WeaponTests
{
    [Fact]
    public void MachineGunFiresAtItsRateWhileAmmoLasts()
    {
        var weapons = Play().GetComponent<WeaponsController>();
        weapons.MGLaunchForce = 300;
        // Holding Fire1 for 0.5 s spends between 7 and 10 of the 50 rounds, and each bullet leaves
        // at MGLaunchForce as its speed.
        Input.SetButton("Fire1", true);
        Seconds(0.5f);
        Assert.InRange(50 - weapons.ammo_MGBullets, 7, 10);
        Assert.Equal(weapons.ammo_MGBullets.ToString(), weapons.AmmoCount_MGBullets.text);
        Assert.True(weapons.particles_muzzleflash.isPlaying);
        var bullet = GameObject.Find("MGBullet(Clone)").GetComponent<Rigidbody>();
        Assert.Equal(300f, bullet.velocity.magnitude, 2);

        // With two rounds left, firing stops at zero rather than going negative, and the label
        // shows 0.
        weapons.ammo_MGBullets = 2;
        Seconds(0.5f);
        Assert.Equal(0, weapons.ammo_MGBullets);
        Assert.Equal("0", weapons.AmmoCount_MGBullets.text);
    }

    [Fact]
    public void GrenadesLaunchASecondApart()
    {
        var weapons = Play().GetComponent<WeaponsController>();
        Input.SetButton("Fire2", true);
        // With Fire2 held, the count is 5 at 0.9 s and two lower by 2.1 s, which is one launch per
        // second.
        Seconds(0.9f);
        Assert.Equal(5, weapons.ammo_Grenades);
        Seconds(1.2f);
        Assert.Equal(3, weapons.ammo_Grenades);
        Assert.Equal("3", weapons.AmmoCount_Grenades.text);
        Assert.True(GameObject.Find("Grenade(Clone)/GrenadeBody").GetComponent<Rigidbody>().velocity.magnitude > 100);
    }

    [Fact]
    public void KeysSwitchTheWeaponShown()
    {
        var weapons = Play().GetComponent<WeaponsController>();
        // Each number key selects its weapon on the next frame and shows only that weapon's mesh.
        Input.SetKey(KeyCode.Alpha2, true);
        Frames(1);
        Assert.Equal(WeaponsController.PlayerWeapon.GrenadeLauncher, weapons.activeWeapon);
        Assert.True(weapons.grenadeLauncher_Mesh.activeSelf);
        Assert.False(weapons.cyberMG_Mesh.activeSelf);
        Input.SetKey(KeyCode.Alpha1, true);
        Frames(1);
        Assert.Equal(WeaponsController.PlayerWeapon.CyberMG, weapons.activeWeapon);
        Assert.True(weapons.cyberMG_Mesh.activeSelf);
        Assert.False(weapons.grenadeLauncher_Mesh.activeSelf);
    }

    static GrenadeBehaviour Grenade()
    {
        EngineLoop.Reset();
        // The grenade is spawned 5 units up, and one frame is stepped before the GrenadeBehaviour
        // on its child is returned.
        var grenade = Object.Instantiate(GameScene.BuildGrenade(), new Vector3(0, 5, 0), Quaternion.identity);
        Frames(1);
        return grenade.GetComponentInChildren<GrenadeBehaviour>();
    }

    [Fact]
    public void GrenadeExplodesOnItsFuseAndIsCleanedUp()
    {
        var grenade = Grenade();
        // The fuse goes off between 2.2 and 2.35 s. Afterwards the body is hidden with its
        // collider off and no Rigidbody, the trail stops emitting and the launch light is gone.
        Seconds(2.2f);
        Assert.Null(GameObject.Find("Explosion(Clone)"));
        Seconds(0.15f);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        Assert.False(grenade.GetComponent<MeshRenderer>().enabled || grenade.GetComponent<Collider>().enabled);
        Assert.Null(grenade.GetComponent<Rigidbody>());
        Assert.Equal(0f, grenade.particleTrail.emissionRate);
        Assert.True(grenade.launchLight == null);
        Seconds(2.1f);
        // Unity's == reports a destroyed object as null, which is why == is used here instead of
        // Assert.Null.
        Assert.True(grenade == null);
    }

    [Fact]
    public void GrenadeExplodesOnImpactOrBounces()
    {
        var grenade = Grenade();
        // A hit on an untagged object at relative speed 8 only bounces: it plays grenadeBounce at
        // volume 0.5 and leaves hasImpacted false. Targets tagged ImpactableObject or Player set
        // hasImpacted and spawn an explosion at once.
        grenade.SendMessage("OnCollisionEnter", new Collision { gameObject = new GameObject("Wall"), relativeVelocity = new Vector3(8, 0, 0) });
        Assert.Equal(0.5f, grenade.audSrc.volume);
        Assert.Equal(new[] { "grenadeBounce" }, Played(grenade));
        Assert.False(grenade.hasImpacted);
        foreach (var tag in new[] { "ImpactableObject", "Player" })
        {
            grenade = Grenade();
            grenade.SendMessage("OnCollisionEnter", new Collision { gameObject = new GameObject("Target") { tag = tag } });
            Assert.True(grenade.hasImpacted);
            Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        }
    }

    [Fact]
    public void ExplosionColliderLastsAndItsPitchFollowsTime()
    {
        EngineLoop.Reset();
        var explosion = Make<Explosion>();
        var collider = explosion.gameObject.AddComponent<SphereCollider>();
        explosion.gameObject.AddComponent<AudioSource>();
        // At time scale 0.5 the explosion's pitch becomes 0.5. Its collider is still enabled at
        // 0.5 s and off by 0.7 s.
        Time.timeScale = 0.5f;
        Frames(1);
        Assert.Equal(0.5f, explosion.GetComponent<AudioSource>().pitch);
        Seconds(0.5f);
        Assert.True(collider.enabled);
        Seconds(0.2f);
        Assert.False(collider.enabled);
    }
}

using UnityEngine;
using UnityEngine.UI;
using InControl;

/// <summary>
/// Fires bullets and grenades, each limited by its own cooldown and ammo, and shows both counts on
/// the HUD.
/// </summary>
public class WeaponsController : MonoBehaviour
{
	private InputDevice inputDevice;


	public PlayerWeapon activeWeapon;
	public enum PlayerWeapon
	{
		CyberMG			= 0,
		GrenadeLauncher	= 1
	}


	public ParticleSystem particles_muzzleflash = null;

	[Header("AMMO")]
	public float triggerAxisValue = 0f;

	[Header("AMMO")]
	public int ammo_MGBullets;
	public int ammo_Grenades;

	[Header("CyberMG")]
	public GameObject cyberMG_Mesh;
	public GameObject MGBullet;
	public Transform MGSpawnPosition;
	public float MGLaunchForce = 1000;			// The force to apply on the projectile when launched.
	public float MG_rateOfFire = 0.05f;
	private float MG_rateOfFire_Counter;



	public float launchForce = 1000;			// The force to apply on the projectile when launched.

	public float projRotMax_Clockwise = 100f;
	public float projRotMax_Forwards = 100f;



	[Header("Grenade Launcher")]
	public GameObject grenadeLauncher_Mesh;
	public GameObject grenade;
	public Transform grenadeSpawnPosition;
	public float grenade_rateOfFire = 1f;
	private float grenade_rateOfFire_Counter;

	[Header("HUD")]
	public GameObject HUD;
	public Text AmmoCount_MGBullets;
	public Text AmmoCount_Grenades;


	void Awake ()
	{
		// The HUD is switched on here, so it appears whatever its active state in the scene.
		HUD.SetActive(true);
	}


	void Update ()
	{
		// Reread every frame so input follows whichever InControl device is in use.
		inputDevice = InputManager.ActiveDevice;

		// Make sure the player is alive!
		if(GetComponent<PlayerController>().isAlive)
		{
			// Firing checks the counters before they advance, and the HUD shows ammo after this
			// frame's shots.
			UseWeapons();
			SwitchWeapons();
			UpdateAmmoCounterDisplay();
			UpdateRateOfFireTimers();
		}

		// This is read after UseWeapons, so firing uses last frame's value. The one axis serves
		// both actions: below -0.2 fires bullets, above 0.2 throws grenades.
		triggerAxisValue = Input.GetAxis("TriggerMGGrenade");
	}


	/// <summary>
	/// These only run while the player is alive, so cooldowns pause during death.
	/// </summary>
	void UpdateRateOfFireTimers()
	{
		MG_rateOfFire_Counter += Time.deltaTime;
		grenade_rateOfFire_Counter += Time.deltaTime;
	}

	void SwitchWeapons()
	{
		if(Input.GetKeyDown(KeyCode.Alpha1))
		{
			activeWeapon = PlayerWeapon.CyberMG;
			cyberMG_Mesh.SetActive(true);
			grenadeLauncher_Mesh.SetActive(false);
		}

		if(Input.GetKeyDown(KeyCode.Alpha2))
		{
			activeWeapon = PlayerWeapon.GrenadeLauncher;
			grenadeLauncher_Mesh.SetActive(true);
			cyberMG_Mesh.SetActive(false);
		}
	}

	void UseWeapons()
	{
		//ACTION = FIRE
		if(Input.GetButton("Fire1") || inputDevice.Action1.IsPressed || triggerAxisValue < -0.2f)
		{

			// The counter must exceed the interval. With 0.05 that allows at most about 20 shots a
			// second, and never more than one per frame.
			if(MG_rateOfFire_Counter > MG_rateOfFire && ammo_MGBullets > 0)
			{
				GameObject bullet = Instantiate(MGBullet, MGSpawnPosition.position + MGSpawnPosition.forward * 1f, MGSpawnPosition.rotation);

				// Dividing by fixedDeltaTime makes this single Force call act like an impulse of
				// MGLaunchForce. At 0.02 the force is multiplied by 50.
				bullet.GetComponentInChildren<Rigidbody>().AddForce(MGSpawnPosition.forward * MGLaunchForce * (1f / Time.fixedDeltaTime));


				// Reduce the ammo count by 1.
				ammo_MGBullets = ammo_MGBullets -1;

				// Reset the time since last shot / rate of fire counter
				MG_rateOfFire_Counter = 0;


				// Play the particles
				particles_muzzleflash.Play();
			}
		}

		//ACTION = GRENADE
		if(Input.GetButton("Fire2") || inputDevice.Action2.WasPressed || triggerAxisValue > 0.2f)
		{

			if(grenade_rateOfFire_Counter > grenade_rateOfFire && ammo_Grenades > 0)
			{

				// Instantiate a clone of the grenade, so that we can modify it.
				GameObject grenadeClone = Instantiate(grenade, grenadeSpawnPosition.position + grenadeSpawnPosition.forward * 1.5f, grenadeSpawnPosition.rotation);

				// Apply a force to the axis defined
				grenadeClone.GetComponentInChildren<Rigidbody>().AddForce(grenadeSpawnPosition.forward * launchForce * (1f / Time.fixedDeltaTime));


				// Calculate any rotation to add randomisation...
				grenadeClone.GetComponentInChildren<Rigidbody>().AddRelativeTorque(transform.forward * (Random.Range(0f, projRotMax_Clockwise) - projRotMax_Clockwise / 2f));
				grenadeClone.GetComponentInChildren<Rigidbody>().AddRelativeTorque(transform.right * (Random.Range(0f, projRotMax_Forwards) - projRotMax_Forwards/ 2f));


				// Reduce the ammo count by 1.
				ammo_Grenades = ammo_Grenades -1;

				// Reset the time since last shot / rate of fire counter
				grenade_rateOfFire_Counter = 0;
			}

		}
	}



	void UpdateAmmoCounterDisplay()
	{
		// The text is rewritten every frame, even when the count has not changed.
		AmmoCount_MGBullets.text = ammo_MGBullets.ToString();
		AmmoCount_Grenades.text = ammo_Grenades.ToString();
	}

}

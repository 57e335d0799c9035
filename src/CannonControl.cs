/*
 * Holds the state of one cannon and performs its actions. FireShot spawns and launches projectiles
 * and plays muzzle effects; Aim swings the carriage toward CannonAI's target; Update applies
 * player aiming or towing. CannonAI calls Aim and FireShot when under AI control. When a player
 * fires, FireShot starts CannonAI's reload coroutine, which later sets PlayerReloaded. Opmode, the
 * crew references and the PlayerOperating and PlayerMoving flags are read across both classes, so
 * they gate what each side does.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class CannonControl : MonoBehaviour
{
	public CannonAI FromCannonAI;
	public bool PlayerOperating;
	public bool PlayerMoving;
	public bool PlayerReloaded;
	public bool NavalGun;
	public int CannonType = 1;
	public int ProjectileType = 2;
	public GameObject BarrelObject;
	public bool ProjectilesExplodeOnImpact;
	public int Faction;
	public int Opmode;
	public bool Destroyed;
	public GameObject CannonShotPrefab;
	public GameObject CannonCanisterShotPrefab;
	private GameObject Projectile;
	private GameObject ProjectileCanister1;
	private GameObject ProjectileCanister2;
	private GameObject ProjectileCanister3;
	private GameObject ProjectileCanister4;
	public GameObject ChargeExplosionParticles;
	public GameObject ChargeExplosionForwardParticles;
	public GameObject ChargeSmokeLingerParticles;
	public GameObject ChargeFireParticles;
	public GameObject CrewPosArtillerist;
	public GameObject CrewPosGunner;
	public GameObject CrewArtillerist;
	public GameObject CrewGunner;
	public RotatorGeneric FromRotatorGeneric;
	public RotatorGeneric FromRotatorGeneric2;
	/// <summary>
	/// Spawns either one round, or four canister balls when ProjectileType is 4. Then it applies
	/// player recoil and turns on muzzle particles, with staggered timers to turn them off.
	/// </summary>
	public void FireShot(float fusetime)
	{
		if (PlayerOperating)
		{
			// The reload flag drops here and CannonAI's PlayerReloadTimer restores it after
			// ReloadMin to ReloadMax seconds.
			PlayerReloaded = false;
			FromCannonAI.StartCoroutine("PlayerReloadTimer");
		}
		if (ProjectileType != 4)
		{
			// Spawned 3 units ahead of the barrel along its forward axis, with the barrel's
			// rotation, so the force below follows the barrel's aim.
			Projectile = UnityEngine.Object.Instantiate(CannonShotPrefab, BarrelObject.transform.position + BarrelObject.transform.forward * 3f, BarrelObject.transform.rotation);
			Projectile.GetComponent<CannonProjectile>().ProjectileType = ProjectileType;
			Projectile.GetComponent<CannonProjectile>().FuseTime = fusetime;
			if (NavalGun)
			{
				Projectile.GetComponent<CannonProjectile>().ShotByShip = true;
			}
			if (ProjectileType == 1)
			{
				Projectile.GetComponent<Rigidbody>().AddForce(Projectile.transform.forward * UnityEngine.Random.Range(54000f, 55000f));
			}
			else if (ProjectileType == 2)
			{
				if (CannonType == 1)
				{
					Projectile.GetComponent<Rigidbody>().AddForce(Projectile.transform.forward * UnityEngine.Random.Range(43000f, 44000f));
				}
				else if (CannonType == 2)
				{
					Projectile.GetComponent<Rigidbody>().AddForce(Projectile.transform.forward * UnityEngine.Random.Range(49000f, 50000f));
					// For ProjectileType 2 on cannon types 2 and 3, the caller's fuse is
					// overridden with 16 seconds and impact detonation is set. The range-based
					// fuse only matters for the other types.
					Projectile.GetComponent<CannonProjectile>().FuseTime = 16f;
					Projectile.GetComponent<CannonProjectile>().ProjectilesExplodeOnImpact = true;
				}
				else if (CannonType == 3)
				{
					Projectile.GetComponent<Rigidbody>().AddForce(Projectile.transform.forward * UnityEngine.Random.Range(47000f, 48000f));
					Projectile.GetComponent<CannonProjectile>().FuseTime = 16f;
					Projectile.GetComponent<CannonProjectile>().ProjectilesExplodeOnImpact = true;
				}
				else if (CannonType == 4)
				{
					Projectile.GetComponent<Rigidbody>().AddForce(Projectile.transform.forward * UnityEngine.Random.Range(32000f, 35000f));
				}
				// Every ProjectileType 2 round is set to mass 5. Because the force was applied
				// earlier in this call, the mass set here shapes the launch speed, assuming the
				// force mode is applied at the next physics step.
				Projectile.GetComponent<CannonProjectile>().GetComponent<Rigidbody>().mass = 5f;
				Projectile.GetComponent<Rigidbody>().drag += 0.08f;
			}
			else if (ProjectileType == 3)
			{
				Projectile.GetComponent<CannonProjectile>().GetComponent<Rigidbody>().mass = 6f;
				Projectile.GetComponent<Rigidbody>().AddForce(Projectile.transform.forward * UnityEngine.Random.Range(54000f, 55000f));
				Projectile.GetComponent<Rigidbody>().drag += 0.175f;
			}
		}
		else
		{
			// Integer Random.Range gives -3 to 2 degrees of pitch and yaw spread and -30 to 29 of
			// roll. The four balls start 3 to 3.5 units out, so they fan out from slightly
			// different points.
			ProjectileCanister1 = UnityEngine.Object.Instantiate(CannonCanisterShotPrefab, BarrelObject.transform.position + BarrelObject.transform.forward * 3f, Quaternion.Euler(BarrelObject.transform.eulerAngles.x + (float)UnityEngine.Random.Range(-3, 3), BarrelObject.transform.eulerAngles.y + (float)UnityEngine.Random.Range(-3, 3), BarrelObject.transform.eulerAngles.z + (float)UnityEngine.Random.Range(-30, 30)));
			ProjectileCanister2 = UnityEngine.Object.Instantiate(CannonCanisterShotPrefab, BarrelObject.transform.position + BarrelObject.transform.forward * 3.25f, Quaternion.Euler(BarrelObject.transform.eulerAngles.x + (float)UnityEngine.Random.Range(-3, 3), BarrelObject.transform.eulerAngles.y + (float)UnityEngine.Random.Range(-3, 3), BarrelObject.transform.eulerAngles.z + (float)UnityEngine.Random.Range(-30, 30)));
			ProjectileCanister3 = UnityEngine.Object.Instantiate(CannonCanisterShotPrefab, BarrelObject.transform.position + BarrelObject.transform.forward * 3.5f, Quaternion.Euler(BarrelObject.transform.eulerAngles.x + (float)UnityEngine.Random.Range(-3, 3), BarrelObject.transform.eulerAngles.y + (float)UnityEngine.Random.Range(-3, 3), BarrelObject.transform.eulerAngles.z + (float)UnityEngine.Random.Range(-30, 30)));
			ProjectileCanister4 = UnityEngine.Object.Instantiate(CannonCanisterShotPrefab, BarrelObject.transform.position + BarrelObject.transform.forward * 3.5f, Quaternion.Euler(BarrelObject.transform.eulerAngles.x + (float)UnityEngine.Random.Range(-3, 3), BarrelObject.transform.eulerAngles.y + (float)UnityEngine.Random.Range(-3, 3), BarrelObject.transform.eulerAngles.z + (float)UnityEngine.Random.Range(-30, 30)));
			// The integer force is between 6000 and 6499, far below solid shot. Canister balls are
			// not given ShotByPlayer below.
			ProjectileCanister1.GetComponent<Rigidbody>().AddForce(ProjectileCanister1.transform.forward * (float)UnityEngine.Random.Range(6000, 6500));
			ProjectileCanister2.GetComponent<Rigidbody>().AddForce(ProjectileCanister2.transform.forward * (float)UnityEngine.Random.Range(6000, 6500));
			ProjectileCanister3.GetComponent<Rigidbody>().AddForce(ProjectileCanister3.transform.forward * (float)UnityEngine.Random.Range(6000, 6500));
			ProjectileCanister4.GetComponent<Rigidbody>().AddForce(ProjectileCanister4.transform.forward * (float)UnityEngine.Random.Range(6000, 6500));
		}
		if (PlayerOperating)
		{
			// Player shots kick the carriage upward as recoil; AI shots do not.
			GetComponent<Rigidbody>().AddForce(base.transform.up * 6000f);
			if (ProjectileType != 4)
			{
				Projectile.GetComponent<CannonProjectile>().ShotByPlayer = true;
			}
		}
		ChargeExplosionParticles.SetActive(value: true);
		ChargeExplosionForwardParticles.SetActive(value: true);
		ChargeSmokeLingerParticles.SetActive(value: true);
		ChargeFireParticles.SetActive(value: true);
		// The timers clear effects in stages: explosion at 1.5 seconds, fire at 4 and lingering
		// smoke at 5.
		Invoke("SmokeLingerParticlesDisable", 5f);
		Invoke("ParticlesDisable", 1.5f);
		Invoke("ChargeFireParticlesDisable", 4f);
	}
	/// <summary>
	/// Yaw only. The target's height is replaced with the cannon's own before LookRotation, so the
	/// carriage never tilts. It needs a crew member, Opmode 1 and a non-null target.
	/// </summary>
	public void Aim()
	{
		if (CrewGunner != null || CrewArtillerist != null)
		{
			if (Opmode == 1 && FromCannonAI.TargetMain != null)
			{
				Vector3 forward = new Vector3(FromCannonAI.TargetMain.transform.position.x, base.transform.position.y, FromCannonAI.TargetMain.transform.position.z) - base.transform.position;
				Quaternion rotation = Quaternion.LookRotation(forward);
				base.transform.rotation = rotation;
			}
		}
	}
	public void FireShell()
	{
	}
	public void FireCaseShot()
	{
	}
	public void FireCanister()
	{
	}
	private void ParticlesDisable()
	{
		ChargeExplosionParticles.SetActive(value: false);
		ChargeExplosionForwardParticles.SetActive(value: false);
	}
	private void SmokeLingerParticlesDisable()
	{
		ChargeSmokeLingerParticles.SetActive(value: false);
	}
	private void ChargeFireParticlesDisable()
	{
		ChargeFireParticles.SetActive(value: false);
	}
	private void Start()
	{
	}
	private void Update()
	{
		if (PlayerOperating)
		{
			// Turns the carriage at up to 10 degrees per second from horizontal input, and keeps
			// roll at zero.
			base.transform.eulerAngles = new Vector3(base.transform.eulerAngles.x, base.transform.eulerAngles.y + PlayerMotor.h * Time.deltaTime * 10f, 0f);
			// Euler x is reported in the 0 to 360 range, so the band below 15 or above 345 is
			// pitch within about 15 degrees of level. Outside it, input is accepted only in the
			// direction that returns the barrel to the band, and a single frame's step can
			// overshoot the limit slightly.
			if (BarrelObject.transform.eulerAngles.x < 15f || BarrelObject.transform.eulerAngles.x > 345f)
			{
				BarrelObject.transform.eulerAngles = new Vector3(BarrelObject.transform.eulerAngles.x + PlayerMotor.v * Time.deltaTime * 20f, BarrelObject.transform.eulerAngles.y, 0f);
			}
			else if (BarrelObject.transform.eulerAngles.x <= 345f && BarrelObject.transform.eulerAngles.x > 180f)
			{
				// In this branch the barrel is raised past -15 degrees, so only positive input,
				// which pitches it down, is applied.
				if (PlayerMotor.v > 0f)
				{
					BarrelObject.transform.eulerAngles = new Vector3(BarrelObject.transform.eulerAngles.x + PlayerMotor.v * Time.deltaTime * 20f, BarrelObject.transform.eulerAngles.y, 0f);
				}
			}
			else if (BarrelObject.transform.eulerAngles.x >= 15f && BarrelObject.transform.eulerAngles.x <= 180f && PlayerMotor.v < 0f)
			{
				// In this branch the barrel is lowered past 15 degrees, so only negative input,
				// which pitches it up, is applied.
				BarrelObject.transform.eulerAngles = new Vector3(BarrelObject.transform.eulerAngles.x + PlayerMotor.v * Time.deltaTime * 20f, base.transform.eulerAngles.y, 0f);
			}
		}
		else if (PlayerMoving)
		{
			// When towed, the cannon takes the player's heading and sits 2 units in front of them.
			base.transform.eulerAngles = new Vector3(base.transform.eulerAngles.x, PlayerMotor.RotationY, 0f);
			base.transform.position = PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward * 2f;
			// The wheel rotators spin at the player's speed, reversed when the vertical input is
			// negative.
			if (PlayerMotor.v >= 0f)
			{
				FromRotatorGeneric.Speed = PlayerMotor.Instance.Speed;
				if (FromRotatorGeneric2 != null)
				{
					FromRotatorGeneric2.Speed = PlayerMotor.Instance.Speed;
				}
			}
			else
			{
				FromRotatorGeneric.Speed = 0f - PlayerMotor.Instance.Speed;
				if (FromRotatorGeneric2 != null)
				{
					FromRotatorGeneric2.Speed = 0f - PlayerMotor.Instance.Speed;
				}
			}
		}
	}
}

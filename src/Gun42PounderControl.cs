/*
 * Holds one heavy gun's state and turns shots into physics. FireShot spawns either a single shell,
 * whose type sets its mass, drag and launch force, or four canister pellets with scattered
 * rotations. It then starts the muzzle particles and schedules their shutdown. Aim, called by the
 * AI, yaws the whole gun toward the AI's TargetMain on the horizontal plane. Update handles the
 * player: while operating, PlayerMotor's axes traverse the gun and raise the barrel within a
 * limited arc; while moving, the gun rides two units ahead of the player. A player shot clears
 * PlayerReloaded, and the AI's PlayerReloadTimer restores it.
 */
using UnityEngine;

public class Gun42PounderControl : MonoBehaviour
{
	public Gun42PounderAI FromGun42PounderAI;
	public bool PlayerOperating;
	public bool PlayerMoving;
	/// <summary>
	/// Cleared by FireShot and set again by the AI's PlayerReloadTimer.
	/// </summary>
	public bool PlayerReloaded;
	public bool NavalGun;
	public bool TrainGun;
	public bool Dahlgren;
	/// <summary>
	/// Values 1 to 3 pick a single shot with different force, mass and drag; 4 picks the
	/// four-pellet canister spread.
	/// </summary>
	public int ProjectileType = 2;
	public GameObject BarrelObject;
	public int Faction;
	/// <summary>
	/// Aim acts only when this is 1; the AI sets it before aiming.
	/// </summary>
	public int Opmode;
	/// <summary>
	/// Checked by the AI to skip its timers.
	/// </summary>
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
	/// <summary>
	/// Either crew member being present is enough for Aim and for the AI cycle to act.
	/// </summary>
	public GameObject CrewArtillerist;
	public GameObject CrewGunner;
	public RotatorGeneric FromRotatorGeneric;

	/// <summary>
	/// fusetime is handed to the projectile unchanged; the AI derives it from target distance and
	/// barrel elevation.
	/// </summary>
	public void FireShot(float fusetime)
	{
		if (PlayerOperating)
		{
			PlayerReloaded = false;
			// The reload coroutine runs on the AI component, so it depends on that component
			// staying active.
			FromGun42PounderAI.StartCoroutine("PlayerReloadTimer");
		}
		if (ProjectileType != 4)
		{
			// Spawned 3 units ahead along the barrel's forward axis, with the barrel's rotation.
			Projectile = UnityEngine.Object.Instantiate(CannonShotPrefab, BarrelObject.transform.position + BarrelObject.transform.forward * 3f, BarrelObject.transform.rotation);
			Projectile.GetComponent<CannonProjectile>().ProjectileType = ProjectileType;
			Projectile.GetComponent<CannonProjectile>().FuseTime = fusetime;
			if (NavalGun)
			{
				Projectile.GetComponent<CannonProjectile>().ShotByShip = true;
			}
			if (ProjectileType == 1)
			{
				// Type 1 keeps the prefab mass and drag and gets 54000 to 55000 force.
				Projectile.GetComponent<Rigidbody>().AddForce(Projectile.transform.forward * UnityEngine.Random.Range(54000f, 55000f));
			}
			else if (ProjectileType == 2)
			{
				// Type 2 is lighter with less drag: mass 5, force 43000 to 44000, drag +0.08. Type
				// 3 uses mass 6, force 54000 to 55000 and drag +0.175.
				Projectile.GetComponent<CannonProjectile>().GetComponent<Rigidbody>().mass = 5f;
				Projectile.GetComponent<Rigidbody>().AddForce(Projectile.transform.forward * UnityEngine.Random.Range(43000f, 44000f));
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
			// Pellets start 3, 3.25, 3.5 and 3.5 units forward. Integer Random.Range excludes its
			// upper bound, so each tilts −3 to 2 degrees on X and Y and −30 to 29 on Z.
			ProjectileCanister1 = UnityEngine.Object.Instantiate(CannonCanisterShotPrefab, BarrelObject.transform.position + BarrelObject.transform.forward * 3f, Quaternion.Euler(BarrelObject.transform.eulerAngles.x + (float)UnityEngine.Random.Range(-3, 3), BarrelObject.transform.eulerAngles.y + (float)UnityEngine.Random.Range(-3, 3), BarrelObject.transform.eulerAngles.z + (float)UnityEngine.Random.Range(-30, 30)));
			ProjectileCanister2 = UnityEngine.Object.Instantiate(CannonCanisterShotPrefab, BarrelObject.transform.position + BarrelObject.transform.forward * 3.25f, Quaternion.Euler(BarrelObject.transform.eulerAngles.x + (float)UnityEngine.Random.Range(-3, 3), BarrelObject.transform.eulerAngles.y + (float)UnityEngine.Random.Range(-3, 3), BarrelObject.transform.eulerAngles.z + (float)UnityEngine.Random.Range(-30, 30)));
			ProjectileCanister3 = UnityEngine.Object.Instantiate(CannonCanisterShotPrefab, BarrelObject.transform.position + BarrelObject.transform.forward * 3.5f, Quaternion.Euler(BarrelObject.transform.eulerAngles.x + (float)UnityEngine.Random.Range(-3, 3), BarrelObject.transform.eulerAngles.y + (float)UnityEngine.Random.Range(-3, 3), BarrelObject.transform.eulerAngles.z + (float)UnityEngine.Random.Range(-30, 30)));
			ProjectileCanister4 = UnityEngine.Object.Instantiate(CannonCanisterShotPrefab, BarrelObject.transform.position + BarrelObject.transform.forward * 3.5f, Quaternion.Euler(BarrelObject.transform.eulerAngles.x + (float)UnityEngine.Random.Range(-3, 3), BarrelObject.transform.eulerAngles.y + (float)UnityEngine.Random.Range(-3, 3), BarrelObject.transform.eulerAngles.z + (float)UnityEngine.Random.Range(-30, 30)));
			// Each pellet gets an integer force of 6000 to 6499.
			ProjectileCanister1.GetComponent<Rigidbody>().AddForce(ProjectileCanister1.transform.forward * (float)UnityEngine.Random.Range(6000, 6500));
			ProjectileCanister2.GetComponent<Rigidbody>().AddForce(ProjectileCanister2.transform.forward * (float)UnityEngine.Random.Range(6000, 6500));
			ProjectileCanister3.GetComponent<Rigidbody>().AddForce(ProjectileCanister3.transform.forward * (float)UnityEngine.Random.Range(6000, 6500));
			ProjectileCanister4.GetComponent<Rigidbody>().AddForce(ProjectileCanister4.transform.forward * (float)UnityEngine.Random.Range(6000, 6500));
		}
		if (PlayerOperating)
		{
			// Only player shots push the gun body upward.
			GetComponent<Rigidbody>().AddForce(base.transform.up * 6000f);
			if (ProjectileType != 4)
			{
				// Only single shots are flagged as the player's; canister pellets are not.
				Projectile.GetComponent<CannonProjectile>().ShotByPlayer = true;
			}
		}
		ChargeExplosionParticles.SetActive(value: true);
		ChargeExplosionForwardParticles.SetActive(value: true);
		ChargeSmokeLingerParticles.SetActive(value: true);
		ChargeFireParticles.SetActive(value: true);
		// Blast particles go off after 1.5 s, fire after 4 s and lingering smoke after 5 s.
		Invoke("SmokeLingerParticlesDisable", 5f);
		Invoke("ParticlesDisable", 1.5f);
		Invoke("ChargeFireParticlesDisable", 4f);
	}

	public void Aim()
	{
		if (CrewGunner != null || CrewArtillerist != null)
		{
			if (Opmode == 1 && FromGun42PounderAI.TargetMain != null)
			{
				// The target point is flattened to the gun's own height, so the rotation only yaws
				// and the gun stays upright.
				Vector3 vector = new Vector3(FromGun42PounderAI.TargetMain.transform.position.x, base.transform.position.y, FromGun42PounderAI.TargetMain.transform.position.z) - base.transform.position;
				Quaternion rotation = Quaternion.LookRotation(vector);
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
			// Horizontal input turns the gun 10 degrees per second per axis unit, with roll forced
			// to zero.
			base.transform.eulerAngles = new Vector3(base.transform.eulerAngles.x, base.transform.eulerAngles.y + PlayerMotor.h * Time.deltaTime * 10f, 0f);
			// eulerAngles.x reads 0 to 360, so the free band is below 25 or above 345. Outside it,
			// only input heading back into the band is applied: at 340 only positive v, at 30 only
			// negative v. The barrel moves at 20 degrees per second.
			if (BarrelObject.transform.eulerAngles.x < 25f || BarrelObject.transform.eulerAngles.x > 345f)
			{
				BarrelObject.transform.eulerAngles = new Vector3(BarrelObject.transform.eulerAngles.x + PlayerMotor.v * Time.deltaTime * 20f, BarrelObject.transform.eulerAngles.y, 0f);
			}
			else if (BarrelObject.transform.eulerAngles.x <= 345f && BarrelObject.transform.eulerAngles.x > 180f)
			{
				if (PlayerMotor.v > 0f)
				{
					BarrelObject.transform.eulerAngles = new Vector3(BarrelObject.transform.eulerAngles.x + PlayerMotor.v * Time.deltaTime * 20f, BarrelObject.transform.eulerAngles.y, 0f);
				}
			}
			else if (BarrelObject.transform.eulerAngles.x >= 25f && BarrelObject.transform.eulerAngles.x <= 180f && PlayerMotor.v < 0f)
			{
				BarrelObject.transform.eulerAngles = new Vector3(BarrelObject.transform.eulerAngles.x + PlayerMotor.v * Time.deltaTime * 20f, base.transform.eulerAngles.y, 0f);
			}
		}
		else if (PlayerMoving)
		{
			// The carried gun takes the player's yaw and sits 2 units ahead of them, and the
			// rotator's Speed follows the player's speed.
			base.transform.eulerAngles = new Vector3(base.transform.eulerAngles.x, PlayerMotor.RotationY, 0f);
			base.transform.position = PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward * 2f;
			FromRotatorGeneric.Speed = PlayerMotor.Instance.Speed;
		}
	}
}

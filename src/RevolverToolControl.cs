/*
 * Drives the player's revolver: shots, reload timing and the fire and reload buttons. FireRevolver
 * spends one shot when ReadyToFire is set and spawns a spread bullet. It then starts a one-second
 * cooldown through RevolverNotReady and RevolverReady, or shows the reload button once the
 * revolver is empty. StartReloadingAllShots waits ReloadTime before AllShotsReloaded refills it.
 * The faction flag picks capacity, reload time and bullet layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RevolverToolControl : MonoBehaviour
{
	public static RevolverToolControl Instance;

	public Animator RevolverAnimator;

	public GameObject BulletPrefab;

	private GameObject Bullet;

	public GameObject RevolverSmokeParticles;

	public GameObject RevolverSmokeLingerParticles;

	public GameObject RevolverFireParticles;

	private float ReloadTime;

	public bool ReadyToFire;

	public int ShotsLoaded;

	public bool BuckshotLoaded;

	public float RevolverAccuracy = 2.5f;

	public void FireRevolver()
	{
		PlayerMotor.Instance.MusketAudioSource.PlayOneShot(SoundClips.Instance.MusketSpringfieldFire);
		// Spread in degrees shrinks with skill: Revolver skill 100 gives 2.5 - 1.5 = 1.0.
		RevolverAccuracy = 2.5f - SkillManager.Instance.Revolver * 0.015f;
		if (!GameManager.Instance.UnionFaction)
		{
			// StartReloadingAllShots uses the value stored by the latest shot; Reload skill 100
			// gives 18 - 6 = 12 seconds here, or 12 - 4 = 8 seconds below.
			ReloadTime = 18f - SkillManager.Instance.Reload * 0.06f;
		}
		else
		{
			ReloadTime = 12f - SkillManager.Instance.Reload * 0.04f;
		}
		if (ShotsLoaded >= 1)
		{
			if (!ReadyToFire)
			{
				return;
			}
			ShotsLoaded--;
			Bullet = Object.Instantiate(BulletPrefab, base.transform.position + base.transform.forward * 1f - base.transform.up * 0.08f, base.transform.rotation);
			// Each axis gets an independent random tilt within plus or minus RevolverAccuracy
			// degrees.
			Bullet.transform.Rotate(Random.Range(0f - RevolverAccuracy, RevolverAccuracy), Random.Range(0f - RevolverAccuracy, RevolverAccuracy), Random.Range(0f - RevolverAccuracy, RevolverAccuracy));
			Bullet.GetComponent<Rigidbody>().AddForce(Bullet.transform.forward * 850f);
			Bullet.GetComponent<MusketProjectile>().ShotByPlayer = true;
			Bullet.GetComponent<MusketProjectile>().ShotByPlayerRevolver = true;
			if (!GameManager.Instance.UnionFaction)
			{
				Bullet.layer = 17;
			}
			else
			{
				Bullet.layer = 18;
			}
			// Switching the effect objects off before on restarts them even while a previous
			// shot's effects are still active.
			RevolverSmokeParticles.SetActive(false);
			RevolverSmokeLingerParticles.SetActive(false);
			RevolverFireParticles.SetActive(false);
			RevolverSmokeParticles.SetActive(true);
			RevolverSmokeLingerParticles.SetActive(true);
			RevolverFireParticles.SetActive(true);
			Invoke("InvokeRevolverFireParticlesOff", 0.8f);
			Invoke("InvokeRevolverSmokeLingerParticlesOff", 5f);
			ReadyToFire = false;
			if (ShotsLoaded >= 1)
			{
				RevolverNotReady();
			}
			else
			{
				ReloadButtonOn();
			}
		}
	}

	private void ReloadButtonOn()
	{
		GameMainUI.Instance.RevolverReloadButton.gameObject.SetActive(true);
		GameMainUI.Instance.RevolverFireButton.gameObject.SetActive(false);
	}

	private void ReloadButtonOff()
	{
		GameMainUI.Instance.RevolverReloadButton.gameObject.SetActive(false);
		// Both buttons stay hidden for the whole reload, so neither firing nor another reload can
		// be requested until AllShotsReloaded runs.
		GameMainUI.Instance.RevolverFireButton.gameObject.SetActive(false);
	}

	public void StartReloadingAllShots()
	{
		ReloadButtonOff();
		Invoke("AllShotsReloaded", ReloadTime);
	}

	/// <summary>
	/// Non-Union fills nine shots with buckshot, Union six without.
	/// </summary>
	public void AllShotsReloaded()
	{
		if (!GameManager.Instance.UnionFaction)
		{
			ShotsLoaded = 9;
			BuckshotLoaded = true;
		}
		else
		{
			ShotsLoaded = 6;
			BuckshotLoaded = false;
		}
		RevolverReady();
	}

	public void RevolverNotReady()
	{
		PlayerMotor.Instance.ReloadingRevolver = true;
		Invoke("RevolverReady", 1f);
	}

	private void RevolverReady()
	{
		PlayerMotor.Instance.ReloadingRevolver = false;
		GameMainUI.Instance.RevolverFireButton.gameObject.SetActive(true);
		ReadyToFire = true;
	}

	private void InvokeRevolverFireParticlesOff()
	{
		RevolverFireParticles.SetActive(false);
	}

	private void InvokeRevolverSmokeLingerParticlesOff()
	{
		RevolverSmokeLingerParticles.SetActive(false);
	}

	private IEnumerator ReloadSkillGainTimer()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);
			if (Random.value < SkillManager.Instance.SkillGainFraction * 0.2f)
			{
				SkillManager.Instance.Reload += SkillManager.Instance.SkillGain;
				QuickTextUI.Instance.SetText("Reload skill+");
			}
		}
	}

	private void Awake()
	{
		Instance = this;
		ReadyToFire = true;
	}

	private void Start()
	{
		if (!GameManager.Instance.UnionFaction)
		{
			GameMainUI.Instance.RevolverTextsCSA.SetActive(true);
			GameMainUI.Instance.RevolverTextsUnion.SetActive(false);
		}
		else
		{
			GameMainUI.Instance.RevolverTextsCSA.SetActive(false);
			GameMainUI.Instance.RevolverTextsUnion.SetActive(true);
		}
		// Runs before the base ReloadTime is set, so the player starts fully loaded; skill adjusts
		// ReloadTime only on the next shot.
		AllShotsReloaded();
		if (!GameManager.Instance.UnionFaction)
		{
			ReloadTime = 18f;
		}
		else
		{
			ReloadTime = 12f;
		}
	}

	private void Update()
	{
		if (!PlayerMotor.Instance.Aiming)
		{
			// Walk animation speed follows movement, e.g. speed 5 gives 1.0, clamped to 0.4..10;
			// it is left unchanged while aiming.
			RevolverAnimator.SetFloat("WalkSpeed", Mathf.Clamp(PlayerMotor.Instance.Speed * 0.2f, 0.4f, 10f));
		}
	}
}

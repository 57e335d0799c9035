/*
 * Simulates a locomotive on a graph of rail nav colliders, driven by the player's steam slider or
 * by SpeedControlAI. Update applies acceleration, drag and a speed cap, flips Reverse when speed
 * changes sign, and moves the engine along its forward axis. NewRailDirection picks the next node
 * when a nav collider is entered. A one-second coroutine re-aims at that node, checks the driver's
 * distance and rolls skill gains. Collisions and zero HP end in TrainDestroyed, which stops both
 * coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrainEngine : MonoBehaviour
{
	public bool PlayerDriving;

	private bool PlayerNearControls;

	public bool Reverse;

	public bool ReversePower;

	public GameObject ForwardNavCol;

	public GameObject ReverseNavCol;

	private Vector3 Direction;

	public bool InsideNavCol;

	public float EnginePower;

	public Animator TrainAnimator;

	public float SpeedCurrent;

	public float Acceleration;

	public float SpeedControlAI;

	public int Faction;

	public bool TrainStarted;

	public bool Destroyed;

	public float HP;

	public bool HitByPlayer;

	public GameObject BoardPos;

	public List<TrainCar> TrainCars = new List<TrainCar>();

	public Gun42PounderControl FrontCannonScript;

	public Camera FrontCannonCamera;

	public Camera FrontCamera;

	public AudioSource SteamPuffAudioSource;

	public ParticleSystem SteamSmokeParticles;

	private bool SmokeParticleTimerStarted;

	public GameObject DestroyedBlastParticles;

	public GameObject DestroyedParticles;

	public float MaxSpeed = 14f;

	private IEnumerator MainTimer()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);
			CheckPlayerLocalPos();
			if (TrainStarted)
			{
				CourseCorrection();
			}
			if (PlayerDriving && Mathf.Abs(SpeedCurrent) > 0.1f)
			{
				// The second roll is independent, so a locomotive gain has a 2% chance per second
				// and a steam engine gain about 0.98 × 1%.
				if (Random.value > 0.98f)
				{
					SkillManager.Instance.Locomotive += SkillManager.Instance.SkillGain;
					QuickTextUI.Instance.SetText("Locomotive+");
				}
				else if (Random.value > 0.99f)
				{
					SkillManager.Instance.SteamEngine += SkillManager.Instance.SkillGain;
					QuickTextUI.Instance.SetText("SteamEngine+");
				}
			}
		}
	}

	private IEnumerator SmokePuffTimer()
	{
		while (true)
		{
			// A higher pitch shortens the interval: pitch 1.0 gives 1.17 seconds, the low-speed
			// pitch 0.4 about 2.9.
			yield return new WaitForSeconds(1.17f / SteamPuffAudioSource.pitch);
			SmokePuff();
		}
	}

	public void UpdateHP()
	{
		if (HP <= 0f)
		{
			TrainDestroyed();
		}
	}

	public void StartTrain()
	{
		TrainStarted = true;
	}

	public void StopTrain()
	{
		TrainStarted = false;
	}

	private void TrainDestroyed()
	{
		Destroyed = true;
		SteamSmokeParticles.gameObject.SetActive(false);
		DestroyedBlastParticles.SetActive(true);
		DestroyedParticles.SetActive(true);
		StopCoroutine("SmokePuffTimer");
		StopCoroutine("MainTimer");
		if (HitByPlayer)
		{
			SkillManager.Instance.Xp += 250f;
			SkillManager.Instance.UpdateRank();
		}
		SteamPuffAudioSource.PlayOneShot(SoundClips.Instance.TrainCollision);
	}

	public void TrainCollision(GameObject targettrain)
	{
		// Above speed 1 in either direction both trains are destroyed; at or below it this engine
		// just halts and flips its power to drive away from the obstacle.
		if (Mathf.Abs(SpeedCurrent) > 1f)
		{
			if (targettrain.transform.parent.GetComponent<TrainEngine>() != null)
			{
				targettrain.transform.parent.GetComponent<TrainEngine>().TrainDestroyed();
			}
			TrainDestroyed();
		}
		else
		{
			SpeedCurrent = 0f;
			ReversePower = true;
		}
	}

	private void CheckPlayerLocalPos()
	{
		if (PlayerDriving)
		{
			// A squared distance over 4 means the player is more than 2 units from BoardPos, which
			// hides the operating UI.
			if ((PlayerMotor.Instance.transform.position - BoardPos.transform.position).sqrMagnitude > 4f)
			{
				PlayerNearControls = false;
				TrainUI.Instance.OperateTrainUI.SetActive(false);
			}
			else
			{
				PlayerNearControls = true;
			}
		}
	}

	/// <summary>
	/// Going forward, picks whichever of the entered node's NE and SW neighbours is not the
	/// previous node, and marks the entered node as behind; reverse mirrors this. In reverse
	/// Direction points from the behind node toward the engine, so the model keeps its facing while
	/// negative speed carries it backward.
	/// </summary>
	public void NewRailDirection(GameObject RailNavCol)
	{
		if (!Reverse)
		{
			if (RailNavCol.GetComponent<RailroadNavCol>().RailNavNE != ReverseNavCol)
			{
				ForwardNavCol = RailNavCol.GetComponent<RailroadNavCol>().RailNavNE;
			}
			else
			{
				ForwardNavCol = RailNavCol.GetComponent<RailroadNavCol>().RailNavSW;
			}
			ReverseNavCol = RailNavCol;
			Direction = ForwardNavCol.transform.position - base.transform.position;
			CourseCorrection();
		}
		else
		{
			if (RailNavCol.GetComponent<RailroadNavCol>().RailNavNE != ForwardNavCol)
			{
				ReverseNavCol = RailNavCol.GetComponent<RailroadNavCol>().RailNavNE;
			}
			else
			{
				ReverseNavCol = RailNavCol.GetComponent<RailroadNavCol>().RailNavSW;
			}
			ForwardNavCol = RailNavCol;
			Direction = base.transform.position - ReverseNavCol.transform.position;
			CourseCorrection();
		}
	}

	private void CourseCorrection()
	{
		if (!Reverse)
		{
			if (ForwardNavCol != null)
			{
				Direction = ForwardNavCol.transform.position - base.transform.position;
			}
		}
		else if (ReverseNavCol != null)
		{
			Direction = base.transform.position - ReverseNavCol.transform.position;
		}
		base.transform.rotation = Quaternion.LookRotation(Direction);
	}

	public void OperateTrain()
	{
		if (!SmokeParticleTimerStarted)
		{
			// The flag keeps repeated OperateTrain calls from starting a second puff coroutine.
			StartCoroutine("SmokePuffTimer");
			SmokeParticleTimerStarted = true;
		}
	}

	public void ExitTrain()
	{
		StopCoroutine("SmokePuffTimer");
		SmokeParticleTimerStarted = false;
	}

	private void SmokePuff()
	{
		SteamSmokeParticles.Emit(25);
	}

	private void SoundUpdate()
	{
		if (SpeedCurrent != 0f)
		{
			if (!SteamPuffAudioSource.isPlaying)
			{
				SteamPuffAudioSource.Play();
			}
			// Above 1.6 in either direction, pitch is a quarter of the speed, e.g. speed 8 gives
			// 2; slower motion uses a fixed 0.4.
			if (SpeedCurrent > 1.6f || SpeedCurrent < -1.6f)
			{
				SteamPuffAudioSource.pitch = Mathf.Abs(SpeedCurrent * 0.25f);
			}
			else
			{
				SteamPuffAudioSource.pitch = 0.4f;
			}
		}
		else if (!Destroyed)
		{
			SteamPuffAudioSource.Stop();
		}
	}

	private void Start()
	{
		Direction = ForwardNavCol.transform.position - base.transform.position;
		StartCoroutine("MainTimer");
	}

	private void Update()
	{
		SoundUpdate();
		TrainAnimator.SetFloat("Speed", SpeedCurrent * 0.5f);
		if (TrainStarted)
		{
			if (PlayerDriving)
			{
				// Dropping below 0.5 units above the engine's origin counts as leaving the train.
				if (PlayerMotor.Instance.transform.position.y < base.transform.position.y + 0.5f)
				{
					PlayerDriving = false;
					TrainUI.Instance.ExitTrain();
				}
				if (!ReversePower)
				{
					// Scaled by frame time: slider 1 and EnginePower 4 add 2 units of speed per
					// second; ReversePower negates it.
					Acceleration = TrainManager.Instance.SteamSliderValue * Time.deltaTime * EnginePower * 0.5f;
				}
				else
				{
					Acceleration = (0f - TrainManager.Instance.SteamSliderValue) * Time.deltaTime * EnginePower * 0.5f;
				}
			}
			else if (!ReversePower)
			{
				Acceleration = SpeedControlAI * Time.deltaTime * EnginePower * 0.5f;
			}
			else
			{
				Acceleration = (0f - SpeedControlAI) * Time.deltaTime * EnginePower * 0.5f;
			}
			// When speed crosses zero the travel direction flips; an AI train then stops with 40%
			// chance, and inside a nav collider the next node is re-picked.
			if (SpeedCurrent < 0f)
			{
				if (!Reverse)
				{
					if (Random.value < 0.4f && !PlayerDriving)
					{
						StopTrain();
					}
					Reverse = true;
					if (InsideNavCol)
					{
						NewRailDirection(ReverseNavCol);
					}
				}
			}
			else if (Reverse)
			{
				if (Random.value < 0.4f && !PlayerDriving)
				{
					StopTrain();
				}
				Reverse = false;
				if (InsideNavCol)
				{
					NewRailDirection(ForwardNavCol);
				}
			}
			if (!Reverse)
			{
				// The cap only blocks further acceleration, so one frame's increment can pass
				// MaxSpeed before drag pulls it back.
				if (SpeedCurrent < MaxSpeed)
				{
					SpeedCurrent += Acceleration;
				}
				// Drag removes about 3% of the current speed per second, so without power speed
				// decays toward zero.
				SpeedCurrent -= 0.03f * Time.deltaTime * SpeedCurrent;
			}
			else
			{
				if (SpeedCurrent > 0f - MaxSpeed)
				{
					SpeedCurrent += Acceleration;
				}
				SpeedCurrent += 0.03f * Time.deltaTime * (0f - SpeedCurrent);
			}
			if (!Destroyed)
			{
				base.transform.position = base.transform.position + base.transform.forward * SpeedCurrent * Time.deltaTime;
			}
			else
			{
				SpeedCurrent = 0f;
			}
		}
	}
}

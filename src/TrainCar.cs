/*
 * Makes a car follow its engine along a rail graph of nav colliders. Each frame it copies the
 * engine's speed and reverse state and moves along its own forward axis. When reverse flips while
 * the car is inside a nav collider, it re-picks its next node. A one-second coroutine re-aims the
 * car at its target node and sets wheel speeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrainCar : MonoBehaviour
{
	public TrainEngine RefTrainEngine;

	public GameObject ForwardNavCol;

	public GameObject ReverseNavCol;

	public bool InsideNavCol;

	public bool Reverse;

	private float SpeedCurrent;

	private Vector3 Direction;

	public List<RotatorGeneric> WheelRefRotatorGeneric = new List<RotatorGeneric>();

	private IEnumerator MainTimer()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);
			WheelRotationSpeedChange();
			if (RefTrainEngine.TrainStarted)
			{
				CourseCorrection();
			}
		}
	}

	/// <summary>
	/// Called on entering a node collider. Going forward, the car takes whichever of the node's NE
	/// and SW neighbours is not its previous node, and the entered node becomes the one behind.
	/// Reverse mirrors this; Direction then points from the behind node toward the car, so it keeps
	/// its facing while negative speed moves it backward.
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
				base.transform.rotation = Quaternion.LookRotation(Direction);
			}
		}
		else if (ReverseNavCol != null)
		{
			Direction = base.transform.position - ReverseNavCol.transform.position;
			base.transform.rotation = Quaternion.LookRotation(Direction);
		}
	}

	private void WheelRotationSpeedChange()
	{
		if (WheelRefRotatorGeneric.Count <= 0)
		{
			return;
		}
		for (int i = 0; i <= WheelRefRotatorGeneric.Count - 1; i++)
		{
			if (!(WheelRefRotatorGeneric[i] != null))
			{
				continue;
			}
			// Rotator degrees per second are 10 × Speed, so engine speed 2 spins wheels at 200.
			WheelRefRotatorGeneric[i].Speed = RefTrainEngine.SpeedCurrent * 10f;
			// This car's speed copy is refreshed in Update only while the engine has started.
			if (SpeedCurrent != 0f)
			{
				if (!WheelRefRotatorGeneric[i].RotationOn)
				{
					WheelRefRotatorGeneric[i].RotationOn = true;
				}
			}
			else if (WheelRefRotatorGeneric[i].RotationOn)
			{
				WheelRefRotatorGeneric[i].RotationOn = false;
			}
		}
	}

	/// <summary>
	/// Nav nodes left unassigned fall back to the engine's.
	/// </summary>
	private void Awake()
	{
		if (!(RefTrainEngine != null))
		{
			return;
		}
		if (ForwardNavCol == null)
		{
			ForwardNavCol = RefTrainEngine.ForwardNavCol;
		}
		if (ReverseNavCol == null)
		{
			ReverseNavCol = RefTrainEngine.ReverseNavCol;
		}
	}

	private void Start()
	{
		Direction = RefTrainEngine.ForwardNavCol.transform.position - base.transform.position;
		StartCoroutine("MainTimer");
	}

	private void Update()
	{
		if (!(RefTrainEngine != null) || !RefTrainEngine.TrainStarted)
		{
			return;
		}
		SpeedCurrent = RefTrainEngine.SpeedCurrent;
		if (RefTrainEngine.Reverse)
		{
			if (!Reverse)
			{
				Reverse = true;
				if (InsideNavCol)
				{
					NewRailDirection(ReverseNavCol);
				}
			}
		}
		else if (Reverse)
		{
			Reverse = false;
			if (InsideNavCol)
			{
				NewRailDirection(ForwardNavCol);
			}
		}
		base.transform.position = base.transform.position + base.transform.forward * SpeedCurrent * Time.deltaTime;
	}
}

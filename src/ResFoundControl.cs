/*
 * Gives the player a one-time resource or skill reward on foot. Start rolls once against
 * ResSpawnChance and either starts a two-second polling coroutine or deactivates the object. Each
 * poll, skipped while sailing, checks the player's distance; on the first hit TakeRes pays out,
 * shows a headline and deactivates the object, which also ends the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResFoundControl : MonoBehaviour
{
	public bool Wood;

	public bool Cotton;

	public bool Iron;

	public bool Coal;

	public bool Tobacco;

	public bool XP;

	public bool Patriotism;

	public float Range = 3f;

	public float ResAmount = 10f;

	private bool PlayerNear;

	private bool ResTaken;

	/// <summary>
	/// Compared with Random.value in Start; for example 0.25 keeps roughly one instance in four
	/// active.
	/// </summary>
	public float ResSpawnChance = 1f;

	private IEnumerator MainTimer()
	{
		while (true)
		{
			yield return new WaitForSeconds(2f);
			if (!PlayerMotor.Instance.Sailing)
			{
				CheckPlayerRange();
			}
		}
	}

	private void CheckPlayerRange()
	{
		// Squared distance against Range squared avoids a square root; with Range 3 the player
		// must be within 3 units (squared distance under 9).
		if ((base.transform.position - PlayerMotor.PlayerPos).sqrMagnitude < Range * Range)
		{
			PlayerNear = true;
			if (!ResTaken)
			{
				TakeRes();
				ResTaken = true;
			}
		}
		else
		{
			PlayerNear = false;
		}
	}

	/// <summary>
	/// Only the first set flag, in the order Wood, Cotton, Iron, Coal, Tobacco, XP, Patriotism,
	/// pays out; with none set nothing is added but the object still deactivates.
	/// </summary>
	private void TakeRes()
	{
		if (Wood)
		{
			ResManager.Instance.Wood += ResAmount;
			QuickTextUI.Instance.SetHeadlineText("Wood +" + Mathf.RoundToInt(ResAmount));
		}
		else if (Cotton)
		{
			ResManager.Instance.Cotton += ResAmount;
			QuickTextUI.Instance.SetHeadlineText("Cotton +" + Mathf.RoundToInt(ResAmount));
		}
		else if (Iron)
		{
			ResManager.Instance.Iron += ResAmount;
			QuickTextUI.Instance.SetHeadlineText("Iron +" + Mathf.RoundToInt(ResAmount));
		}
		else if (Coal)
		{
			ResManager.Instance.Coal += ResAmount;
			QuickTextUI.Instance.SetHeadlineText("Coal +" + Mathf.RoundToInt(ResAmount));
		}
		else if (Tobacco)
		{
			ResManager.Instance.Tobacco += ResAmount;
			SkillManager.Instance.Xp += 5f;
			QuickTextUI.Instance.SetHeadlineText("Xp +" + Mathf.RoundToInt(ResAmount));
		}
		else if (XP)
		{
			SkillManager.Instance.Xp += ResAmount;
			QuickTextUI.Instance.SetHeadlineText("Xp +" + Mathf.RoundToInt(ResAmount));
		}
		else if (Patriotism)
		{
			SkillManager.Instance.Patriotism += ResAmount;
			QuickTextUI.Instance.SetHeadlineText("Patriotism +" + Mathf.RoundToInt(ResAmount));
		}
		base.gameObject.SetActive(false);
	}

	private void Start()
	{
		if (Random.value < ResSpawnChance)
		{
			StartCoroutine("MainTimer");
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}
}

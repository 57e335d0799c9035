/*
 * Re-enables a dormant soldier or officer once the player is near, and flags the motor when the
 * player is within 20 units. Two loops poll the distance to PlayerMotor.PlayerPos every eight
 * seconds, and MainTimer calls EnableSoldier, which restores AI, motor, physics, audio and
 * visuals.
 */
using System.Collections;
using UnityEngine;

public class SoldierCTRL : MonoBehaviour
{
	public SoldierAI FromSoldierAI;

	public OfficerAI FromOfficerAI;

	public SoldierMotor FromSoldierMotor;

	public bool Disabled;

	public float DisableRange;

	public float DisableRangeVisible;

	public bool NavalCrew;

	private IEnumerator MainTimer()
	{
		while (true)
		{
			yield return new WaitForSeconds(8f);
			float playerdistance = (base.transform.position - PlayerMotor.PlayerPos).magnitude;
			// A soldier the camera cannot see is checked against DisableRange, and a visible one
			// against DisableRangeVisible.
			if (!FromSoldierMotor.SoldierLOD1MeshRend.isVisible)
			{
				if (playerdistance < DisableRange)
				{
					EnableSoldier();
				}
			}
			else if (playerdistance < DisableRangeVisible)
			{
				EnableSoldier();
			}
		}
	}

	private IEnumerator NearPlayerCheckTimer()
	{
		while (true)
		{
			yield return new WaitForSeconds(8f);
			// 400 is 20 squared, so a soldier 15 units away sets NearPlayer and one 25 units away
			// clears it.
			if ((base.transform.position - PlayerMotor.PlayerPos).sqrMagnitude < 400f)
			{
				FromSoldierMotor.NearPlayer = true;
			}
			else
			{
				FromSoldierMotor.NearPlayer = false;
			}
		}
	}

	private void EnableSoldier()
	{
		// Naval crew skip everything here, so MainTimer is not stopped for them.
		if (!NavalCrew)
		{
			Disabled = false;
			if (FromSoldierAI != null)
			{
				if (!FromSoldierMotor.Musician)
				{
					FromSoldierAI.SoldierDetect.SetActive(true);
				}
				else
				{
					FromSoldierAI.MusicianDetect.SetActive(true);
				}
				FromSoldierAI.enabled = true;
			}
			else if (FromOfficerAI != null)
			{
				FromOfficerAI.enabled = true;
				FromOfficerAI.SoldierDetect.SetActive(true);
			}
			FromSoldierMotor.enabled = true;
			FromSoldierMotor.StartCoroutine("IdleSpeedTimer");
			FromSoldierMotor.HumanAnimator.enabled = true;
			GetComponent<CapsuleCollider>().enabled = true;
			FromSoldierMotor.HumanRigidBody.useGravity = true;
			FromSoldierMotor.HumanRigidBody.WakeUp();
			FromSoldierMotor.MainAudioSource.enabled = true;
			FromSoldierMotor.MusketAudioSource.enabled = true;
			FromSoldierMotor.FootStepsSource.enabled = true;
			FromSoldierMotor.Armature.SetActive(true);
			FromSoldierMotor.SoldierMesh.SetActive(true);
			// This halts a MainTimer started by its string name, so enabling happens once rather
			// than every eight seconds.
			StopCoroutine("MainTimer");
		}
	}

	private void Start()
	{
		StartCoroutine("NearPlayerCheckTimer");
	}
}

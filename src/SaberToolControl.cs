/*
 * Drives the player's saber from button presses. Pressing resets StrikingForce to 0.5 and starts a
 * random raise animation. While held, Update adds elapsed time, capped at 1.5, so one second of
 * holding reaches full force. Releasing enables the damage collider for one second, sets the
 * animator's AttackSpeed to the force, and plays the strike that matches the raise. The strike
 * flag is cleared 0.5 seconds later.
 */
using UnityEngine;

public class SaberToolControl : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the last instance to wake is the one other scripts reach.
	/// </summary>
	public static SaberToolControl Instance;

	public Animator SaberAnimator;

	private bool SaberButtonIsDown;
	public float StrikingForce;

	public GameObject SaberDmgCol;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
	}

	private void Update()
	{
		if(SaberButtonIsDown){
			StrikingForce += Time.deltaTime;
			StrikingForce = Mathf.Clamp(StrikingForce, 0.5f, 1.5f);
		}
	}

	public void SaberButtonDownClick()
	{
		StrikingForce = 0.5f;
		SaberButtonIsDown = true;
		if (Random.value > 0.5) {
			AttackRaise();
		} else {
			AttackRaiseAlt();
		}
	}

	public void SaberButtonUpClick()
	{
		SaberDmgCol.SetActive(true);
		Invoke("DmgColOff", 1f);
		SaberButtonIsDown = false;
		SaberAnimator.SetFloat("AttackSpeed", StrikingForce);
		// If the alternate raise was chosen, AttackRaise is still false here, so the alternate
		// strike plays instead.
		if (SaberAnimator.GetBool("AttackRaise")) {
			AttackStrike();
		} else {
			AttackStrikeAlt();
		}
	}

	private void DmgColOff()
	{
		SaberDmgCol.SetActive(false);
	}

	public void AttackRaise()
	{
		SaberAnimator.SetBool("AttackRaise", true);
	}

	public void AttackRaiseAlt()
	{
		SaberAnimator.SetBool("AttackRaiseAlt", true);
	}

	public void AttackStrike()
	{
		SaberAnimator.SetBool("AttackStrike", true);
		SaberAnimator.SetBool("AttackRaise", false);
		Invoke("ResetAttackStrike", 0.5f);
	}

	public void AttackStrikeAlt()
	{
		SaberAnimator.SetBool("AttackStrikeAlt", true);
		SaberAnimator.SetBool("AttackRaiseAlt", false);
		Invoke("ResetAttackStrikeAlt", 0.5f);
	}

	public void Parry()
	{
		SaberAnimator.SetBool("Parry", true);
	}

	public void CommandCharge()
	{
		SaberAnimator.SetBool("CommandCharge", true);
		Invoke("ResetCommandCharge", 1f);
	}

	private void ResetAttackStrike()
	{
		SaberAnimator.SetBool("AttackStrike", false);
	}

	private void ResetAttackStrikeAlt()
	{
		SaberAnimator.SetBool("AttackStrikeAlt", false);
	}

	public void ResetParry()
	{
		SaberAnimator.SetBool("Parry", false);
	}

	public void ResetCommandCharge()
	{
		SaberAnimator.SetBool("CommandCharge", false);
	}
}

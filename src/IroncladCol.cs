using UnityEngine.UI;
using UnityEngine;

public class IroncladCol : MonoBehaviour
{
	public IroncladControl RefIroncladControl;
	bool RamCoolingDown;

	public GameObject TorpedoBoatCharge;
	public GameObject TorpedoBoatRopes;
	public GameObject RamParticles;
	
	void RamCollision(GameObject ship)
	{
		//Ram collision for a normal ship
		if (!RefIroncladControl.GunBoatSmall) {
			if (!RefIroncladControl.TorpedoBoat) {
				if (!RamCoolingDown) {
					if (ship.GetComponent<IroncladControl> ().Faction != RefIroncladControl.Faction) {
						if (RefIroncladControl.BoatRigidbody.velocity.magnitude > 10) {
							//Ram does damage to enemy ship
							RamParticles.SetActive (true);
							Invoke ("RamParticlesDisable", 2f);
							// Damage scales with closing speed between the two hulls, not this
							// ship's own speed. Relative speed 12 gives 60, capped at 100 below.
							float RamDamage = 5 * (RefIroncladControl.BoatRigidbody.velocity - ship.GetComponent<Rigidbody> ().velocity).magnitude;
							if (RamDamage > 100) {
								RamDamage = 100;
							}
							// Hits under 5 damage start no cooldown and award no experience, so a
							// glancing touch leaves the ram ready.
							if (RamDamage >= 5) {
								RamCoolingDown = true;
								// The 5 second cooldown blocks repeated damage while the hulls
								// stay in contact. RamReady clears it by name.
								Invoke ("RamReady", 5);
								ship.GetComponent<IroncladControl> ().HP -= RamDamage;
								ship.GetComponent<IroncladControl> ().UpdateHP ();
								
								if (ship.GetComponent<IroncladControl> ().Faction != RefIroncladControl.Faction) {
									if (RefIroncladControl.PlayerSailing) {
										SkillManager.Instance.Xp += Mathf.RoundToInt (RamDamage);
										SkillManager.Instance.UpdateRank ();
										QuickTextUI.Instance.SetText ("Enemy vessel rammed!");
									}
								}
							}
						}
					}
				}
			} else if (!RamCoolingDown) {
				// The torpedo charge fires on any ship contact once the cooldown is off, even
				// against a friendly ship, and then takes the full 60 second cooldown.
				RamParticles.SetActive (true);
				Invoke ("RamParticlesDisable", 4f);
				RamCoolingDown = true;
				RefIroncladControl.TorpedoBoatChargeCoolingDown = true;
				Invoke ("RamReady", 60);
				// The charge and ropes stay hidden until RamReady shows them again for torpedo
				// boats.
				TorpedoBoatCharge.SetActive (false);
				TorpedoBoatRopes.SetActive (false);
				//Torpedo boat charge, deals heavy damage to enemy ship
				if (ship.GetComponent<IroncladControl> ().Faction != RefIroncladControl.Faction) {
					ship.GetComponent<IroncladControl> ().HP -= 100;
					ship.GetComponent<IroncladControl> ().UpdateHP ();

					if (RefIroncladControl.FromIroncladMotor.MainAudioSource != null) {
						RefIroncladControl.FromIroncladMotor.MainAudioSource.PlayOneShot (SoundClips.Instance.CannonShellExplosion);
					}
					if (RefIroncladControl.PlayerSailing) {
						// The torpedo charge always awards a flat 100 experience, matching its
						// fixed damage.
						SkillManager.Instance.Xp += Mathf.RoundToInt (100);
						SkillManager.Instance.UpdateRank ();
						QuickTextUI.Instance.SetText ("Enemy vessel Torpedoed!");
					}
				}
			}
		}

	}

	void RamReady()
	{
		RamCoolingDown = false;
		RefIroncladControl.TorpedoBoatChargeCoolingDown = false;
		if (RefIroncladControl.TorpedoBoat) {
			TorpedoBoatCharge.SetActive (true);
			TorpedoBoatRopes.SetActive (true);
		}
	}

	void RamParticlesDisable()
	{
		RamParticles.SetActive (false);
	}

	void OnCollisionEnter(Collision col)
	{
		//Ground collision
		if (col.gameObject.tag == "Terrain") {
			RefIroncladControl.TerrainCollision ();
		} else if (col.gameObject.tag == "Ironclad" || col.gameObject.tag == "Steamer") {
			//Check if collided ship is destroyed
			if (col.gameObject.GetComponent<IroncladControl> ().Destroyed){
			}
			//Other ironclad collided with this one
			if (RefIroncladControl.ShipType == 3) {
				RamCollision (col.gameObject);
			}
		} else if (col.gameObject.tag == "MortarBarge") {
			//Check if this mortar barge is in the same faction
			if (col.gameObject.GetComponent<IroncladControl> ().Faction == RefIroncladControl.Faction) {
				//Check if ship UI is not displaying mortar barge
				if (!ShipUI.Instance.MortarBargeUI.activeSelf) {
					//Activate tow mortar barge button in ship UI
					ShipUI.Instance.TowBargeButton.SetActive (true);
					//Set active barge to the collided mortar barge
					IroncladManager.Instance.ActiveBarge = col.gameObject;
					// The button hides after 4 seconds, but ActiveBarge keeps pointing at this
					// barge.
					Invoke ("TowButtonDisable", 4f);
				}
			}
			else if (RefIroncladControl.ShipType == 3) {
				RamCollision (col.gameObject);
			}
		} else if (col.gameObject.tag == "Mine") {
			//Calls script on mine and passes the ship that detonated it.
			col.gameObject.GetComponent<TorpedoMineControl> ().MineExplosion (this.gameObject);
		}
	}

	void TowButtonDisable()
	{
		ShipUI.Instance.TowBargeButton.SetActive (false);
	}

	void TowSalvageButtonDisable()
	{
		ShipUI.Instance.TowSalvageButton.SetActive (false);
	}

	void Start () {
	
	}
}

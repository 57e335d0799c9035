/*
 * Turns the player's proximity to tagged trigger colliders into interaction state. On entry, the
 * object is recorded in the matching singleton manager and the matching panel on GameMainUI or
 * TrainUI is shown; on exit, the record is cleared and the panel hidden. Most exits clear a
 * manager slot only while it still holds the object being left, so overlapping triggers of one
 * kind don't wipe each other's selection. Cannon, Mortar, Rocket and GatlingGun share the single
 * ActiveCannon slot and a numeric CannonType. Sector entries have no exit handling, and the crop
 * field tags are handled only on exit.
 */
using UnityEngine;

public class PlayerDetect : MonoBehaviour
{
	/// <summary>
	/// Tags are compared in an else-if chain, so each collider entered runs at most one branch; an
	/// untagged or unlisted collider changes nothing.
	/// </summary>
	private void OnTriggerEnter(Collider target)
	{
		if (target.gameObject.tag == "Overseer")
		{
			if (!GameMainUI.Instance.OverseerUI.activeSelf)
			{
				GameMainUI.Instance.OverseerUI.SetActive(value: true);
				// An Overseer overwrites ActiveSlave unconditionally, while a Slave only fills it
				// when empty. For example, standing by a slave and then walking up to an overseer
				// leaves ActiveSlave holding the overseer.
				SlaveManager.Instance.ActiveSlave = target.gameObject;
			}
		}
		else if (target.gameObject.tag == "Slave")
		{
			if (!GameMainUI.Instance.SlaveUI.activeSelf)
			{
				GameMainUI.Instance.SlaveUI.SetActive(value: true);
				// The slot is only claimed if nothing holds it, so an overseer or an earlier slave
				// already selected is kept.
				if (SlaveManager.Instance.ActiveSlave == null)
				{
					SlaveManager.Instance.ActiveSlave = target.gameObject;
				}
			}
		}
		else if (target.gameObject.tag == "Cannon")
		{
			// The first artillery piece entered keeps the single ActiveCannon slot until it is
			// left. Overlapping guns do not steal the selection, and only the selected piece opens
			// its panel.
			if (ArtilleryManager.Instance.ActiveCannon == null)
			{
				ArtilleryManager.Instance.ActiveCannon = target.gameObject;
				// CannonType is 0 for a piece with CannonControl and 1 otherwise. It is set only
				// when this entry claimed the empty slot.
				if (target.gameObject.GetComponent<CannonControl>() != null)
				{
					ArtilleryManager.Instance.CannonType = 0;
				}
				else
				{
					ArtilleryManager.Instance.CannonType = 1;
				}
			}
			// Unity raises OnTriggerEnter once per entry, not while the player stays inside. A
			// second gun entered while the first is selected therefore only opens its panel after
			// the player leaves and re-enters it.
			if (!GameMainUI.Instance.CannonUI.activeSelf && ArtilleryManager.Instance.ActiveCannon == target.gameObject)
			{
				if (target.gameObject.GetComponent<Gun42PounderControl>() != null && !target.gameObject.GetComponent<Gun42PounderControl>().TrainGun)
				{
					GameMainUI.Instance.CannonUI.SetActive(value: true);
				}
				else
				{
					GameMainUI.Instance.CannonUI.SetActive(value: true);
				}
			}
		}
		else if (target.gameObject.tag == "Mortar")
		{
			if (ArtilleryManager.Instance.ActiveCannon == null)
			{
				ArtilleryManager.Instance.ActiveCannon = target.gameObject;
				if (target.gameObject.GetComponent<MortarControl>() != null)
				{
					// A mortar without MortarControl keeps whatever CannonType the previous piece
					// left.
					ArtilleryManager.Instance.CannonType = 2;
				}
			}
			if (!GameMainUI.Instance.MortarUI.activeSelf && ArtilleryManager.Instance.ActiveCannon == target.gameObject)
			{
				GameMainUI.Instance.MortarUI.SetActive(value: true);
			}
		}
		else if (target.gameObject.tag == "Rocket")
		{
			if (ArtilleryManager.Instance.ActiveCannon == null)
			{
				ArtilleryManager.Instance.ActiveCannon = target.gameObject;
				if (target.gameObject.GetComponent<RocketControl>() != null)
				{
					ArtilleryManager.Instance.CannonType = 4;
				}
			}
			if (!GameMainUI.Instance.RocketUI.activeSelf && ArtilleryManager.Instance.ActiveCannon == target.gameObject)
			{
				GameMainUI.Instance.RocketUI.SetActive(value: true);
			}
		}
		else if (target.gameObject.tag == "GatlingGun")
		{
			if (ArtilleryManager.Instance.ActiveCannon == null)
			{
				ArtilleryManager.Instance.ActiveCannon = target.gameObject;
				if (target.gameObject.GetComponent<GatlingGunControl>() != null)
				{
					ArtilleryManager.Instance.CannonType = 3;
				}
			}
			if (!GameMainUI.Instance.GatlingGunUI.activeSelf && ArtilleryManager.Instance.ActiveCannon == target.gameObject)
			{
				GameMainUI.Instance.GatlingGunUI.SetActive(value: true);
			}
		}
		else if (target.gameObject.tag == "TrainEngine")
		{
			if (TrainManager.Instance.ActiveTrain == null)
			{
				// The tagged collider sits on a child, so the parent is stored as the train and
				// its TrainEngine is read from that parent. The first engine entered keeps the
				// slot, and the near-train panel only opens when the slot is claimed.
				TrainManager.Instance.ActiveTrain = target.transform.parent.gameObject;
				TrainManager.Instance.ActiveTrainEngine = target.transform.parent.gameObject.GetComponent<TrainEngine>();
				TrainUI.Instance.NearTrainUI.SetActive(value: true);
			}
		}
		else if (target.gameObject.tag == "Sector")
		{
			// ActiveSector is written first, so it already holds the new number when the next two
			// calls run. This runs on every entry, including re-entering the same sector.
			WarManager.Instance.ActiveSector = target.GetComponent<SectorControl>().SectorNr;
			SectorManager.Instance.NewSector();
			StrongholdManager.Instance.UpdateStrongholdCountUI();
		}
		else if (target.gameObject.tag == "LandMineSupply")
		{
			if (!GameMainUI.Instance.LandMineSupplyCrateUI.activeSelf)
			{
				// The crate is stored before LandMineSupplyCrateNear is called, and that call is
				// left to bring up the crate panel. The exit branch hides LandMineSupplyCrateUI
				// directly.
				PlayerTools.Instance.ActiveLandMineSupply = target.gameObject;
				PlayerTools.Instance.LandMineSupplyCrateNear();
			}
		}
		else if (target.gameObject.tag == "Horse" && target.GetComponent<HorseControl>() != null && !target.GetComponent<HorseControl>().Mounted)
		{
			// Only horses with a HorseControl that are not mounted reach here. HorseUI opens even
			// when Activehorse already holds a different horse.
			if (HorseManager.Instance.Activehorse == null)
			{
				if (target.gameObject.transform.parent == null)
				{
					HorseManager.Instance.Activehorse = target.gameObject;
				}
				else
				{
					HorseManager.Instance.Activehorse = target.gameObject;
				}
			}
			if (!GameMainUI.Instance.HorseUI.activeSelf)
			{
				GameMainUI.Instance.HorseUI.SetActive(value: true);
			}
		}
	}

	private void OnTriggerExit(Collider target)
	{
		if (target.gameObject.tag == "Overseer")
		{
			if (GameMainUI.Instance.OverseerUI.activeSelf)
			{
				GameMainUI.Instance.OverseerUI.SetActive(value: false);
				if (SlaveManager.Instance.ActiveSlave == target.gameObject)
				{
					SlaveManager.Instance.ActiveSlave = null;
				}
			}
		}
		else if (target.gameObject.tag == "Slave")
		{
			// The slave panel closes when the player leaves the slave in the slot, when the slot
			// is empty, or when it holds a non-Slave object such as an overseer. It stays open
			// while another slave is selected.
			if (GameMainUI.Instance.SlaveUI.activeSelf && (SlaveManager.Instance.ActiveSlave == target.gameObject || SlaveManager.Instance.ActiveSlave == null || SlaveManager.Instance.ActiveSlave.tag != "Slave"))
			{
				GameMainUI.Instance.SlaveUI.SetActive(value: false);
				if (SlaveManager.Instance.ActiveSlave == target.gameObject)
				{
					SlaveManager.Instance.ActiveSlave = null;
				}
			}
		}
		else if (target.gameObject.tag == "Cannon")
		{
			// Leaving an artillery piece that is not the selected one does nothing. The selected
			// piece keeps the slot and its panel stays open.
			if (ArtilleryManager.Instance.ActiveCannon == target.gameObject)
			{
				ArtilleryManager.Instance.ActiveCannon = null;
				if (GameMainUI.Instance.CannonUI.activeSelf)
				{
					GameMainUI.Instance.CannonUI.SetActive(value: false);
				}
			}
		}
		else if (target.gameObject.tag == "Mortar")
		{
			if (ArtilleryManager.Instance.ActiveCannon == target.gameObject)
			{
				ArtilleryManager.Instance.ActiveCannon = null;
				if (GameMainUI.Instance.MortarUI.activeSelf)
				{
					GameMainUI.Instance.MortarUI.SetActive(value: false);
				}
			}
		}
		else if (target.gameObject.tag == "Rocket")
		{
			if (ArtilleryManager.Instance.ActiveCannon == target.gameObject)
			{
				ArtilleryManager.Instance.ActiveCannon = null;
				if (GameMainUI.Instance.RocketUI.activeSelf)
				{
					GameMainUI.Instance.RocketUI.SetActive(value: false);
				}
			}
		}
		else if (target.gameObject.tag == "GatlingGun")
		{
			if (ArtilleryManager.Instance.ActiveCannon == target.gameObject)
			{
				ArtilleryManager.Instance.ActiveCannon = null;
				if (GameMainUI.Instance.GatlingGunUI.activeSelf)
				{
					GameMainUI.Instance.GatlingGunUI.SetActive(value: false);
				}
			}
		}
		else if (target.gameObject.tag == "TrainEngine")
		{
			// Train exit clears both train fields no matter which engine collider was left, with
			// no comparison to the target.
			if (TrainManager.Instance.ActiveTrain != null)
			{
				TrainManager.Instance.ActiveTrain = null;
				TrainManager.Instance.ActiveTrainEngine = null;
				TrainUI.Instance.NearTrainUI.SetActive(value: false);
			}
		}
		else if (target.gameObject.tag == "Horse")
		{
			// Unlike entry, horse exit does not look at Mounted; it only checks that this horse
			// holds the slot.
			if (HorseManager.Instance.Activehorse == target.gameObject)
			{
				HorseManager.Instance.Activehorse = null;
				if (GameMainUI.Instance.HorseUI.activeSelf)
				{
					GameMainUI.Instance.HorseUI.SetActive(value: false);
				}
			}
		}
		else if (target.gameObject.tag == "LandMineSupply")
		{
			// The crate reference is cleared only while the crate panel is showing, so leaving
			// with the panel already closed leaves ActiveLandMineSupply set.
			if (GameMainUI.Instance.LandMineSupplyCrateUI.activeSelf)
			{
				GameMainUI.Instance.LandMineSupplyCrateUI.SetActive(value: false);
				PlayerTools.Instance.ActiveLandMineSupply = null;
			}
		}
		else if (target.gameObject.tag == "CottonField")
		{
			// Leaving any of the four crop tags resets the shared ActiveField and PlayerOnAField
			// without checking which field was active. Stepping out of one overlapping field
			// therefore clears the state while the player still stands in the other.
			if (FieldManager.Instance.PlayerOnAField)
			{
				FieldManager.Instance.ActiveField = null;
				FieldManager.Instance.PlayerOnAField = false;
			}
		}
		else if (target.gameObject.tag == "TobaccoField")
		{
			if (FieldManager.Instance.PlayerOnAField)
			{
				FieldManager.Instance.ActiveField = null;
				FieldManager.Instance.PlayerOnAField = false;
			}
		}
		else if (target.gameObject.tag == "SugarField")
		{
			if (FieldManager.Instance.PlayerOnAField)
			{
				FieldManager.Instance.ActiveField = null;
				FieldManager.Instance.PlayerOnAField = false;
			}
		}
		else if (target.gameObject.tag == "YamsField" && FieldManager.Instance.PlayerOnAField)
		{
			FieldManager.Instance.ActiveField = null;
			FieldManager.Instance.PlayerOnAField = false;
		}
	}

	private void Start()
	{
	}
}

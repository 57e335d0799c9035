/*
 * Runs one ship: the switch between boarding it on foot and steering it, its three gun groups and
 * their reload timers, AI mine drops and marine landings, salvage of a towed wreck at a dock, and
 * the fleet bookkeeping when it is destroyed. Start launches MainTimer, a one-second loop whose
 * work depends on whether the player is away, aboard on foot, or at the helm. PlayerBoardShip and
 * PlayerOperateShip are undone by PlayerExitShip and AnkerDown, and each pair sets physics, crew
 * state, player parenting and cameras in opposite directions. Much of the state is shared with
 * singletons such as IroncladManager, ShipUI, NavyManager and PlayerMotor. Delayed steps such as
 * sinking, rubble and reloads run through Invoke by method name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IroncladControl : MonoBehaviour
{
	public IroncladMotor FromIroncladMotor;

	public IroncladAI RefIroncladAI;

	/// <summary>
	/// Assigned in Start only when an IroncladCrew sits on the same object. PlayerBoardShip calls
	/// CrewSetup on it for every type except torpedo boats, flatboats and small gunboats, so those
	/// other types need the component.
	/// </summary>
	private IroncladCrew RefIroncladCrew;

	public string ShipName;

	public string ShipTypeName;

	/// <summary>
	/// Branched on throughout. Type 0 never registers the player as near. Type 4 uses ShipBoxCol in
	/// place of ShipCapsuleCol, shows no bridge UI and gets no delayed StartNavColSailing. Types 2
	/// and 5 keep their crew visible but frozen instead of deactivated.
	/// </summary>
	public int ShipType;

	public float HP;

	/// <summary>
	/// Values 1 and 2 are matched against GameManager.UnionFaction to decide which side the player
	/// is on. CheckPlayerNear treats 0 as either side. ShipDestroyed books faction 1 as CSN and
	/// every other value as Union.
	/// </summary>
	public int Faction;

	public bool CoalBarge;

	public float SteamPressure;

	public bool PlayerNear;

	public bool PlayerOnShip;

	public bool PlayerNearBridge;

	public bool PlayerSailing;

	public bool PassiveShip;

	public Rigidbody BoatRigidbody;

	public CapsuleCollider ShipCapsuleCol;

	public BoxCollider ShipBoxCol;

	public MeshCollider HullMeshCol;

	public MeshCollider HullMeshCol2;

	public MeshCollider HullMeshCol3;

	public MeshCollider HullMeshCol4;

	public GameObject BoardShipPosition;

	public GameObject OperateShipPosition;

	/// <summary>
	/// Compared as a squared distance in CheckPlayerNearBridge, so it must be given in world units,
	/// not squared.
	/// </summary>
	public float OperateShipRange;

	public GameObject Rudder1;

	public GameObject Rudder2;

	public RotatorGeneric Propeller1;

	public RotatorGeneric Propeller2;

	public Camera RearCamera;

	public Camera CannonFrontCamera;

	public Camera CannonLeftCamera;

	public Camera CannonRightCamera;

	/// <summary>
	/// 0 selects the front lists, 1 the left and 2 the right. Any other value makes CannonsFire
	/// shoot nothing and CannonsReloadUpdate leave the fire button as it was.
	/// </summary>
	public int ActiveCannonSide;

	/// <summary>
	/// While true, ShipStartSinking does nothing, so a destroyed hull under tow never sinks or
	/// despawns on its own.
	/// </summary>
	public bool Towed;

	public GameObject IroncladTowing;

	/// <summary>
	/// Expected to carry an IroncladControl. NearDockTrue reads its Destroyed flag to decide on
	/// salvage.
	/// </summary>
	public GameObject BargeTowed;

	/// <summary>
	/// Landed once by SpawnMarinesChance, which then sets it to 0.
	/// </summary>
	public int Marines;

	private GameObject Marine;

	[HideInInspector]
	public bool CrewIsSpawned;

	public bool SloopOfWar;

	public bool Flatboat;

	public bool TorpedoBoat;

	public bool TorpedoBoatChargeCoolingDown;

	public bool GunBoatSmall;

	public List<CannonControl> CannonsLeft = new List<CannonControl>();

	public List<CannonControl> CannonsRight = new List<CannonControl>();

	public List<CannonControl> CannonsFront = new List<CannonControl>();

	public List<Gun42PounderControl> Gun42PoundersLeft = new List<Gun42PounderControl>();

	public List<Gun42PounderControl> Gun42PoundersRight = new List<Gun42PounderControl>();

	public List<Gun42PounderControl> Gun42PoundersFront = new List<Gun42PounderControl>();

	/// <summary>
	/// The player reload methods and the AI reload methods clear and restore the same three flags,
	/// so a volley from either path blocks that side for both until its Invoke fires.
	/// </summary>
	public bool CannonsFrontReady = true;

	public bool CannonsLeftReady = true;

	public bool CannonsRightReady = true;

	/// <summary>
	/// Used only by the player reload methods. The AI versions use a fixed 15 s, or 60 s for the
	/// long front reload.
	/// </summary>
	public float ReloadTime = 12f;

	public int MaxCannonShells = 80;

	public float Coal;

	public int CannonShells;

	public List<GameObject> Crew = new List<GameObject>();

	public List<GameObject> CrewBoarded = new List<GameObject>();

	public int MaxCrewBoarded = 8;

	public int Mines;

	/// <summary>
	/// Set in Start from the inspector value of Mines, before any mines are dropped.
	/// </summary>
	public int MaxMines;

	private GameObject TorpedoMine;

	public MortarControl MortarControl;

	public bool Sinking;

	/// <summary>
	/// Set once in UpdateHP after ShipDestroyed runs. From then on MainTimer skips every tick and
	/// UpdateHP does no further destruction work.
	/// </summary>
	public bool Destroyed;

	private GameObject Rubble;

	[HideInInspector]
	public bool HitByPlayer;

	public GameObject ChimneySmokeParticles1;

	public GameObject ChimneySmokeParticles2;

	public GameObject DestroyedSmokeParticles;

	public GameObject DestroyedExplosionParticles;

	public ParticleSystem ChimneySmoke1;

	public ParticleSystem ChimneySmoke2;

	public float SmokeStartEmission;

	public ParticleSystem WaterParticles;

	public TextMesh DisplayText;

	public SpriteRenderer HealthBar;

	public GameObject OrderMarker;

	private IEnumerator MainTimer()
	{
		// Runs for the life of the component at one tick per second, so every chance below is a
		// per-second roll.
		while (true)
		{
			yield return new WaitForSeconds(1f);
			if (Destroyed)
			{
				continue;
			}
			// When the player is not aboard, the AI may drop mines. The proximity check runs only
			// while the player is neither sailing some ship nor aboard any ship, so another ship
			// cannot take over the active slot.
			if (!PlayerOnShip)
			{
				MineDropChanceAI();
				if (!PlayerMotor.Instance.Sailing && !IroncladManager.Instance.PlayerOnShip)
				{
					CheckPlayerNear();
				}
			}
			else if (!PlayerSailing)
			{
				CheckPlayerNear();
				// Aboard on foot, a type 4 ship that is not a flatboat turns its mortar's
				// BoxCollider on each tick, which lets the player reach the mortar.
				if (ShipType == 4 && !Flatboat && this.MortarControl != null)
				{
					this.MortarControl.gameObject.GetComponent<BoxCollider>().enabled = true;
				}
			}
			if (!PlayerNear)
			{
				continue;
			}
			// When the player is near but not steering, only the bridge range is checked. At the
			// helm the tick updates the fire button instead.
			if (!PlayerSailing)
			{
				CheckPlayerNearBridge();
				continue;
			}
			CannonsReloadUpdate();
			// Skill gains need the throttle input above 0.1 in magnitude. Sailing rises when
			// Random.value exceeds 0.98, about 2% per second. SteamEngine is rolled only when that
			// fails, at about 1% of the remaining 98%, and never on flatboats or type 5.
			if (Mathf.Abs(PlayerMotor.v) > 0.1f)
			{
				if (Random.value > 0.98f)
				{
					SkillManager.Instance.Sailing += SkillManager.Instance.SkillGain;
					QuickTextUI.Instance.SetText("Sailing+");
				}
				else if (!Flatboat && ShipType != 5 && Random.value > 0.99f)
				{
					SkillManager.Instance.SteamEngine += SkillManager.Instance.SkillGain;
					QuickTextUI.Instance.SetText("SteamEngine+");
				}
			}
		}
	}

	public void UpdateHP()
	{
		UpdateDisplayText();
		// HP is clamped to 0, and the Destroyed guard keeps the destruction work to one run
		// however many more hits arrive.
		if (HP <= 0f)
		{
			HP = 0f;
			if (!Destroyed)
			{
				// The reward depends on the player's side. A non-Union player gains from sinking
				// faction 2 and loses from sinking faction 1, and a Union player the other way
				// round. Other factions and hits not flagged as the player's give nothing.
				if (HitByPlayer)
				{
					if (!GameManager.Instance.UnionFaction)
					{
						if (Faction == 2)
						{
							SkillManager.Instance.ShipDestroyedSkillGain();
						}
						else if (Faction == 1)
						{
							SkillManager.Instance.ShipDestroyedNegativeSkillGain();
						}
					}
					else if (Faction == 1)
					{
						SkillManager.Instance.ShipDestroyedSkillGain();
					}
					else if (Faction == 2)
					{
						SkillManager.Instance.ShipDestroyedNegativeSkillGain();
					}
				}
				ShipDestroyed();
				Destroyed = true;
				// Losing the ship while at the helm kills the player by setting Health to 0 and
				// pushing that through HealthUpdate.
				if (PlayerSailing)
				{
					PlayerMotor.Instance.FromPlayerStats.Health = 0;
					PlayerMotor.Instance.FromPlayerStats.HealthUpdate();
				}
			}
		}
	}

	public void UpdateDisplayText()
	{
		// Opmode 1 wraps the name in angle brackets, for example "< Tennessee >". Any other mode
		// shows the bare name.
		if (FromIroncladMotor.Opmode == 1)
		{
			DisplayText.text = "< " + ShipName + " >";
		}
		else
		{
			DisplayText.text = ShipName;
		}
	}

	private void ShipDestroyed()
	{
		// Hides the bridge prompt when the player was near, so it does not stay up over a wreck.
		if (PlayerNear)
		{
			ShipUI.Instance.NearBridgeUI.SetActive(false);
		}
		if (DestroyedSmokeParticles != null)
		{
			DestroyedSmokeParticles.SetActive(true);
		}
		if (DestroyedExplosionParticles != null)
		{
			DestroyedExplosionParticles.SetActive(true);
		}
		if (Faction == 1)
		{
			// Random.Range with ints excludes the maximum, so sinking starts after 10 to 20 whole
			// seconds.
			Invoke("ShipStartSinking", Random.Range(10, 21));
			NavyManager.Instance.ShipsLostTotalCSN++;
			NavyManager.Instance.ConfederateShipsLeft--;
			NavyManager.Instance.UpdateNavyCounterUI();
			// A faction 1 type 3 ship that is neither a torpedo boat nor a small gunboat is
			// counted as an ironclad and is also taken out of ListIroncladsCSN. Types not matched
			// here change only the totals.
			if (ShipType == 3)
			{
				if (TorpedoBoat)
				{
					QuickTextUI.Instance.SetHeadlineText("CSN Torpedoboat destroyed!");
					NavyManager.Instance.TorpedoBoatsCSN--;
				}
				else if (GunBoatSmall)
				{
					QuickTextUI.Instance.SetHeadlineText("CSN Gunboat destroyed!");
					NavyManager.Instance.GunboatsCSN--;
				}
				else
				{
					QuickTextUI.Instance.SetHeadlineText("CSN Ironclad destroyed!");
					NavyManager.Instance.IroncladsCSN--;
					if (NavyManager.Instance.ListIroncladsCSN.Contains(base.gameObject))
					{
						NavyManager.Instance.ListIroncladsCSN.Remove(base.gameObject);
					}
				}
			}
			else if (ShipType == 2)
			{
				QuickTextUI.Instance.SetHeadlineText("CSN Steamer destroyed!");
				NavyManager.Instance.SteamerGunboatsCSN--;
			}
			else if (ShipType == 4)
			{
				QuickTextUI.Instance.SetHeadlineText("CSN Mortar Barge destroyed!");
				NavyManager.Instance.MortarBargesCSN--;
			}
			else if (ShipType == 6)
			{
				QuickTextUI.Instance.SetHeadlineText("CSN Transport destroyed!");
				NavyManager.Instance.TransportsCSN--;
			}
			// Set after the type headline, so when the player is on this ship this message is the
			// last one sent.
			if (PlayerOnShip || PlayerSailing)
			{
				QuickTextUI.Instance.SetHeadlineText("Your Ironclad is destroyed!");
			}
		}
		else
		{
			Invoke("ShipStartSinking", Random.Range(10, 21));
			NavyManager.Instance.ShipsLostTotalUnion++;
			NavyManager.Instance.UnionShipsLeft--;
			NavyManager.Instance.UpdateNavyCounterUI();
			if (ShipType == 1)
			{
				if (!SloopOfWar)
				{
					QuickTextUI.Instance.SetHeadlineText("Union Ironclad destroyed!");
					NavyManager.Instance.IroncladsUnion--;
				}
				else
				{
					QuickTextUI.Instance.SetHeadlineText("Union Flagship Destroyed!");
					NavyManager.Instance.SloopOfWarsUnion--;
					if (NavyManager.Instance.Flagships.Contains(base.gameObject))
					{
						NavyManager.Instance.Flagships.Remove(base.gameObject);
					}
				}
			}
			else if (ShipType == 2)
			{
				QuickTextUI.Instance.SetHeadlineText("Union Steamer destroyed!");
				NavyManager.Instance.SteamerGunboatsUnion--;
			}
			else if (ShipType == 3)
			{
				// A Union type 3 ship that is neither a torpedo boat nor a gunboat lowers only the
				// totals and no type counter.
				if (TorpedoBoat)
				{
					QuickTextUI.Instance.SetHeadlineText("Union Torpedoboat destroyed!");
					NavyManager.Instance.TorpedoBoatsUnion--;
				}
				else if (GunBoatSmall)
				{
					QuickTextUI.Instance.SetHeadlineText("Union Gunboat destroyed!");
					NavyManager.Instance.GunboatsUnion--;
				}
			}
			else if (ShipType == 4)
			{
				QuickTextUI.Instance.SetHeadlineText("Union Mortar Barge destroyed!");
				NavyManager.Instance.MortarBargesUnion--;
			}
			else if (ShipType == 6)
			{
				QuickTextUI.Instance.SetHeadlineText("Union Transport destroyed!");
				NavyManager.Instance.TransportsUnion--;
			}
			if (PlayerOnShip || PlayerSailing)
			{
				QuickTextUI.Instance.SetHeadlineText("Your vessel is destroyed!");
			}
		}
		if (FromIroncladMotor.MainAudioSource != null)
		{
			FromIroncladMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.HornLong);
		}
	}

	private void ShipStartSinking()
	{
		// ShipSunk at 30 s removes the object, and SpawnRubble at 29 s runs one second earlier
		// while the position is still valid.
		if (!Towed)
		{
			Sinking = true;
			Invoke("ShipSunk", 30f);
			Invoke("SpawnRubble", 29f);
		}
	}

	private void SpawnRubble()
	{
		// Half the time nothing spawns. Otherwise wood rubble appears at water level (y = 0), and
		// in half of those cases iron rubble is added as well, so both appear 25% of the time.
		if (Random.value > 0.5f)
		{
			Rubble = Object.Instantiate(NavyManager.Instance.RubbleWoodPrefab, new Vector3(base.transform.position.x, 0f, base.transform.position.z), Quaternion.Euler(0f, 0f, 0f));
			if (Random.value > 0.5f)
			{
				Rubble = Object.Instantiate(NavyManager.Instance.RubbleIronPrefab, new Vector3(base.transform.position.x, 0f, base.transform.position.z), Quaternion.Euler(0f, 0f, 0f));
			}
		}
	}

	private void ShipSunkDestroy()
	{
		Object.Destroy(base.gameObject);
	}

	public void CheckPlayerNear()
	{
		// Only ships of the player's own side, or faction 0, react. A non-Union player matches
		// faction 1 and a Union player matches faction 2.
		if ((!GameManager.Instance.UnionFaction && Faction == 1) || (GameManager.Instance.UnionFaction && Faction == 2) || Faction == 0)
		{
			// 676 is 26 squared, so the player counts as near within 26 world units.
			if ((PlayerMotor.PlayerPos - base.transform.position).sqrMagnitude < 676f)
			{
				// The NearShipUI check lets only the first ship in range claim the active slot.
				// Later ships in range stay not-near while the panel is up.
				if (ShipType != 0 && !ShipUI.Instance.NearShipUI.activeSelf)
				{
					PlayerNear = true;
					IroncladManager.Instance.ActiveIronclad = base.gameObject;
					IroncladManager.Instance.ActiveIroncladControl = this;
					if (!PlayerOnShip)
					{
						ShipUI.Instance.NearShipUI.SetActive(true);
						ShipUI.Instance.ShipNearInfoUI.SetActive(true);
						ShipUI.Instance.ShipNearInfoUIUpdate();
					}
				}
			}
			else
			{
				// Leaving range undoes boarding only for the ship that holds the active slot.
				// PlayerNear is cleared in every case.
				if (PlayerNear && IroncladManager.Instance.ActiveIronclad == base.gameObject)
				{
					ShipUI.Instance.NearShipUI.SetActive(false);
					ShipUI.Instance.ShipNearInfoUI.SetActive(false);
					ShipUI.Instance.DisembarkSoldiersButton.SetActive(false);
					PlayerExitShip();
					if (ShipUI.Instance.ExitToDeckButton != null)
					{
						ShipUI.Instance.ExitToDeckButton.SetActive(false);
					}
				}
				PlayerNear = false;
			}
		}
	}

	public void CheckPlayerNearBridge()
	{
		if ((PlayerMotor.PlayerPos - OperateShipPosition.transform.position).sqrMagnitude < OperateShipRange * OperateShipRange)
		{
			PlayerNearBridge = true;
			// A type 4 ship that is not a flatboat still sets PlayerNearBridge but never shows the
			// bridge prompt.
			if (ShipType != 4 || Flatboat)
			{
				ShipUI.Instance.NearBridgeUI.SetActive(true);
			}
		}
		else
		{
			PlayerNearBridge = false;
			ShipUI.Instance.NearBridgeUI.SetActive(false);
		}
	}

	public void ShipSunk()
	{
		ShipSunkDestroy();
	}

	public void BoatKinematic()
	{
		// Kinematic mode is used while the player is aboard on foot or anchored. The simple
		// collider (box for type 4, capsule otherwise) is turned off and the hull mesh colliders
		// on. BoatNonKinematic reverses each step. HullMeshCol is required, and the other three
		// are optional.
		if (ShipType != 4)
		{
			ShipCapsuleCol.enabled = false;
		}
		else
		{
			ShipBoxCol.enabled = false;
		}
		BoatRigidbody.isKinematic = true;
		HullMeshCol.enabled = true;
		if (HullMeshCol2 != null)
		{
			HullMeshCol2.enabled = true;
		}
		if (HullMeshCol3 != null)
		{
			HullMeshCol3.enabled = true;
		}
		if (HullMeshCol4 != null)
		{
			HullMeshCol4.enabled = true;
		}
	}

	public void BoatNonKinematic()
	{
		if (ShipType != 4)
		{
			ShipCapsuleCol.enabled = true;
		}
		else
		{
			ShipBoxCol.enabled = true;
		}
		BoatRigidbody.isKinematic = false;
		HullMeshCol.enabled = false;
		if (HullMeshCol2 != null)
		{
			HullMeshCol2.enabled = false;
		}
		if (HullMeshCol3 != null)
		{
			HullMeshCol3.enabled = false;
		}
		if (HullMeshCol4 != null)
		{
			HullMeshCol4.enabled = false;
		}
	}

	public void CrewKinematic()
	{
		// Types 2 and 5, small gunboats and torpedo boats keep crew visible but frozen: motor,
		// animator, AI and detection off, rigidbody kinematic and asleep, collider off. Other
		// types have their crew objects deactivated. Each crew entry must have a SoldierMotor and
		// a CapsuleCollider.
		if (ShipType == 2 || ShipType == 5 || GunBoatSmall || TorpedoBoat)
		{
			for (int i = 0; i <= Crew.Count - 1; i++)
			{
				Crew[i].GetComponent<SoldierMotor>().enabled = false;
				Crew[i].GetComponent<SoldierMotor>().HumanAnimator.enabled = false;
				if (Crew[i].GetComponent<SoldierAI>() != null)
				{
					Crew[i].GetComponent<SoldierAI>().SoldierDetect.SetActive(false);
					Crew[i].GetComponent<SoldierAI>().enabled = false;
				}
				else if (Crew[i].GetComponent<OfficerAI>() != null)
				{
					Crew[i].GetComponent<OfficerAI>().enabled = false;
					Crew[i].GetComponent<OfficerAI>().SoldierDetect.SetActive(false);
				}
				Crew[i].GetComponent<SoldierMotor>().HumanRigidBody.isKinematic = true;
				Crew[i].GetComponent<SoldierMotor>().HumanRigidBody.Sleep();
				Crew[i].GetComponent<CapsuleCollider>().enabled = false;
			}
		}
		else
		{
			CrewDisable();
		}
	}

	public void CrewNonKinematic()
	{
		// Mirrors CrewKinematic step for step, waking bodies and turning motors, AI, detection and
		// colliders back on.
		if (ShipType == 2 || ShipType == 5 || GunBoatSmall || TorpedoBoat)
		{
			for (int i = 0; i <= Crew.Count - 1; i++)
			{
				Crew[i].GetComponent<SoldierMotor>().enabled = true;
				Crew[i].GetComponent<SoldierMotor>().HumanAnimator.enabled = true;
				if (Crew[i].GetComponent<SoldierAI>() != null)
				{
					Crew[i].GetComponent<SoldierAI>().enabled = true;
					Crew[i].GetComponent<SoldierAI>().SoldierDetect.SetActive(true);
				}
				else if (Crew[i].GetComponent<OfficerAI>() != null)
				{
					Crew[i].GetComponent<OfficerAI>().enabled = true;
					Crew[i].GetComponent<OfficerAI>().SoldierDetect.SetActive(true);
				}
				Crew[i].GetComponent<SoldierMotor>().HumanRigidBody.isKinematic = false;
				Crew[i].GetComponent<SoldierMotor>().HumanRigidBody.WakeUp();
				Crew[i].GetComponent<CapsuleCollider>().enabled = true;
			}
		}
		else
		{
			CrewActivate();
		}
	}

	public void CrewDisable()
	{
		for (int i = 0; i <= Crew.Count - 1; i++)
		{
			Crew[i].SetActive(false);
		}
	}

	public void CrewActivate()
	{
		for (int i = 0; i <= Crew.Count - 1; i++)
		{
			Crew[i].SetActive(true);
		}
	}

	public void PlayerBoardShip()
	{
		RefIroncladAI.ShipDetect.SetActive(false);
		// Crew are created on the first boarding only, and never for torpedo boats, flatboats or
		// small gunboats.
		if (!TorpedoBoat && !Flatboat && !GunBoatSmall && !CrewIsSpawned)
		{
			RefIroncladCrew.CrewSetup();
			CrewIsSpawned = true;
		}
		// Freezes the hull and swaps in the mesh colliders before the player is moved onto
		// BoardShipPosition, so the player lands on a still deck.
		BoatKinematic();
		CrewNonKinematic();
		if (DisplayText != null)
		{
			DisplayText.gameObject.SetActive(false);
		}
		PlayerMotor.Instance.transform.position = BoardShipPosition.transform.position;
		PlayerOnShip = true;
		IroncladManager.Instance.PlayerOnShip = true;
		// A flatboat joins the player's side on boarding: faction 1 for a non-Union player, 2 for
		// a Union player, and both get the "Ironclad" tag.
		if (Flatboat)
		{
			if (!GameManager.Instance.UnionFaction)
			{
				Faction = 1;
				base.gameObject.tag = "Ironclad";
			}
			else
			{
				Faction = 2;
				base.gameObject.tag = "Ironclad";
			}
		}
	}

	/// <summary>
	/// Reverses PlayerBoardShip and releases the active slot so CheckPlayerNear on any ship can
	/// claim it again.
	/// </summary>
	public void PlayerExitShip()
	{
		PlayerOnShip = false;
		CrewKinematic();
		PlayerMotor.Player.transform.SetParent(null);
		IroncladManager.Instance.PlayerOnShip = false;
		SoldierManager.Instance.SoldiersExitShip();
		IroncladManager.Instance.ActiveIronclad = null;
	}

	private void SetCannonsOperatedByPlayer()
	{
		// Marks every gun in all six lists as player-operated. The GetComponent calls return the
		// same component the list already holds.
		for (int i = 0; i <= CannonsFront.Count - 1; i++)
		{
			CannonsFront[i].GetComponent<CannonControl>().PlayerOperating = true;
		}
		for (int j = 0; j <= Gun42PoundersFront.Count - 1; j++)
		{
			Gun42PoundersFront[j].GetComponent<Gun42PounderControl>().PlayerOperating = true;
		}
		for (int k = 0; k <= CannonsLeft.Count - 1; k++)
		{
			CannonsLeft[k].GetComponent<CannonControl>().PlayerOperating = true;
		}
		for (int l = 0; l <= Gun42PoundersLeft.Count - 1; l++)
		{
			Gun42PoundersLeft[l].GetComponent<Gun42PounderControl>().PlayerOperating = true;
		}
		for (int m = 0; m <= CannonsRight.Count - 1; m++)
		{
			CannonsRight[m].GetComponent<CannonControl>().PlayerOperating = true;
		}
		for (int n = 0; n <= Gun42PoundersRight.Count - 1; n++)
		{
			Gun42PoundersRight[n].GetComponent<Gun42PounderControl>().PlayerOperating = true;
		}
	}

	public void PlayerOperateShip()
	{
		RefIroncladAI.ShipDetect.SetActive(true);
		// Sailing needs the non-kinematic body with its simple collider. Crew are then hidden or
		// frozen by type, the same split CrewKinematic makes.
		BoatNonKinematic();
		if (ShipType != 2 && ShipType != 5 && !GunBoatSmall && !TorpedoBoat)
		{
			CrewDisable();
		}
		else
		{
			CrewKinematic();
		}
		GameMainUI.Instance.SoldierUI.SetActive(false);
		PlayerMotor.Instance.Sailing = true;
		PlayerMotor.Instance.transform.position = OperateShipPosition.transform.position;
		// Parenting with zero local rotation makes the player ride along facing the bow. The
		// player's rigidbody is made kinematic and its collider turned off so it does not fight
		// the hull.
		PlayerMotor.Instance.transform.SetParent(base.gameObject.transform);
		PlayerMotor.Instance.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		PlayerMotor.Instance.OrderMarkerCamera.transform.position = RearCamera.transform.position;
		PlayerMotor.Instance.OrderMarkerCamera.transform.localRotation = RearCamera.transform.localRotation;
		PlayerMotor.Instance.PlayerRigidbody.isKinematic = true;
		PlayerMotor.Instance.GetComponent<CapsuleCollider>().enabled = false;
		PlayerSailing = true;
		FromIroncladMotor.PlayerSailingShip = true;
		RefIroncladAI.ShipDetect.SetActive(true);
		CameraManager.Instance.CameraMain.gameObject.SetActive(false);
		RearCamera.gameObject.SetActive(true);
		CameraManager.Instance.CameraActive = RearCamera;
		ShipUI.Instance.SailingShipUI.SetActive(true);
		ShipUI.Instance.NearShipUI.SetActive(false);
		SetCannonsOperatedByPlayer();
	}

	/// <summary>
	/// Reverses PlayerOperateShip: the hull is frozen again, the player is unparented at the bridge
	/// with physics back on, the main camera is restored and the gun cameras and sailing panels are
	/// hidden.
	/// </summary>
	public void AnkerDown()
	{
		BoatKinematic();
		PlayerSailing = false;
		PlayerMotor.Instance.Sailing = false;
		FromIroncladMotor.PlayerSailingShip = false;
		PlayerMotor.Instance.transform.SetParent(null);
		PlayerMotor.Instance.transform.position = OperateShipPosition.transform.position;
		PlayerMotor.Instance.PlayerRigidbody.isKinematic = false;
		PlayerMotor.Instance.GetComponent<CapsuleCollider>().enabled = true;
		CameraManager.Instance.CameraMain.gameObject.SetActive(true);
		RearCamera.gameObject.SetActive(false);
		CameraManager.Instance.CameraActive = CameraManager.Instance.CameraMain;
		PlayerMotor.Instance.OrderMarkerCamera.transform.localPosition = new Vector3(0f, 0f, 0f);
		PlayerMotor.Instance.OrderMarkerCamera.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		ShipUI.Instance.SailingShipUI.SetActive(false);
		ShipUI.Instance.ShipInfoUI.SetActive(false);
		CannonLeftCamera.gameObject.SetActive(false);
		CannonRightCamera.gameObject.SetActive(false);
		if (CannonFrontCamera != null)
		{
			CannonFrontCamera.gameObject.SetActive(false);
		}
		ShipUI.Instance.FlagshipCommandUI.SetActive(false);
	}

	public void CannonsFire()
	{
		// Every gun in the chosen group fires with ProjectileType 2 and an argument of 16. Reload
		// is started here only at the player's helm, and the fire button hidden by
		// CannonsReloadUpdate is what keeps the player from firing while the flag is false.
		if (ActiveCannonSide == 0)
		{
			for (int i = 0; i <= CannonsFront.Count - 1; i++)
			{
				CannonsFront[i].ProjectileType = 2;
				CannonsFront[i].FireShot(16f);
			}
			for (int j = 0; j <= Gun42PoundersFront.Count - 1; j++)
			{
				Gun42PoundersFront[j].ProjectileType = 2;
				Gun42PoundersFront[j].FireShot(16f);
			}
			if (PlayerSailing)
			{
				CannonsFrontStartReload();
			}
			SoundSources2D.Instance.PlaySound(SoundClips.Instance.CannonFire, 0.8f, 1f);
		}
		else if (ActiveCannonSide == 1)
		{
			for (int k = 0; k <= CannonsLeft.Count - 1; k++)
			{
				CannonsLeft[k].ProjectileType = 2;
				CannonsLeft[k].FireShot(16f);
			}
			for (int l = 0; l <= Gun42PoundersLeft.Count - 1; l++)
			{
				Gun42PoundersLeft[l].ProjectileType = 2;
				Gun42PoundersLeft[l].FireShot(16f);
			}
			if (PlayerSailing)
			{
				CannonsLeftStartReload();
			}
			SoundSources2D.Instance.PlaySound(SoundClips.Instance.CannonFire, 0.8f, 1f);
		}
		else if (ActiveCannonSide == 2)
		{
			for (int m = 0; m <= CannonsRight.Count - 1; m++)
			{
				CannonsRight[m].ProjectileType = 2;
				CannonsRight[m].FireShot(16f);
			}
			for (int n = 0; n <= Gun42PoundersRight.Count - 1; n++)
			{
				Gun42PoundersRight[n].ProjectileType = 2;
				Gun42PoundersRight[n].FireShot(16f);
			}
			if (PlayerSailing)
			{
				CannonsRightStartReload();
			}
			SoundSources2D.Instance.PlaySound(SoundClips.Instance.CannonFire, 0.8f, 1f);
		}
	}

	public void CannonsSetElevation(float ElevationFactor)
	{
		for (int i = 0; i <= CannonsFront.Count - 1; i++)
		{
			// The pitch works out to -6 + 8 × ElevationFactor degrees, for example 0 gives -6°,
			// 0.75 gives 0° and 1 gives 2°. Yaw and roll keep their current values. This sets all
			// six lists, and the three methods below set one side each with the same formula.
			CannonsFront[i].BarrelObject.transform.localRotation = Quaternion.Euler(4f * (-1.5f + ElevationFactor * 2f), CannonsFront[i].BarrelObject.transform.localEulerAngles.y, CannonsFront[i].BarrelObject.transform.localEulerAngles.z);
		}
		for (int j = 0; j <= CannonsLeft.Count - 1; j++)
		{
			CannonsLeft[j].BarrelObject.transform.localRotation = Quaternion.Euler(4f * (-1.5f + ElevationFactor * 2f), CannonsLeft[j].BarrelObject.transform.localEulerAngles.y, CannonsLeft[j].BarrelObject.transform.localEulerAngles.z);
		}
		for (int k = 0; k <= CannonsRight.Count - 1; k++)
		{
			CannonsRight[k].BarrelObject.transform.localRotation = Quaternion.Euler(4f * (-1.5f + ElevationFactor * 2f), CannonsRight[k].BarrelObject.transform.localEulerAngles.y, CannonsRight[k].BarrelObject.transform.localEulerAngles.z);
		}
		for (int l = 0; l <= Gun42PoundersFront.Count - 1; l++)
		{
			Gun42PoundersFront[l].BarrelObject.transform.localRotation = Quaternion.Euler(4f * (-1.5f + ElevationFactor * 2f), Gun42PoundersFront[l].BarrelObject.transform.localEulerAngles.y, Gun42PoundersFront[l].BarrelObject.transform.localEulerAngles.z);
		}
		for (int m = 0; m <= Gun42PoundersLeft.Count - 1; m++)
		{
			Gun42PoundersLeft[m].BarrelObject.transform.localRotation = Quaternion.Euler(4f * (-1.5f + ElevationFactor * 2f), Gun42PoundersLeft[m].BarrelObject.transform.localEulerAngles.y, Gun42PoundersLeft[m].BarrelObject.transform.localEulerAngles.z);
		}
		for (int n = 0; n <= Gun42PoundersRight.Count - 1; n++)
		{
			Gun42PoundersRight[n].BarrelObject.transform.localRotation = Quaternion.Euler(4f * (-1.5f + ElevationFactor * 2f), Gun42PoundersRight[n].BarrelObject.transform.localEulerAngles.y, Gun42PoundersRight[n].BarrelObject.transform.localEulerAngles.z);
		}
	}

	public void CannonsFrontSetElevation(float ElevationFactor)
	{
		for (int i = 0; i <= CannonsFront.Count - 1; i++)
		{
			CannonsFront[i].BarrelObject.transform.localRotation = Quaternion.Euler(4f * (-1.5f + ElevationFactor * 2f), CannonsFront[i].BarrelObject.transform.localEulerAngles.y, CannonsFront[i].BarrelObject.transform.localEulerAngles.z);
		}
		for (int j = 0; j <= Gun42PoundersFront.Count - 1; j++)
		{
			Gun42PoundersFront[j].BarrelObject.transform.localRotation = Quaternion.Euler(4f * (-1.5f + ElevationFactor * 2f), Gun42PoundersFront[j].BarrelObject.transform.localEulerAngles.y, Gun42PoundersFront[j].BarrelObject.transform.localEulerAngles.z);
		}
	}

	public void CannonsLeftSetElevation(float ElevationFactor)
	{
		for (int i = 0; i <= CannonsLeft.Count - 1; i++)
		{
			CannonsLeft[i].BarrelObject.transform.localRotation = Quaternion.Euler(4f * (-1.5f + ElevationFactor * 2f), CannonsLeft[i].BarrelObject.transform.localEulerAngles.y, CannonsLeft[i].BarrelObject.transform.localEulerAngles.z);
		}
		for (int j = 0; j <= Gun42PoundersLeft.Count - 1; j++)
		{
			Gun42PoundersLeft[j].BarrelObject.transform.localRotation = Quaternion.Euler(4f * (-1.5f + ElevationFactor * 2f), Gun42PoundersLeft[j].BarrelObject.transform.localEulerAngles.y, Gun42PoundersLeft[j].BarrelObject.transform.localEulerAngles.z);
		}
	}

	public void CannonsRightSetElevation(float ElevationFactor)
	{
		for (int i = 0; i <= CannonsRight.Count - 1; i++)
		{
			CannonsRight[i].BarrelObject.transform.localRotation = Quaternion.Euler(4f * (-1.5f + ElevationFactor * 2f), CannonsRight[i].BarrelObject.transform.localEulerAngles.y, CannonsRight[i].BarrelObject.transform.localEulerAngles.z);
		}
		for (int j = 0; j <= Gun42PoundersRight.Count - 1; j++)
		{
			Gun42PoundersRight[j].BarrelObject.transform.localRotation = Quaternion.Euler(4f * (-1.5f + ElevationFactor * 2f), Gun42PoundersRight[j].BarrelObject.transform.localEulerAngles.y, Gun42PoundersRight[j].BarrelObject.transform.localEulerAngles.z);
		}
	}

	public void CannonsReloadUpdate()
	{
		// Called each MainTimer tick at the helm, so the fire button follows the ready flag of the
		// selected side within a second.
		if (ActiveCannonSide == 0)
		{
			if (CannonsFrontReady)
			{
				ShipUI.Instance.CannonFireButton.SetActive(true);
			}
			else
			{
				ShipUI.Instance.CannonFireButton.SetActive(false);
			}
		}
		else if (ActiveCannonSide == 1)
		{
			if (CannonsLeftReady)
			{
				ShipUI.Instance.CannonFireButton.SetActive(true);
			}
			else
			{
				ShipUI.Instance.CannonFireButton.SetActive(false);
			}
		}
		else if (ActiveCannonSide == 2)
		{
			if (CannonsRightReady)
			{
				ShipUI.Instance.CannonFireButton.SetActive(true);
			}
			else
			{
				ShipUI.Instance.CannonFireButton.SetActive(false);
			}
		}
	}

	public void CannonsFrontStartReload()
	{
		CannonsFrontReady = false;
		Invoke("CannonsFrontReloaded", ReloadTime);
	}

	private void CannonsFrontReloaded()
	{
		CannonsFrontReady = true;
	}

	public void CannonsLeftStartReload()
	{
		CannonsLeftReady = false;
		Invoke("CannonsLeftReloaded", ReloadTime);
	}

	private void CannonsLeftReloaded()
	{
		CannonsLeftReady = true;
	}

	public void CannonsRightStartReload()
	{
		CannonsRightReady = false;
		Invoke("CannonsRightReloaded", ReloadTime);
	}

	private void CannonsRightReloaded()
	{
		CannonsRightReady = true;
	}

	public void CannonsFrontStartReloadAI()
	{
		CannonsFrontReady = false;
		Invoke("CannonsFrontReloadedAI", 15f);
	}

	/// <summary>
	/// Called only by SpawnMarinesChance, holding the front guns for 60 s.
	/// </summary>
	private void CannonsFrontStartReloadLongAI()
	{
		CannonsFrontReady = false;
		Invoke("CannonsFrontReloadedAI", 60f);
	}

	private void CannonsFrontReloadedAI()
	{
		CannonsFrontReady = true;
	}

	public void CannonsLeftStartReloadAI()
	{
		CannonsLeftReady = false;
		Invoke("CannonsLeftReloadedAI", 15f);
	}

	private void CannonsLeftReloadedAI()
	{
		CannonsLeftReady = true;
	}

	public void CannonsRightStartReloadAI()
	{
		CannonsRightReady = false;
		Invoke("CannonsRightReloadedAI", 15f);
	}

	private void CannonsRightReloadedAI()
	{
		CannonsRightReady = true;
	}

	public void MineDropChanceAI()
	{
		// Mines drop only from type 3 torpedo boats or small gunboats, only while the player is
		// sailing, on a roll above 0.99 (about 1% per tick), and only with at least one mine left.
		if (ShipType != 3 || (!TorpedoBoat && !GunBoatSmall) || !PlayerMotor.Instance.Sailing || !(Random.value > 0.99f) || Mines < 1)
		{
			return;
		}
		// 22500 is 150 squared, so the player's ship must be within 150 units and this ship's AI
		// must see at least one enemy ship.
		if ((IroncladManager.Instance.ActiveIronclad.transform.position - base.transform.position).sqrMagnitude < 22500f && RefIroncladAI.EnemyShipsNear.Count >= 1)
		{
			Mines--;
			if (Faction == 1)
			{
				// The mine spawns behind the stern, 0.6 × the capsule height back along the ship's
				// forward axis, so ShipCapsuleCol must be set. Faction 1 drops the CSA prefab and
				// any other faction the Union prefab.
				TorpedoMine = Object.Instantiate(BuildManager.Instance.TorpedoMineCSA, base.transform.position - base.transform.forward * ShipCapsuleCol.height * 0.6f, Quaternion.Euler(0f, 0f, 0f));
			}
			else
			{
				TorpedoMine = Object.Instantiate(BuildManager.Instance.TorpedoMineUnion, base.transform.position - base.transform.forward * ShipCapsuleCol.height * 0.6f, Quaternion.Euler(0f, 0f, 0f));
			}
			FromIroncladMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.TorpedoMineDrop, 0.7f);
		}
	}

	/// <summary>
	/// The player's ship at a dock of its own side opens the dock menu (repairs, resupply, building).
	/// Docking while towing a destroyed hull salvages it. Towing a barge that is still intact does
	/// nothing here.
	/// </summary>
	public void NearDockTrue(int dockFaction)
	{
		if (PlayerSailing && dockFaction == Faction)
		{
			DockUI.Instance.DockMainUI.SetActive(true);
			DockUI.Instance.DockMainMenuUI.SetActive(true);
		}
		// Salvage does not check the dock's faction, so any dock reached while towing a destroyed
		// hull triggers it.
		if (PlayerSailing && BargeTowed != null && BargeTowed.GetComponent<IroncladControl>().Destroyed)
		{
			SalvageComplete();
		}
	}

	public void NearDockFalse()
	{
		if (PlayerSailing)
		{
			DockUI.Instance.DockMainUI.SetActive(false);
			DockUI.Instance.DockMainMenuUI.SetActive(false);
		}
	}

	/// <summary>
	/// Removes the wreck from the player's own side's fleet list by type, adds the iron it names, then
	/// destroys it. Type 3 is kept in the Ironclads list. Other types leave the lists and the iron
	/// unchanged but the wreck is still destroyed. The panels go back as they were before the tow.
	/// </summary>
	private void SalvageComplete()
	{
		// The list is picked by the player's side, not by the wreck's own Faction. The iron is the
		// same for both sides: type 1 gives 100, type 2 gives 40, type 3 gives 80 and type 4 gives
		// 50.
		if (!GameManager.Instance.UnionFaction)
		{
			if (BargeTowed.GetComponent<IroncladControl>().ShipType == 1)
			{
				ConfederacyNavyManager.Instance.Ironclads.Remove(BargeTowed);
				QuickTextUI.Instance.SetHeadlineText("Wreck salvaged! +100 Iron");
				ResManager.Instance.Iron += 100;
			}
			else if (BargeTowed.GetComponent<IroncladControl>().ShipType == 2)
			{
				ConfederacyNavyManager.Instance.SteamerGunboats.Remove(BargeTowed);
				QuickTextUI.Instance.SetHeadlineText("Wreck salvaged! +40 Iron");
				ResManager.Instance.Iron += 40;
			}
			else if (BargeTowed.GetComponent<IroncladControl>().ShipType == 3)
			{
				ConfederacyNavyManager.Instance.Ironclads.Remove(BargeTowed);
				QuickTextUI.Instance.SetHeadlineText("Wreck salvaged! +80 Iron");
				ResManager.Instance.Iron += 80;
			}
			else if (BargeTowed.GetComponent<IroncladControl>().ShipType == 4)
			{
				ConfederacyNavyManager.Instance.MortarBarges.Remove(BargeTowed);
				QuickTextUI.Instance.SetHeadlineText("Wreck salvaged! +50 Iron");
				ResManager.Instance.Iron += 50;
			}
		}
		else
		{
			if (BargeTowed.GetComponent<IroncladControl>().ShipType == 1)
			{
				UnionNavyManager.Instance.Ironclads.Remove(BargeTowed);
				QuickTextUI.Instance.SetHeadlineText("Wreck salvaged! +100 Iron");
				ResManager.Instance.Iron += 100;
			}
			else if (BargeTowed.GetComponent<IroncladControl>().ShipType == 2)
			{
				UnionNavyManager.Instance.SteamerGunboats.Remove(BargeTowed);
				QuickTextUI.Instance.SetHeadlineText("Wreck salvaged! +40 Iron");
				ResManager.Instance.Iron += 40;
			}
			else if (BargeTowed.GetComponent<IroncladControl>().ShipType == 3)
			{
				UnionNavyManager.Instance.Ironclads.Remove(BargeTowed);
				QuickTextUI.Instance.SetHeadlineText("Wreck salvaged! +80 Iron");
				ResManager.Instance.Iron += 80;
			}
			else if (BargeTowed.GetComponent<IroncladControl>().ShipType == 4)
			{
				UnionNavyManager.Instance.MortarBarges.Remove(BargeTowed);
				QuickTextUI.Instance.SetHeadlineText("Wreck salvaged! +50 Iron");
				ResManager.Instance.Iron += 50;
			}
		}
		ShipUI.Instance.DetachBargeButton.SetActive(false);
		ShipUI.Instance.MortarBargeUI.SetActive(false);
		ShipUI.Instance.MineButton.SetActive(true);
		Object.Destroy(BargeTowed);
		// Clearing the reference stops later NearDockTrue calls from salvaging the same wreck
		// again, since Object.Destroy only takes effect at the end of the frame.
		BargeTowed = null;
	}

	/// <summary>
	/// Runs 30 s after Start for AI ships and sets the motor to sail forward.
	/// </summary>
	private void StartNavColSailing()
	{
		FromIroncladMotor.NavColSailing = true;
		FromIroncladMotor.Reverse = false;
	}

	public void TerrainCollision()
	{
		// Marines are landed only when the active sector is 6.
		if (Marines > 0 && WarManager.Instance.ActiveSector == 6)
		{
			SpawnMarinesChance();
		}
	}

	private void SpawnMarinesChance()
	{
		// Only faction 2 ships land marines, and only within 400 units (160000 is 400 squared) of
		// the first sector-6 Confederate stronghold.
		if (Faction != 2 || !((StrongholdManager.Instance.ConfederateStrongholdsSector6[0].transform.position - base.transform.position).sqrMagnitude < 160000f))
		{
			return;
		}
		if (!GameManager.Instance.UnionFaction)
		{
			// The front guns are held for 60 s while marines go ashore.
			CannonsFrontStartReloadLongAI();
			for (int i = 1; i <= Marines; i++)
			{
				// Each marine spawns 34 units ahead of the bow and 4 up. The ±6 and ±3 jitter is
				// added on world X and Z, not the ship's axes.
				Marine = Object.Instantiate(SoldierManager.Instance.UnionSoldierPrefab, base.transform.position + base.transform.forward * 34f + new Vector3(Random.Range(-6f, 6f), 4f, Random.Range(-3f, 3f)), Quaternion.Euler(0f, 0f, 0f));
				if (Marine.GetComponent<SoldierMotor>() != null)
				{
					Marine.GetComponent<SoldierMotor>().Sector = WarManager.Instance.ActiveSector;
				}
			}
		}
		else
		{
			CannonsFrontStartReloadLongAI();
			// With a Union player only half land. Mathf.RoundToInt rounds .5 to even, so 3 marines
			// give 2 and 5 give 2.
			for (int j = 1; j <= Mathf.RoundToInt(Marines * 0.5f); j++)
			{
				Marine = Object.Instantiate(SoldierManager.Instance.UnionSoldierPrefab, base.transform.position + base.transform.forward * 34f + new Vector3(Random.Range(-6f, 6f), 4f, Random.Range(-3f, 3f)), Quaternion.Euler(0f, 0f, 0f));
				if (Marine.GetComponent<SoldierMotor>() != null)
				{
					Marine.GetComponent<SoldierMotor>().Sector = WarManager.Instance.ActiveSector;
				}
			}
		}
		Marines = 0;
	}

    private void Start()
    {
		MaxMines = Mines;
		if (RearCamera != null)
		{
			RearCamera.farClipPlane = 600f;
		}
		if (CannonLeftCamera != null)
		{
			CannonLeftCamera.farClipPlane = 600f;
		}
		if (CannonRightCamera != null)
		{
			CannonRightCamera.farClipPlane = 600f;
		}
		if (CannonFrontCamera != null)
		{
			CannonFrontCamera.farClipPlane = 600f;
		}
		// The delayed sailing start is skipped when the player is aboard, for type 4 and for
		// passive ships.
		if (!PlayerOnShip && ShipType != 4 && !PassiveShip)
		{
			Invoke("StartNavColSailing", 30f);
		}
		// New games start at 60 steam pressure. Loaded games keep the saved value.
		if (!LoadManager.Instance.LoadingGame)
		{
			SteamPressure = 60f;
		}
		UpdateDisplayText();
		// Started by name, so renaming MainTimer breaks this call without a compile error.
		StartCoroutine("MainTimer");
		if (GetComponent<IroncladCrew>() != null)
		{
			RefIroncladCrew = GetComponent<IroncladCrew>();
		}
	}
}

/*
 * Drives the ship interface: boarding, anchoring, taking the helm, switching between the rear and
 * three cannon cameras, firing, setting cannon elevation, dropping mines, and towing or releasing
 * a barge. Most actions act on the IroncladControl of IroncladManager's ActiveIronclad. Camera
 * switches refresh reloads on PlayersIronclad, which BoardShip sets. Operating a ship shows
 * SailingShipUI; while that panel is active, FixedUpdate keeps the info texts and steam gauge
 * current. Buttons and panels are switched on and off here to match the current ship state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipUI : MonoBehaviour
{
    public static ShipUI Instance;

    public GameObject NearShipUI;
    public GameObject NearBridgeUI;
    public GameObject SailingShipUI;
    public GameObject ShipInfoUI;
    public GameObject ShipNearInfoUI;
    public GameObject CannonsOperateUI;
    public GameObject MortarBargeUI;
    public GameObject FlagshipCommandUI;
    public GameObject ExitToDeckButton;

    /// <summary>
    /// The last slider position as a 0 to 1 fraction, passed on to the ship's cannons.
    /// </summary>
    public float CannonElevation;
    public Slider CannonElevationSlider;

    public GameObject CannonSight;
    public GameObject CannonFireButton;

    public Text ShipName;
    public Text ShipTypeName;
    public Text ShipNearInfoName;
    public Text ShipNearInfoTypeName;
    public Text ShipHP;
    public Text ShipCrew;
    public Text MinesLeft;
    public GameObject TowBargeButton;
    public GameObject TowSalvageButton;
    public GameObject DetachBargeButton;
    public GameObject MineButton;
    public GameObject DisembarkSoldiersButton;
    public RawImage SteamGaugeArrow;


    public void ShipInfoUIUpdate()
    {
        // This check covers an active ship without an IroncladControl. ActiveIronclad itself must
        // be set, because GetComponent is called on it.
        if (IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>() != null)
        {
            ShipName.text = IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().ShipName;
            ShipTypeName.text = IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().ShipTypeName;
            // HP is rounded to the nearest whole number, so 12.6 shows "13 HP".
            ShipHP.text = Mathf.RoundToInt(IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().HP).ToString() + " HP";
            ShipCrew.text = IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().Crew.Count.ToString() + " Crew";
            MinesLeft.text = IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().Mines.ToString();
        }
    }
    /// <summary>
    /// Shorter version for the panel shown near a ship, filling in only the name and type.
    /// </summary>
    public void ShipNearInfoUIUpdate()
    {
        if (IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>() != null)
        {
            ShipNearInfoName.text = IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().ShipName;
            ShipNearInfoTypeName.text = IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().ShipTypeName;
        }
    }
    /// <summary>
    /// The needle angle is 135 minus 2.7 degrees per unit of SteamPressure: 0 points at 135, 50 at
    /// 0 and 100 at -135, a 270-degree sweep.
    /// </summary>
    void SteamGaugeArrowUpdate()
    {
        SteamGaugeArrow.transform.rotation = Quaternion.Euler(0, 0, 135 - IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().SteamPressure * 2.7f);
    }


    /// <summary>
    /// Anchors the active ship and makes its crew non-kinematic. It then closes the dock panel if
    /// open, offers disembarking, reactivates the ship's soldiers and plays the anchor sound.
    /// </summary>
    public void AnkerDown()
    {
        IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().AnkerDown();
        IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CrewNonKinematic();
        if (DockUI.Instance.DockMainUI.activeSelf == true)
        {
            DockUI.Instance.DockMainUI.SetActive(false);
        }
        DisembarkSoldiersButton.SetActive(true);
        SoldierManager.Instance.SoldiersShipReactivate();

        SoundSources2D.Instance.PlaySound(SoundClips.Instance.AnkerDown, Random.Range(0.4f, 5f), Random.Range(0.9f, 1f));

        // Only the two faction and ship type pairs tested here get the exit-to-deck button. The
        // field may be unassigned, hence the null check.
        if ((IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().Faction == 2 && IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().ShipType == 1)||
           (IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().Faction == 1 && IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().ShipType == 3))
        {
            if (ExitToDeckButton != null)
            { ExitToDeckButton.SetActive(true);}
        }
    }

    /// <summary>
    /// Boarding records ActiveIronclad as PlayersIronclad. ExitToDeckButtonClick and the cannon
    /// camera switches use that reference, so boarding has to come before them.
    /// </summary>
    public void BoardShip()
    {
        IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().PlayerBoardShip();
        IroncladManager.Instance.PlayersIronclad = IroncladManager.Instance.ActiveIronclad;
        SoldierManager.Instance.SoldiersBoardShip();
        NearShipUI.SetActive(false);
        ShipNearInfoUI.SetActive(false);

        if ((IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().Faction == 2 && IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().ShipType == 1) ||
           (IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().Faction == 1 && IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().ShipType == 3))
        {
            if (ExitToDeckButton != null)
            { ExitToDeckButton.SetActive(true); }
        }
    }

    /// <summary>
    /// Taking the helm: soldiers go passive before the ship switches to player control.
    /// SailingShipUI is then shown, which makes FixedUpdate start refreshing ship info and the
    /// steam gauge. The exit-to-deck button is hidden while steering.
    /// </summary>
    public void OperateShip()
    {
        Debug.Log("Operate SHIIIIP!!!!!");
        SoldierManager.Instance.SoldiersShipPassive();
        IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().PlayerOperateShip();
        NearBridgeUI.SetActive(false);
        SailingShipUI.SetActive(true);
        ShipInfoUI.SetActive(true);
        if (ExitToDeckButton != null)
        { ExitToDeckButton.SetActive(false); }
        SoundSources2D.Instance.PlaySound(SoundClips.Instance.ShipsBellDouble, Random.Range(0.8f, 0.9f), Random.Range(0.6f, 0.7f));
    }

    /// <summary>
    /// Hides the fire button right after firing, so it stays unavailable until
    /// ReActivateCannonsFireButton shows it again.
    /// </summary>
    public void CannonsFire()
    {
        IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonsFire();
        Instance.CannonFireButton.SetActive(false);
    }

    void ReActivateCannonsFireButton() //this gets called at the end of CannonReload
    {
        Instance.CannonFireButton.SetActive(true);
    }

    /// <summary>
    /// Toggles between the front cannon camera and the rear camera. If the front camera is off, it
    /// becomes the only active ship camera. Otherwise all cannon cameras are turned off and the
    /// rear camera is used. ActiveCannonSide is 0 in both cases.
    /// </summary>
    public void CannonsFront()
    {
        if (IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonFrontCamera.gameObject.activeSelf == false)
        {
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonFrontCamera.gameObject.SetActive(true);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().RearCamera.gameObject.SetActive(false);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonLeftCamera.gameObject.SetActive(false);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonRightCamera.gameObject.SetActive(false);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().ActiveCannonSide = 0;
            CameraManager.Instance.CameraActive = IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonFrontCamera;

            // The order marker camera copies the new active camera's position and local rotation,
            // so it views from the same spot.
            PlayerMotor.Instance.OrderMarkerCamera.transform.position = CameraManager.Instance.CameraActive.transform.position;
            PlayerMotor.Instance.OrderMarkerCamera.transform.localRotation = CameraManager.Instance.CameraActive.transform.localRotation;
        }

        else
        {
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().RearCamera.gameObject.SetActive(true);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonLeftCamera.gameObject.SetActive(false);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonFrontCamera.gameObject.SetActive(false);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonRightCamera.gameObject.SetActive(false);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().ActiveCannonSide = 0;
            CameraManager.Instance.CameraActive = IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().RearCamera;

            PlayerMotor.Instance.OrderMarkerCamera.transform.position = CameraManager.Instance.CameraActive.transform.position;
            PlayerMotor.Instance.OrderMarkerCamera.transform.localRotation = CameraManager.Instance.CameraActive.transform.localRotation;
        }
        // CannonsReloadUpdate runs after each switch, whichever branch was taken, and on
        // PlayersIronclad rather than ActiveIronclad.
        IroncladManager.Instance.PlayersIronclad.GetComponent<IroncladControl>().CannonsReloadUpdate();

    }
    /// <summary>
    /// Moves the player to the boarded ship's BoardShipPosition. The null check covers a
    /// PlayersIronclad object that has no IroncladControl.
    /// </summary>
    public void ExitToDeckButtonClick()
    {
        if (IroncladManager.Instance.PlayersIronclad.GetComponent<IroncladControl>() != null)
        {
            PlayerMotor.Instance.transform.position = IroncladManager.Instance.PlayersIronclad.GetComponent<IroncladControl>().BoardShipPosition.transform.position;
        }
    }

    /// <summary>
    /// The same toggle as CannonsFront, for the left side; it sets ActiveCannonSide to 1.
    /// </summary>
    public void CannonsLeft()
    {
        if (IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonLeftCamera.gameObject.activeSelf == false)
        {

            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().RearCamera.gameObject.SetActive(false);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonLeftCamera.gameObject.SetActive(true);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonRightCamera.gameObject.SetActive(false);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonFrontCamera.gameObject.SetActive(false);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().ActiveCannonSide = 1;
            CameraManager.Instance.CameraActive = IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonLeftCamera;

            PlayerMotor.Instance.OrderMarkerCamera.transform.position = CameraManager.Instance.CameraActive.transform.position;
            PlayerMotor.Instance.OrderMarkerCamera.transform.localRotation = CameraManager.Instance.CameraActive.transform.localRotation;
        }
        else
        {
            // This branch turns off only the left camera. It relies on the if branch having turned
            // the front and right cameras off when the left one was enabled.
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().RearCamera.gameObject.SetActive(true);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonLeftCamera.gameObject.SetActive(false);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().ActiveCannonSide = 0;
            CameraManager.Instance.CameraActive = IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().RearCamera;

            PlayerMotor.Instance.OrderMarkerCamera.transform.position = CameraManager.Instance.CameraActive.transform.position;
            PlayerMotor.Instance.OrderMarkerCamera.transform.localRotation = CameraManager.Instance.CameraActive.transform.localRotation;
        }

        IroncladManager.Instance.PlayersIronclad.GetComponent<IroncladControl>().CannonsReloadUpdate();


    }

    /// <summary>
    /// The mirror of CannonsLeft for the right side; it sets ActiveCannonSide to 2.
    /// </summary>
    public void CannonsRight()
    {
        if (IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonRightCamera.gameObject.activeSelf == false)
        {

            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().RearCamera.gameObject.SetActive(false);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonRightCamera.gameObject.SetActive(true);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonLeftCamera.gameObject.SetActive(false);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonFrontCamera.gameObject.SetActive(false);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().ActiveCannonSide = 2;
            CameraManager.Instance.CameraActive = IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonRightCamera;

            PlayerMotor.Instance.OrderMarkerCamera.transform.position = CameraManager.Instance.CameraActive.transform.position;
            PlayerMotor.Instance.OrderMarkerCamera.transform.localRotation = CameraManager.Instance.CameraActive.transform.localRotation;
        }
        else
        {
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().RearCamera.gameObject.SetActive(true);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonRightCamera.gameObject.SetActive(false);
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().ActiveCannonSide = 0;
            CameraManager.Instance.CameraActive = IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().RearCamera;

            PlayerMotor.Instance.OrderMarkerCamera.transform.position = CameraManager.Instance.CameraActive.transform.position;
            PlayerMotor.Instance.OrderMarkerCamera.transform.localRotation = CameraManager.Instance.CameraActive.transform.localRotation;
        }

        IroncladManager.Instance.PlayersIronclad.GetComponent<IroncladControl>().CannonsReloadUpdate();


    }
    /// <summary>
    /// normalizedValue maps the slider to 0 to 1 whatever its min and max: a value of 30 on a 0 to
    /// 60 slider gives 0.5.
    /// </summary>
    public void CannonElevationSliderValueChange()
    {
        CannonElevation = CannonElevationSlider.normalizedValue;
        IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().CannonsSetElevation(CannonElevation);
    }
    public void TorpedoMine()
    {
        // Needs at least one mine; with none, nothing happens. The count is decremented and
        // displayed before the faction-specific drop runs through IroncladManager.
        if (IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().Mines >= 1)
        {
            IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().Mines -= 1;
            MinesLeft.text = IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().Mines.ToString();

            if (GameManager.Instance.UnionFaction == false)
            {
                IroncladManager.Instance.TorpedoMineCSA();
            }
            else
            {
                IroncladManager.Instance.TorpedoMineUnion();
            }

            SoundSources2D.Instance.PlaySound(SoundClips.Instance.TorpedoMineDrop, Random.Range(0.9f, 1f), Random.Range(0.9f, 1f));
        }
    }
    /// <summary>
    /// Uses the IroncladCrew component on the active ship, not IroncladControl.
    /// </summary>
    public void DisembarkSoldiers()
    {
        IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladCrew>().DisembarkSoldiers();
    }
    /// <summary>
    /// Links the towing ship and the barge both ways. The ship's BargeTowed points to ActiveBarge,
    /// and the barge is marked Towed with IroncladTowing set to the ship. The barge's crew is made
    /// kinematic, the mortar barge panel replaces the mine button, and the tow button is hidden.
    /// </summary>
    public void TowBarge()
    {
        IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().BargeTowed = IroncladManager.Instance.ActiveBarge;
        IroncladManager.Instance.ActiveBarge.GetComponent<IroncladControl>().Towed = true;
        IroncladManager.Instance.ActiveBarge.GetComponent<IroncladControl>().IroncladTowing = IroncladManager.Instance.ActiveIronclad;


        IroncladManager.Instance.ActiveBarge.GetComponent<IroncladControl>().CrewKinematic();
        TowBargeButton.SetActive(false);
        MortarBargeUI.SetActive(true);
        MineButton.SetActive(false);
        SoundSources2D.Instance.PlaySound(SoundClips.Instance.TowBarge, Random.Range(0.9f, 1f), Random.Range(0.9f, 1f));
    }
    /// <summary>
    /// Undoes the tow through the ship's BargeTowed, which must be set. The barge's Towed flag, its
    /// IroncladTowing and its IroncladMotor's TowingIroncladMotor are cleared before BargeTowed
    /// itself, because those lines reach the barge through it.
    /// </summary>
    public void DetachBarge()
    {
        IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().BargeTowed.GetComponent<IroncladControl>().Towed = false;
        IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().BargeTowed.GetComponent<IroncladControl>().IroncladTowing = null;
        IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().BargeTowed.GetComponent<IroncladMotor>().TowingIroncladMotor = null;

        IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().BargeTowed = null;
        MortarBargeUI.SetActive(false);
        MineButton.SetActive(true);

        SoundSources2D.Instance.PlaySound(SoundClips.Instance.TowBarge, Random.Range(0.9f, 1f), Random.Range(0.9f, 1f));
    }
    /// <summary>
    /// Fleet orders are passed straight to IroncladManager.
    /// </summary>
    public void ShipsFollow()
    {
        IroncladManager.Instance.ShipsFollow();
    }
    public void ShipsStay()
    {
        IroncladManager.Instance.ShipsStay();
    }
    public void ShipsCharge()
    {
        IroncladManager.Instance.ShipsCharge();
    }


    /// <summary>
    /// CannonsFire and ReActivateCannonsFireButton reach the fire button through Instance, which
    /// points at the last ShipUI to run Awake.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }

    /// <summary>
    /// While SailingShipUI is shown, ship info and the steam gauge are refreshed on every physics
    /// step.
    /// </summary>
    private void FixedUpdate()
    {
        if (SailingShipUI.activeSelf == true)
        {
            ShipInfoUIUpdate();
            SteamGaugeArrowUpdate();
        }
    }

}

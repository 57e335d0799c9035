/*
 * Acts as the hub for the in-game HUD: the editor wires panels, buttons and text fields into
 * public fields, and button events call the handlers here. Most handlers toggle a panel by testing
 * its activeSelf. The weapon handlers also set the shared code PlayerTools.Instance.ActiveTool: 0
 * none, 1 hammer, 2 lamp, 3 saber with revolver, 4 musket, 5 binoculars, 7 WhitworthRifle, 8
 * repeater. Other handlers pass orders on to manager singletons such as ArtilleryManager,
 * SoldierManager and FormationManager. Follow-up steps like reload stages, cooldowns and camera
 * resets are scheduled with Invoke, which finds the private methods by their name strings. Update
 * refreshes rank, experience and sector force counts every frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// A singleton MonoBehaviour whose many public fields are filled in the editor. A handler that
/// reaches an unassigned field throws when it runs, so each field a handler uses must be wired
/// before its button can be pressed.
/// </summary>
public class GameMainUI : MonoBehaviour

// Script for the main game UI, access to all buttons, functions and text values

{
    /// <summary>
    /// Set in Awake. Other scripts use it, and so does this class for BayonetButton. Unity does not
    /// fix the Awake order across objects, so another script's Awake may still see null here; from
    /// Start on it is set.
    /// </summary>
    public static GameMainUI Instance;
    //Main UI
    public GameObject GameUI;
        //Tools Section
        public GameObject ToolMenuUI;
            //Officer
            public GameObject MenuUI;
            public GameObject MapUI;
            public GameObject ResourcesUI;
            /// <summary>
            /// Hidden while the tool menu is open and shown again when it closes; ToolsButtonClick
            /// keeps it in step with StatsButton.
            /// </summary>
            public GameObject ResourceButton;
            public GameObject SkillsUI;
            public GameObject SkillsButton;
            /// <summary>
            /// The map object. MapButtonClick shows it together with MapUI and hides it with MapUI;
            /// the two are not toggled apart.
            /// </summary>
            public GameObject Map;
            public GameObject OverseerUI;
            /// <summary>
            /// OverseerMainUI and OverseerCoercionUI swap places: choosing coercion hides the main
            /// panel, and picking a level brings it back.
            /// </summary>
            public GameObject OverseerMainUI;
            public GameObject OverseerCoercionUI;
            public GameObject SlaveUI;
            public GameObject HammerUI;
            public GameObject BuildUI;
            public GameObject FollowUI;
            //Motor
            public GameObject RankUI;
            public GameObject SoldierUI;
            public GameObject BalloonUI;
            //Artillery
            public GameObject MortarUI;
            /// <summary>
            /// Each artillery piece has a Near panel and an Operate panel. Operating shows Operate
            /// and hides Near, and exiting reverses this, so only one of the pair is visible at a
            /// time.
            /// </summary>
            public GameObject MortarNearUI;
            public GameObject MortarOperateUI;
            public GameObject RocketUI;
            public GameObject RocketNearUI;
            public GameObject RocketOperateUI;
            public GameObject GatlingGunUI;
            public GameObject GatlingGunNearUI;
            public GameObject GatlingGunOperateUI;
            public GameObject CannonUI;
            public GameObject CannonNearUI;
            public GameObject CannonOperateUI;
            //Musket
            public GameObject MusketUI;
            /// <summary>
            /// MusketTextUI, SniperTextUI and RepeaterTextUI show which rifle is in hand under the
            /// shared MusketUI panel. The sniper and repeater handlers use their own text panel's
            /// activeSelf as the on/off state.
            /// </summary>
            public GameObject MusketTextUI;
            public GameObject SniperTextUI;
            public GameObject RepeaterTextUI;
            //Sword
            public GameObject OfficerUI;
            //Horse
            public GameObject HorseUI;
            public GameObject HorseMountedUI;
            //Fort
            public GameObject FortUI;
            public GameObject FortManageUI;
            // Camp
            public GameObject CampUI;
            public GameObject CampManageUI;
            //ShootingRange
            public GameObject ShootingRangeUI;
            public GameObject ArtilleryRangeUI;
            //Orders
            public GameObject OrdersUI;
            public GameObject OrdersOpenUI;
            //Reports
            public GameObject ReportsUI;
            public GameObject ReportsOpenUI;
            //Stats
            public GameObject StatsUI;
            //Carry Flag
            public GameObject FlagBearerUI;
            public GameObject FlagBearerCSAflag;
            public GameObject FlagBearerUnionflag;
            // Binoculars
            public GameObject BinocularsUI;
            // Landmine
            public GameObject LandMineSupplyCrateUI;
            public GameObject LandMineUI;
            // Train
            public GameObject TransferToSectorCSA3UI;
            public GameObject TransferToSectorCSA4UI;
            public GameObject TransferToSectorCSA5UI;
            public GameObject TransferToSectorUnion3UI;
            public GameObject TransferToSectorUnion4UI;
            public GameObject TransferToSectorUnion5UI;
            // Musket
            public GameObject ScopeTexMalcolm;
            public GameObject ScopeTexCrosshairMalcolm;
            // Formation
            public GameObject FormationUI;
            public GameObject FormationCommandUI;
            /// <summary>
            /// FormationButton and FormationCreateButton are both hidden once soldiers are added to
            /// a formation. FormationLineButton and FormationColumnButton are swapped so that only
            /// the shape not in use is offered.
            /// </summary>
            public GameObject FormationButton;
            public GameObject FormationCreateButton;
            public GameObject FormationLineButton;
            public GameObject FormationColumnButton;
            // Tool Button
            public GameObject ToolButton;
            // Artillery
            public GameObject UseCannonButton;
            public GameObject MoveCannonButton;
            public GameObject PlaceCannonButton;
            /// <summary>
            /// Hidden after each cannon shot by FireCannonButtonUp; this class does not show it
            /// again.
            /// </summary>
            public GameObject FireCannonButton;
            public GameObject ChangeCannonShellTypeButton;
            public GameObject FireMortarButton;
            public GameObject FireRocketButton;
            /// <summary>
            /// One grenade button per faction. Only the player's faction button is shown, and it is
            /// hidden for a 10 second cooldown after each throw.
            /// </summary>
            public GameObject GrenadeThrowCSAButton;
            public GameObject GrenadeThrowUnionButton;
            // Map
            public GameObject MapZoomInButton;
            public GameObject MapZoomOutButton;
            // Soldiers
            public GameObject SetArmyTargetButton;
            public GameObject CavalryCallButton;
            // MoUnt Horse
            public GameObject MountHorseButton;
            // Officer Barrage
            public GameObject OfficerBarrageButton;
            //Report
            public GameObject ReportButton;
            // Stats
            public GameObject StatsButton;
        // Weapon buttons
        public Button MusketRifleMenuButton;
        public Button OfficerWeaponsButton;
        public Button RepeaterButton;
        public Button SniperButton;
        /// <summary>
        /// Shown only when the musket (tool 4) is equipped; the sniper and repeater handlers hide
        /// it.
        /// </summary>
        public GameObject BayonetButton;
        public GameObject RevolverTextsCSA;
        public GameObject RevolverTextsUnion;
        // Build Menu
        public Button BuildButton;
        public Button BuildTypeTButton;
        // Count stronghold text UI
        public Text StrongholdCountCSA;
        public Text StrongholdCountUSA;
        // Map text
        public Text MapText;
        // Resource UI text
        public Text ConfederateShipsLeft;
        public Text UnionShipsLeft;
        // Carry flag UI text
        public Text TargetsHit;
        // Balloon
        public Text ArtilleryTargetsHit;
        // Field UI
        public Text DailyResourceProductionText;
        public Text ResourcesText;
        public GameObject FieldUI;
        public Text FieldType;
        public Text FieldEstYield;
        public Text FieldCropMaturity;
        public Text FieldSoilMoisture;
        public Text FieldState;
        public FieldControl ActiveFieldControl;
        // Resource UI Text
        public Text Dollars;
        public GameObject PlantationResUI;
        public Text Cotton;
        public Text Tobacco;
        public Text Sugar;
        public Text Yams;
        public Text Wood;
        // Stats UI text
        public Text ArmyBranch;
        public Text Rank;
        public Text Xp;
        /// <summary>
        /// Filled by HealthUpdate with a wording band instead of a number.
        /// </summary>
        public Text Health;
        /// <summary>
        /// CannonName, ProjectileType and ProjectileFuseTime are cannon readouts. OperateCannon
        /// sets the name and shows or hides the fuse time per gun model.
        /// </summary>
        public Text CannonName;
        public Text ProjectileType;
        public Text ProjectileFuseTime;
        // Weapons
        // Musket
        public Button MusketFireButton;
        public Button MusketReloadButton;
        // Revolver
        public Button RevolverFireButton;
        public Button RevolverReloadButton;
    // Damage UI
    public GameObject RedDmgSplatter;
    public GameObject FadeToBlack;
    // Stats text
    public Text StatsText;
    public Text StatsSkills;

    // Functions to update UI

    public void ToolsButtonClick()
    {
        if (ToolMenuUI.activeSelf == false)
        {
            ToolMenuUI.SetActive(true);
            StatsButton.SetActive(false);
            ResourceButton.SetActive(false);
        }
        else
        {
            ToolMenuUI.SetActive(false);
            StatsButton.SetActive(true);
            ResourceButton.SetActive(true);
        }
    }

    /// <summary>
    /// Hides every held tool model and every weapon panel so that a handler can equip one tool from
    /// a blank state. It does not change ActiveTool or the Rifles container, so each caller sets
    /// those itself afterwards.
    /// </summary>
    public void ResetTools()
    {
        PlayerTools.Instance.Musket.SetActive(false);
        PlayerTools.Instance.WhitworthRifle.SetActive(false);
        PlayerTools.Instance.HenryRepeater.SetActive(false);
        PlayerTools.Instance.SpencerRepeater.SetActive(false);
        PlayerTools.Instance.Saber.SetActive(false);
        PlayerTools.Instance.RevolverLeMat.SetActive(false);
        PlayerTools.Instance.Hammer.SetActive(false);
        OfficerUI.SetActive(false);
        MusketUI.SetActive(false);
        SniperTextUI.SetActive(false);
        RepeaterTextUI.SetActive(false);
        BinocularsUI.SetActive(false);
        LandMineUI.SetActive(false);
        HammerUI.SetActive(false);
    }

    public void ResourceButtonClick()
    {
        if (ResourcesUI.activeSelf == false)
        {
            // The display is refreshed before the panel becomes visible, so it opens with current
            // values and not the ones from its last opening.
            ResManager.Instance.ResourcesDisplayUpdate();
            ResourcesUI.SetActive(true);
        }
        else
        {
            ResourcesUI.SetActive(false);
        }
    }

    public void SkillsButtonClick()
    {
        if (SkillsUI.activeSelf == false)
        {
            SkillsUI.SetActive(true);
        }
        else
        {
            SkillsUI.SetActive(false);
        }
    }

    public void MapButtonClick()
    {
        if (MapUI.activeSelf == false)
        {
            // This block undoes aiming: it restores the 60 degree field of view, the normal far
            // clip plane and Aiming. It runs when the musket (4) or binoculars (5) are active, so
            // opening the map never leaves the zoomed view. Several handlers repeat it.
            if (PlayerTools.Instance.ActiveTool == 4 || PlayerTools.Instance.ActiveTool == 5)
            {
                PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 60;
                CameraManager.Instance.CameraMain.farClipPlane = CameraMainControl.Instance.FarClipPlane;
                PlayerMotor.Instance.Aiming = false;
                PlayerMotor.Instance.AimCorrecting = true;
            }
            Map.SetActive(true);
            MapUI.SetActive(true);
            // Turning off the main camera and turning on the map camera means only one of them
            // renders while the map is open.
            CameraManager.Instance.CameraMain.enabled = false;
            CameraManager.Instance.CameraMap.gameObject.SetActive(true);
            MapManager.Instance.UpdateMapText();
        }
        else
        {
            Map.SetActive(false);
            MapUI.SetActive(false);
            // Closing also turns the CameraMainControl component on. The opening branch does not
            // turn it off, so this only matters if other code disabled it.
            CameraMainControl.Instance.enabled = true;
            CameraManager.Instance.CameraMain.enabled = true;
            CameraManager.Instance.CameraMap.gameObject.SetActive(false);
        }
    }

    public void HammerButtonClick()
    {
        if (HammerUI.activeSelf == false)
        {
            if (PlayerTools.Instance.ActiveTool == 4 || PlayerTools.Instance.ActiveTool == 5)
            {
                PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 60;
                CameraManager.Instance.CameraMain.farClipPlane = CameraMainControl.Instance.FarClipPlane;
                PlayerMotor.Instance.Aiming = false;
                PlayerMotor.Instance.AimCorrecting = true;
            }
            // Clears any other tool before the hammer is set as tool 1 and its model and panel are
            // shown.
            ResetTools();
            PlayerTools.Instance.ActiveTool = 1;
            PlayerTools.Instance.Hammer.SetActive(true);
            HammerUI.SetActive(true);
        }
        else
        {
            // Closing drops to tool 0 (none) but leaves every other model as it was.
            PlayerTools.Instance.ActiveTool = 0;
            PlayerTools.Instance.Hammer.SetActive(false);
            HammerUI.SetActive(false);
        }
    }

    public void LampButtonClick()
    {
        // Coming from binoculars (tool 5), the lamp switch also restores the normal far clip plane
        // and hides the binoculars overlay.
        if (PlayerTools.Instance.ActiveTool == 4 || PlayerTools.Instance.ActiveTool == 5)
        {
            PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 60;
            CameraManager.Instance.CameraMain.farClipPlane = CameraMainControl.Instance.FarClipPlane;
            PlayerMotor.Instance.Aiming = false;
            PlayerMotor.Instance.AimCorrecting = true;
            BinocularsUI.SetActive(false);
        }
        // Only the tool code changes. The lamp shows no model or panel here, so whatever reads
        // ActiveTool 2 acts on it.
        PlayerTools.Instance.ActiveTool = 2;
    }

    public void SaberButtonClick()
    {
        // Leaving the musket (4) only ends aiming. Leaving the binoculars (5) also restores the
        // far clip plane and the 60 degree view, because only the binoculars change those.
        if (PlayerTools.Instance.ActiveTool == 4)
        {
            PlayerMotor.Instance.Aiming = false;
            PlayerMotor.Instance.AimCorrecting = true;
        }
        else if (PlayerTools.Instance.ActiveTool == 5)
        {
            CameraManager.Instance.CameraMain.farClipPlane = CameraMainControl.Instance.FarClipPlane;
            PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 60;
            PlayerMotor.Instance.Aiming = false;
            PlayerMotor.Instance.AimCorrecting = true;
        }

        if (OfficerUI.activeSelf == false)
        {
            ResetTools();
            // Tool 3 shows the saber and the revolver together, both run from the single OfficerUI
            // panel.
            PlayerTools.Instance.ActiveTool = 3;
            PlayerTools.Instance.Saber.SetActive(true);
            PlayerTools.Instance.Musket.SetActive(false);
            PlayerTools.Instance.RevolverLeMat.SetActive(true);
            OfficerUI.SetActive(true);
            MusketUI.SetActive(false);
            SniperTextUI.SetActive(false);
            BinocularsUI.SetActive(false);
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberDraw, 0.7f);
        }
        else
        {
            PlayerTools.Instance.ActiveTool = 0;
            PlayerTools.Instance.Saber.SetActive(false);
            PlayerTools.Instance.RevolverLeMat.SetActive(false);
            OfficerUI.SetActive(false);
            // The closing branch hides both models and plays the sheath clip, just as the opening
            // branch plays the draw clip.
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberSheath, 0.9f);
        }
    }
    

    public void GunButtonClick()
    {
        // The whole click is ignored while a musket reload runs, so the weapon cannot be swapped
        // or put away mid-reload.
        if (PlayerMotor.Instance.ReloadingMusket == false)
        {
            if (PlayerTools.Instance.ActiveTool == 5)
            {
                PlayerMotor.Instance.Aiming = false;
                PlayerMotor.Instance.AimCorrecting = true;
                CameraManager.Instance.CameraMain.farClipPlane = CameraMainControl.Instance.FarClipPlane;
                PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 60;
            }
            // MusketUI is also shown for the sniper rifle and the repeater. Clicking this while
            // either is equipped therefore takes the closing branch: all rifle models are cleared
            // and the tool drops to 0 instead of switching to the musket.
            if (MusketUI.activeSelf == false)
            {
                ResetTools();
                // ActiveTool is already 4 when RifleChange runs.
                PlayerTools.Instance.ActiveTool = 4;
                MusketToolControl.Instance.RifleChange();
                PlayerTools.Instance.Rifles.SetActive(true);
                PlayerTools.Instance.Musket.SetActive(true);
                GameMainUI.Instance.BayonetButton.SetActive(true);
                PlayerTools.Instance.Saber.SetActive(false);
                PlayerTools.Instance.RevolverLeMat.SetActive(false);
                MusketUI.SetActive(true);
                MusketTextUI.SetActive(true);
                OfficerUI.SetActive(false);
                BinocularsUI.SetActive(false);
                WeaponsMenuUI.Instance.WeaponsMenuOpen();

                // The grenade button for the player's faction is shown whenever the musket is
                // drawn.
                if (GameManager.Instance.UnionFaction == false)
                {
                    GrenadeThrowCSAButton.SetActive(true);
                }
                else
                {
                    GrenadeThrowUnionButton.SetActive(true);
                }
            }
            else
            {
                PlayerTools.Instance.ActiveTool = 0;
                PlayerTools.Instance.Musket.SetActive(false);
                PlayerTools.Instance.Rifles.SetActive(false);
                PlayerTools.Instance.WhitworthRifle.SetActive(false);
                PlayerTools.Instance.HenryRepeater.SetActive(false);
                MusketUI.SetActive(false);
                SniperTextUI.SetActive(false);
                RepeaterTextUI.SetActive(false);
            }
        }
    }

    public void SniperButtonClick()
    {
        if (PlayerTools.Instance.ActiveTool == 5)
        {
            PlayerMotor.Instance.Aiming = false;
            PlayerMotor.Instance.AimCorrecting = true;
            CameraManager.Instance.CameraMain.farClipPlane = CameraMainControl.Instance.FarClipPlane;
            PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 60;
        }
        // Switching from the musket or the repeater opens this branch, because their SniperTextUI
        // is off. MusketUI stays visible, and only the text panel and the model change.
        if (SniperTextUI.activeSelf == false)
        {
            ResetTools();
            // Tool 7 is what FireMusketButtonDownClick and FireMusketButtonUpClick test to use the
            // scope instead of a plain field-of-view zoom.
            PlayerTools.Instance.ActiveTool = 7;
            MusketToolControl.Instance.RifleChange();
            PlayerTools.Instance.Rifles.SetActive(true);
            PlayerTools.Instance.WhitworthRifle.SetActive(true);
            GameMainUI.Instance.BayonetButton.SetActive(false);
            PlayerTools.Instance.Saber.SetActive(false);
            PlayerTools.Instance.RevolverLeMat.SetActive(false);
            PlayerTools.Instance.Musket.SetActive(false);
            MusketUI.SetActive(true);
            MusketTextUI.SetActive(false);
            SniperTextUI.SetActive(true);
            OfficerUI.SetActive(false);
            BinocularsUI.SetActive(false);
        }
        else
        {
            PlayerTools.Instance.ActiveTool = 0;
            PlayerTools.Instance.WhitworthRifle.SetActive(false);
            PlayerTools.Instance.Rifles.SetActive(false);
            SniperTextUI.SetActive(false);
            MusketUI.SetActive(false);
        }
    }

    public void RepeaterButtonClick()
    {
        if (PlayerTools.Instance.ActiveTool == 5)
        {
            PlayerMotor.Instance.Aiming = false;
            PlayerMotor.Instance.AimCorrecting = true;
            CameraManager.Instance.CameraMain.farClipPlane = CameraMainControl.Instance.FarClipPlane;
            PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 60;
        }
        if (RepeaterTextUI.activeSelf == false)
        {
            ResetTools();
            PlayerTools.Instance.ActiveTool = 8;
            MusketToolControl.Instance.RifleChange();
            PlayerTools.Instance.Rifles.SetActive(true);
            // The faction picks the repeater model: Union shows HenryRepeater and the other side
            // shows SpencerRepeater. Both are hidden on close, so the closing branch needs no
            // faction test.
            if (GameManager.Instance.UnionFaction)
            {
                PlayerTools.Instance.HenryRepeater.SetActive(true);
            }
            else
            {
                PlayerTools.Instance.SpencerRepeater.SetActive(true);
            }
            PlayerTools.Instance.WhitworthRifle.SetActive(false);
            GameMainUI.Instance.BayonetButton.SetActive(false);
            PlayerTools.Instance.Saber.SetActive(false);
            PlayerTools.Instance.RevolverLeMat.SetActive(false);
            PlayerTools.Instance.Musket.SetActive(false);
            MusketUI.SetActive(true);
            RepeaterTextUI.SetActive(true);
            MusketTextUI.SetActive(false);
            SniperTextUI.SetActive(false);
            OfficerUI.SetActive(false);
            BinocularsUI.SetActive(false);
        }
        else
        {
            PlayerTools.Instance.ActiveTool = 0;
            PlayerTools.Instance.HenryRepeater.SetActive(false);
            PlayerTools.Instance.SpencerRepeater.SetActive(false);
            PlayerTools.Instance.WhitworthRifle.SetActive(false);
            PlayerTools.Instance.Rifles.SetActive(false);
            RepeaterTextUI.SetActive(false);
            MusketUI.SetActive(false);
        }
    }
    

    public void BinocularsButtonClick()
    {
        if (BinocularsUI.activeSelf == false)
        {
            ResetTools();
            // The field of view goes from 60 to 15 degrees, four times narrower. The far clip
            // plane moves to BinocularsFarClipPlane so that distant objects still render at that
            // zoom.
            PlayerMotor.Instance.Aiming = true;
            PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 15;
            CameraManager.Instance.CameraMain.farClipPlane = CameraMainControl.Instance.BinocularsFarClipPlane;
            PlayerTools.Instance.ActiveTool = 5;
            BinocularsUI.SetActive(true);
            PlayerTools.Instance.Rifles.SetActive(false);
            PlayerTools.Instance.Saber.SetActive(false);
            PlayerTools.Instance.RevolverLeMat.SetActive(false);
            OfficerUI.SetActive(false);
            MusketUI.SetActive(false);
        }
        else
        {
            // Closing restores the values from the opening branch in reverse and returns to tool
            // 0.
            PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 60;
            CameraManager.Instance.CameraMain.farClipPlane = CameraMainControl.Instance.FarClipPlane;
            PlayerMotor.Instance.Aiming = false;
            PlayerMotor.Instance.AimCorrecting = true;
            PlayerTools.Instance.ActiveTool = 0;
            BinocularsUI.SetActive(false);
        }
    }

    public void MapZoomIn()
    {
        // Each step shrinks the orthographic size by 100, which zooms in. Nothing clamps the size
        // itself; the limit holds because the button hides at 300 or less. Example: 500 goes to
        // 400 and then to 300, at which point the zoom-in button disappears.
        CameraManager.Instance.CameraMap.orthographicSize -= 100f;
        if (CameraManager.Instance.CameraMap.orthographicSize <= 300f)
        {
            MapZoomInButton.SetActive(false);
        }
        // Any zoom in leaves room to zoom out again, so the opposite button is shown.
        if (MapZoomOutButton.activeSelf == false)
        {
            MapZoomOutButton.SetActive(true);
        }
    }

    public void MapZoomOut()
    {
        // Grows the size by 100 per step. At 1200 or more the zoom-out button hides, and the
        // zoom-in button is shown again.
        CameraManager.Instance.CameraMap.orthographicSize += 100f;
        if (CameraManager.Instance.CameraMap.orthographicSize >= 1200f)
        {
            MapZoomOutButton.SetActive(false);
        }
        if (MapZoomInButton.activeSelf == false)
        {
            MapZoomInButton.SetActive(true);
        }
    }

    public void FireMusketButtonDownClick()
    {
        // Aiming starts on press and the shot happens on release in FireMusketButtonUpClick. The
        // zoom depends on the tool: 40 degrees for the musket and the repeater, the scope for tool
        // 7.
        PlayerMotor.Instance.HeadAnimator.SetBool("Aim", true);
        PlayerMotor.Instance.Aiming = true;
        if (PlayerTools.Instance.ActiveTool == 4)
        {
            MusketToolControl.Instance.MusketAnimator.SetBool("Aiming", true);
            PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 40;
        }
        else if (PlayerTools.Instance.ActiveTool == 7)
        {
            MusketToolControl.Instance.MusketAnimator.SetBool("Aiming", true);
            // The scope opens 0.4 seconds after the press. If the button is released sooner,
            // ScopeActivate still runs, and the ScopeDeactivate scheduled on release undoes it
            // later.
            Invoke("ScopeActivate", 0.4f);
        }
        else if (PlayerTools.Instance.ActiveTool == 8)
        {
            MusketToolControl.Instance.MusketAnimator.SetBool("Aiming", true);
            PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 40;
        }
    }
    
    public void FireMusketButtonUpClick()
    {
        PlayerMotor.Instance.HeadAnimator.SetBool("Aim", false);
        // The shot is fired first, and then the aim flags and animator are reset.
        MusketToolControl.Instance.FireMusket();
        PlayerMotor.Instance.Aiming = false;
        PlayerMotor.Instance.AimCorrecting = true;
        MusketToolControl.Instance.MusketAnimator.SetBool("Aiming", false);
        // The repeater keeps its fire button between shots. Every other rifle has it hidden after
        // a single shot.
        if (PlayerTools.Instance.ActiveTool == 8)
        {
        }
        else
        {
            MusketFireButton.gameObject.SetActive(false);
        }

        // Rare chance of improve in musket skill or aim skill after firing
        if (UnityEngine.Random.value < SkillManager.Instance.SkillGainFraction)
        {
            SkillManager.Instance.Musket = SkillManager.Instance.Musket + SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Musket skill+");
        }
        else if (UnityEngine.Random.value < SkillManager.Instance.SkillGainFraction)
        {
            SkillManager.Instance.Aim = SkillManager.Instance.Aim + SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Aim skill+");
        }

        // The normal view returns 1.2 seconds after release. ActiveTool is read at release time to
        // decide whether the scope also needs closing.
        Invoke("DelayFieldOfViewToNormal", 1.2f);
        if (PlayerTools.Instance.ActiveTool == 7)
        {
            Invoke("ScopeDeactivate", 1.2f);
        }
    }

    /// <summary>
    /// Narrows the view to 12 degrees, pushes the near clip plane out to 1.5 and lengthens the far
    /// clip plane. ScopeDeactivate sets each of these back.
    /// </summary>
    private void ScopeActivate()
    {
        ScopeTexMalcolm.SetActive(true);
        ScopeTexCrosshairMalcolm.SetActive(true);
        PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 12;
        PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().nearClipPlane = 1.5f;
        CameraManager.Instance.CameraMain.farClipPlane = CameraMainControl.Instance.BinocularsFarClipPlane;
    }

    /// <summary>
    /// Undoes ScopeActivate and restores the near clip plane to 0.18. Example timeline: press at 0,
    /// release at 0.1 s, scope on at 0.4 s, scope off at 1.3 s.
    /// </summary>
    private void ScopeDeactivate()
    {
        DelayFieldOfViewToNormal();
        ScopeTexMalcolm.SetActive(false);
        ScopeTexCrosshairMalcolm.SetActive(false);
        PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().nearClipPlane = 0.18f;
        CameraManager.Instance.CameraMain.farClipPlane = CameraMainControl.Instance.FarClipPlane;
    }

    /// <summary>
    /// Resets to 60 degrees, the normal field of view every handler in this class returns to.
    /// Invoke calls it by name.
    /// </summary>
    private void DelayFieldOfViewToNormal()
    {
        PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 60;
    }

    public void MusketReloadButtonClick()
    {
        // Ignored while a reload is running, which keeps two reload sequences from overlapping.
        if (PlayerMotor.Instance.ReloadingMusket == false)
        {
            if (PlayerTools.Instance.ActiveTool != 8)
            {
                MusketToolControl.Instance.MusketReload();
                MusketReloadButton.gameObject.SetActive(false);
                MusketToolControl.Instance.MusketAnimator.SetBool("Reload", true);
                // The ram rod appears 0.5 seconds after the reload starts and is put away 5
                // seconds after that, 5.5 seconds in total.
                Invoke("DelayRamRodUse", 0.5f);
                SoundSources2D.Instance.PlaySound(SoundClips.Instance.MusketReload, 1);
            } else
            {
                // The repeater skips the ram rod animation and refills its magazine after 5
                // seconds.
                Invoke("RepeaterReload", 5f);
                MusketReloadButton.gameObject.SetActive(false);
            }
        }
    }

    private void RepeaterReload()
    {
        // Shows the fire button again and sets the ammunition to a full magazine: 15 for the Union
        // and 7 otherwise. The count is replaced, not added to, so leftover rounds do not carry
        // over. The HUD counter is updated afterwards.
        MusketFireButton.gameObject.SetActive(true);
        if (GameManager.Instance.UnionFaction)
        {
            MusketToolControl.Instance.RepeaterAmmunition = 15;
        } else
        {
            MusketToolControl.Instance.RepeaterAmmunition = 7;
        }
        RepeaterUI.Instance.UpdateUI();
    }

    private void DelayRamRodUse()
    {
        // Second reload stage. The ram rod takes over the reload animation, and the musket's
        // Reload flag is cleared.
        MusketToolControl.Instance.RamRod.SetActive(true);
        MusketToolControl.Instance.RamRodAnimator.SetBool("Reload", true);
        MusketToolControl.Instance.MusketAnimator.SetBool("Reload", false);
        Invoke("RamRodStop", 5f);
    }

    private void RamRodStop()
    {
        // Ends the ram rod animation and hides the rod.
        MusketToolControl.Instance.RamRodAnimator.SetBool("Reload", false);
        MusketToolControl.Instance.RamRod.SetActive(false);
    }

    public void MusketMeleeAttackButtonClick()
    {
        // The Melee flag stays true for one second and is then cleared by MusketMeleeAttackReset,
        // so the animator sees a fresh true on the next attack.
        MusketToolControl.Instance.MusketAnimator.SetBool("Melee", true);
        Invoke("MusketMeleeAttackReset", 1f);
        MusketToolControl.Instance.MusketMeleeAttack();
    }

    private void MusketMeleeAttackReset()
    {
        MusketToolControl.Instance.MusketAnimator.SetBool("Melee", false);
    }

    public void MusketBayonetAttackButtonClick()
    {
        // Same pattern as the melee attack with the Bayonet flag. The swing sound plays 0.5
        // seconds after the attack starts.
        MusketToolControl.Instance.MusketAnimator.SetBool("Bayonet", true);
        Invoke("MusketBayonetAttackReset", 1f);
        MusketToolControl.Instance.MusketBayonetAttack();
        Invoke("BayonetSoundDelay", 0.5f);
    }

    private void BayonetSoundDelay()
    {
        // Passes random values, 0.8 to 1 in the second argument and 0.95 to 1.5 in the third, to
        // PlaySound so repeated thrusts do not sound the same.
        SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberSwingAlt, UnityEngine.Random.Range(0.8f, 1f), UnityEngine.Random.Range(0.95f, 1.5f));
    }


    private void MusketBayonetAttackReset()
    {
        MusketToolControl.Instance.MusketAnimator.SetBool("Bayonet", false);
    }

    public void RevolverButtonDown()
    {
        // Aims on press and narrows the view to 40 degrees. The shot is fired on release in
        // RevolverButtonUp.
        PlayerMotor.Instance.HeadAnimator.SetBool("Aim", true);
        PlayerMotor.Instance.Aiming = true;
        RevolverToolControl.Instance.RevolverAnimator.SetBool("Aim", true);
        PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 40;
    }

    public void RevolverButtonUp()
    {
        PlayerMotor.Instance.HeadAnimator.SetBool("Aim", false);
        // Fires, ends aiming, hides the fire button and returns the view to 60 degrees after 0.5
        // seconds, a shorter delay than the musket's 1.2.
        RevolverToolControl.Instance.FireRevolver();
        PlayerMotor.Instance.Aiming = false;
        PlayerMotor.Instance.AimCorrecting = true;
        RevolverToolControl.Instance.RevolverAnimator.SetBool("Aim", false);
        RevolverFireButton.gameObject.SetActive(false);
        Invoke("DelayFieldOfViewToNormal", 0.5f);

        // Rare chance of improve in revolver  skill and aim skill
        if (UnityEngine.Random.value < SkillManager.Instance.SkillGainFraction)
        {
            SkillManager.Instance.Revolver = SkillManager.Instance.Revolver + SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Revolver skill+");
        }
        else if (UnityEngine.Random.value < SkillManager.Instance.SkillGainFraction)
        {
            SkillManager.Instance.Aim = SkillManager.Instance.Aim + SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Aim skill+");
        }

    }

    public void RevolverReloadButtonClick()
    {
        // Forwards to RevolverToolControl, which handles the timing of the reload.
        RevolverToolControl.Instance.StartReloadingAllShots();
    }

    public void SaberButtonDownClick()
    {
        SaberToolControl.Instance.SaberButtonDownClick();
    }

    public void SaberButtonUpClick()
    {
        SaberToolControl.Instance.SaberButtonUpClick();
        // About 60% of swings (value above 0.4) use SaberSwing and the rest SaberSwingAlt.
        // StrikingForce is clamped to 0.5 to 1 before it is passed, so a force of 0.2 sends 0.5
        // and a force of 1.7 sends 1.
        if (UnityEngine.Random.value > 0.4)
        {
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberSwing, Mathf.Clamp(SaberToolControl.Instance.StrikingForce,0.5f,1f), UnityEngine.Random.Range(0.95f, 1.5f));
        } else
        {
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberSwingAlt, Mathf.Clamp(SaberToolControl.Instance.StrikingForce,0.5f,1f), UnityEngine.Random.Range(0.95f, 1.5f));
        }
    }

    public void SaberParryButtonDownClick()
    {
        // The parry lasts while the button is held: down starts it and up resets it.
        SaberToolControl.Instance.Parry();
    }

    public void SaberParryButtonUpClick()
    {
        SaberToolControl.Instance.ResetParry();
    }

    public void CommandChargeButtonClick()
    {
        SaberToolControl.Instance.CommandCharge();
    }

    public void HandGrenadeButtonDown()
    {
        HandGrenadeToolControl.Instance.GrenadeButtonDown();
    }

    public void HandGrenadeButtonUp()
    {
        // After a throw the faction's grenade button is hidden for 10 seconds and then shown again
        // by HandgrenadeReady.
        HandGrenadeToolControl.Instance.GrenadeButtonUp();
        if (GameManager.Instance.UnionFaction == false)
        {
            GrenadeThrowCSAButton.SetActive(false);
        }
        else
        {
            GrenadeThrowUnionButton.SetActive(false);
        }
        Invoke("HandgrenadeReady", 10f);
    }

    private void HandgrenadeReady()
    {
        // Shows only the button for the player's faction. Start also calls this so the button is
        // there from the beginning.
        if (GameManager.Instance.UnionFaction == false)
        {
            GrenadeThrowCSAButton.SetActive(true);
        }
        else
        {
            GrenadeThrowUnionButton.SetActive(true);
        }
    }

    public void OverseerButtonClick()
    {
        OverseerUI.SetActive(true);
    }

    public void OverseerCoersionButtonClick()
    {
        // Opens the level choice over the overseer panel, replacing the main panel until a level
        // is picked.
        OverseerCoercionUI.SetActive(true);
        OverseerMainUI.SetActive(false);
    }

    public void OverseerProductionButtonClick()
    {
    }

    public void OverseerReportButtonClick()
    {
    }

    public void OverseerCoercion1ButtonClick()
    {
        // The three coercion buttons map to levels 0, 1 and 2 in order. Each returns to the main
        // overseer panel.
        OverseerManager.Instance.CoercionLevel = 0;
        OverseerCoercionUI.SetActive(false);
        OverseerMainUI.SetActive(true);
    }

    public void OverseerCoercion2ButtonClick()
    {
        OverseerManager.Instance.CoercionLevel = 1;
        OverseerCoercionUI.SetActive(false);
        OverseerMainUI.SetActive(true);
    }

    public void OverseerCoercion3ButtonClick()
    {
        OverseerManager.Instance.CoercionLevel = 2;
        OverseerCoercionUI.SetActive(false);
        OverseerMainUI.SetActive(true);
    }

    public void BuildFieldButton1Click()
    {
        // Field types 1 to 4 are cotton, tobacco, sugar and yams, matching the list each handler
        // appends to. ActiveField is read after BuildField returns, so the list receives whatever
        // field is active at that moment.
        FieldManager.Instance.BuildField(1);
        FieldManager.Instance.CottonFields.Add(FieldManager.Instance.ActiveField);
    }

    public void BuildFieldButton2Click()
    {
        FieldManager.Instance.BuildField(2);
        FieldManager.Instance.TobaccoFields.Add(FieldManager.Instance.ActiveField);
    }

    public void BuildFieldButton3Click()
    {
        FieldManager.Instance.BuildField(3);
        FieldManager.Instance.SugarFields.Add(FieldManager.Instance.ActiveField);
    }

    public void BuildFieldButton4Click()
    {
        FieldManager.Instance.BuildField(4);
        FieldManager.Instance.YamsFields.Add(FieldManager.Instance.ActiveField);
    }

    public void StayWorkButtonClick()
    {
        // Forwards to SlaveManager; the effect lives there.
        SlaveManager.Instance.SlavesStayWork();
    }

    public void FollowButtonClick()
    {
        SlaveManager.Instance.SlaveFollow();
    }

    public void SlaveTalkNegButtonClick()
    {
        QuickTextUI.Instance.SetText("");
    }

    public void SoldiersStayButtonClick()
    {
        // The formation is only ordered to stay when one is active. The bugle always sounds, and a
        // spoken "Ok" plays on about 40% of clicks (value above 0.6).
        SoldierManager.Instance.SoldiersStayCommand();
        if (FormationManager.Instance.ActiveFormation != null)
        {
            FormationManager.Instance.FormationStay();
        }
        SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleHalt,0.25f);
        if (UnityEngine.Random.value > 0.6f)
        {
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.Ok);
        }
    }

    public void SoldiersNearFollowButtonClick()
    {
        SoldierManager.Instance.SoldiersNearFollowCommand();
        FormationManager.Instance.FormationFollow();
        // Random.Range with int arguments excludes the upper bound, so talk is 0 to 3 and each of
        // the four voice lines has a one-in-four chance.
        int talk = UnityEngine.Random.Range(0, 4);
        if (talk == 0)
        {
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.FollowMe);
        }
        else if (talk == 1)
        {
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.HeyFollowMe);
        }
        else if (talk == 2)
        {
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.ThisWayFollowMe);
        }
        else if (talk == 3)
        {
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.Go);
        }
    }

    public void CavalryCall()
    {
        // Acts only when FlagBearerNear is true, and then writes that value into
        // ObjectiveSecondary of the player's faction strategy manager.
        if (PlayerStats.Instance.FlagBearerNear)
        {
            if (GameManager.Instance.UnionFaction == false)
            {
                ConfederacyStrategyManager.Instance.ObjectiveSecondary = PlayerStats.Instance.FlagBearerNear;
            } else
            {
                UnionStrategyManager.Instance.ObjectiveSecondary = PlayerStats.Instance.FlagBearerNear;
            }
        }
    }

    public void OperateCannon()
    {
        // The fort panel is closed first so it does not overlap the gun controls.
        if (FortUI.activeSelf)
        {
            FortUI.SetActive(false);
        }

        // CannonControl types 1 to 4 each get a name. Types 1 and 4, and both Gun42PounderControl
        // variants, show the shell-type button and the fuse time; types 2 and 3 hide them. Any
        // other value leaves the previous name on screen.
        if (ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>() != null)
        {
            if (ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CannonType == 1)
            {
                CannonName.text = "Cannon 12 Pounder";
                ChangeCannonShellTypeButton.SetActive(true);
                ProjectileFuseTime.gameObject.SetActive(true);
            }
            else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CannonType == 2)
            {
                CannonName.text = "Parrott Rifle";
                ChangeCannonShellTypeButton.SetActive(false);
                ProjectileFuseTime.gameObject.SetActive(false);
            }
            else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CannonType == 3)
            {
                CannonName.text = "3-inch Ordnance Rifle";
                ChangeCannonShellTypeButton.SetActive(false);
                ProjectileFuseTime.gameObject.SetActive(false);
            }
            else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CannonType == 4)
            {
                CannonName.text = "M1841 Howitzer";
                ChangeCannonShellTypeButton.SetActive(true);
                ProjectileFuseTime.gameObject.SetActive(true);
            }
        }
        else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>() != null)
        {
            if (ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().Dahlgren)
            {
                CannonName.text = "IX-inch Dahlgren";
                ChangeCannonShellTypeButton.SetActive(true);
                ProjectileFuseTime.gameObject.SetActive(true);
            }
            else
            {
                CannonName.text = "Cannon 42 Pounder";
                ChangeCannonShellTypeButton.SetActive(true);
                ProjectileFuseTime.gameObject.SetActive(true);
            }
        }
        Instance.LandMineSupplyCrateUI.SetActive(false);
        if (MusketUI.activeSelf)
        {
            MusketUI.SetActive(false);
            PlayerTools.Instance.ActiveTool = 0;
            PlayerTools.Instance.Musket.SetActive(false);
        }
        CannonOperateUI.SetActive(true);
        CannonNearUI.SetActive(false);
        SoldierUI.SetActive(false);
        // ArtilleryManager.OperateCannon runs before its CannonType is read below. That field
        // picks the seat offset and is separate from the CannonControl type used for the label.
        ArtilleryManager.Instance.OperateCannon();
        PlayerMotor.Instance.UsingCannon = true;
        // A kinematic rigidbody keeps physics from pushing the player once the player is parented
        // to the gun.
        PlayerMotor.Instance.PlayerRigidbody.isKinematic = true;
        PlayerMotor.Player.transform.SetParent(ArtilleryManager.Instance.ActiveCannon.transform);
        // Type 0 seats the player 1.5 units behind the gun's origin. Type 1 uses 0.4 up and 1.6
        // back. SetParent keeps the world position, so for any other value the player stays where
        // they stood, now moving with the gun.
        if (ArtilleryManager.Instance.CannonType == 0)
        {
            PlayerMotor.Player.transform.localPosition = new Vector3(0, 0, -1.5f);
        }
        else if (ArtilleryManager.Instance.CannonType == 1)
        {
            PlayerMotor.Player.transform.localPosition = new Vector3(0, 0.4f, -1.6f);
        }
        PlayerMotor.Player.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }

    public void ManCannon()
    {
        SoldierManager.Instance.ManCannon();
    }

    public void MoveCannon()
    {
        // Moving the gun puts the musket away, and the move button swaps with the place button
        // until MoveCannonStop swaps them back.
        if (MusketUI.activeSelf)
        {
            MusketUI.SetActive(false);
            PlayerTools.Instance.ActiveTool = 0;
            PlayerTools.Instance.Musket.SetActive(false);
        }
        MoveCannonButton.SetActive(false);
        PlaceCannonButton.SetActive(true);
        SoldierUI.SetActive(false);
        ArtilleryManager.Instance.MoveCannon();
    }

    public void MoveCannonStop()
    {
        ArtilleryManager.Instance.MoveCannonStop();
        MoveCannonButton.SetActive(true);
        PlaceCannonButton.SetActive(false);
    }

    public void ExitCannon()
    {
        ToolButton.SetActive(true);
        CannonOperateUI.SetActive(false);
        CannonNearUI.SetActive(true);
        ArtilleryManager.Instance.ExitCannon();
        PlayerMotor.Instance.UsingCannon = false;        
        PlayerMotor.Instance.PlayerRigidbody.isKinematic = false;
        // The player is only unparented when not on a train, so they stay attached to the train;
        // the train handling relies on that parent.
        if (PlayerMotor.Instance.OnTrain == false)
        {
            PlayerMotor.Player.transform.SetParent(null);
        }
        // Turns the player's capsule collider on again when leaving the gun.
        PlayerMotor.Instance.GetComponent<CapsuleCollider>().enabled = true;
    }

    public void FireCannonButtonUp()
    {
        // Fires on release after FireCannonButtonDown starts it. The fire button is hidden, and
        // the same two-roll skill chance applies, with artillery skill first.
        ArtilleryManager.Instance.FireCannon();
        FireCannonButton.SetActive(false);
        if (UnityEngine.Random.value < SkillManager.Instance.SkillGainFraction)
        {
            SkillManager.Instance.Artillery = SkillManager.Instance.Artillery + SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Artillery skill+");
        }
        else if (UnityEngine.Random.value < SkillManager.Instance.SkillGainFraction)
        {
            SkillManager.Instance.Aim = SkillManager.Instance.Aim + SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Aim skill+");
        }
    }

    public void FireCannonButtonDown()
    {
        ArtilleryManager.Instance.FireCannonButtonDown();
    }

    public void CannonChangeProjectile()
    {
        ArtilleryManager.Instance.ChangeProjectile();
    }

    public void OperateMortar()
    {
        if (FortUI.activeSelf)
        {
            FortUI.SetActive(false);
        }
        Instance.LandMineSupplyCrateUI.SetActive(false);
        // Unlike OperateCannon, the whole Rifles container is hidden, which covers any of the
        // three rifles.
        if (MusketUI.activeSelf)
        {
            MusketUI.SetActive(false);
            SniperTextUI.SetActive(false);
            RepeaterTextUI.SetActive(false);
            PlayerTools.Instance.ActiveTool = 0;
            PlayerTools.Instance.Rifles.SetActive(false);
        }
        MortarOperateUI.SetActive(true);
        MortarNearUI.SetActive(false);
        SoldierUI.SetActive(false);
        ArtilleryManager.Instance.OperateMortar();
        PlayerMotor.Instance.UsingCannon = true;
        PlayerMotor.Instance.PlayerRigidbody.isKinematic = true;
        // The mortar uses a single fixed seat 1.5 units behind its origin, with no type check.
        PlayerMotor.Player.transform.SetParent(ArtilleryManager.Instance.ActiveCannon.transform);
        PlayerMotor.Player.transform.localPosition = new Vector3(0, 0, -1.5f);
        PlayerMotor.Player.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }

    public void ExitMortar()
    {
        ToolButton.SetActive(true);
        MortarOperateUI.SetActive(false);
        MortarNearUI.SetActive(true);
        ArtilleryManager.Instance.ExitMortar();
        PlayerMotor.Instance.UsingCannon = false;
        PlayerMotor.Instance.PlayerRigidbody.isKinematic = false;
        // Always unparents, with no train check unlike ExitCannon.
        PlayerMotor.Player.transform.SetParent(null);
        PlayerMotor.Instance.GetComponent<CapsuleCollider>().enabled = true;
    }

    public void FireMortar()
    {
        // Same fire, hide-button and skill-roll sequence as the cannon.
        ArtilleryManager.Instance.FireMortar();
        FireMortarButton.SetActive(false);
        if (UnityEngine.Random.value < SkillManager.Instance.SkillGainFraction)
        {
            SkillManager.Instance.Artillery = SkillManager.Instance.Artillery + SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Artillery skill+");
        }
        else if (UnityEngine.Random.value < SkillManager.Instance.SkillGainFraction)
        {
            SkillManager.Instance.Aim = SkillManager.Instance.Aim + SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Aim skill+");
        }
    }

    public void ManRocket()
    {
        SoldierManager.Instance.ManCannon();
    }

    public void OperateRocket()
    {
        if (FortUI.activeSelf)
        {
            FortUI.SetActive(false);
        }
        Instance.LandMineSupplyCrateUI.SetActive(false);
        if (MusketUI.activeSelf)
        {
            MusketUI.SetActive(false);
            SniperTextUI.SetActive(false);
            RepeaterTextUI.SetActive(false);
            PlayerTools.Instance.ActiveTool = 0;
            PlayerTools.Instance.Rifles.SetActive(false);
        }
        RocketOperateUI.SetActive(true);
        RocketNearUI.SetActive(false);
        SoldierUI.SetActive(false);
        ArtilleryManager.Instance.OperateRocket();
        PlayerMotor.Instance.UsingCannon = true;
        PlayerMotor.Instance.PlayerRigidbody.isKinematic = true;
        // Same seating as the mortar: parented to the active piece and 1.5 units behind.
        PlayerMotor.Player.transform.SetParent(ArtilleryManager.Instance.ActiveCannon.transform);
        PlayerMotor.Player.transform.localPosition = new Vector3(0, 0, -1.5f);
        PlayerMotor.Player.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }

    public void ExitRocket()
    {
        ToolButton.SetActive(true);
        RocketOperateUI.SetActive(false);
        RocketNearUI.SetActive(true);
        ArtilleryManager.Instance.ExitRocket();
        PlayerMotor.Instance.UsingCannon = false;
        PlayerMotor.Instance.PlayerRigidbody.isKinematic = false;
        PlayerMotor.Player.transform.SetParent(null);
        PlayerMotor.Instance.GetComponent<CapsuleCollider>().enabled = true;
    }

    public void FireRocket()
    {
        // Same fire, hide-button and skill-roll sequence as the cannon and mortar.
        ArtilleryManager.Instance.FireRocket();
        FireRocketButton.SetActive(false);
        if (UnityEngine.Random.value < SkillManager.Instance.SkillGainFraction)
        {
            SkillManager.Instance.Artillery = SkillManager.Instance.Artillery + SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Artillery skill+");
        }
        else if (UnityEngine.Random.value < SkillManager.Instance.SkillGainFraction)
        {
            SkillManager.Instance.Aim = SkillManager.Instance.Aim + SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Aim skill+");
        }
    }

    public void UseGatlingGun()
    {
        if (FortUI.activeSelf)
        {
            FortUI.SetActive(false);
        }
        Instance.LandMineSupplyCrateUI.SetActive(false);
        // Each possible weapon is cleared on its own, from the musket to the saber and both
        // revolver models, so whatever is in hand is put away before taking the gun.
        if (MusketUI.activeSelf)
        {
            MusketUI.SetActive(false);
            PlayerTools.Instance.ActiveTool = 0;
            PlayerTools.Instance.Musket.SetActive(false);
        }
        if (SniperTextUI.activeSelf)
        {
            SniperTextUI.SetActive(false);
            PlayerTools.Instance.ActiveTool = 0;
            PlayerTools.Instance.WhitworthRifle.SetActive(false);
        }
        if (RepeaterTextUI.activeSelf)
        {
            RepeaterTextUI.SetActive(false);
            PlayerTools.Instance.ActiveTool = 0;
            PlayerTools.Instance.SpencerRepeater.SetActive(false);
            PlayerTools.Instance.HenryRepeater.SetActive(false);
        }
        if (OfficerUI.activeSelf)
        {
            OfficerUI.SetActive(false);
            PlayerTools.Instance.ActiveTool = 0;
            PlayerTools.Instance.Saber.SetActive(false);
            PlayerTools.Instance.RevolverLeMat.SetActive(false);
            PlayerTools.Instance.RevolverColt.SetActive(false);
        }
        GatlingGunOperateUI.SetActive(true);
        GatlingGunNearUI.SetActive(false);
        SoldierUI.SetActive(false);
        ArtilleryManager.Instance.OperateGatlingGun();
        PlayerMotor.Instance.UsingCannon = true;
        PlayerMotor.Instance.PlayerRigidbody.isKinematic = true;
        // The player is parented to the barrel object rather than the gun's root, so the seat
        // turns with the barrel. The offset is 1.4 down and 1.5 back.
        PlayerMotor.Player.transform.SetParent(ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().BarrelObject.transform);
        PlayerMotor.Player.transform.localPosition = new Vector3(0, -1.4f, -1.5f);
        PlayerMotor.Player.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }

    public void ManGatlingGun()
    {
        SoldierManager.Instance.ManCannon();
    }

    public void MoveGatlingGun()
    {
        // Sets only the flag; GatlingGunControl moves the gun while it is set.
        ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().PlayerMoving = true;
    }

    public void PlaceGatlingGun()
    {

    }

    public void GatlingFireButtonDown()
    {
        // Fires continuously between button down here and HoldFire on release.
        ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().OpenFire();
    }

    public void GatlingFireButtonUp()
    {
        ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().HoldFire();
    }

    public void ExitGatlingGun()
    {
        ToolButton.SetActive(true);
        GatlingGunOperateUI.SetActive(false);
        GatlingGunNearUI.SetActive(true);
        ArtilleryManager.Instance.ExitGatlingGun();
        PlayerMotor.Instance.UsingCannon = false;
        PlayerMotor.Instance.PlayerRigidbody.isKinematic = false;
        PlayerMotor.Player.transform.SetParent(null);
        PlayerMotor.Instance.GetComponent<CapsuleCollider>().enabled = true;
    }

    public void TakeLandMineFromSupplyCrate()
    {
        // TakeLandMine and PlaceLandMine both live in PlayerTools; these handlers only forward the
        // button event to them.
        PlayerTools.Instance.TakeLandMine();
    }

    public void PlaceLandMine()
    {
        PlayerTools.Instance.PlaceLandMine();
    }

    public void MountHorse()
    {
        HorseManager.Instance.MountHorse();
        HorseMountedUI.SetActive(true);
        MountHorseButton.SetActive(false);
        // Mounted, the saber's damage capsule grows from 0.9 high with radius 0.1 to 1.5 with
        // radius 0.2, giving reach from horseback. DisountHorse sets the smaller values back, so
        // the two pairs must be changed together.
        PlayerTools.Instance.Saber.GetComponent<SaberToolControl>().SaberDmgCol.GetComponent<CapsuleCollider>().height = 1.5f;
        PlayerTools.Instance.Saber.GetComponent<SaberToolControl>().SaberDmgCol.GetComponent<CapsuleCollider>().radius = 0.2f;
    }

    public void DisountHorse()
    {
        HorseManager.Instance.DismountHorse();
        HorseMountedUI.SetActive(false);
        MountHorseButton.SetActive(true);
        PlayerTools.Instance.Saber.GetComponent<SaberToolControl>().SaberDmgCol.GetComponent<CapsuleCollider>().height = 0.9f;
        PlayerTools.Instance.Saber.GetComponent<SaberToolControl>().SaberDmgCol.GetComponent<CapsuleCollider>().radius = 0.1f;
    }

    public void RequestMorterBarrage()
    {
        ArtilleryManager.Instance.RequestBarrage();
        OfficerBarrageButton.SetActive(false);
        // The barrage button is hidden for 180 seconds after each request.
        Invoke("MorterBarrageButtonReady", 180f);
    }

    private void MorterBarrageButtonReady()
    {
        OfficerBarrageButton.SetActive(true);
    }

    public void SoldiersChargeForward()
    {
        SoldierManager.Instance.SoldiersChargeForward();
        FormationManager.Instance.FormationChargeForward();
        SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleChargeShort, 0.25f);
        // Random.Range(0, 2) yields 0 or 1, so the two voice lines each play half of the time.
        int talk = UnityEngine.Random.Range(0, 2);
        if (talk == 0)
        {
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.Go);
        }
        else if (talk == 1)
        {
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.LetsGo);
        }
    }

    public void SoldiersRetreat()
    {

    }

    public void Formation()
    {
        // Both formation buttons are hidden once soldiers are added, which blocks creating a
        // second formation from here.
        FormationManager.Instance.AddSoldiersToFormation();
        FormationButton.SetActive(false);
        FormationCreateButton.SetActive(false);
    }

    public void BreakFormation()
    {
        FormationManager.Instance.BreakFormation();
        // The buttons are refreshed after the break so they match the state the break leaves.
        FormationManager.Instance.UddateFormationButtons();
    }

    public void FormationColumn()
    {
        // Only the opposite shape's button stays visible, so the player can switch back and forth.
        FormationManager.Instance.FormationColoumn();
        FormationColumnButton.SetActive(false);
        FormationLineButton.SetActive(true);
        SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleByLeftWheel, 0.25f);
    }

    public void FormationLine()
    {
        FormationManager.Instance.FormationLine();
        FormationColumnButton.SetActive(true);
        FormationLineButton.SetActive(false);
        SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleByRightWheel, 0.25f);
    }

    public void Formation1Click()
    {
        // Chooses by fixed position, so Formations needs at least one entry here and two for
        // Formation2Click; a shorter list makes the index throw.
        FormationManager.Instance.ActiveFormation = FormationManager.Instance.Formations[0];
    }

    public void Formation2Click()
    {
        FormationManager.Instance.ActiveFormation = FormationManager.Instance.Formations[1];
    }

    public void FortButtonClick()
    {
        if (FortManageUI.activeSelf == false)
        {
            FortManageUI.SetActive(true);
            // Opening fort management closes the formation panel so the two do not overlap.
            if (FormationUI.activeSelf)
            {
                FormationUI.SetActive(false);
            }
        }
        else
        {
            FortManageUI.SetActive(false);
        }
    }

    public void SetArmyTarget()
    {
        SoldierManager.Instance.SetArmyTarget();
    }

    public void RequestReinforcementsToStronghold()
    {
        // The three fort orders each act on StrongpointControl of StrongholdManager's
        // ActiveStronghold, which must be set before these buttons are used.
        StrongholdManager.Instance.ActiveStronghold.GetComponent<StrongpointControl>().RequestReinforcementToStronghold();
    }

    public void ManDefenses()
    {
        StrongholdManager.Instance.ActiveStronghold.GetComponent<StrongpointControl>().ManDefenses();
    }

    public void FortStandGround()
    {
        StrongholdManager.Instance.ActiveStronghold.GetComponent<StrongpointControl>().FortStandGround();
    }

    public void OrderButtonClick()
    {
        if (OrdersOpenUI.activeSelf == false)
        {
            OrdersOpenUI.SetActive(true);
            // OrdersManager is notified only when the panel opens, not when it closes.
            OrdersManager.Instance.OrderButtonClicked();
        }
        else
        {
            OrdersOpenUI.SetActive(false);
        }
    }

    public void ReportButtonClick()
    {
        if (ReportsOpenUI.activeSelf == false)
        {
            ReportsOpenUI.SetActive(true);
            OrdersManager.Instance.ReportButtonClicked();
        }
        else
        {
            ReportsOpenUI.SetActive(false);
            // Closing the reports also hides the report button itself, so it reappears only when
            // other code shows it again.
            ReportButton.gameObject.SetActive(false);
        }
    }

    public void MarkTarget()
    {
        // Raycasts for the marked target first, then has ArtilleryManager schedule clearing the
        // marked position.
        PlayerMotor.Instance.RaycastMarkTarget();
        ArtilleryManager.Instance.DelayMarkPosNull();
    }

    // UI damage

    public void DelayRedDmgStop()
    {
        // Removes the red damage overlay half a second after this call.
        Invoke("RedDmgStop", 0.5f);
    }

    public void RedDmgStop()
    {
        RedDmgSplatter.SetActive(false);
    }

    public void HealthUpdate()
    {
        // Bands: above 75 is Healthy, above 50 to 75 Lightly Injured, above 25 to 50 Wounded,
        // above 10 to 25 Badly Wounded, above 0 to 10 Critically Wounded, and 0 or below
        // Unconscious. For example 50 reads Wounded and 10 reads Critically Wounded.
        if (PlayerStats.Instance.Health > 75)
        {
            Health.text = "Healthy";
        }
        else if (PlayerStats.Instance.Health <= 75 && PlayerStats.Instance.Health > 50)
        {
            Health.text = "Lightly Injured";
        }
        else if (PlayerStats.Instance.Health <= 50 && PlayerStats.Instance.Health > 25)
        {
            Health.text = "Wounded";
        }
        else if (PlayerStats.Instance.Health <= 25 && PlayerStats.Instance.Health > 10)
        {
            Health.text = "Badly Wounded";
        }
        else if (PlayerStats.Instance.Health <= 10 && PlayerStats.Instance.Health > 0)
        {
            Health.text = "Critically Wounded";
        }
        else
        {
            Health.text = "Unconscious";
        }
    }

    public void MenuButtonClick()
    {
        if (MenuUI.activeSelf == false)
        {
            MenuUI.SetActive(true);
            // Opening the menu closes the stats panel, and StatsButtonClick closes the menu, so
            // these buttons never leave both open.
            if (StatsUI.activeSelf==true)
            {
                StatsUI.SetActive(false);
            }
        }
        else
        {
            MenuUI.SetActive(false);
        }
    }

    public void QuitToMenuButtonClick()
    {
        // The game is saved and written to disk before the scene change, which waits one second in
        // QuitGame.
        SaveManager.Instance.SaveGame();
        SaveManager.Instance.SaveToDisk();
        Invoke("QuitGame", 1.0f);
    }

    private void QuitGame()
    {
        SceneManager.LoadScene("StartMenu");
    }

    public void StatsButtonClick()
    {
        if (StatsUI.activeSelf == false)
        {
            StatsUI.SetActive(true);
            MenuUI.SetActive(false);
            // The text is built once on opening. Changes while the panel is open show only after
            // it is closed and opened again.
            StatsUpdate();
        }
        else
        {
            StatsUI.SetActive(false);
        }
    }

    public void StatsBackButton()
    {
        StatsUI.SetActive(false);
    }

    private void StatsUpdate()
    {
        // Joins kill, death, order and stronghold counts with line breaks, and the skill values in
        // groups, each with its default ToString.
        StatsText.text = "Kills: " + PlayerStats.Instance.Kills.ToString() + "\nFriendly kills : " + PlayerStats.Instance.FriendlyKills.ToString() + "\nAdmissions to fieldhospitals: " + PlayerStats.Instance.Deaths + "\nOrders Completed: " + PlayerStats.Instance.OrdersCompleted.ToString() + "\nStrongholds conquered: " + PlayerStats.Instance.StrongholdsConquered.ToString();
        StatsSkills.text = "Reputation: " + SkillManager.Instance.Reputation.ToString() + ", Patriotism: " + SkillManager.Instance.Patriotism.ToString() + ", Leadership: " + SkillManager.Instance.Leadership.ToString() +
            "\n\nMusket: " + SkillManager.Instance.Musket.ToString() + ", Revolver: " + SkillManager.Instance.Revolver.ToString() + ", Reload: " + SkillManager.Instance.Reload.ToString() + ", Aim: " + SkillManager.Instance.Aim.ToString() +
            "\nArtillery: " + SkillManager.Instance.Artillery.ToString() + ", Saber: " + SkillManager.Instance.Saber.ToString() + ", Sharpshooter: " + SkillManager.Instance.Sharpshooter.ToString() +
            "\nLocomotive: " + SkillManager.Instance.Locomotive.ToString() + ", Carpentry: " + SkillManager.Instance.Carpentry.ToString() + ", Metallurgy: " + SkillManager.Instance.Metallurgy.ToString() +
            "\nHorseControl: " + SkillManager.Instance.HorseControl.ToString() + ", RidingSpeed: " + SkillManager.Instance.RidingSpeed.ToString() + ", Sailing: " + SkillManager.Instance.Sailing.ToString() +
            ", SteamEngine: " + SkillManager.Instance.SteamEngine.ToString() + "\nEngineering: " + SkillManager.Instance.Engineering.ToString() + ", NavalCombat: " + SkillManager.Instance.NavalCombat.ToString() +
            ", NavalTactics: " + SkillManager.Instance.NavalTactics.ToString() + ", Farming: " + SkillManager.Instance.Farming.ToString();
    }

    private void UpdateArmyBranchText()
    {
        // Branch types 1 to 4 are infantry, cavalry, artillery and navy, with a faction prefix.
        // Any other value leaves the text unchanged. Start calls this once, so a later branch
        // change needs another call.
        if (GameManager.Instance.UnionFaction == false)
        {
            if (GameManager.Instance.ArmyBranchType == 1)
            {
                ArmyBranch.text = "C.S.A. Infantry";
            }
            else if (GameManager.Instance.ArmyBranchType == 2)
            {
                ArmyBranch.text = "C.S.A. Cavalry";
            }
            else if (GameManager.Instance.ArmyBranchType == 3)
            {
                ArmyBranch.text = "C.S.A. Artillery";
            }
            else if (GameManager.Instance.ArmyBranchType == 4)
            {
                ArmyBranch.text = "C.S. Navy";
            }
        }
        else
        {
            if (GameManager.Instance.ArmyBranchType == 1)
            {
                ArmyBranch.text = "U.S.A. Infantry";
            }
            else if (GameManager.Instance.ArmyBranchType == 2)
            {
                ArmyBranch.text = "U.S.A. Cavalry";
            }
            else if (GameManager.Instance.ArmyBranchType == 3)
            {
                ArmyBranch.text = "U.S.A. Artillery";
            }
            else if (GameManager.Instance.ArmyBranchType == 4)
            {
                ArmyBranch.text = "U.S. Navy";
            }
        }
    }

    public void RespawnPlayer()
    {
        // Sets health to zero and lets PlayerStats.HealthUpdate react, then plays the first
        // wounded clip.
        PlayerStats.Instance.Health = 0;
        PlayerStats.Instance.HealthUpdate();
        SoundSources2D.Instance.PlaySound(SoundClips.Instance.PlayerWoundedSounds[0], 0.8f);
    }

    private void Awake()
    {
        // Sets the singleton before any Start runs.
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Start runs after every Awake in the scene, so the singletons these calls use are set. It
        // fills the health text, shows the faction's grenade button and sets the branch label.
        HealthUpdate();
        HandgrenadeReady();
        UpdateArmyBranchText();
    }

    // Update is called once per frame
    void Update()
    {
        // Refreshed every frame. The "0" format prints experience as a whole number, so 12.6 shows
        // as 13.
        Rank.text = SkillManager.Instance.RankName;
        Xp.text = "Xp: " + SkillManager.Instance.Xp.ToString("0");

        // Sector 0 means no active sector and shows "XX / XX". Sectors are numbered from 1 into
        // zero-based arrays, so sector 3 reads index 2, giving text such as "120/95" for
        // Confederate then Union forces.
        if (WarManager.Instance.ActiveSector != 0)
        {
            Dollars.text = WarManager.Instance.ConfederateSectorForces[WarManager.Instance.ActiveSector-1].ToString() + "/" + WarManager.Instance.UnionSectorForces[WarManager.Instance.ActiveSector - 1].ToString();
        } 
        else
        {
            Dollars.text = "XX / XX";
        }
    }
}

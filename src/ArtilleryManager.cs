/*
 * Central singleton that routes the player's artillery input to whichever weapon ActiveCannon
 * holds, and also runs timed area barrages. Cannon methods branch on CannonType, while the mortar,
 * rocket and Gatling methods fetch their own control component directly, so ActiveCannon must
 * carry the matching component before any of them is called. A barrage request stores a target
 * point and waits BarrageRequestDelay seconds; MainTimer then calls AreaBombardement at random
 * intervals until StopBarrage ends it BarrageDuration seconds later. Holding the fire button grows
 * CannonFuseTimeSet through FuseSetTimer, and FireCannon passes that value to the shot and stops
 * the growth.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArtilleryManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; every cannon method reads CannonType through this reference, so it must
    /// be set before they run.
    /// </summary>
    public static ArtilleryManager Instance;
    public GameObject ActiveCannon;                 //Active cannon that player is controlling
    /// <summary>
    /// 0 selects CannonControl and 1 selects Gun42PounderControl; any other value makes the cannon
    /// methods do nothing.
    /// </summary>
    public int CannonType;
    public float CannonFuseTimeSet;                 //The time the fuse is set to when activating the fuse shift button gui
    public Vector3 MarkPos;
    /// <summary>
    /// Cleared by MarkPosNull once the DelayMarkPosNull countdown runs out.
    /// </summary>
    public bool MarkPosActive;
    public GameObject ArtilleryShellImpactPrefab;
    /// <summary>
    /// Holds only the most recent impact spawned by ShellImpact; each new impact overwrites it.
    /// </summary>
    private GameObject ArtilleryShell;   
    public Vector3 PositionToBeBombarded;           //Where it will be bombarded
    public int BarrageRequestDelay;                 //How long the barrage takes to start
    public int BarrageDuration;                     //How long the barrage lasts for
    /// <summary>
    /// Bounds in seconds for the random wait between barrage impacts; Range with floats can return
    /// either bound.
    /// </summary>
    public float MinFireInterval;
    public float MaxFireInterval;
    public GameObject BarrageMarker;

    /// <summary>
    /// Restarts a 30 to 45 second countdown, after which MarkPosActive becomes false; integer Range
    /// never returns 46. Cancelling first means repeated calls push the deadline back instead of
    /// stacking timers.
    /// </summary>
    public void DelayMarkPosNull()
    {
        CancelInvoke("MarkPosNull");

        Invoke("MarkPosNull", UnityEngine.Random.Range(30, 46));
    }

    void MarkPosNull()
    {
        MarkPosActive = false;
    }

    public void RequestBarrage()
    {
        // The target is 125 units along the player's facing and is captured once, so the barrage
        // stays put if the player moves.
        PositionToBeBombarded = PlayerMotor.PlayerPos + PlayerMotor.Instance.transform.forward * 125;

        // Cancelling pending starts and stops and halting a running MainTimer makes a new request
        // replace the old barrage rather than run beside it.
        CancelInvoke("StartBarrage");
        CancelInvoke("StopBarrage");
        StopCoroutine("MainTimer");

        Invoke("StartBarrage", BarrageRequestDelay);

        BarrageMarker.SetActive(true);
        // The marker stays visible for one second.
        Invoke("BarrageMarkerOff", 1);
    }

    void BarrageMarkerOff()
    {
        BarrageMarker.SetActive(false);
    }

    /// <summary>
    /// Loops until stopped by name. With intervals of 1 and 3, a 10 second barrage lands roughly
    /// three to ten impacts.
    /// </summary>
    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(MinFireInterval, MaxFireInterval));
            AreaBombardement();
        }
    }

    void StartBarrage()
    {
        // The coroutine is started by its string name so that the StopCoroutine("MainTimer") calls
        // here and in RequestBarrage can find it.
        StartCoroutine("MainTimer");

        Invoke("StopBarrage", BarrageDuration);
    }

    void StopBarrage()
    {
        StopCoroutine("MainTimer");
    }

    public void AreaBombardement()
    {
        // Picks a point in a 100 by 100 square centred on the target. Y is 0 because ShellImpact
        // replaces it with the terrain height.
        Vector3 spawnSpot = new Vector3(UnityEngine.Random.Range(PositionToBeBombarded.x - 50, PositionToBeBombarded.x + 50), 0, UnityEngine.Random.Range(PositionToBeBombarded.z - 50, PositionToBeBombarded.z + 50));

        ShellImpact(spawnSpot);
    }

    void ShellImpact(Vector3 position)
    {
        if (TerrainModManager.Instance.TerrainMain != null)
        {
            float terrainHeight = TerrainModManager.Instance.GetTerrainHeight(position);
            // The impact spawns 10 to 15 units below the surface; for a terrain height of 40, y
            // falls between 25 and 30.
            Vector3 spawnSpot = new Vector3(position.x, terrainHeight - 15 + UnityEngine.Random.Range(0f, 5f), position.z);
            ArtilleryShell = Instantiate(ArtilleryShellImpactPrefab, spawnSpot, Quaternion.Euler(0, 0, 0)) as GameObject;
        }
    }

    public void OperateCannon()
    {
        if (Instance.CannonType == 0)
        {
            ActiveCannon.GetComponent<CannonControl>().PlayerOperating = true;
        }
        else if (Instance.CannonType == 1)
        {
            ActiveCannon.GetComponent<Gun42PounderControl>().PlayerOperating = true;
        }

        // Operating any crewed weapon also tells the soldiers to stay.
        SoldierManager.Instance.SoldiersStayCommand();
    }

    public void MoveCannonStop()
    {
        PlayerMotor.Instance.MovingCannon = false;

        if (Instance.CannonType == 0)
        {
            ActiveCannon.GetComponent<CannonControl>().PlayerMoving = false;
            ActiveCannon.GetComponent<CannonControl>().FromRotatorGeneric.RotationOn = false;

            if (ActiveCannon.GetComponent<CannonControl>().FromRotatorGeneric2 != null)
            {
                ActiveCannon.GetComponent<CannonControl>().FromRotatorGeneric2.RotationOn = false;
            }
        }
        else if (Instance.CannonType == 1)
        {
            ActiveCannon.GetComponent<Gun42PounderControl>().PlayerMoving = false;
            ActiveCannon.GetComponent<Gun42PounderControl>().FromRotatorGeneric.RotationOn = false;
        }
    }

    public void MoveCannon()
    {
        PlayerMotor.Instance.MovingCannon = true;

        if (Instance.CannonType == 0)
        {
            ActiveCannon.GetComponent<CannonControl>().PlayerMoving = true;
            ActiveCannon.GetComponent<CannonControl>().FromRotatorGeneric.RotationOn = true;

            if (ActiveCannon.GetComponent<CannonControl>().FromRotatorGeneric2 != null)
            {
                ActiveCannon.GetComponent<CannonControl>().FromRotatorGeneric2.RotationOn = true;
            }
        }
        else if (Instance.CannonType == 1)
        {
            ActiveCannon.GetComponent<Gun42PounderControl>().PlayerMoving = true;
            ActiveCannon.GetComponent<Gun42PounderControl>().FromRotatorGeneric.RotationOn = true;
        }
    }

    public void ExitCannon()
    {
        if (Instance.CannonType == 0)
        {
            ActiveCannon.GetComponent<CannonControl>().PlayerOperating = false;
        }
        else if (Instance.CannonType == 1)
        {
            ActiveCannon.GetComponent<Gun42PounderControl>().PlayerOperating = false;

            // A train-mounted gun hands the player back to the active train: reparent and move to
            // BoardPos, reopen the train UI, turn off the front cannon camera and restore the main
            // camera.
            if (ActiveCannon.GetComponent<Gun42PounderControl>().TrainGun)
            {
                PlayerMotor.Instance.transform.SetParent(TrainManager.Instance.ActiveTrain.transform);
                PlayerMotor.Instance.transform.position = TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine>().BoardPos.transform.position;
                TrainUI.Instance.BoardTrain();
                TrainUI.Instance.OperateTrain();
                TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine>().FrontCannonCamera.gameObject.SetActive(false);
                CameraManager.Instance.CameraActive = CameraManager.Instance.CameraMain;
                TrainManager.Instance.UsingTrainFrontCannon = false;
            }
        }
    }

    public void FireCannon()
    {
        // Fires with the current fuse, then stops FuseSetTimer so the value stops growing. The
        // sound comes from the AI component, so ActiveCannon also needs CannonAI or
        // Gun42PounderAI.
        if (Instance.CannonType == 0)
        {
            ActiveCannon.GetComponent<CannonControl>().FireShot(CannonFuseTimeSet);
            StopCoroutine("FuseSetTimer");
            ActiveCannon.GetComponent<CannonAI>().CannonAudioSource.PlayOneShot(SoundClips.Instance.CannonFire);
        }
        else if (Instance.CannonType == 1)
        {
            ActiveCannon.GetComponent<Gun42PounderControl>().FireShot(CannonFuseTimeSet);
            StopCoroutine("FuseSetTimer");
            ActiveCannon.GetComponent<Gun42PounderAI>().CannonAudioSource.PlayOneShot(SoundClips.Instance.CannonFire);
        }
    }

    public void FireCannonButtonDown()
    {
        // Each press restarts the fuse at 0.4 seconds.
        CannonFuseTimeSet = 0.4f;

        StartCoroutine("FuseSetTimer");
    }

    IEnumerator FuseSetTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);

            // Adds 0.1 every 0.1 seconds while the fuse is at or below 7.9, so it tops out near
            // 8.0. Holding for one second from 0.4 shows about 1.4, and the label only changes
            // while the value grows.
            if (CannonFuseTimeSet <= 7.9f)
            {
                CannonFuseTimeSet += 0.1f;

                GameMainUI.Instance.ProjectileFuseTime.text = "Fuse Timer: " + CannonFuseTimeSet.ToString("0.0");
            }
        }
    }

    public void ChangeProjectile()
    {
        if (Instance.CannonType == 0)
        {
            // Cycles 1, 2, 3, 4 and wraps back to 1; a starting value of 0 becomes 1. The fuse
            // label is shown only for Shell and Case Shot.
            ActiveCannon.GetComponent<CannonControl>().ProjectileType++;

            if (ActiveCannon.GetComponent<CannonControl>().ProjectileType > 4)
            {
                ActiveCannon.GetComponent<CannonControl>().ProjectileType = 1;
            }

            if (ActiveCannon.GetComponent<CannonControl>().ProjectileType == 1)
            {
                GameMainUI.Instance.ProjectileType.text = "Shot (Solid)";
                GameMainUI.Instance.ProjectileFuseTime.gameObject.SetActive(false);
            }
            else if (ActiveCannon.GetComponent<CannonControl>().ProjectileType == 2)
            {
                GameMainUI.Instance.ProjectileType.text = "Shell (Expl.)";
                GameMainUI.Instance.ProjectileFuseTime.gameObject.SetActive(true);
            }
            else if (ActiveCannon.GetComponent<CannonControl>().ProjectileType == 3)
            {
                GameMainUI.Instance.ProjectileType.text = "Case Shot (Frag.)";
                GameMainUI.Instance.ProjectileFuseTime.gameObject.SetActive(true);
            }
            else if (ActiveCannon.GetComponent<CannonControl>().ProjectileType == 4)
            {
                GameMainUI.Instance.ProjectileType.text = "Canister (Buckshot)";
                GameMainUI.Instance.ProjectileFuseTime.gameObject.SetActive(false);
            }
        }
        else if (Instance.CannonType == 1)
        {
            ActiveCannon.GetComponent<Gun42PounderControl>().ProjectileType++;

            if (ActiveCannon.GetComponent<Gun42PounderControl>().ProjectileType > 4)
            {
                ActiveCannon.GetComponent<Gun42PounderControl>().ProjectileType = 1;
            }

            if (ActiveCannon.GetComponent<Gun42PounderControl>().ProjectileType == 1)
            {
                GameMainUI.Instance.ProjectileType.text = "Shot (Solid)";
                GameMainUI.Instance.ProjectileFuseTime.gameObject.SetActive(false);
            }
            else if (ActiveCannon.GetComponent<Gun42PounderControl>().ProjectileType == 2)
            {
                GameMainUI.Instance.ProjectileType.text = "Shell (Expl.)";
                GameMainUI.Instance.ProjectileFuseTime.gameObject.SetActive(true);
            }
            else if (ActiveCannon.GetComponent<Gun42PounderControl>().ProjectileType == 3)
            {
                GameMainUI.Instance.ProjectileType.text = "Case Shot (Frag.)";
                GameMainUI.Instance.ProjectileFuseTime.gameObject.SetActive(true);
            }
            else if (ActiveCannon.GetComponent<Gun42PounderControl>().ProjectileType == 4)
            {
                GameMainUI.Instance.ProjectileType.text = "Canister (Buckshot)";
                GameMainUI.Instance.ProjectileFuseTime.gameObject.SetActive(false);
            }
        }
    }

    public void OperateMortar()
    {
        // Refreshes the mortar UI before control passes to the player.
        MortarUI.Instance.UpdateUI();

        ActiveCannon.GetComponent<MortarControl>().PlayerOperating = true;

        SoldierManager.Instance.SoldiersStayCommand();
    }

    public void ExitMortar()
    {
        ActiveCannon.GetComponent<MortarControl>().PlayerOperating = false;
    }

    public void FireMortar()
    {
        ActiveCannon.GetComponent<MortarControl>().FireMortar();

        ActiveCannon.GetComponent<MortarControl>().MortarAudioSource.PlayOneShot(SoundClips.Instance.CannonFire);

        // FireMortarButton is set active again 8 seconds after firing.
        Invoke("MortarReloaded", 8);
    }

    void MortarReloaded()
    {
        GameMainUI.Instance.FireMortarButton.SetActive(true);
    }

    public void OperateRocket()
    {
        RocketUI.Instance.UpdateUI();

        ActiveCannon.GetComponent<RocketControl>().PlayerOperating = true;

        SoldierManager.Instance.SoldiersStayCommand();
    }

    public void ExitRocket()
    {
        ActiveCannon.GetComponent<RocketControl>().PlayerOperating = false;
    }

    public void FireRocket()
    {
        ActiveCannon.GetComponent<RocketControl>().FireShot(12);

        // After 4 seconds the fire button comes back, along with RocketPassive when it is
        // assigned.
        Invoke("RocketReloaded", 4);
    }

    void RocketReloaded()
    {
        GameMainUI.Instance.FireRocketButton.SetActive(true);

        if (ActiveCannon.GetComponent<RocketControl>().RocketPassive != null)
        {
            ActiveCannon.GetComponent<RocketControl>().RocketPassive.SetActive(true);
        }
    }

    public void OperateGatlingGun()
    {
        ActiveCannon.GetComponent<GatlingGunControl>().PlayerOperating = true;

        SoldierManager.Instance.SoldiersStayCommand();
    }

    public void ExitGatlingGun()
    {
        ActiveCannon.GetComponent<GatlingGunControl>().PlayerOperating = false;
    }

    public void FireGatlingGun()
    {
        ActiveCannon.GetComponent<GatlingGunControl>().FireGatlingGunProjectile();

        // The Gatling gun plays the MusketSpringfieldFire clip, not the cannon clip.
        ActiveCannon.GetComponent<GatlingGunAI>().GatlingAudioSource.PlayOneShot(SoundClips.Instance.MusketSpringfieldFire);
    }

    public void SoldiersManMortar()
    {
        SoldierManager.Instance.ManCannon();
    }

    private void Awake()
    {
        // Set in Awake, so the singleton exists before any Start method uses it.
        Instance = this;
    }

    void Start()
    {
        
    }
}

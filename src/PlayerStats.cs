/*
 * Holds the player's health, energy, hunger, kill counts and status flags, and turns the current
 * Health value into game state through HealthUpdate. At or below zero it makes the player
 * unconscious once: it ends cannon, train camera, cannon moving and horse states, lets the body
 * fall freely, rolls a revive chance from nearby soldiers and sends the player to the hospital.
 * Above zero it shows wound feedback unless HealthBoost marks the change as a heal. Every call
 * ends by refreshing the health display.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour
{
    public static PlayerStats Instance;

    public PlayerMotor FromPlayerMotor;

    public int PlayerLegalStatus;


    public int Health;

    public int Energy;

    public float Hunger;
    public bool HealthRecovering;
    public bool HealthBoost;

    public int ConfederateSoldiersKilled;
    public int UnionSoldiersKilled;
    public bool PlayerIsDead;
    public bool PlayerRevive;
    public bool Drunk;
    public bool Lucky;

    public int Kills;
    public int KillStreak;
    public int FriendlyKills;
    public int Deaths;

    public int StrongholdsConquered;
    public int OrdersCompleted;

    


    public GameObject FlagBearerNear;

    public bool MusicianNear;
    

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        

        // Only ArmyBranchType 1 overrides the starting Health, to 125; other branches keep the
        // Inspector value.
        if (GameManager.Instance.ArmyBranchType == 1)
        {
            Health = 125;
        }
    }


    public void HealthUpdate()
    {
        if (PlayerStats.Instance.Health <= 0)
        {
            // The PlayerIsDead guard makes the knockout run once; later calls while still at or
            // below zero only refresh the display.
            if(!PlayerStats.Instance.PlayerIsDead)
            {
                // Freeing all constraints, with drag and angular drag at 10, lets the body topple
                // under gravity instead of staying upright.
                PlayerMotor.Instance.PlayerRigidbody.constraints = RigidbodyConstraints.None;
                PlayerMotor.Instance.PlayerRigidbody.angularDrag = 10f;
                PlayerMotor.Instance.PlayerRigidbody.drag = 10f;

                PlayerStats.Instance.PlayerIsDead = true;

                QuickTextUI.Instance.SetText("You are unconscious!");
                GameMainUI.Instance.RedDmgSplatter.gameObject.SetActive(true);

                GameMainUI.Instance.FadeToBlack.SetActive(true);

                PlayerMotor.Instance.PlayerRigidbody.useGravity = true;
                if (PlayerMotor.Instance.PlayerRigidbody.isKinematic == true)
                {
                    PlayerMotor.Instance.PlayerRigidbody.isKinematic = false;
                }

                if (PlayerMotor.Instance.UsingCannon == true)
                {
                    GameMainUI.Instance.ExitCannon();
                }

                if (TrainManager.Instance.UsingTrainFrontCannon == true)
                {
                    TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine>().FrontCannonCamera.gameObject.SetActive(false);
                    CameraManager.Instance.CameraActive = CameraManager.Instance.CameraMain;
                    TrainManager.Instance.UsingTrainFrontCannon = false;
                }
                else if (TrainManager.Instance.UsingTrainFrontCamera == true)
                {
                    TrainManager.Instance.UsingTrainFrontCamera = false;
                    TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine>().FrontCamera.gameObject.SetActive(false);
                    CameraManager.Instance.CameraActive = CameraManager.Instance.CameraMain;
                }

                if (PlayerMotor.Instance.MovingCannon == true)
                {
                    ArtilleryManager.Instance.MoveCannonStop();
                    GameMainUI.Instance.MoveCannonButton.SetActive(true);
                    GameMainUI.Instance.PlaceCannonButton.SetActive(false);
                }
                

                if (PlayerMotor.Instance.Mounted)
                {
                    GameMainUI.Instance.DisountHorse();
                }

                if (PlayerMotor.Instance.transform.parent != null)
                {
                    // Detaching means the body no longer follows its parent's transform.
                    PlayerMotor.Instance.transform.SetParent(null);
                }

                PlayerRevive = false;
                // No revive chance while sailing or swimming, so PlayerRevive stays false.
                if (PlayerMotor.Instance.Sailing == false && PlayerMotor.Instance.Swimming == false)
                {

                    // Any nearby soldier whose SoldierMotor has Doctor set guarantees a revive.
                    for (int i = 0; i <= SoldierManager.Instance.SoldiersNear.Count - 1; i = i + 1)
                    {
                        if (SoldierManager.Instance.SoldiersNear[i].GetComponent<SoldierMotor>().Doctor == true)
                        {
                            PlayerRevive = true;
                            break;
                        }
                    }
                    var Lenght = SoldierManager.Instance.SoldiersNear.Count;
                    if (Lenght >= 0)
                    {
                        // Each nearby soldier then adds its own 20% roll, so three soldiers
                        // without a doctor revive with probability 1 - 0.8³ ≈ 0.49; with none
                        // nearby the loop does not run.
                        for (int i = 1; i <= Lenght; i = i + 1)
                        {
                            if (Random.value > 0.8f)
                            {
                                PlayerRevive = true;
                            }
                        }
                    }
                }

                HospitalManager.Instance.PlayerSentToHospital();
            }
           

            
        }
        else
        {
            // HealthBoost is one-shot: the call that finds it set skips the wound message and
            // clears it.
            if (!HealthBoost)
            {
                QuickTextUI.Instance.SetText("You are wounded!");

                // While unconscious the message still shows, but the splatter is left as the
                // knockout set it.
                if (!PlayerStats.Instance.PlayerIsDead)
                {
                    GameMainUI.Instance.RedDmgSplatter.gameObject.SetActive(true);
                    GameMainUI.Instance.DelayRedDmgStop();
                }
            }
            else
            {
                HealthBoost = false;
            }


        }

        GameMainUI.Instance.HealthUpdate();
    }
}

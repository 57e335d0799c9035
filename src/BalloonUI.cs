/*
 * Button handlers for boarding, lowering and leaving the balloon that BalloonManager holds as
 * active. They switch between the near-balloon panel and the operate panel. FlyBalloon and
 * JumpBalloon mirror each other: boarding shows the operate panel, while jumping restores the near
 * panel, clears the balloon's PlayerInBalloon and sets FlyBack. Awake publishes the instance
 * through a static field.
 */
using UnityEngine;

public class BalloonUI : MonoBehaviour
{
    public static BalloonUI Instance;

    public GameObject ReturnBalloonButton;

    public GameObject NearBalloonUI;
    public GameObject OperateBalloonUI;

    public void FlyBalloon()
    {
        BalloonManager.Instance.ActiveBalloon.GetComponent<BalloonControl>().PlayerBoarded(); //Stops the balloon sinking
        // A jump on the ground leaves FlyBack set; cleared, the new flight climbs.
        BalloonManager.Instance.ActiveBalloon.GetComponent<BalloonControl>().FlyBack = false;
        NearBalloonUI.SetActive(false);
        OperateBalloonUI.SetActive(true);
    }

    public void DownBalloon()
    {
        BalloonManager.Instance.ActiveBalloon.GetComponent<BalloonControl>().FlyBack = true;
    }

    public void JumpBalloon()
    {
        PlayerMotor.Instance.PlayerRigidbody.useGravity = true;
        PlayerMotor.Instance.PlayerRigidbody.isKinematic = false;

        // Detaching first stops the player following the balloon's transform, so the world
        // position set next stays put; physics was re-enabled just above, so gravity then acts on
        // the player.
        PlayerMotor.Instance.transform.SetParent(null);

        PlayerMotor.Instance.transform.position = new Vector3(
            PlayerMotor.PosX,
            PlayerMotor.PosY, 
            PlayerMotor.PosZ) + (PlayerMotor.Instance.transform.forward * 1.5f); //Set player position ontop of balloon

        PlayerMotor.Instance.InBalloon = false;

        BalloonManager.Instance.ActiveBalloon.GetComponent<BalloonControl>().PlayerInBalloon = false;
        BalloonManager.Instance.ActiveBalloon.GetComponent<BalloonControl>().FlyBack = true;

        NearBalloonUI.SetActive(true);
        OperateBalloonUI.SetActive(false);
    }

    void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

    }
}

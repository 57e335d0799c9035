/*
 * Drives a boardable balloon. Each second a coroutine checks whether the player is inside a box
 * around it and claims the shared BalloonUI prompt. PlayerBoarded attaches the player, and Update
 * moves the balloon. After boarding it climbs until 32 units above its start, then holds; setting
 * FlyBack brings it down toward the start point. FlyBalloon gates all movement, FlyBack selects
 * descent, and OnGround marks landing.
 */
using System.Collections;
using UnityEngine;

public class BalloonControl : MonoBehaviour
{
    /// <summary>
    /// Holds whichever balloon ran Awake last; which balloon the player is at is tracked through
    /// BalloonManager.ActiveBalloon.
    /// </summary>
    public static BalloonControl Instance;

    public bool PlayerNear;
    public bool PlayerInBalloon;

    public bool FlyBalloon;
    public bool FlyBack;
    public bool OnGround;

    /// <summary>
    /// Half-size of the box in CheckArea, applied to each axis separately.
    /// </summary>
    private int Range = 5;

    public Vector3 StartLocation;

    public Animator BalloonAnimator;
    public GameObject BaloonMesh;

    /// <summary>
    /// Each axis offset must lie strictly within ±Range: an offset of (4, -4.9, 0) counts as near,
    /// while exactly 5 on any axis does not.
    /// </summary>
    private void CheckArea()
    {
        if (transform.position.x - PlayerMotor.Instance.transform.position.x < Range)
        {
            if (transform.position.x - PlayerMotor.Instance.transform.position.x > -Range)
            {
                if (transform.position.y - PlayerMotor.Instance.transform.position.y < Range)
                {
                    if (transform.position.y - PlayerMotor.Instance.transform.position.y > -Range)
                    {
                        if (transform.position.z - PlayerMotor.Instance.transform.position.z < Range)
                        {
                            if (transform.position.z - PlayerMotor.Instance.transform.position.z > -Range)
                            {
                                PlayerNear = true;
                                BalloonManager.Instance.ActiveBalloon = gameObject;
                                if (!GameMainUI.Instance.BalloonUI.activeSelf && !PlayerMotor.Instance.InBalloon)
                                {
                                    GameMainUI.Instance.BalloonUI.SetActive(true);
                                }
                                return;
                            }
                        }
                    }
                }
            }
        }
        PlayerNear = false;
        // Only the balloon that holds ActiveBalloon clears the prompt, so a distant balloon cannot
        // hide the prompt shown for a near one.
        if (BalloonManager.Instance.ActiveBalloon == gameObject)
        {
            GameMainUI.Instance.BalloonUI.SetActive(false);
            BalloonManager.Instance.ActiveBalloon = null;
        }
    }

    public void PlayerBoarded()
    {
        // Flight begins 2 seconds later; meanwhile the player is parented at the balloon's origin
        // and made kinematic without gravity, so physics does not pull them off.
        Invoke("DelayedFlight", 2.0f);
        PlayerMotor.Instance.PlayerRigidbody.useGravity = false;
        PlayerMotor.Instance.gameObject.transform.SetParent(gameObject.transform);
        PlayerMotor.Instance.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        PlayerMotor.Instance.PlayerRigidbody.isKinematic = true;
        PlayerMotor.Instance.InBalloon = true;
    }

    void DelayedFlight()
    {
        PlayerInBalloon = true;
        FlyBalloon = true;
        OnGround = false;
    }

    void SetReturnButtonOn()
    {
    }

    void Awake()
    {
        Instance = this;
    }

    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);
            CheckArea();
        }
    }

    void Start()
    {
        StartCoroutine("MainTimer");
        // Recorded at Start, so the descent returns to where the balloon was placed in the scene.
        StartLocation = transform.position;
    }

    void Update()
    {
        if (FlyBalloon)
        {
            if (FlyBack)
            {
                // Moving 0.4 of the remaining offset per second slows the descent near the start;
                // for example, 10 units away gives about 4 units per second.
                Vector3 GoBack = transform.position - StartLocation;
                if (transform.position.y > StartLocation.y + 0.1f)
                {
                    transform.Translate(-GoBack * Time.deltaTime * 0.4f);
                }
                else
                {
                    FlyBalloon = false;
                    FlyBack = false;
                    OnGround = true;
                    if (!PlayerInBalloon)
                    {
                        // Snapped exactly onto the start only when no player is aboard.
                        transform.position = StartLocation;
                    }
                }
            }
            else if (transform.position.y < StartLocation.y + 32.0f)
            {
                // Climbs 0.5 units per second with a small random forward and sideways nudge each
                // frame.
                transform.Translate(transform.up * Time.deltaTime * 0.5f + transform.forward * Random.Range(0.0f, 0.01f) + transform.right * Random.Range(0.0f, 0.005f));
            }
            else
            {
                if (!BalloonUI.Instance.ReturnBalloonButton.activeSelf)
                {
                    SetReturnButtonOn();
                }
            }
        }
    }
}

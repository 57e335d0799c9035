/*
 * Treats either the inside or the outside of this trigger as forbidden ground for the player. On
 * entering forbidden ground the player sees a warning and a check is scheduled 10 seconds later.
 * If the player is still there, nearby soldiers are cleared, a mortar shell is spawned above them
 * after 1 second, and health is forced to zero after 3 seconds.
 */
using UnityEngine;

public class AreaRestrictionControl : MonoBehaviour
{
    /// <summary>
    /// True makes entering the trigger the violation; false makes leaving it the violation.
    /// </summary>
    public bool RestrictInside;

    private bool PlayerinRestrictedArea;
    /// <summary>
    /// Skips the "returned" message on the first leave event, such as the initial entry into an
    /// allowed zone.
    /// </summary>
    private bool NotFirstTimeEntering;
    private GameObject MortarProjectile;

    public GameObject MortarProjectilePrefab;

    private void PlayerEnterRestrictedArea()
    {
        QuickTextUI.Instance.SetHeadlineText("Return to the battlefield!");
        PlayerinRestrictedArea = true;
        // The check is not cancelled on return; it reads PlayerinRestrictedArea when it fires.
        Invoke("CheckIfPlayerFailedToReturn", 10.0f);
    }

    private void PlayerLeaveRestrictedArea()
    {
        if (NotFirstTimeEntering)
        {
            QuickTextUI.Instance.SetText("You have returned!");
        }
        NotFirstTimeEntering = true;
        PlayerinRestrictedArea = false;
    }

    private void CheckIfPlayerFailedToReturn()
    {
        if (PlayerinRestrictedArea)
        {
            QuickTextUI.Instance.SetText("Enemy artillery incoming!");
            SoldierManager.Instance.SoldiersNear.Clear();
            Invoke("EnemyArtilleryShellSpawn", 1.0f);
            Invoke("EnsurePlayerDied", 3.0f);
        }
    }

    private void EnemyArtilleryShellSpawn()
    {
        // Spawned 5 units along the player's up axis with no rotation.
        MortarProjectile = Instantiate(MortarProjectilePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.up * 5, Quaternion.Euler(0, 0, 0));
    }

    private void EnsurePlayerDied()
    {
        // Backstop for when the shell did not kill: health goes to 0 and is pushed through
        // HealthUpdate.
        if (PlayerStats.Instance.Health > 0)
        {
            PlayerStats.Instance.Health = 0;
            PlayerStats.Instance.HealthUpdate();
        }
    }

    private void OnTriggerEnter(Collider target)
    {
        if (target.tag == "Player")
        {
            if(!RestrictInside)
            {
                PlayerLeaveRestrictedArea();
            }
            else
            {
                PlayerEnterRestrictedArea();
            }
        }
    }

    private void OnTriggerExit(Collider target)
    {
        if (target.tag == "Player")
        {
            if (!RestrictInside)
            {
                PlayerEnterRestrictedArea();
            }
            else
            {
                PlayerLeaveRestrictedArea();
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }
}

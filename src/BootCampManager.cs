/*
 * Holds boot camp range state and scene references behind a static Instance. On Start it marks
 * both the shooting and artillery ranges completed and hides whichever range markers and camp
 * objects are assigned. The two Disable methods turn off the matching range panels on GameMainUI.
 */
using UnityEngine;

public class BootCampManager : MonoBehaviour
{
    public static BootCampManager Instance;
    public GameObject BootCampCSA;
    public GameObject BootCampUSA;
    public int ShootingRangeTargetsHit;
    public int ArtilleryRangeTargetsHit;
    public GameObject CSAShootingRangeMarker;
    public GameObject CSAArtilleryRangeMarker;
    public GameObject UnionShootingRangeMarker;
    public GameObject UnionArtilleryRangeMarker;
    public GameObject CSAShootingRangeTargetMarker;
    public GameObject CSAArtilleryRangeTargetMarker;
    public GameObject UnionShootingRangeTargetMarker;
    public GameObject UnionArtilleryRangeTargetMarker;
    public bool ShootingRangeCompleted;
    public bool ArtilleryRangeCompleted;
    public GameObject ShootingRangeText;
    public GameObject ArtilleryRangeText;
    public GameObject ShootingRangeDoneText;
    public GameObject ArtilleryRangeDoneText;

    public void CheckBootCampProgress()
    {
        
    }

    void ShootingRangeDone()
    {
        
    }

    void ArtilleryRangeDone()
    {
        
    }

    void DisableShootingRange()
    {
        GameMainUI.Instance.ShootingRangeUI.SetActive(false);
    }

    void DisableArtilleryRange()
    {
        GameMainUI.Instance.ArtilleryRangeUI.SetActive(false);
    }

    /// <summary>
    /// Assigned in Awake so the reference exists before any Start runs.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

	void Start()
    {
        // Both flags are set true at startup, regardless of the hit counters.
        ShootingRangeCompleted = true;
        ArtilleryRangeCompleted = true;

        // Each reference is null-checked, so a scene may leave any marker or camp object
        // unassigned.
        if (CSAShootingRangeMarker != null)
        {
            CSAShootingRangeMarker.SetActive(false);
        }

        if (CSAArtilleryRangeMarker != null)
        {
            CSAArtilleryRangeMarker.SetActive(false);
        }

        if (UnionShootingRangeMarker != null)
        {
            UnionShootingRangeMarker.SetActive(false);
        }

        if (UnionArtilleryRangeMarker != null)
        {
            UnionArtilleryRangeMarker.SetActive(false);
        }

        if (BootCampUSA != null)
        {
            BootCampUSA.SetActive(false);
        }

        if (BootCampCSA != null)
        {
            BootCampCSA.SetActive(false);
        }
    }
}

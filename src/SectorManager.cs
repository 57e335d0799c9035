/*
 * Hides soldiers in the public SectorSoldiers list according to WarManager's ActiveSector, which
 * must be set before NewSector is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class SectorManager : MonoBehaviour {

    public static SectorManager Instance;

    public List<GameObject> SectorSoldiers = new List<GameObject>();

    /// <summary>
    /// Sector 3 hides entries 5 and 4, and sectors 4 and 5 hide entry 3. Other sectors change
    /// nothing, and nothing here reactivates soldiers. Sector 3 needs at least six entries.
    /// </summary>
    public void NewSector()
    {
        // Deactivate soldiers that stop appearing in secter battle
        if (WarManager.Instance.ActiveSector == 1)
        {

        }
        else if (WarManager.Instance.ActiveSector == 2)
        {
        }
        else if (WarManager.Instance.ActiveSector == 3)
        {
            SectorSoldiers[5].SetActive(false);
            SectorSoldiers[4].SetActive(false);
        }
        else if (WarManager.Instance.ActiveSector == 4)
        {
            SectorSoldiers[3].SetActive(false);
        }
        else if (WarManager.Instance.ActiveSector == 5)
        {
            SectorSoldiers[3].SetActive(false);
        }
        else if (WarManager.Instance.ActiveSector == 6)
        {
        }
        else if (WarManager.Instance.ActiveSector == 7)
        {
        }
        else if (WarManager.Instance.ActiveSector == 8)
        {
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start ()
    {
		
	}
	
}

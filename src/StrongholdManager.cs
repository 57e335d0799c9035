/*
 * Keeps each side's strongholds in one list per sector and shows the two counts for the sector
 * that WarManager marks active. Awake puts the script in the static Instance, which other scripts
 * use to reach it. UpdateStrongholdCountUI reads WarManager.Instance and writes two texts of
 * GameMainUI.Instance, so both must be set before it is called. Nothing here adds to or removes
 * from the lists; it only counts them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps each faction's strongholds grouped by map sector, one list per faction and sector, twelve
/// sectors each.
/// </summary>
public class StrongholdManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is ready for other scripts' Start; if two of these wake, the later one
    /// replaces the earlier.
    /// </summary>
    public static StrongholdManager Instance;
    /// <summary>
    /// Scenes.Wire skips every field whose name starts with Active, so in a built sector this stays
    /// null until the game sets it.
    /// </summary>
    public GameObject ActiveStronghold; // The stronghold the player is occupying
    /// <summary>
    /// Each list starts empty rather than null, and Scenes.Wire leaves list fields alone, so an
    /// unfilled sector shows a count of 0. The number in each field name, Sector1 to Sector12,
    /// matches an ActiveSector value from 1 to 12.
    /// </summary>
    public List<GameObject> ConfederateStrongholdsSector1 = new List<GameObject>();
    public List<GameObject> ConfederateStrongholdsSector2 = new List<GameObject>();
    public List<GameObject> ConfederateStrongholdsSector3 = new List<GameObject>();
    public List<GameObject> ConfederateStrongholdsSector4 = new List<GameObject>();
    public List<GameObject> ConfederateStrongholdsSector5 = new List<GameObject>();
    public List<GameObject> ConfederateStrongholdsSector6 = new List<GameObject>();
    public List<GameObject> ConfederateStrongholdsSector7 = new List<GameObject>();
    public List<GameObject> ConfederateStrongholdsSector8 = new List<GameObject>();
    public List<GameObject> ConfederateStrongholdsSector9 = new List<GameObject>();
    public List<GameObject> ConfederateStrongholdsSector10 = new List<GameObject>();
    public List<GameObject> ConfederateStrongholdsSector11 = new List<GameObject>();
    public List<GameObject> ConfederateStrongholdsSector12 = new List<GameObject>();
    /// <summary>
    /// The Union lists mirror the Confederate ones, one per sector, and are always read in pairs
    /// with them.
    /// </summary>
    public List<GameObject> UnionStrongholdsSector1 = new List<GameObject>();
    public List<GameObject> UnionStrongholdsSector2 = new List<GameObject>();
    public List<GameObject> UnionStrongholdsSector3 = new List<GameObject>();
    public List<GameObject> UnionStrongholdsSector4 = new List<GameObject>();
    public List<GameObject> UnionStrongholdsSector5 = new List<GameObject>();
    public List<GameObject> UnionStrongholdsSector6 = new List<GameObject>();
    public List<GameObject> UnionStrongholdsSector7 = new List<GameObject>();
    public List<GameObject> UnionStrongholdsSector8 = new List<GameObject>();
    public List<GameObject> UnionStrongholdsSector9 = new List<GameObject>();
    public List<GameObject> UnionStrongholdsSector10 = new List<GameObject>();
    public List<GameObject> UnionStrongholdsSector11 = new List<GameObject>();
    public List<GameObject> UnionStrongholdsSector12 = new List<GameObject>();

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows the active sector's stronghold counts, as NavyManager.UpdateNavyCounterUI does for ships.
    /// </summary>
    public void UpdateStrongholdCountUI()
    {
        // Each branch reads ActiveSector again, and the first match writes both texts. A value
        // outside 1 to 12, such as 0, matches no branch and leaves the texts as they were. For
        // example, ActiveSector 3 with two Confederate and no Union strongholds shows 2 and 0.
        if (WarManager.Instance.ActiveSector == 1)
        {
            // Only the list length is shown, so any entry still in a list is counted, whatever
            // state its object is in.
            GameMainUI.Instance.StrongholdCountCSA.text = ConfederateStrongholdsSector1.Count.ToString();
            GameMainUI.Instance.StrongholdCountUSA.text = UnionStrongholdsSector1.Count.ToString();
        }
        else if (WarManager.Instance.ActiveSector == 2)
        {
            GameMainUI.Instance.StrongholdCountCSA.text = ConfederateStrongholdsSector2.Count.ToString();
            GameMainUI.Instance.StrongholdCountUSA.text = UnionStrongholdsSector2.Count.ToString();
        }
        else if (WarManager.Instance.ActiveSector == 3)
        {
            GameMainUI.Instance.StrongholdCountCSA.text = ConfederateStrongholdsSector3.Count.ToString();
            GameMainUI.Instance.StrongholdCountUSA.text = UnionStrongholdsSector3.Count.ToString();
        }
        else if (WarManager.Instance.ActiveSector == 4)
        {
            GameMainUI.Instance.StrongholdCountCSA.text = ConfederateStrongholdsSector4.Count.ToString();
            GameMainUI.Instance.StrongholdCountUSA.text = UnionStrongholdsSector4.Count.ToString();
        }
        else if (WarManager.Instance.ActiveSector == 5)
        {
            GameMainUI.Instance.StrongholdCountCSA.text = ConfederateStrongholdsSector5.Count.ToString();
            GameMainUI.Instance.StrongholdCountUSA.text = UnionStrongholdsSector5.Count.ToString();
        }
        else if (WarManager.Instance.ActiveSector == 6)
        {
            GameMainUI.Instance.StrongholdCountCSA.text = ConfederateStrongholdsSector6.Count.ToString();
            GameMainUI.Instance.StrongholdCountUSA.text = UnionStrongholdsSector6.Count.ToString();
        }
        else if (WarManager.Instance.ActiveSector == 7)
        {
            GameMainUI.Instance.StrongholdCountCSA.text = ConfederateStrongholdsSector7.Count.ToString();
            GameMainUI.Instance.StrongholdCountUSA.text = UnionStrongholdsSector7.Count.ToString();
        }
        else if (WarManager.Instance.ActiveSector == 8)
        {
            GameMainUI.Instance.StrongholdCountCSA.text = ConfederateStrongholdsSector8.Count.ToString();
            GameMainUI.Instance.StrongholdCountUSA.text = UnionStrongholdsSector8.Count.ToString();
        }
        else if (WarManager.Instance.ActiveSector == 9)
        {
            GameMainUI.Instance.StrongholdCountCSA.text = ConfederateStrongholdsSector9.Count.ToString();
            GameMainUI.Instance.StrongholdCountUSA.text = UnionStrongholdsSector9.Count.ToString();
        }
        else if (WarManager.Instance.ActiveSector == 10)
        {
            GameMainUI.Instance.StrongholdCountCSA.text = ConfederateStrongholdsSector10.Count.ToString();
            GameMainUI.Instance.StrongholdCountUSA.text = UnionStrongholdsSector10.Count.ToString();
        }
        else if (WarManager.Instance.ActiveSector == 11)
        {
            GameMainUI.Instance.StrongholdCountCSA.text = ConfederateStrongholdsSector11.Count.ToString();
            GameMainUI.Instance.StrongholdCountUSA.text = UnionStrongholdsSector11.Count.ToString();
        }
        else if (WarManager.Instance.ActiveSector == 12)
        {
            // Sector 12 is the last branch, matching the twelve lists per side.
            GameMainUI.Instance.StrongholdCountCSA.text = ConfederateStrongholdsSector12.Count.ToString();
            GameMainUI.Instance.StrongholdCountUSA.text = UnionStrongholdsSector12.Count.ToString();
        }
    }
}

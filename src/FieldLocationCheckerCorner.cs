/*
 * Sets this corner's slot in the checker's CornerDetect array when a trigger overlap begins with a
 * collider tagged as one of the four field types or Building. It clears the slot when such an
 * overlap ends, and other tags leave it unchanged.
 */
using UnityEngine;

public class FieldLocationCheckerCorner : MonoBehaviour
{
    /// <summary>
    /// CornerNr must lie within 0 to 4, the array bounds, or indexing throws; the checker reads
    /// only 1 to 4.
    /// </summary>
    public int CornerNr;
    public FieldLocationChecker FromFieldLocationChecker;

    void  OnTriggerEnter(Collider target)
    {
        if (target.gameObject.tag == "CottonField")
        {
            FromFieldLocationChecker.CornerDetect[CornerNr] = true;
        }

        else if (target.gameObject.tag == "TobaccoField")
        {
            FromFieldLocationChecker.CornerDetect[CornerNr] = true;
        }

        else if (target.gameObject.tag == "SugarField")
        {
            FromFieldLocationChecker.CornerDetect[CornerNr] = true;
        }

        else if (target.gameObject.tag == "YamsField")
        {
            FromFieldLocationChecker.CornerDetect[CornerNr] = true;
        }

        else if (target.gameObject.tag == "Building")
        {
            FromFieldLocationChecker.CornerDetect[CornerNr] = true;
        }
    }

    void OnTriggerExit(Collider target)
    {
        // The slot is a single bool with no count, so it clears when any matching collider leaves,
        // even if another matching collider still overlaps.
        if (target.gameObject.tag == "CottonField")
        {
            FromFieldLocationChecker.CornerDetect[CornerNr] = false;
        }

        else if (target.gameObject.tag == "TobaccoField")
        {
            FromFieldLocationChecker.CornerDetect[CornerNr] = false;
        }

        else if (target.gameObject.tag == "SugarField")
        {
            FromFieldLocationChecker.CornerDetect[CornerNr] = false;
        }

        else if (target.gameObject.tag == "YamsField")
        {
            FromFieldLocationChecker.CornerDetect[CornerNr] = false;
        }

        else if (target.gameObject.tag == "Building")
        {
            FromFieldLocationChecker.CornerDetect[CornerNr] = false;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }
}

/*
 * Forwards terrain trigger overlap to an IroncladAI, setting LeftCollision or RightCollision on
 * enter and clearing it on exit, with RightNavCol choosing the side.
 */
using UnityEngine;

public class IroncladNavColDetect : MonoBehaviour
{
    public IroncladAI RefIroncladAI;
    public bool RightNavCol;

    void OnTriggerEnter(Collider target)
    {
        if (target.tag == "Terrain")
        {
            if (RightNavCol == false)
            {
                RefIroncladAI.LeftCollision = true;
            }
            else
            {
                RefIroncladAI.RightCollision = true;
            }
        }
    }

    /// <summary>
    /// A single terrain exit clears the flag, even if another terrain collider still overlaps.
    /// </summary>
    void OnTriggerExit(Collider target)
    {
        if (target.tag == "Terrain")
        {
            if (RightNavCol == false)
            {
                RefIroncladAI.LeftCollision = false;
            }
            else
            {
                RefIroncladAI.RightCollision = false;
            }
        }
    }
}

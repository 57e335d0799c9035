/*
 * Stores two rail navigation object references for other code to read.
 */
using UnityEngine;

public class RailroadNavCol : MonoBehaviour
{
    public GameObject RailNavNE;
    public GameObject RailNavSW;

    
}

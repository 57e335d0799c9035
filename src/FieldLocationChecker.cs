/*
 * Once per second, turns the four corner flags written by FieldLocationCheckerCorner into
 * FieldManager.NoSpaceToPlantField, where any flagged corner blocks planting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FieldLocationChecker : MonoBehaviour
{
    public static FieldLocationChecker Instance;

    /// <summary>
    /// The array is sized 5 so that corner numbers 1 to 4 index it directly; slot 0 is not read.
    /// </summary>
    public bool[] CornerDetect = new bool[5];

    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);

            if (CornerDetect[1] == false && CornerDetect[2] == false && CornerDetect[3] == false && CornerDetect[4] == false)
            {
                FieldManager.Instance.NoSpaceToPlantField = false;
            }
            else
            {
                FieldManager.Instance.NoSpaceToPlantField = true;
            }
        }
    }

    void  OnEnable()
    {
        // Stops any earlier timer so that re-enabling never leaves two running.
        StopAllCoroutines();
        StartCoroutine("MainTimer");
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

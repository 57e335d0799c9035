/*
 * Tracks the characters following the player. SlaveFollow sets the selected one's HumanMotor mode
 * to 1 and lists it, while SlavesStayWork sets every listed one back to mode 0 and empties the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlaveManager : MonoBehaviour
{
    public static SlaveManager Instance;

    public List<GameObject> SlavesFollowing = new List<GameObject>();

    public GameObject ActiveSlave;

    public void SlavesStayWork()
    {
        // The loop walks backwards so that each removal does not shift the indices still to be
        // visited.
        for(int i = SlavesFollowing.Count-1; i >= 0; i--)
        {
            SlavesFollowing[i].GetComponent<HumanMotor>().Opmode = 0;
            SlavesFollowing.Remove(SlavesFollowing[i]);
        }
    }

    public void SlaveFollow()
    {
        ActiveSlave.GetComponent<HumanMotor>().Opmode = 1;
        SlavesFollowing.Add(ActiveSlave);
    }


    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        
    }

}

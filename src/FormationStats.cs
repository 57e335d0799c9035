/*
 * Holds a formation's identity, faction and condition values, and keeps a per-soldier health list
 * whose average becomes FormationHealth. Start fills that list with sixteen entries of 100 and
 * starts a one-second timer. FormationHealthUpdate averages the list and calls DestroyFormation
 * once the average drops below 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FormationStats : MonoBehaviour
{
    public int FormationId;
    public int FormationType;
    public string FormationName;
    public bool PlayerControlled;
    public int Faction; //1 = confed, 2 = union
    public int SoldiersInFormation;
    public bool Formation8;

    public float FormationHealth;
    public float FormationXP;
    public float FormationMorale;

    public int OfficerSkill;

    private float totalsoldierhealth;
    public GameObject HomeBarracks;

    public List<GameObject> Soldiers = new List<GameObject>();
    public List<float> SoldierHealth = new List<float>();

    public Vector3 StartPos;

    public bool RocketIsSetup;

    public GameObject FormationInfoDisplayText;
    public void FormationHealthUpdate()
    {
        // Sums entries 0 to 15 and divides by the list length, so Start must have added its
        // sixteen entries first. With fifteen soldiers at 100 and one at 0, the result is 1500 /
        // 16 = 93.75.
        totalsoldierhealth = 0;
        for (int i = 0; i <= 15; i++)
        {
            totalsoldierhealth += SoldierHealth[i];
        }
        FormationHealth = totalsoldierhealth / SoldierHealth.Count;
        if (FormationHealth < 1)
        {
            DestroyFormation();
        }
    }
    public void RocketArtillerySoldierDeath(int unitnr)
    {
    }
    public void DestroyFormation()
    {
    }
    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
        }
    }
    private void Awake()
    {
    }

    private void Start()
    {
        StartCoroutine("MainTimer");
        // Each of the sixteen passes adds one entry of 100. FormationMorale is redrawn on every
        // pass, so only the last draw between 90 and 100 remains.
        for (int i = 0; i <= 15; i++)
        {
            SoldierHealth.Add(100);
            FormationMorale = Random.Range(90f, 100f);
        }
    }
}

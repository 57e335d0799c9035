/*
 * Spawns crop-field prefabs at the player's position and numbers each one. BuildField maps a type
 * code to one of four prefabs, raises the shared counter, instantiates the field and writes the
 * new count onto its FieldControl. Awake publishes the component as the static Instance that other
 * scripts reach it through.
 */
using System.Collections.Generic;
using UnityEngine;

public class FieldManager : MonoBehaviour
{
    public static FieldManager Instance;

    public List<GameObject> CottonFields = new List<GameObject>();

    public List<GameObject> TobaccoFields = new List<GameObject>();

    public List<GameObject> SugarFields = new List<GameObject>();

    public List<GameObject> YamsFields = new List<GameObject>();

    private GameObject prefab;

    public GameObject CottonFieldPrefab;

    public GameObject TobaccoFieldPrefab;

    public GameObject SugarFieldPrefab;

    public GameObject YamsFieldPrefab;

    public GameObject ActiveField;

    public int FieldIdCount;

    public bool PlayerOnAField;

    public bool NoSpaceToPlantField;



    /// <summary>
    /// Type 1 is cotton, 2 tobacco, 3 sugar and 4 yams; any other value reuses whichever prefab the
    /// previous call chose.
    /// </summary>
    public void BuildField(int fieldtype)
    {
        if(fieldtype == 1)
        {
            prefab = CottonFieldPrefab;
        }
        else if (fieldtype == 2)
        {
            prefab = TobaccoFieldPrefab;
        }
        else if (fieldtype == 3)
        {
            prefab = SugarFieldPrefab;
        }
        else if (fieldtype == 4)
        {
            prefab = YamsFieldPrefab;
        }
        // The counter rises before it is assigned, so the first field built gets id 1, the second
        // id 2, and so on.
        FieldIdCount++;
        ActiveField = Instantiate(prefab, PlayerMotor.Instance.transform.position, Quaternion.Euler(0,0,0));
        ActiveField.GetComponent<FieldControl>().FieldIdNr = FieldIdCount;
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        
    }

}

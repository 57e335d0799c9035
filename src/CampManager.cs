/*
 * Holds the scene's camp bookkeeping: a static Instance set on Awake, the camp the player is
 * occupying, and ten scene-editable lists that group camp objects by side, Confederate or Union,
 * and by sector one through five. It has no behaviour of its own; other scripts read and fill
 * these lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampManager : MonoBehaviour
{
    public static CampManager Instance; // I want one CampManager per guru locally
    public GameObject ActiveCamp; // The camp the player is occupying
    public List<GameObject> ConfederateCampsSector1 = new List<GameObject>();
    public List<GameObject> ConfederateCampsSector2 = new List<GameObject>();
    public List<GameObject> ConfederateCampsSector3 = new List<GameObject>();
    public List<GameObject> ConfederateCampsSector4 = new List<GameObject>();
    public List<GameObject> ConfederateCampsSector5 = new List<GameObject>();
    public List<GameObject> UnionCampsSector1 = new List<GameObject>();
    public List<GameObject> UnionCampsSector2 = new List<GameObject>();
    public List<GameObject> UnionCampsSector3 = new List<GameObject>();
    public List<GameObject> UnionCampsSector4 = new List<GameObject>();
    public List<GameObject> UnionCampsSector5 = new List<GameObject>();

    void Awake() 
    {
        Instance = this;
    }

    void Start() 
    {
        
    }
}

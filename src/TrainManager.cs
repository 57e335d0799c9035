/*
 * Shared state for the active train, holding its object, its engine, a steam slider value and two
 * front-use flags, reached through Instance.
 */
using UnityEngine;

public class TrainManager : MonoBehaviour
{
    public static TrainManager Instance;

    public GameObject ActiveTrain;
    public TrainEngine ActiveTrainEngine;

    public float SteamSliderValue;

    public bool UsingTrainFrontCannon = false;
    public bool UsingTrainFrontCamera = false;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }


}

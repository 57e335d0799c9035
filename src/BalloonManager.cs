/*
 * Exposes itself through a static Instance set in Awake, alongside an assignable ActiveBalloon
 * reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class BalloonManager : MonoBehaviour
{
    public static BalloonManager Instance;
    public GameObject ActiveBalloon;
        
    void Start()
    {
        
    }

    private void Awake()
    {
        Instance = this;
    }
}

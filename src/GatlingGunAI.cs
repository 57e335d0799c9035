/*
 * Holds the targeting state for a Gatling gun: a detection sphere, the current target with its
 * soldier or cavalry motor, lists of candidate targets and of targets to remove, a maximum range
 * and an audio source. Start is empty, so no behaviour runs here.
 */
using UnityEngine;
using System.Collections.Generic;

public class GatlingGunAI : MonoBehaviour
{
    public GatlingGunControl RefGatlingGunControl;
    public GameObject Detection;
    public SphereCollider DetectCol;
    public GameObject TargetMain;
    private SoldierMotor TargetSoldierMotor;
    private CavalryMotor TargetCavalryMotor;
    public float MaxTargetDistance;
    public List<GameObject> Targets = new List<GameObject>();
    public List<GameObject> TargetsToRemove = new List<GameObject>();
    public float TargetDistance = 1000f;
    private float distance;
    private bool NightDetection;
    private float BarrelElevation;
    private float HeightDif;
    public AudioSource GatlingAudioSource;
    private int FixedFrameCount;

    void Start()
    {

    }
}

/*
 * Each frame places this object 2000 units up, directly above the player's x and z position.
 */
using UnityEngine;

public class CameraMapControl : MonoBehaviour
{
    public static CameraMapControl Instance;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.position = new Vector3(PlayerMotor.Instance.transform.position.x, 2000.0f, PlayerMotor.Instance.transform.position.z);
    }
}

using UnityEngine;

/// <summary>
/// Holds references to the player's cameras so other scripts can reach them through Instance.
/// </summary>
public class CameraManager : MonoBehaviour
{
    public static CameraManager Instance; // I want one CameraManager per guru locally

    public Camera CameraActive; // This is the camera we have sitting on our local character
    public Camera CameraMain; // The camera that the local player uses for normal view
    public Camera CameraMap;

    void Awake() 
    {
        // The last one to wake becomes Instance.
        Instance = this;
    }

    void Start() 
    {
        
    }
}

/*
 * In Awake, picks far clip distances for the main camera and the binoculars from per-quality
 * lists, then applies the main one to CameraMain.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraMainControl : MonoBehaviour
{
    public static CameraMainControl Instance;

    public Camera CameraMain;

    public float FarClipPlane;
    public float BinocularsFarClipPlane;

    public List<float> FarClipPlaneQL = new List<float>();
    public List<float> BinocularsFarClipPlaneQL = new List<float>();

    void Awake()
    {
        Instance = this;
        // Only quality levels 2 to 4 read the lists, using the level as index, so level 4 needs
        // five entries in each list; other levels keep the inspector values.
        if (QualitySettings.GetQualityLevel() == 2)
        {
            FarClipPlane = FarClipPlaneQL[2];
            BinocularsFarClipPlane = BinocularsFarClipPlaneQL[2];
        }
        else if (QualitySettings.GetQualityLevel() == 3)
        {
            FarClipPlane = FarClipPlaneQL[3];
            BinocularsFarClipPlane = BinocularsFarClipPlaneQL[3];
        }
        else if (QualitySettings.GetQualityLevel() == 4)
        {
            FarClipPlane = FarClipPlaneQL[4];
            BinocularsFarClipPlane = BinocularsFarClipPlaneQL[4];
        }
        CameraMain.farClipPlane = FarClipPlane;
    }

    void Start()
    {

    }
}

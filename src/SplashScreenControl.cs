/*
 * Registers itself as a static instance on Awake, then loads the StartMenu scene as soon as Start
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashScreenControl : MonoBehaviour {
    public static SplashScreenControl Instance;

    void Awake()
    {
        // Each new instance overwrites the static reference during its own Awake.
        Instance = this;
    }

    // Use this for initialization
    void Start () {
        SceneManager.LoadScene("StartMenu");
    }
}

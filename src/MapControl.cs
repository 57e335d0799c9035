using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds a reference to the map quad. Start is empty.
/// </summary>
public class MapControl : MonoBehaviour {

	public GameObject MapQuad;

    // Use this for initialization
    void Start ()
    {
		
	}
}

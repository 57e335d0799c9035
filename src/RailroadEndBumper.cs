using UnityEngine;

/// <summary>
/// Marker component with no behaviour.
/// </summary>
public class RailroadEndBumper : MonoBehaviour
{
    public RailroadEndBumper()
    {

    }

	// Use this for initialization
	void Start ()
    {
	
	}
	

}

using UnityEngine;

/// <summary>
/// Holds the number of mines a crate supplies.
/// </summary>
public class LandMineSupplyCrate : MonoBehaviour
{
	public int MinesInCrate;
	
	
	// Use this for initialization
	void Start ()
	{
	
	}
}

/*
 * Holds a sector number for other scripts to read; it has no behaviour.
 */
using UnityEngine;

public class SectorControl : MonoBehaviour
{
	public int SectorNr;

	private void Start()
	{
	}
}

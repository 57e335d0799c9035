/*
 * Holds only a link to the DockControl it belongs to.
 */
using UnityEngine;

public class DockSpaceDetect : MonoBehaviour {

	public DockControl RefDockControl;
}

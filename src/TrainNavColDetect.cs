/*
 * Relays entry into a RailNavCol trigger to the engine or to a car, chosen by the TrainEngine
 * flag; the target picks its next node and sets InsideNavCol. Leaving clears the flag, so reverse
 * flips re-path only while inside a node.
 */
using UnityEngine;

public class TrainNavColDetect : MonoBehaviour
{
	public TrainEngine RefTrainEngine;

	public TrainCar RefTrainCar;

	private GameObject RefRailroadNavCol;

	public bool TrainEngine;

	private void OnTriggerEnter(Collider target)
	{
		if (target.tag == "RailNavCol")
		{
			RefRailroadNavCol = target.gameObject;
			if (TrainEngine)
			{
				RefTrainEngine.NewRailDirection(RefRailroadNavCol);
				RefTrainEngine.InsideNavCol = true;
			}
			else
			{
				RefTrainCar.NewRailDirection(RefRailroadNavCol);
				RefTrainCar.InsideNavCol = true;
			}
		}
	}

	private void OnTriggerExit(Collider target)
	{
		if (target.tag == "RailNavCol")
		{
			if (TrainEngine)
			{
				RefTrainEngine.InsideNavCol = false;
			}
			else
			{
				RefTrainCar.InsideNavCol = false;
			}
		}
	}
}

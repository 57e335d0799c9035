/*
 * Passes trigger contacts tagged TrainBumper to the engine unless it is destroyed.
 */
using UnityEngine;

public class TrainEngineCol : MonoBehaviour
{
	public TrainEngine RefTrainEngine;

	private void OnTriggerEnter(Collider target)
	{
		if (target.gameObject.tag == "TrainBumper" && !RefTrainEngine.Destroyed)
		{
			RefTrainEngine.TrainCollision(target.gameObject);
		}
	}
}

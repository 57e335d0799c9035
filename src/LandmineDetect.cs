/*
 * Trigger that sets off the linked landmine when a collider tagged SoldierS, SoldierN or Player
 * enters it; any other tag is ignored.
 */
using UnityEngine;

public class LandmineDetect : MonoBehaviour 
{
	public LandmineControl FromLandmineControl;

	void OnTriggerEnter (Collider target)
	{
		if (target.tag == "SoldierS") 
		{
			FromLandmineControl.Explode ();
		} 
		else if (target.tag == "SoldierN") 
		{
			FromLandmineControl.Explode ();
		}
		else if (target.tag == "Player")
		{
			FromLandmineControl.Explode ();
		}
	}
}

/*
 * Fills a stronghold panel from the stronghold manager's active stronghold. The name is read each
 * time the panel is enabled, while the garrison count is refreshed every frame from the
 * nearby-soldier list of the player's faction.
 */
using UnityEngine;
using UnityEngine.UI;

public class StrongholdUI : MonoBehaviour 
{
	public Text StrongholdName;
	public Text SoldierCount;
	public Text Structure;

	void OnEnable ()
	{
		// When there is no active stronghold, the previous name stays on screen.
		if (StrongholdManager.Instance.ActiveStronghold != null) 
		{
			StrongholdName.text = StrongholdManager.Instance.ActiveStronghold.GetComponent<StrongpointControl> ().StrongholdName;
		}
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (StrongholdManager.Instance.ActiveStronghold != null) 
		{
			if(GameManager.Instance.UnionFaction == false)
			{
				SoldierCount.text = "Garrison: " + StrongholdManager.Instance.ActiveStronghold.GetComponent<StrongpointControl>().ConfederateSoldiersNear.Count.ToString ();
			}
			else
			{
				SoldierCount.text = "Garrison: " + StrongholdManager.Instance.ActiveStronghold.GetComponent<StrongpointControl>().UnionSoldiersNear.Count.ToString ();
			}
		}
	}
}

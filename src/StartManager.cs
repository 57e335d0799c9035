/*
 * Places the player at a faction start point for a new game, or triggers a faction-specific load,
 * then sets which weapon menu buttons are usable for the chosen army branch. Awake positions the
 * player only when no game is loading. Start fades the music down, calls the matching load method
 * and then SetArmyBranch, so branch setup runs after any load.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StartManager : MonoBehaviour 
{
		public GameObject Player;
		public bool UserPlayerSceneLoc;

		public List<GameObject> ConfederateSectorStartLocations = new List<GameObject> ();
		public List<GameObject> UnionSectorStartLocations = new List<GameObject> ();
		
		public void SetArmyBranch ()
		{
			// Branches 1 and 4 enable the musket menu and disable officer weapons, while 2 and 3
			// do the reverse. Branch 5 only enables the sniper button, and 6 or any other value
			// changes nothing.
			if (GameManager.Instance.ArmyBranchType == 1)
			{
				GameMainUI.Instance.MusketRifleMenuButton.interactable = true;		
				GameMainUI.Instance.OfficerWeaponsButton.interactable = false;
			}

			else if (GameManager.Instance.ArmyBranchType == 2)
			{
				GameMainUI.Instance.OfficerWeaponsButton.interactable = true;		
				GameMainUI.Instance.MusketRifleMenuButton.interactable = false;
				// Only branch 2 spawns a player horse.
				HorseManager.Instance.SpawnPlayerHorse();
			}

			else if (GameManager.Instance.ArmyBranchType == 3)
			{
					GameMainUI.Instance.OfficerWeaponsButton.interactable = true;		
					GameMainUI.Instance.MusketRifleMenuButton.interactable = false;				
			}

			else if (GameManager.Instance.ArmyBranchType == 4)
			{
				GameMainUI.Instance.MusketRifleMenuButton.interactable = true;		
				GameMainUI.Instance.OfficerWeaponsButton.interactable = false;
			}

			else if (GameManager.Instance.ArmyBranchType == 5)
			{					
				GameMainUI.Instance.SniperButton.interactable = true;		
			}

			else if (GameManager.Instance.ArmyBranchType == 6)
			{
				
			}
		}

		void PlayerStartLocationSet ()
		{
				// When UserPlayerSceneLoc is set, the player keeps its placement in the scene.
				if (!UserPlayerSceneLoc)
				{
						if (!GameManager.Instance.UnionFaction)
						{
							// StartSector indexes the faction's list, which needs an entry at that
							// index. Only the marker's yaw is copied, so the player stays upright.
							Player.transform.position = ConfederateSectorStartLocations[GameManager.Instance.StartSector].transform.position;
							Player.transform.rotation = Quaternion.Euler(0, ConfederateSectorStartLocations[GameManager.Instance.StartSector].transform.eulerAngles.y, 0);

						}

						else
						{
							Player.transform.position = UnionSectorStartLocations[GameManager.Instance.StartSector].transform.position;
							Player.transform.rotation = Quaternion.Euler(0, UnionSectorStartLocations[GameManager.Instance.StartSector].transform.eulerAngles.y, 0);
						}
				}
		}
		
		// Use this for initialization
		void Awake () 
		{
			if (!LoadManager.Instance.LoadingGame)
			{
				PlayerStartLocationSet();
			}
		}
		
		void Start ()
		{	
				MusicManager.Instance.StartCoroutine ("VolumeFadeDown");

				if (LoadManager.Instance.LoadingGame)
				{
						if (!GameManager.Instance.UnionFaction)
						{
								LoadManager.Instance.LoadGameCSA ();
						}

						else
						{			
								LoadManager.Instance.LoadGameUnion ();
						}
				}
		
				SetArmyBranch ();
		} 
}

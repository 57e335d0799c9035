/*
 * Builds the end-of-sector results for the player's faction and handles the buttons on those
 * screens. UpdateWinStats fills in losses and kills for the war manager's active sector, records
 * the sector as won in PlayerPrefs, and then awards one random medal with experience, reputation
 * and resources. The buttons close the result screens and then transfer to a new sector, return to
 * the game UI, or reload the same scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinUI : MonoBehaviour 
{
	public static WinUI Instance;

	public GameObject VictoryUI;

	public GameObject WinLossScreenCSA;
	public GameObject WinLossScreenUnion;

	public GameObject VictoryScreenCSA;
	public GameObject VictoryScreenUnion;
	public GameObject LossScreenCSA;
	public GameObject LossScreenUnion;

	public Text InfantryLossesCSA;
	public Text ArtilleryLossesCSA;
	public Text CavalryLossesCSA;

	public Text InfantryKillsCSA;
	public Text ArtilleryKillsCSA;
	public Text CavalryKillsCSA;
	
	public Text InfantryLossesUnion;
	public Text ArtilleryLossesUnion;
	public Text CavalryLossesUnion;

	public Text InfantryKillsUnion;
	public Text ArtilleryKillsUnion;
	public Text CavalryKillUnion;

	public GameObject MedalCSA_Gold;
	public GameObject MedalCSA_Silver;
	public GameObject MedalCSA_Bronze;
	
	public GameObject MedalUnion_Gold;
	public GameObject MedalUnion_Silver;
	public GameObject MedalUnion_Bronze;

	public void NewSectorButtonCLick()
	{
		// Both factions' screens are hidden, so none stays up whichever side the player chose.
		VictoryScreenCSA.SetActive (false);
		VictoryScreenUnion.SetActive (false);

		LossScreenCSA.SetActive (false);
		LossScreenUnion.SetActive (false);

		OfficersQuarterUI.Instance.TransferButtonClick ();
	}

	public void KeepPlayingButtonCLick()
	{
		VictoryScreenCSA.SetActive (false);
		VictoryScreenUnion.SetActive (false);

		// Unlike the other buttons, this one also hides the win/loss containers and turns the main
		// game UI back on.
		Instance.WinLossScreenCSA.SetActive (false);
		Instance.WinLossScreenUnion.SetActive (false);

		GameMainUI.Instance.GameUI.SetActive (true);
	}

	public void RetryButtonCLick()
	{
		LossScreenCSA.SetActive (false);
		LossScreenUnion.SetActive (false);

		LoadManager.Instance.RetrySameScene ();
	}

	public void UpdateWinStats()
	{
		// All six medals are hidden first, so only the one awarded this time is shown.
		MedalCSA_Gold.SetActive (false);
		MedalCSA_Silver.SetActive (false);
		MedalCSA_Bronze.SetActive (false);
		
		MedalUnion_Gold.SetActive (false);
		MedalUnion_Silver.SetActive (false);
		MedalUnion_Bronze.SetActive (false);

		if (GameManager.Instance.UnionFaction == false) 
		{
			// Sector numbers start at 1, so sector N reads index N-1 of the death arrays. The
			// player's losses come from its own faction's deaths, and its kills come from the
			// other side's deaths.
			InfantryLossesCSA.text = WarManager.Instance.ConfederateSectorDeathsInf[WarManager.Instance.ActiveSector - 1].ToString();
			ArtilleryLossesCSA.text = WarManager.Instance.ConfederateSectorDeathsArt[WarManager.Instance.ActiveSector - 1].ToString();
			CavalryLossesCSA.text = WarManager.Instance.ConfederateSectorDeathsCav[WarManager.Instance.ActiveSector - 1].ToString();

			InfantryKillsCSA.text = WarManager.Instance.UnionSectorDeathsInf[WarManager.Instance.ActiveSector - 1].ToString();
			ArtilleryKillsCSA.text = WarManager.Instance.UnionSectorDeathsArt[WarManager.Instance.ActiveSector - 1].ToString();
			CavalryKillsCSA.text = WarManager.Instance.UnionSectorDeathsCav[WarManager.Instance.ActiveSector - 1].ToString();

			// The key is the faction letter plus the sector number, so winning sector 3 as the
			// Confederacy stores CSectorWon3 = 1.
			PlayerPrefs.SetInt("CSectorWon" + WarManager.Instance.ActiveSector.ToString(), 1);

			// Random.Range with ints excludes 7, giving 1 to 6 evenly: gold has a one-in-six
			// chance, silver two in six and bronze three in six. The medal number is added to the
			// skill manager's list.
			int RandomMedalType = UnityEngine.Random.Range(1,7);
			SkillManager.Instance.Medals.Add(RandomMedalType);

			if (RandomMedalType == 1) 
			{
				MedalCSA_Gold.SetActive(true);
				// The Xp ranges also exclude their top value: gold adds 200–399, silver 150–199
				// and bronze 100–149.
				SkillManager.Instance.Xp += UnityEngine.Random.Range(200, 400);
				SkillManager.Instance.Reputation += 5.0f;
				ResManager.Instance.Wood += 30.0f;
				ResManager.Instance.Iron += 30.0f;
				ResManager.Instance.Cotton += 30.0f;
				ResManager.Instance.Coal += 10.0f;
				ResManager.Instance.Tobacco += 10.0f;
			}

			else if (RandomMedalType == 2 || RandomMedalType == 3) 
			{
				MedalCSA_Silver.SetActive(true);
				SkillManager.Instance.Xp += UnityEngine.Random.Range(150, 200);
				SkillManager.Instance.Reputation += 3.0f;
				ResManager.Instance.Wood += 15.0f;
				ResManager.Instance.Iron += 15.0f;
				ResManager.Instance.Cotton += 15.0f;
			}

			else if (RandomMedalType == 4 || RandomMedalType == 5 || RandomMedalType == 6) 
			{
				MedalCSA_Bronze.SetActive(true);
				SkillManager.Instance.Xp += UnityEngine.Random.Range(100, 150);
				SkillManager.Instance.Reputation += 2.0f;
				ResManager.Instance.Wood += 10.0f;
				ResManager.Instance.Iron += 10.0f;
				ResManager.Instance.Cotton += 10.0f;
			}
		} 
		else 
		{
			InfantryLossesUnion.text = WarManager.Instance.UnionSectorDeathsInf[WarManager.Instance.ActiveSector - 1].ToString();
			ArtilleryLossesUnion.text = WarManager.Instance.UnionSectorDeathsArt[WarManager.Instance.ActiveSector - 1].ToString();
			CavalryLossesUnion.text = WarManager.Instance.UnionSectorDeathsCav[WarManager.Instance.ActiveSector - 1].ToString();

			InfantryKillsUnion.text = WarManager.Instance.ConfederateSectorDeathsInf[WarManager.Instance.ActiveSector - 1].ToString();
			ArtilleryKillsUnion.text = WarManager.Instance.ConfederateSectorDeathsArt[WarManager.Instance.ActiveSector - 1].ToString();
			CavalryKillUnion.text = WarManager.Instance.ConfederateSectorDeathsCav[WarManager.Instance.ActiveSector - 1].ToString();

			// Union rewards match the Confederate ones except for cotton, which is halved and
			// rounded down for silver: 15, 7 and 5 instead of 30, 15 and 10.
			PlayerPrefs.SetInt("USectorWon" + WarManager.Instance.ActiveSector.ToString(), 1);

			int RandomMedalType = UnityEngine.Random.Range(1,7);
			SkillManager.Instance.Medals.Add(RandomMedalType);

			if (RandomMedalType == 1) 
			{
				MedalUnion_Gold.SetActive(true);
				SkillManager.Instance.Xp += UnityEngine.Random.Range(200, 400);
				SkillManager.Instance.Reputation += 5.0f;
				ResManager.Instance.Wood += 30.0f;
				ResManager.Instance.Iron += 30.0f;
				ResManager.Instance.Cotton += 15.0f;
				ResManager.Instance.Coal += 10.0f;
				ResManager.Instance.Tobacco += 10.0f;
			}
			
			else if (RandomMedalType == 2 || RandomMedalType == 3) 
			{
				MedalUnion_Silver.SetActive(true);
				SkillManager.Instance.Xp += UnityEngine.Random.Range(150, 200);
				SkillManager.Instance.Reputation += 3.0f;
				ResManager.Instance.Wood += 15.0f;
				ResManager.Instance.Iron += 15.0f;
				ResManager.Instance.Cotton += 7.0f;
			}
			
			else if (RandomMedalType == 4 || RandomMedalType == 5 || RandomMedalType == 6)
			{	
				MedalUnion_Bronze.SetActive(true);
				SkillManager.Instance.Xp += UnityEngine.Random.Range(100, 150);
				SkillManager.Instance.Reputation += 2.0f;
				ResManager.Instance.Wood += 10.0f;
				ResManager.Instance.Iron += 10.0f;
				ResManager.Instance.Cotton += 5.0f;
			}
		}
	}

	void Awake ()
	{
		Instance = this;
	}

	void test1()
	{

	}

	// Use this for initialization
	void Start () 
	{
	
	}
}

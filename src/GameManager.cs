/*
 * Survives scene loads and holds the chosen campaign settings, control options and lifetime
 * statistics. Awake loads the options and statistics from PlayerPrefs. Start caps the frame rate
 * at 30 and starts a coroutine that counts play time. CheckUnlockedSectors marks the sectors
 * opened for the current faction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

	public static GameManager Instance;
	
	public int ActiveSceneNr;
	public bool TransferMenuActivate;
	
	public int StartYear;
	public int StartSector;
	public int Difficulty;
	public int Mode;
	public int RankDebug;
	
	public bool UnionFaction;
	public bool PlayerIsTraitor;
	public int ArmyBranchType;

	public bool InvertedControls;
	public int SensitivityAim;

	public List<bool> UnlockedSectors = new List<bool>();

	public int TopRank;
	public int TotalKills;
	public int TopKillStreak;
	public int TotalFriendlyKills;
	public int TotalDeaths;

	public int TotalPlayTimeDays;
	public int TotalPlayTimeHours;
	public int TotalPlayTimeMinutes;

	void Awake () {
		Instance = this;

		DontDestroyOnLoad (gameObject);

		Screen.fullScreen = true;

		// PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install gets normal controls
		// and, below, an aim sensitivity of 10.
		if (PlayerPrefs.GetInt("InvertedControls") == 1) {
			InvertedControls = true;
		}
		else {
			InvertedControls = false;
		}
		
		if (PlayerPrefs.GetInt("SensitivityAim") != 0) {
			SensitivityAim = PlayerPrefs.GetInt("SensitivityAim");
		}
		else {
			SensitivityAim = 10;
		}

		// Only levels 2, 3 and 4 are applied; any other stored value, including a missing key,
		// leaves the project's default quality in place.
		if (PlayerPrefs.GetInt("QualityLevel") == 2) {
			QualitySettings.SetQualityLevel(2);
		}
		else if (PlayerPrefs.GetInt("QualityLevel") == 3) {
			QualitySettings.SetQualityLevel(3);
		}
		else if (PlayerPrefs.GetInt("QualityLevel") == 4) {
			QualitySettings.SetQualityLevel(4);
		}

		Instance.TopRank = PlayerPrefs.GetInt("TopRank");
		Instance.TotalKills = PlayerPrefs.GetInt("TotalKills");
		Instance.TopKillStreak = PlayerPrefs.GetInt("TopKillStreak");
		Instance.TotalFriendlyKills = PlayerPrefs.GetInt("TotalFriendlyKills");
		Instance.TotalDeaths = PlayerPrefs.GetInt("TotalDeaths");

		Instance.TotalPlayTimeDays = PlayerPrefs.GetInt("TotalPlayTimeDays");
		Instance.TotalPlayTimeHours = PlayerPrefs.GetInt("TotalPlayTimeHours");
		Instance.TotalPlayTimeMinutes = PlayerPrefs.GetInt("TotalPlayTimeMinutes");
	}

	/// <summary>
	/// UnlockedSectors must already hold at least five entries. Entries are only ever set to true,
	/// never cleared, and each faction reads its own pair of keys.
	/// </summary>
	public void CheckUnlockedSectors() {
		if (Instance.UnionFaction == false) {
			if (PlayerPrefs.GetInt("CSectorUnlocked3") == 1) {
				UnlockedSectors[3] = true;
			}
			if (PlayerPrefs.GetInt("CSectorUnlocked4") == 1) {
				UnlockedSectors[4] = true;
			}
		}
		else {
			if (PlayerPrefs.GetInt("USectorUnlocked3") == 1) {
				UnlockedSectors[3] = true;
			}
			if (PlayerPrefs.GetInt("USectorUnlocked4") == 1) {
				UnlockedSectors[4] = true;
			}
		}
	}

	void Start () {
		Application.targetFrameRate = 30;
		// The coroutine is started by its name.
		StartCoroutine("PlayTimer");
	}

	/// <summary>
	/// Counts the time played a minute at a time; minutes roll into hours and hours into days.
	/// </summary>
	IEnumerator PlayTimer () {
		while (true) {
			// WaitForSeconds counts scaled time, so a time scale of 0 halts the count. From 23
			// hours 59 minutes, the next tick sets minutes to 0 and hours to 24, then hours to 0
			// and days up by one.
			yield return new WaitForSeconds(60);
			TotalPlayTimeMinutes++;
			if (TotalPlayTimeMinutes >= 60) {
				TotalPlayTimeMinutes = 0;
				TotalPlayTimeHours++;
			}
			if (TotalPlayTimeHours >= 24) {
				TotalPlayTimeHours = 0;
				TotalPlayTimeDays++;
			}
		}
	}
}

/*
 * Decides when the active sector is won or lost. A coroutine started in Start wakes every second
 * and, until a win or loss is recorded, blends troop deaths, stronghold counts and, in sectors 1
 * and 11, ship losses into a WinValue shown on the slider. WinConditionCheck then compares that
 * value with MinValue and MaxValue for the player's side from GameManager. In sectors 1 to 10 it
 * also grants victory once the enemy has no strongholds left. The victory and loss methods show
 * WinUI screens, hide the game UI, play a bugle and set the flag that ends the checks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class WinManager : MonoBehaviour
{
    /// <summary>
    /// This slider's range is set to MinValue and MaxValue in Start.
    /// </summary>
    public Slider WinLooseBar;

    /// <summary>
    /// Each of these scores runs from near 0, favouring the Confederates, to near 1, favouring the
    /// Union.
    /// </summary>
    public float TroopWinValue;
    public float StrongholdWinValue;
    public float NavalWinValue;
    /// <summary>
    /// WinValue is the average of the scores above; 0.5 means even.
    /// </summary>
    public float WinValue;
    /// <summary>
    /// With the defaults, the Confederate side's threshold is 0.25 and the Union side's is 0.75, on
    /// the same scale.
    /// </summary>
    public float MinValue = 0.25f;
    public float MaxValue = 0.75f;

    public bool SectorWon = false;
    public bool SectorLost = false;

    /// <summary>
    /// These are kept as fields, so a sector number outside 1 to 12 leaves the last counts in
    /// place.
    /// </summary>
    float StrongholdCountCSA = 0;
    float StrongholdCountUnion = 0;

    IEnumerator MainTimer()
    {
        while (true)
        {
            // Because the wait comes first, the slider range from Start is already set when the
            // first update runs.
            yield return new WaitForSeconds(1.0f);
			// A victory sets SectorWon and a loss SectorLost, so each is handled once.
			if(SectorWon == false && SectorLost == false)
			{
				UpdateWinLooseBar();
				WinConditionCheck();
			}
        }
    }

    public void UpdateWinLooseBar()
    {
        // ActiveSector counts from 1 while the death arrays index from 0, so sector 1 reads
        // element 0.
        float SectorDeathConfederate = WarManager.Instance.ConfederateSectorDeaths[WarManager.Instance.ActiveSector-1];
        float SectorDeathUnion = WarManager.Instance.UnionSectorDeaths[WarManager.Instance.ActiveSector-1];
        // With no deaths this reads 0.5, and the 50 added to each side damps small counts. For
        // example, 10 Confederate and 30 Union deaths give (50 + 10) / (100 + 40) ≈ 0.43, leaning
        // Confederate.
        TroopWinValue = (50 + SectorDeathConfederate) / ((50 + 50) + (SectorDeathConfederate + SectorDeathUnion));

        // Each sector has its own pair of stronghold lists, so this chain picks the pair for the
        // active sector.
        if (WarManager.Instance.ActiveSector == 1)
        {
            StrongholdCountCSA = StrongholdManager.Instance.ConfederateStrongholdsSector1.Count;
            StrongholdCountUnion = StrongholdManager.Instance.UnionStrongholdsSector1.Count;
        }
        else if (WarManager.Instance.ActiveSector == 2)
        {
            StrongholdCountCSA = StrongholdManager.Instance.ConfederateStrongholdsSector2.Count;
            StrongholdCountUnion = StrongholdManager.Instance.UnionStrongholdsSector2.Count;
        }
        else if (WarManager.Instance.ActiveSector == 3)
        {
            StrongholdCountCSA = StrongholdManager.Instance.ConfederateStrongholdsSector3.Count;
            StrongholdCountUnion = StrongholdManager.Instance.UnionStrongholdsSector3.Count;
        }
        else if (WarManager.Instance.ActiveSector == 4)
        {
            StrongholdCountCSA = StrongholdManager.Instance.ConfederateStrongholdsSector4.Count;
            StrongholdCountUnion = StrongholdManager.Instance.UnionStrongholdsSector4.Count;
        }
        else if (WarManager.Instance.ActiveSector == 5)
        {
            StrongholdCountCSA = StrongholdManager.Instance.ConfederateStrongholdsSector5.Count;
            StrongholdCountUnion = StrongholdManager.Instance.UnionStrongholdsSector5.Count;
        }
        else if (WarManager.Instance.ActiveSector == 6)
        {
            StrongholdCountCSA = StrongholdManager.Instance.ConfederateStrongholdsSector6.Count;
            StrongholdCountUnion = StrongholdManager.Instance.UnionStrongholdsSector6.Count;
        }
        else if (WarManager.Instance.ActiveSector == 7)
        {
            StrongholdCountCSA = StrongholdManager.Instance.ConfederateStrongholdsSector7.Count;
            StrongholdCountUnion = StrongholdManager.Instance.UnionStrongholdsSector7.Count;
        }
        else if (WarManager.Instance.ActiveSector == 8)
        {
            StrongholdCountCSA = StrongholdManager.Instance.ConfederateStrongholdsSector8.Count;
            StrongholdCountUnion = StrongholdManager.Instance.UnionStrongholdsSector8.Count;
        }
        else if (WarManager.Instance.ActiveSector == 9)
        {
            StrongholdCountCSA = StrongholdManager.Instance.ConfederateStrongholdsSector9.Count;
            StrongholdCountUnion = StrongholdManager.Instance.UnionStrongholdsSector9.Count;
        }
        else if (WarManager.Instance.ActiveSector == 10)
        {
            StrongholdCountCSA = StrongholdManager.Instance.ConfederateStrongholdsSector10.Count;
            StrongholdCountUnion = StrongholdManager.Instance.UnionStrongholdsSector10.Count;
        }
        else if (WarManager.Instance.ActiveSector == 11)
        {
            StrongholdCountCSA = StrongholdManager.Instance.ConfederateStrongholdsSector11.Count;
            StrongholdCountUnion = StrongholdManager.Instance.UnionStrongholdsSector11.Count;
        }
        else if (WarManager.Instance.ActiveSector == 12)
        {
            StrongholdCountCSA = StrongholdManager.Instance.ConfederateStrongholdsSector12.Count;
            StrongholdCountUnion = StrongholdManager.Instance.UnionStrongholdsSector12.Count;
        }
        if (WarManager.Instance.ActiveSector != 11)
        {
            // This is the Union share of all strongholds: 3 Union and 1 Confederate give 0.75.
            StrongholdWinValue = Mathf.Clamp(StrongholdCountUnion / (StrongholdCountUnion + StrongholdCountCSA), 0f, 1f);
        }
        else
        {
            // In sector 11, strongholds do not count and the score is held at even.
            StrongholdWinValue = 0.5f;
        }

        // This has the same form as the troop score, with 3 added to each side: 2 Confederate
        // ships lost against none gives 5 / 8 = 0.625. These naval totals are not kept per sector.
        NavalWinValue = (3f + NavyManager.Instance.ShipsLostTotalCSN) / ((3 + 3) + (NavyManager.Instance.ShipsLostTotalCSN + NavyManager.Instance.ShipsLostTotalUnion));

        // Only sectors 1 and 11 include the naval score. With troop 0.43, stronghold 0.5 and naval
        // 0.625, sector 1 reads about 0.52.
        if(WarManager.Instance.ActiveSector == 1 || WarManager.Instance.ActiveSector == 11)
        {
            WinValue = (TroopWinValue + StrongholdWinValue + NavalWinValue) / 3;
        }
        else
        {
            WinValue = ((TroopWinValue + StrongholdWinValue) / 2);
        }

        // The slider clamps the shown value to its range, but WinValue itself is compared
        // unclamped.
        WinLooseBar.value = WinValue;
    }

    /// <summary>
    /// SectorWon blocks a second call from running again, and the timer also stops checking once it
    /// is set.
    /// </summary>
    void ConfederateVictory()
    {
        if(SectorWon == false)
        {
			WinUI.Instance.UpdateWinStats();
			// The victory screen shows at once, and the win/loss panel follows one second later
			// through Invoke by name.
			Invoke("WinLossScreenOnCSA", 1.0f);
			WinUI.Instance.VictoryScreenCSA.SetActive(true); 
			GameMainUI.Instance.GameUI.SetActive(false);
			SoundSources2D.Instance.PlaySound(SoundClips.Instance.BugleRallyByPlatoon, 0.7f, 1.00f); 
            SectorWon = true;
        }
    }

    void UnionVictory()
    {
		if(SectorWon == false)
        {
			WinUI.Instance.UpdateWinStats();
			Invoke("WinLossScreenOnUnion", 1.0f);
			WinUI.Instance.VictoryScreenUnion.SetActive(true); 
			GameMainUI.Instance.GameUI.SetActive(false);
			SoundSources2D.Instance.PlaySound(SoundClips.Instance.BugleRallyByPlatoon, 0.7f, 1.00f);
            SectorWon = true;
        }
    }

    /// <summary>
    /// SectorLost stops the timer's checks, so the loss is handled once, as a victory is.
    /// </summary>
    void ConfederateLoss()
    {
		WinUI.Instance.UpdateWinStats();
		Invoke("WinLossScreenOnCSA", 1.0f);
		WinUI.Instance.LossScreenCSA.SetActive(true);
		GameMainUI.Instance.GameUI.SetActive(false);
		SoundSources2D.Instance.PlaySound(SoundClips.Instance.BugleInRetreat, 0.7f, 1.00f); 
		SectorLost = true;
    }

    void UnionLoss()
    {
		WinUI.Instance.UpdateWinStats();
		Invoke("WinLossScreenOnUnion", 1.0f);
		WinUI.Instance.LossScreenUnion.SetActive(true);
		GameMainUI.Instance.GameUI.SetActive(false);
		SoundSources2D.Instance.PlaySound(SoundClips.Instance.BugleInRetreat, 0.7f, 1.00f); 
		SectorLost = true;
    }

    /// <summary>
    /// Victory and loss share this per-side panel, shown after the one-second delay.
    /// </summary>
    void WinLossScreenOnCSA()
    {
		WinUI.Instance.WinLossScreenCSA.SetActive(true);
    }

    void WinLossScreenOnUnion()
    {
		WinUI.Instance.WinLossScreenUnion.SetActive(true);
    }

    /// <summary>
    /// WinValue is set by UpdateWinLooseBar, which the timer runs just before this; calling this on
    /// its own uses the last stored value.
    /// </summary>
    void WinConditionCheck()
    {
        //confederate faction

        if(GameManager.Instance.UnionFaction == false)
        {
            //confederate player win conditions for all sectors
            if(WinValue <= MinValue)
            {
                // For a Confederate player a low score is a win, at 0.25 or below with the
                // defaults.
                ConfederateVictory();
            }
            //confederate player loss conditions for all sectors
            else if (WinValue >= MaxValue)
            {
                ConfederateLoss();
            }
            //confederate victory condition for specicfic sectors (destroy all enemy stronghold)
            else
            {
				// Between the thresholds, removing every Union stronghold in the active sector
				// also wins. Sectors 11 and 12 have no such test, so only the score decides there.
				if(WarManager.Instance.ActiveSector == 1)
				{
					if(StrongholdManager.Instance.UnionStrongholdsSector1.Count <= 0)
					{
						ConfederateVictory();
					}
				}
				else if(WarManager.Instance.ActiveSector == 2)
				{
					if(StrongholdManager.Instance.UnionStrongholdsSector2.Count <= 0)
					{
						ConfederateVictory();
					}
				}
				else if(WarManager.Instance.ActiveSector == 3)
				{
					if(StrongholdManager.Instance.UnionStrongholdsSector3.Count <= 0)
					{
						ConfederateVictory();
					}
				}
				else if(WarManager.Instance.ActiveSector == 4)
				{
					if(StrongholdManager.Instance.UnionStrongholdsSector4.Count <= 0)
					{
						ConfederateVictory();
					}
				}
				else if(WarManager.Instance.ActiveSector == 5)
				{
					if(StrongholdManager.Instance.UnionStrongholdsSector5.Count <= 0)
					{
						ConfederateVictory();
					}
				}
				else if(WarManager.Instance.ActiveSector == 6)
				{
					if(StrongholdManager.Instance.UnionStrongholdsSector6.Count <= 0)
					{
						ConfederateVictory();
					}
				}
				else if(WarManager.Instance.ActiveSector == 7)
				{
					if(StrongholdManager.Instance.UnionStrongholdsSector7.Count <= 0)
					{
						ConfederateVictory();
					}
				}
				else if(WarManager.Instance.ActiveSector == 8)
				{
					if(StrongholdManager.Instance.UnionStrongholdsSector8.Count <= 0)
					{
						ConfederateVictory();
					}
				}
				else if(WarManager.Instance.ActiveSector == 9)
				{
					if(StrongholdManager.Instance.UnionStrongholdsSector9.Count <= 0)
					{
						ConfederateVictory();
					}
				}
				else if(WarManager.Instance.ActiveSector == 10)
				{
					if(StrongholdManager.Instance.UnionStrongholdsSector10.Count <= 0)
					{
						ConfederateVictory();
					}
				}
            }
        }
        //union faction
        else
        {
            //union player win conditions for all sectors
            if(WinValue >= MaxValue)
            {
                // For a Union player the sides swap: 0.75 or above wins and 0.25 or below loses.
                UnionVictory();
            }
            //union player loss conditions for all sectors
            else if(WinValue <= MinValue)
            {
                UnionLoss();
            }
            else
            {
                //union victory condition for specicfic sectors (destroy all enemy stronghold)
                if(WarManager.Instance.ActiveSector == 1)
				{
					if(StrongholdManager.Instance.ConfederateStrongholdsSector1.Count <= 0)
					{
						UnionVictory();
					}
				}
				else if(WarManager.Instance.ActiveSector == 2)
				{
					if(StrongholdManager.Instance.ConfederateStrongholdsSector2.Count <= 0)
					{
						UnionVictory();
					}
				}
				else if(WarManager.Instance.ActiveSector == 3)
				{
					if(StrongholdManager.Instance.ConfederateStrongholdsSector3.Count <= 0)
					{
						UnionVictory();
					}
				}
				else if(WarManager.Instance.ActiveSector == 4)
				{
					if(StrongholdManager.Instance.ConfederateStrongholdsSector4.Count <= 0)
					{
						UnionVictory();
					}
				}
				else if(WarManager.Instance.ActiveSector == 5)
				{
					if(StrongholdManager.Instance.ConfederateStrongholdsSector5.Count <= 0)
					{
						UnionVictory();
					}
				}
				else if(WarManager.Instance.ActiveSector == 6)
				{
					if(StrongholdManager.Instance.ConfederateStrongholdsSector6.Count <= 0)
					{
						UnionVictory();
					}
				}
				else if(WarManager.Instance.ActiveSector == 7)
				{
					if(StrongholdManager.Instance.ConfederateStrongholdsSector7.Count <= 0)
					{
						UnionVictory();
					}
				}
				else if(WarManager.Instance.ActiveSector == 8)
				{
					if(StrongholdManager.Instance.ConfederateStrongholdsSector8.Count <= 0)
					{
						UnionVictory();
					}
				}
				else if(WarManager.Instance.ActiveSector == 9)
				{
					if(StrongholdManager.Instance.ConfederateStrongholdsSector9.Count <= 0)
					{
						UnionVictory();
					}
				}
				else if(WarManager.Instance.ActiveSector == 10)
				{
					if(StrongholdManager.Instance.ConfederateStrongholdsSector10.Count <= 0)
					{
						UnionVictory();
					}
				}
            }
        }
    }
    
    // Use this for initialization
    void Start()
    {
        // The coroutine runs for the life of this component and does nothing once SectorWon or
        // SectorLost is set.
        StartCoroutine("MainTimer");

        // The bar's ends match the win and loss thresholds, so a full or empty bar marks a result.
        WinLooseBar.minValue = MinValue;
        WinLooseBar.maxValue = MaxValue;
    }
}

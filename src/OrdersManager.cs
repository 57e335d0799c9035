/*
 * Composes and shows orders, tracks the single standing order and posts a daily casualty and
 * production report. Each Issue method sets the order state fields and fills the header through
 * SetOrderPlaceTime or its naval variant. It then picks one of three intro phrases at random,
 * joins the text pieces into the order panel and shows it. The Complete, Failed and Retreat
 * methods call ResetOrder, which clears that state and the markers, and most then grant experience
 * and play a bugle. A coroutine started in Start polls the game hour every second to trigger the
 * report once per day.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OrdersManager : MonoBehaviour
{
    public static OrdersManager Instance;

    public OrdersUI FromOrdersUI;
    public GameObject OrderMarkedStronghold;
    public GameObject OrderMarkedShip;
    /// <summary>
    /// Every Issue method and ResetOrder set this back to 0.
    /// </summary>
    public int OrderTimeCounter;
    /// <summary>
    /// Set per order kind: 240 for attack and defend, 180 for a same-sector transfer or HQ report,
    /// and 360 for a new-sector transfer or naval attack.
    /// </summary>
    private int MaxOrderRuntime;
    /// <summary>
    /// Set by the order button and cleared again whenever an order is issued or reset.
    /// </summary>
    public bool OrderRead;
    public bool ReportRead;
    /// <summary>
    /// These pieces are joined as Intro + TargetName + Mid + End + Post to form the order body.
    /// </summary>
    private string IntroText;
    private string MidText;
    private string RiskText;
    private string EndText;
    private string PostText;
    private string TargetName = string.Empty;
    /// <summary>
    /// A latch that keeps the hour-5 report from firing every second of that hour; it is cleared
    /// when the game hour reads 4.
    /// </summary>
    public bool CasualtyReportSet;
    public Text ConfederateReportText;
    public Text UnionReportText;

    //Orders
    public bool OrderStanding;
    /// <summary>
    /// In the shown methods, counter attacks also use 1, the HQ report uses 5 and the naval attack
    /// uses 6.
    /// </summary>
    public int OrderType;
    // 1 - attack, 2 - defend, 3 - transfer

    private string DefendOrderTextIntro1a = "Strengthen the defenses of ";
    private string DefendOrderTextIntro1b = "Fortify your position at ";
    private string DefendOrderTextIntro1c = "Defend ";

    private string DefendOrderTextRiskMax = ", and hold it at all cost.";
    private string DefendOrderTextRiskMed = ", and await further orders.";
    private string DefendOrderTextLow = ", but fall back if needed.";

    private string DefendOrderCSATextEnd = " Union attack imminent!";
    private string DefendOrderUnionTextEnd = " CSA attack imminent!";

    private string AttackOrderText1a = "Attack the enemy forces at ";
    private string AttackOrderText1b = "Lead your forces in the assault on ";
    private string AttackOrderText1c = "Charge the enemy lines at ";

    private string AttackOrderTextRiskMax = ", and capture it at all cost.";
    private string AttackOrderTextRiskMed = " to test the enemy defenses.";
    private string AttackOrderTextLow = ", but retreat if facing strong opposition.";

    private string CounterAttackOrderText1a = "Launch a counter attack at ";
    private string CounterAttackOrderText1b = "Rally your forces and retake ";
    private string CounterAttackOrderText1c = "Mount a counter attack to retake ";

    private string ReinforcementsOrderPositiveText = "Reinforcements available if needed.";
    private string ReinforcementsOrderNegativeText = "Don't expect reinforcements.";
    private string PlannedAttackText = " Standby for signal to launch assault.";
    private string AttackNowText = " Execute at once!";

    private string SectorTransferOrderText1a = "You have been transferred to ";
    private string SectorTransferOrderText1b = "Redeploy your men to ";
    private string SectorTransferOrderText1c = "Lead your forces to ";

    /// <summary>
    /// ResetOrder clears this reference.
    /// </summary>
    public GameObject TransferStronghold;

    private string NewSectorTransferOrderText1a = "New sector transfer to ";
    private string NewSectorTransferOrderText1b = "March to new sector, ";
    private string NewSectorTransferOrderText1c = "New sector redeplyment to ";

    private string NavalAttackOrderCSNText1a = "Attack the enemy Flagship ";
    private string NavalAttackOrderCSNText1b = "Lead your ships in the attack on ";
    private string NavalAttackOrderCSNText1c = "Engage the Union Flagship ";

    private string NavalAttackOrderUnionText1a = "Attack the enemy Ironclad ";
    private string NavalAttackOrderUnionText1b = "Lead your ships in the attack on ";
    private string NavalAttackOrderUnionText1c = "Engage the Confederate Ram ";

    private string NavalAttackOrderTextRiskMax = ", and sink her at all cost.";

    /// <summary>
    /// Chooses between 100 and 25 experience when a defend order completes.
    /// </summary>
    public bool AtDefendStronghold;

    private string ReportToHqOrderText1a = "Report to the ";

    public void OrderButtonClicked()
    {
        OrderRead = true;
    }

    public void ReportButtonClicked()
    {
        ReportRead = true;
    }

    /// <summary>
    /// Switches off both markers on the previously marked stronghold before lighting the new one,
    /// so only one stronghold shows markers at a time.
    /// </summary>
    public void NewOrderMarker(GameObject stronghold)
    {
        if (OrderMarkedStronghold != null)
        {
            OrderMarkedStronghold.GetComponent<StrongpointControl>().OrderMarker.SetActive(false);
            OrderMarkedStronghold.GetComponent<StrongpointControl>().MapOrderMarker.SetActive(false);
        }
        stronghold.GetComponent<StrongpointControl>().OrderMarker.SetActive(true);
        stronghold.GetComponent<StrongpointControl>().MapOrderMarker.SetActive(true);
        Instance.OrderMarkedStronghold = stronghold;
    }

    /// <summary>
    /// Lights the ship's marker and records the ship, so that ResetOrder can later switch that
    /// marker off.
    /// </summary>
    public void NewNavalOrderMarker(GameObject ship)
    {
        ship.GetComponent<IroncladControl>().OrderMarker.SetActive(true);
        Instance.OrderMarkedShip = ship;
    }

    /// <summary>
    /// Returns the manager to the no-order state and hides the order panel, whatever kind of order
    /// was standing.
    /// </summary>
    public void ResetOrder()
    {
        OrderStanding = false;
        OrderRead = false;
        OrderType = 0;
        OrderTimeCounter = 0;
        TransferStronghold = null;
        // Stops a pending naval timeout, so a 300-second timer from an earlier naval order cannot
        // reset a later order.
        CancelInvoke("CancelNavyOrder");
        // The stronghold reference is cleared only inside this check, so one whose OrderMarker is
        // null stays recorded.
        if(OrderMarkedStronghold != null && OrderMarkedStronghold.GetComponent<StrongpointControl>().OrderMarker != null)
        {
            OrderMarkedStronghold.GetComponent<StrongpointControl>().OrderMarker.SetActive(false);
            OrderMarkedStronghold.GetComponent<StrongpointControl>().MapOrderMarker.SetActive(false);
            OrderMarkedStronghold = null;
        }
        if (OrderMarkedShip != null && OrderMarkedShip.GetComponent<IroncladControl>().OrderMarker != null)
        {
            OrderMarkedShip.GetComponent<IroncladControl>().OrderMarker.SetActive(false);
            OrderMarkedShip = null;
        }
        
        GameMainUI.Instance.OrdersUI.SetActive(false);
    }

    /// <summary>
    /// Fills the order header. Sector 6 gets a fixed date string and its own locations. Other
    /// sectors build the date as month = 5 + GameMonths and day = 1 + GameDays; for example,
    /// GameMonths 1 and GameDays 0 give month 6 and day 1 before the year suffix.
    /// </summary>
    private void SetOrderPlaceTime()
    {
        SetOfficerNameAndRank();
        if(WarManager.Instance.ActiveSector != 6)
        {
            FromOrdersUI.OrderDateText.text = ((5 + TimeManager.Instance.GameMonths).ToString() + "." + (1 + TimeManager.Instance.GameDays).ToString() + ".1863.");
            if(GameManager.Instance.UnionFaction == false)
            {
                FromOrdersUI.OrderLocationText.text = "Army of Mississippi, 1st Division, H.Q.";
            }
            else
            {
                FromOrdersUI.OrderLocationText.text = "Army of the Tennessee, IX Corps, H.Q.";
            }
        }
        else
        {
            FromOrdersUI.OrderDateText.text = ("4.29.1863.");
            if (GameManager.Instance.UnionFaction == false)
            {
                FromOrdersUI.OrderLocationText.text = "Army of Mississippi, Bowen's Div., H.Q.";
            }
            else
            {
                FromOrdersUI.OrderLocationText.text = "The Mississippi River Squadron, H.Q.";
            }
        }
        
    }

    /// <summary>
    /// Uses the same date formula as the land header but ignores the sector. It does not set the
    /// officer name or rank, so those fields keep what the last land order wrote.
    /// </summary>
    private void SetOrderPlaceTimeNavy()
    {
        FromOrdersUI.OrderDateText.text = ((5 + TimeManager.Instance.GameMonths).ToString() + "." + (1 + TimeManager.Instance.GameDays).ToString() + ".1863.");
        if (GameManager.Instance.UnionFaction == false)
        {
            FromOrdersUI.OrderLocationText.text = "Confederate States Navy, H.Q.";
        }
        else
        {
            FromOrdersUI.OrderLocationText.text = "The Mississippi River Squadron, H.Q.";
        }
    }

    /// <summary>
    /// Sectors 6 and 1 share the same Union signer; all other sectors share a different pair of
    /// signers.
    /// </summary>
    private void SetOfficerNameAndRank()
    {
        if (WarManager.Instance.ActiveSector == 6)
        {
            if(GameManager.Instance.UnionFaction == true)
            {
                FromOrdersUI.RankOfOfficerText.text = "Rear Admiral,";
                FromOrdersUI.OfficerNameText.text = "David D. Porter.";
            }
            else
            {
                FromOrdersUI.RankOfOfficerText.text = "Brigadier General,";
                FromOrdersUI.OfficerNameText.text = "John S. Bowen.";
            }
        }
        else if (WarManager.Instance.ActiveSector == 1)
        {
            if (GameManager.Instance.UnionFaction == true)
            {
                FromOrdersUI.RankOfOfficerText.text = "Rear Admiral,";
                FromOrdersUI.OfficerNameText.text = "David D. Porter.";
            }
            else
            {
                FromOrdersUI.RankOfOfficerText.text = "Brigadier General,";
                FromOrdersUI.OfficerNameText.text = "Martin. L. Smith.";
            }
        }
        else
        {
            if (GameManager.Instance.UnionFaction == true)
            {
                FromOrdersUI.RankOfOfficerText.text = "Brigadier General,";
                FromOrdersUI.OfficerNameText.text = "Jacob G. Lauman";
            }
            else
            {
                FromOrdersUI.RankOfOfficerText.text = "Brigadier General,";
                FromOrdersUI.OfficerNameText.text = "Seth M. Barton.";
            }
        }
    }

    /// <summary>
    /// Sets up an attack order of type 1 on a stronghold. The target must carry a
    /// StrongpointControl for its name.
    /// </summary>
    public void IssueAttackOrder(GameObject target)
    {
        OrderRead = false;
        OrderStanding = true;
        OrderType = 1;
        OrderTimeCounter = 0;
        MaxOrderRuntime = 240;
        SetOrderPlaceTime();
        TargetName = target.GetComponent<StrongpointControl>().StrongholdName;
        // The integer overload of Random.Range excludes its upper bound, so t is 0, 1 or 2 and
        // exactly one intro branch runs.
        int t = Random.Range(0, 3);
        int i = Random.Range(0, 3);
        if(t == 0)
        {
            IntroText = AttackOrderText1a;
        }
        else if (t == 1)
        {
            IntroText = AttackOrderText1b;
        }
        else if (t == 2)
        {
            IntroText = AttackOrderText1c;
        }
        MidText = AttackOrderTextRiskMax;
        EndText = string.Empty;
        PostText = string.Empty;
        // The body always takes the maximum-risk ending and the standby suffix, for example the
        // intro, the stronghold name, ", and capture it at all cost." and then " Standby for
        // signal to launch assault."
        FromOrdersUI.OrderMainText.text = IntroText + TargetName + MidText + EndText + PlannedAttackText;
        GameMainUI.Instance.OrdersUI.SetActive(true);
    }

    /// <summary>
    /// Sets the same state as an attack order, also type 1, but uses counter-attack intros and ends
    /// with the execute-at-once suffix instead of the standby one.
    /// </summary>
    public void IssueCounterAttackOrder(GameObject target)
    {
        OrderRead = false;
        OrderStanding = true;
        OrderType = 1;
        OrderTimeCounter = 0;
        MaxOrderRuntime = 240;
        SetOrderPlaceTime();
        TargetName = target.GetComponent<StrongpointControl>().StrongholdName;
        int t = Random.Range(0, 3);
        int i = Random.Range(0, 3);
        if (t == 0)
        {
            IntroText = CounterAttackOrderText1a;
        }
        else if (t == 1)
        {
            IntroText = CounterAttackOrderText1b;
        }
        else if (t == 2)
        {
            IntroText = CounterAttackOrderText1c;
        }
        MidText = AttackOrderTextRiskMax;
        EndText = string.Empty;
        PostText = string.Empty;
        FromOrdersUI.OrderMainText.text = IntroText + TargetName + MidText + EndText + AttackNowText;
        GameMainUI.Instance.OrdersUI.SetActive(true);
    }

    /// <summary>
    /// Grants 100 experience and re-evaluates rank after the reset. Unlike the defend path, it does
    /// not raise OrdersCompleted.
    /// </summary>
    public void AttackOrderComplete()
    {
        ResetOrder();
        SkillManager.Instance.Xp += 100;
        SkillManager.Instance.UpdateRank();
        QuickTextUI.Instance.SetHeadlineText("Attack order completed!");
        GameMainUI.Instance.OrdersUI.SetActive(false);
        SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleTheRecall, 0.25f, 1f);
    }

    /// <summary>
    /// Cancels the standing order with no experience; the headline names the player's own faction
    /// as retreating.
    /// </summary>
    public void AttackStopRetreatOrder() 
    {
        ResetOrder();
        if(GameManager.Instance.UnionFaction == false)
        {
            QuickTextUI.Instance.SetHeadlineText("CSA forces in retreat!");
        }
        else
        {
            QuickTextUI.Instance.SetHeadlineText("Union forces in retreat!");
        }
        
        GameMainUI.Instance.OrdersUI.SetActive(false);
        SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleRetreat, 0.25f, 1f);
    }

    /// <summary>
    /// Sets up a defend order of type 2. The closing line warns of an attack by the opposing side,
    /// so a Confederate player is told a Union attack is imminent and the reverse.
    /// </summary>
    public void IssueDefendOrder(GameObject target)
    {
        OrderRead = false;
        OrderStanding = true;
        OrderType = 2;
        OrderTimeCounter = 0;
        MaxOrderRuntime = 240;
        SetOrderPlaceTime();
        TargetName = target.GetComponent<StrongpointControl>().StrongholdName;
        int t = Random.Range(0, 3);
        if (t == 0)
        {
            IntroText = DefendOrderTextIntro1a;
        }
        else if (t == 1)
        {
            IntroText = DefendOrderTextIntro1b;
        }
        else if (t == 2)
        {
            IntroText = DefendOrderTextIntro1c;
        }
        MidText = DefendOrderTextRiskMax;
        EndText = string.Empty;
        if (GameManager.Instance.UnionFaction == false)
        {
            PostText = DefendOrderCSATextEnd;
        }
        else
        {
            PostText = DefendOrderUnionTextEnd;
        }
        FromOrdersUI.OrderMainText.text = IntroText + TargetName + MidText +  EndText + PostText;
        GameMainUI.Instance.OrdersUI.SetActive(true);
    }

    /// <summary>
    /// Counts the completion before resetting. The reward depends on AtDefendStronghold: 100
    /// experience when true, otherwise 25.
    /// </summary>
    public void DefendOrderComplete()
    {
        PlayerStats.Instance.OrdersCompleted++;
        ResetOrder();
        if (AtDefendStronghold == true)
        {
            SkillManager.Instance.Xp += 100;
            SkillManager.Instance.UpdateRank();
        }
        else
        {
            SkillManager.Instance.Xp += 25;
            SkillManager.Instance.UpdateRank();
        }
        QuickTextUI.Instance.SetHeadlineText("Defend order completed!");
        GameMainUI.Instance.OrdersUI.SetActive(false);
        SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleTheRecall, 0.25f, 1f);
    }

    /// <summary>
    /// Only resets the order, with no experience, headline or sound.
    /// </summary>
    public void DefendOrderFailed()
    {
        ResetOrder();
    }

    /// <summary>
    /// Sets up a transfer within the current sector as type 3 with a 180 runtime; the body ends by
    /// promising further orders on arrival.
    /// </summary>
    public void IssueTransferOrderSameSector(GameObject target)
    {
        OrderRead = false;
        OrderStanding = true;
        OrderType = 3;
        OrderTimeCounter = 0;
        MaxOrderRuntime = 180;
        SetOrderPlaceTime();
        TargetName = target.GetComponent<StrongpointControl>().StrongholdName;
        int t = Random.Range(0, 3);
        int i = Random.Range(0, 3);
        int q = Random.Range(0, 3);
        if (t == 0)
        {
            IntroText = SectorTransferOrderText1a;
        }
        else if (t == 1)
        {
            IntroText = SectorTransferOrderText1b;
        }
        else if (t == 2)
        {
            IntroText = SectorTransferOrderText1c;
        }
        MidText = string.Empty;
        EndText = ". ";
        PostText = "Further orders will be issued on arrival.";
        FromOrdersUI.OrderMainText.text = IntroText + TargetName + MidText + EndText + PostText;
        GameMainUI.Instance.OrdersUI.SetActive(true);
    }

    /// <summary>
    /// Hides the panel, resets the order and grants 50 experience.
    /// </summary>
    public void TransferOrderSameSectorComplete()
    {
        GameMainUI.Instance.OrdersUI.SetActive(false);
        ResetOrder();
        QuickTextUI.Instance.SetHeadlineText("Redeployment completed.");
        SkillManager.Instance.Xp += 50;
        SkillManager.Instance.UpdateRank();
        SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleTheRecall, 0.25f, 1f);
    }

    /// <summary>
    /// Uses the same type 3 as a same-sector transfer but sets a 360 runtime and new-sector intro
    /// phrases.
    /// </summary>
    public void IssueTransferOrderNewSector(GameObject target)
    {
        OrderRead = false;
        OrderStanding = true;
        OrderType = 3;
        OrderTimeCounter = 0;
        MaxOrderRuntime = 360;
        SetOrderPlaceTime();
        TargetName = target.GetComponent<StrongpointControl>().StrongholdName;
        int t = Random.Range(0, 3);
        int i = Random.Range(0, 3);
        int q = Random.Range(0, 3);
        if (t == 0)
        {
            IntroText = NewSectorTransferOrderText1a;
        }
        else if (t == 1)
        {
            IntroText = NewSectorTransferOrderText1b;
        }
        else if (t == 2)
        {
            IntroText = NewSectorTransferOrderText1c;
        }
        MidText = string.Empty;
        EndText = ". ";
        PostText = "Further orders will be given at the new sector.";
        FromOrdersUI.OrderMainText.text = IntroText + TargetName + MidText + EndText + PostText;
        GameMainUI.Instance.OrdersUI.SetActive(true);
    }

    /// <summary>
    /// Grants 100 experience; unlike the other completions, it plays no bugle.
    /// </summary>
    public void TransferOrderNewSectorComplete()
    {
        GameMainUI.Instance.OrdersUI.SetActive(false);
        ResetOrder();
        QuickTextUI.Instance.SetHeadlineText("Sector transfer completed.");
        SkillManager.Instance.Xp += 100;
        SkillManager.Instance.UpdateRank();
    }

    /// <summary>
    /// Sets up a naval attack of type 6. The target must carry an IroncladControl for its ship
    /// name, and the intro set follows the player's faction.
    /// </summary>
    public void IssueNavalMapNavyAttackOrder(GameObject target)
    {
        OrderRead = false;
        OrderStanding = true;
        OrderType = 6;
        OrderTimeCounter = 0;
        MaxOrderRuntime = 360;
        SetOrderPlaceTimeNavy();
        TargetName = target.GetComponent<IroncladControl>().ShipName;
        int t = Random.Range(0, 3);
        int i = Random.Range(0, 3);
        if(GameManager.Instance.UnionFaction == false)
        {
            if (t == 0)
            {
                IntroText = NavalAttackOrderCSNText1a;
            }
            else if (t == 1)
            {
                IntroText = NavalAttackOrderCSNText1b;
            }
            else if (t == 2)
            {
                IntroText = NavalAttackOrderCSNText1c;
            }
        }
        else
        {
            if (t == 0)
            {
                IntroText = NavalAttackOrderUnionText1a;
            }
            else if (t == 1)
            {
                IntroText = NavalAttackOrderUnionText1b;
            }
            else if (t == 2)
            {
                IntroText = NavalAttackOrderUnionText1c;
            }
        }
        MidText = string.Empty;
        EndText = string.Empty;
        PostText = string.Empty;
        // The naval body skips MidText, EndText and PostText and appends the naval maximum-risk
        // ending straight after the ship name.
        FromOrdersUI.OrderMainText.text = IntroText + TargetName + NavalAttackOrderTextRiskMax;
        GameMainUI.Instance.OrdersUI.SetActive(true);
        // Resets the order 300 seconds later unless it has been reset before then.
        Invoke("CancelNavyOrder", 300);
    }

    /// <summary>
    /// It is called through the string passed to Invoke and CancelInvoke, so renaming it breaks
    /// both calls silently.
    /// </summary>
    private void CancelNavyOrder()
    {
        ResetOrder();
    }

    /// <summary>
    /// Sets up a report-to-HQ order of type 5. Only division 1 sets TargetName; any other number
    /// leaves the name from the previous order.
    /// </summary>
    public void IssueReportToHqOrder(int divisionnr)
    {
        OrderRead = false;
        OrderStanding = true;
        OrderType = 5;
        OrderTimeCounter = 0;
        MaxOrderRuntime = 180;
        SetOrderPlaceTime();
        if(divisionnr == 1)
        {
            if(GameManager.Instance.UnionFaction == false)
            {
                TargetName = "H.Q. of Division 1";
            }
            else
            {
                TargetName = "H.Q. of IX Corps";
            }
        }

        IntroText = ReportToHqOrderText1a;

        MidText = " immediately";
        EndText = ". ";
        PostText = string.Empty;
        FromOrdersUI.OrderMainText.text = IntroText + TargetName + MidText + EndText + PostText;
        GameMainUI.Instance.OrdersUI.SetActive(true);
    }

    /// <summary>
    /// Writes the loss counts for the active sector, indexing each array with ActiveSector - 1 so
    /// that sector 1 reads index 0 and sector 6 reads index 5. It also writes the daily production
    /// line, then sets the latch and shows the report panel and its button.
    /// </summary>
    public void CasualtyReport()
    {
        ConfederateReportText.text = "Confederate losses: \n Inf.: " + WarManager.Instance.ConfederateSectorDeathsInf[WarManager.Instance.ActiveSector-1] + ", Cav.: " + WarManager.Instance.ConfederateSectorDeathsCav[WarManager.Instance.ActiveSector-1] + ", Art.: " + WarManager.Instance.ConfederateSectorDeathsArt[WarManager.Instance.ActiveSector-1];
        UnionReportText.text = "Union losses: \n Inf.: " + WarManager.Instance.UnionSectorDeathsInf[WarManager.Instance.ActiveSector-1] + ", Cav.: " + WarManager.Instance.UnionSectorDeathsCav[WarManager.Instance.ActiveSector-1] + ", Art.: " + WarManager.Instance.UnionSectorDeathsArt[WarManager.Instance.ActiveSector-1];
        GameMainUI.Instance.DailyResourceProductionText.text = "Daily Resource Production: \n Cotton: " + ResManager.Instance.CottonProductionDaily + "  Wood: " + ResManager.Instance.WoodProductionDaily + "  Iron: " + ResManager.Instance.IronProductionDaily;
        CasualtyReportSet = true;
        GameMainUI.Instance.ReportsUI.SetActive(true);
        GameMainUI.Instance.ReportButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Polls the game clock once per real second for the rest of the component's life.
    /// </summary>
    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            if (TimeManager.Instance.GameHours == 5)
            {
                if (CasualtyReportSet == false)
                {
                    // Resource production runs just before the report, and only on the first poll
                    // of hour 5 because the latch is set inside CasualtyReport.
                    ResManager.Instance.ResourceProduction();
                    CasualtyReport();
                }
            }
            else if (TimeManager.Instance.GameHours == 4)
            {
                // Re-arms the report, so it fires once for each pass through hour 4 and then hour
                // 5.
                CasualtyReportSet = false;
            }


        }

    }


    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Starts the coroutine by its name string, so renaming MainTimer stops the daily report.
        StartCoroutine("MainTimer");
    }

}

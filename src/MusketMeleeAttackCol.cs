/*
 * Applies a melee hit to whichever tagged soldier the attached collider touches. Each SoldierS or
 * SoldierN hit removes 50 health and announces the soldier as wounded or killed. A kill schedules
 * a delayed skill roll on the shared SkillManager: NegativeSkillGain for a SoldierS and SkillGain
 * for a SoldierN, whatever faction the player is on.
 */
using UnityEngine;

public class MusketMeleeAttackCol : MonoBehaviour
{
    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "SoldierS")
        {
            col.gameObject.GetComponent<HumanStats>().Health -= 50;
            if (col.gameObject.GetComponent<HumanStats>().Health > 0)
            {
                QuickTextUI.Instance.SetText("Confederate Soldier Wounded!");
            }
            else
            {
                // Only a soldier whose Dead flag is still false gets SoldierDeath, the kill text
                // and a skill roll; repeated contact with a downed body only keeps lowering
                // Health.
                if (!col.gameObject.GetComponent<SoldierMotor>().Dead)
                {
                    col.gameObject.GetComponent<SoldierMotor>().SoldierDeath();
                    QuickTextUI.Instance.SetText("Confederate Soldier Killed!");
                    // Invoke looks the method up by name and runs it 1 s later, so the string must
                    // match the method exactly.
                    Invoke("NegativeSkillGain", 1f);
                }
            }

        }
        else if (col.gameObject.tag == "SoldierN")
        {
            col.gameObject.GetComponent<HumanStats>().Health -= 50;
            if (col.gameObject.GetComponent<HumanStats>().Health > 0)
            {
                QuickTextUI.Instance.SetText("Union Soldier Wounded!");
            }
            else
            {
                if (!col.gameObject.GetComponent<SoldierMotor>().Dead)
                {
                    col.gameObject.GetComponent<SoldierMotor>().SoldierDeath();
                    QuickTextUI.Instance.SetText("Union Soldier Killed!");
                    Invoke("SkillGain", 1f);
                }
            }
        }
    }

    /// <summary>
    /// Each branch draws a fresh Random.value. With SkillGainFraction 0.1, Musket rises with chance
    /// 0.15, Patriotism with 0.85 × 0.3 = 0.255, and Reputation the rest of the time (0.595). Xp
    /// rises by 10 before any roll.
    /// </summary>
    private void SkillGain()
    {
        SkillManager.Instance.Xp += 10;
        if (Random.value < SkillManager.Instance.SkillGainFraction * 1.5f)
        {
            SkillManager.Instance.Musket += SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Musket skill+");
        }
        else if (Random.value < SkillManager.Instance.SkillGainFraction * 3)
        {
            SkillManager.Instance.Patriotism += SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Patriotism skill+");
        }
        else
        {
            SkillManager.Instance.Reputation += SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Reputation+");
        }
    }

    /// <summary>
    /// Same two fresh draws as SkillGain. With SkillGainFraction 0.1, Reputation drops with chance
    /// 0.15, Patriotism with 0.85 × 0.15 ≈ 0.128, and nothing changes otherwise.
    /// </summary>
    private void NegativeSkillGain()
    {
        if (Random.value < SkillManager.Instance.SkillGainFraction * 1.5f)
        {
            SkillManager.Instance.Reputation -= SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Reputaion-");
        }
        else if (Random.value < SkillManager.Instance.SkillGainFraction * 1.5f)
        {
            SkillManager.Instance.Patriotism -= SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Patriotism-");
        }
    }


    void Start()
    {

    }
}

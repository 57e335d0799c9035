/*
 * Click handlers for the build menu that choose what BuildManager will place next and switch the
 * tool and build panels on GameMainUI. Each numbered button writes into BuildManager's shared
 * state: a number in ActivePrefabNumber, usually a prefab in ActivePrefab, and the Dig flag. It
 * then runs BuildBackButtonClick to close the menu. Several choices test GameManager.UnionFaction
 * to pick between two prefabs of one kind.
 */
using UnityEngine;

public class BuildUI : MonoBehaviour
{
    public static BuildUI Instance;

    /// <summary>
    /// Hands over to BuildManager.Build; nothing is chosen or checked here.
    /// </summary>
    public void BuildMainButtonClick()
    {
        BuildManager.Instance.Build();
    }

    /// <summary>
    /// Opens the build panel and hides the build button, the build type button, the tool button and
    /// the tool menu, so only the build choices are on screen; BuildBackButtonClick undoes exactly
    /// these five switches.
    /// </summary>
    public void BuildTypeButtonClick()
    {
        GameMainUI.Instance.BuildUI.SetActive(true);
        GameMainUI.Instance.BuildButton.gameObject.SetActive(false);
        GameMainUI.Instance.BuildTypeTButton.gameObject.SetActive(false);
        GameMainUI.Instance.ToolButton.SetActive(false);
        GameMainUI.Instance.ToolMenuUI.SetActive(false);
    }

    /// <summary>
    /// Reverses BuildTypeButtonClick's five panel switches. Every numbered button calls it last, so
    /// picking an item also closes the menu and returns to the tool view.
    /// </summary>
    public void BuildBackButtonClick()
    {
        GameMainUI.Instance.BuildUI.SetActive(false);
        GameMainUI.Instance.ToolButton.SetActive(true);
        GameMainUI.Instance.ToolMenuUI.SetActive(true);
        GameMainUI.Instance.BuildButton.gameObject.SetActive(true);
        GameMainUI.Instance.BuildTypeTButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Numbered buttons share one shape: ActivePrefabNumber takes the button's number, ActivePrefab
    /// takes the matching BuildManager prefab, and Dig is cleared so any earlier digging mode is
    /// switched off. For example, button 3 leaves ActivePrefabNumber 3, ActivePrefab Gabion and Dig
    /// false.
    /// </summary>
    public void BuildButton1Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 1;
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.Barricade;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton2Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 2;
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.Cottonbale;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton3Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 3;
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.Gabion;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton4Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 4;
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.FenceRailLink;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    /// <summary>
    /// Digging is chosen by number and by setting Dig. ActivePrefab is not assigned, so it keeps
    /// the prefab from the last button that set one.
    /// </summary>
    public void BuildButton5Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 5;
        BuildManager.Instance.Dig = true;
        BuildBackButtonClick();
    }

    /// <summary>
    /// Like buttons 5 and 7, this sets only the number and clears Dig; ActivePrefab stays whatever
    /// an earlier button left in it.
    /// </summary>
    public void BuildButton6Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 6;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton7Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 7;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    /// <summary>
    /// Buttons 8 to 13, 15 and 16 each map straight to a single BuildManager prefab field with no
    /// faction test.
    /// </summary>
    public void BuildButton8Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 8;
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.BlockHouse;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton9Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 9;
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.NapoleonCannon;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton10Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 10;
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.ThreeInch;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton11Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 11;
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.Parrott;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton12Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 12;
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.Howitzer;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton13Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 13;
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.Pounder42Gun;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    /// <summary>
    /// UnionFaction picks the prefab: false gives DahlgrenCSA, true gives DahlgrenUnion.
    /// ActivePrefabNumber is 14 either way, so the number alone does not tell the two apart.
    /// </summary>
    public void BuildButton14Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 14;

        if(GameManager.Instance.UnionFaction == false)
        {
            BuildManager.Instance.ActivePrefab = BuildManager.Instance.DahlgrenCSA;
        }
        else
        {
            BuildManager.Instance.ActivePrefab = BuildManager.Instance.DahlgrenUnion;
        }
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton15Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 15;
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.Mortar;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton16Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 16;
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.Gatling;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    /// <summary>
    /// The flatboat prefab comes from NavyManager rather than BuildManager and has one version for
    /// both factions.
    /// </summary>
    public void BuildButton17Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 17;
        BuildManager.Instance.ActivePrefab = NavyManager.Instance.Flatboat;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    /// <summary>
    /// Buttons 18 to 21 draw from NavyManager and choose by faction as button 14 does: the CSN
    /// prefab when UnionFaction is false, the Union prefab when true. For example, a Union player
    /// pressing 20 gets SteamerUnionPrefab with number 20.
    /// </summary>
    public void BuildButton18Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 18;

        if (GameManager.Instance.UnionFaction == false)
        {
            BuildManager.Instance.ActivePrefab = NavyManager.Instance.GunboatCSNPrefab;
        }
        else
        {
            BuildManager.Instance.ActivePrefab = NavyManager.Instance.GunboatUnionPrefab;
        }

        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton19Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 19;

        if (GameManager.Instance.UnionFaction == false)
        {
            BuildManager.Instance.ActivePrefab = NavyManager.Instance.TorpedoBoatCSNPrefab;
        }
        else
        {
            BuildManager.Instance.ActivePrefab = NavyManager.Instance.TorpedoboatUnionPrefab;
        }

        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton20Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 20;

        if (GameManager.Instance.UnionFaction == false)
        {
            BuildManager.Instance.ActivePrefab = NavyManager.Instance.SteamerCSNPrefab;
        }
        else
        {
            BuildManager.Instance.ActivePrefab = NavyManager.Instance.SteamerUnionPrefab;
        }

        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton21Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 21;

        if (GameManager.Instance.UnionFaction == false)
        {
            BuildManager.Instance.ActivePrefab = NavyManager.Instance.IroncladCSNPrefab;
        }
        else
        {
            BuildManager.Instance.ActivePrefab = NavyManager.Instance.IroncladUnionPrefab;
        }

        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton22Click()
    {

    }

    public void BuildButton23Click()
    {
        
    }

    public void BuildButton24Click()
    {
        
    }

    /// <summary>
    /// Buttons 25 to 30 and 32 each set a single BuildManager prefab: Camp, OfficersTent, CampFire,
    /// FieldHospital, Base, LandMineCrate and Balloon.
    /// </summary>
    public void BuildButton25Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 25;
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.Camp;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton26Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 26;
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.OfficersTent;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton27Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 27;
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.CampFire;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton28Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 28;
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.FieldHospital;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton29Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 29;
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.Base;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton30Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 30;
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.LandMineCrate;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    /// <summary>
    /// Rockets split by faction like the Dahlgren at 14, with RocketCSA when UnionFaction is false
    /// and RocketUnion when true.
    /// </summary>
    public void BuildButton31Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 31;

        if (GameManager.Instance.UnionFaction == false)
        {
            BuildManager.Instance.ActivePrefab = BuildManager.Instance.RocketCSA;
        }
        else
        {
            BuildManager.Instance.ActivePrefab = BuildManager.Instance.RocketUnion;
        }

        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton32Click()
    {
        BuildManager.Instance.ActivePrefabNumber = 32;
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.Balloon;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    /// <summary>
    /// Stores this component in the static Instance so other scripts can call the handlers; if
    /// several BuildUI objects wake, the last one to run Awake wins.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

    }
}

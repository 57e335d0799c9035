/*
 * Drives the academy screens by turning GameObjects on and off, with no other state. The academy
 * screen swaps with the start menu's MainMenu, section pages swap with the academy landing page,
 * and inside the Weapons and Units sections a list page swaps with eight numbered detail pages.
 * Each "open" method shows one target and hides its parent, and each back method restores the
 * parent and hides every sibling at once. That way it does not matter which page was open.
 */
using UnityEngine;

public class AcademyUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it stays null until an AcademyUI has awoken; with more than one in a scene,
    /// the last to wake is kept.
    /// </summary>
    public static AcademyUI Instance;

    /// <summary>
    /// AcademyMenu is toggled against the start menu, while AcademyMain is the landing page that
    /// the seven section pages below replace.
    /// </summary>
    public GameObject AcademyMenu;
    public GameObject AcademyMain;
    public GameObject GuideUI;
    public GameObject MapUI;
    public GameObject HistoryUI;
    public GameObject WeaponsUI;
    public GameObject UnitsUI;
    public GameObject OrdersUI;
    public GameObject FortifyUI;

    /// <summary>
    /// UnitsMenu is the list page and UnitsMenu1 to UnitsMenu8 are the detail pages its buttons
    /// open; the weapons fields below follow the same pattern.
    /// </summary>
    public GameObject UnitsMenu;
    public GameObject UnitsMenu1;
    public GameObject UnitsMenu2;
    public GameObject UnitsMenu3;
    public GameObject UnitsMenu4;
    public GameObject UnitsMenu5;
    public GameObject UnitsMenu6;
    public GameObject UnitsMenu7;
    public GameObject UnitsMenu8;

    public GameObject WeaponsMenu;
    public GameObject WeaponsMenu1;
    public GameObject WeaponsMenu2;
    public GameObject WeaponsMenu3;
    public GameObject WeaponsMenu4;
    public GameObject WeaponsMenu5;
    public GameObject WeaponsMenu6;
    public GameObject WeaponsMenu7;
    public GameObject WeaponsMenu8;

    /// <summary>
    /// Needs StartMenuControl.Instance to be set; child pages keep their own active state, so the
    /// academy reopens on whatever page was last shown.
    /// </summary>
    public void AcademyButtonClick()
    {
        AcademyMenu.SetActive(true);
        StartMenuControl.Instance.MainMenu.SetActive(false);
    }

    /// <summary>
    /// Reverse of AcademyButtonClick: hides the whole academy and brings the start menu back.
    /// </summary>
    public void AcademyMainBackButtonClick()
    {
        AcademyMenu.SetActive(false);
        StartMenuControl.Instance.MainMenu.SetActive(true);
    }

    /// <summary>
    /// Returns to the academy main page and hides whichever page was open.
    /// </summary>
    public void AcademyBackButtonClick()
    {
        AcademyMain.SetActive(true);
        GuideUI.SetActive(false);
        WeaponsUI.SetActive(false);
        UnitsUI.SetActive(false);
        MapUI.SetActive(false);
        HistoryUI.SetActive(false);
        OrdersUI.SetActive(false);
        FortifyUI.SetActive(false);
    }

    /// <summary>
    /// Each section method below hides only the landing page and shows one page, relying on
    /// AcademyBackButtonClick to hide that page again.
    /// </summary>
    public void Guide()
    {
        AcademyMain.SetActive(false);
        GuideUI.SetActive(true);
    }

    public void Map()
    {
        AcademyMain.SetActive(false);
        MapUI.SetActive(true);
    }

    public void History()
    {
        AcademyMain.SetActive(false);
        HistoryUI.SetActive(true);
    }

    public void Weapons()
    {
        AcademyMain.SetActive(false);
        WeaponsUI.SetActive(true);
    }

    public void Units()
    {
        AcademyMain.SetActive(false);
        UnitsUI.SetActive(true);
    }

    public void Orders()
    {
        AcademyMain.SetActive(false);
        OrdersUI.SetActive(true);
    }

    public void Fortify()
    {
        AcademyMain.SetActive(false);
        FortifyUI.SetActive(true);
    }

    /// <summary>
    /// Restores the weapons list and hides all eight detail pages, so it works from whichever one
    /// is open.
    /// </summary>
    public void WeaponsBackButton()
    {
        WeaponsMenu.SetActive(true);
        WeaponsMenu1.SetActive(false);
        WeaponsMenu2.SetActive(false);
        WeaponsMenu3.SetActive(false);
        WeaponsMenu4.SetActive(false);
        WeaponsMenu5.SetActive(false);
        WeaponsMenu6.SetActive(false);
        WeaponsMenu7.SetActive(false);
        WeaponsMenu8.SetActive(false);
    }

    /// <summary>
    /// Each WeaponsButtonN hides the list and opens detail page N; for example WeaponsButton3 shows
    /// WeaponsMenu3, and WeaponsBackButton undoes it.
    /// </summary>
    public void WeaponsButton1()
    {
        WeaponsMenu.SetActive(false);
        WeaponsMenu1.SetActive(true);
    }

    public void WeaponsButton2()
    {
        WeaponsMenu.SetActive(false);
        WeaponsMenu2.SetActive(true);
    }

    public void WeaponsButton3()
    {
        WeaponsMenu.SetActive(false);
        WeaponsMenu3.SetActive(true);
    }

    public void WeaponsButton4()
    {
        WeaponsMenu.SetActive(false);
        WeaponsMenu4.SetActive(true);
    }

    public void WeaponsButton5()
    {
        WeaponsMenu.SetActive(false);
        WeaponsMenu5.SetActive(true);
    }

    public void WeaponsButton6()
    {
        WeaponsMenu.SetActive(false);
        WeaponsMenu6.SetActive(true);
    }

    public void WeaponsButton7()
    {
        WeaponsMenu.SetActive(false);
        WeaponsMenu7.SetActive(true);
    }

    public void WeaponsButton8()
    {
        WeaponsMenu.SetActive(false);
        WeaponsMenu8.SetActive(true);
    }

    /// <summary>
    /// Same pattern as WeaponsBackButton, for the units list and its eight pages.
    /// </summary>
    public void UnitsBackButton()
    {
        UnitsMenu.SetActive(true);
        UnitsMenu1.SetActive(false);
        UnitsMenu2.SetActive(false);
        UnitsMenu3.SetActive(false);
        UnitsMenu4.SetActive(false);
        UnitsMenu5.SetActive(false);
        UnitsMenu6.SetActive(false);
        UnitsMenu7.SetActive(false);
        UnitsMenu8.SetActive(false);
    }

    /// <summary>
    /// UnitsButtonN opens UnitsMenuN in place of the list; UnitsBackButton reverses any of them.
    /// </summary>
    public void UnitsButton1()
    {
        UnitsMenu.SetActive(false);
        UnitsMenu1.SetActive(true);
    }

    public void UnitsButton2()
    {
        UnitsMenu.SetActive(false);
        UnitsMenu2.SetActive(true);
    }

    public void UnitsButton3()
    {
        UnitsMenu.SetActive(false);
        UnitsMenu3.SetActive(true);
    }

    public void UnitsButton4()
    {
        UnitsMenu.SetActive(false);
        UnitsMenu4.SetActive(true);
    }

    public void UnitsButton5()
    {
        UnitsMenu.SetActive(false);
        UnitsMenu5.SetActive(true);
    }

    public void UnitsButton6()
    {
        UnitsMenu.SetActive(false);
        UnitsMenu6.SetActive(true);
    }

    public void UnitsButton7()
    {
        UnitsMenu.SetActive(false);
        UnitsMenu7.SetActive(true);
    }

    public void UnitsButton8()
    {
        UnitsMenu.SetActive(false);
        UnitsMenu8.SetActive(true);
    }

    /// <summary>
    /// Awake runs before any Start, so Start code can already read Instance.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

/*
 * Turns the player's build requests into spawned objects placed around the local player, charging
 * the wood, iron or cotton kept in ResManager. Build is the entry point: it either digs terrain or
 * picks a numbered BuildN method by name from ActivePrefabNumber. Each BuildN checks the resources
 * it needs, instantiates ActivePrefab near the player with the player's yaw, stores the result in
 * ActiveBuildObject and only then deducts the cost. On failure a short message goes to
 * QuickTextUI. Fence building also chains each new rail link onto the previous piece through
 * LastBuildObject, LineRotationY and SlopeAngle.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last BuildManager to wake is the one other scripts reach through
    /// this field.
    /// </summary>
    public static BuildManager Instance; // I want one BuildManager per guru locally
    /// <summary>
    /// Build reads only ActivePrefabNumber to choose a method, so this prefab has to be set to
    /// match that number before Build is called.
    /// </summary>
    public GameObject ActivePrefab; // The prefab that is sitting in the temporary build spot
    /// <summary>
    /// Overwritten by every successful build; BuildFence also reads it on its next call as the
    /// previous piece to chain from.
    /// </summary>
    public GameObject ActiveBuildObject; // The prefab being built
    /// <summary>
    /// Picks the method Build calls by name, for example 9 calls Build9 and 13 calls Build13.
    /// </summary>
    public int ActivePrefabNumber;
    public GameObject SlaveBaracksPrefab;
    public GameObject SlaveCabinPrefab;
    public GameObject BarnPrefab;
    public GameObject BarnTobaccoPrefab;
    public GameObject WindMillPrefab;
    public GameObject WaterTowerPrefab;

    // Building
    public bool Dig;
    public GameObject Barricade;
    public GameObject Cottonbale;
    public GameObject Gabion;
    public GameObject FenceRailLink;
    public GameObject Trench;
    public GameObject BlockHouse;
    public GameObject NapoleonCannon;
    public GameObject ThreeInch;
    public GameObject Parrott;
    public GameObject Howitzer;
    public GameObject Pounder42Gun;
    public GameObject DahlgrenCSA;
    public GameObject DahlgrenUnion;
    public GameObject Mortar;
    public GameObject Gatling;
    public GameObject Camp;
    public GameObject OfficersTent;
    public GameObject CampFire;
    public GameObject FieldHospital;
    public GameObject Base;
    public GameObject LandMineCrate;
    public GameObject RocketCSA;
    public GameObject RocketUnion;
    public GameObject Balloon;
    public GameObject TorpedoMineCSA;
    public GameObject TorpedoMineUnion;

    public List<GameObject> Barns = new List<GameObject>(); // A list of barns to count the amount in the game

    // This is how much it will cost in building resources to build certain prefabs
    private int BarricadeWoodCost = 5;
    private int CottonBaleCottonCost = 2;
    private int GabionWoodCost = 2;
    private int FenceWoodCost = 4;
    private int BlockHouseWoodCost = 20;
    private int NapoleonIronCost = 20;
    private int ThreeInchIronCost = 20;
    private int ParrottIronCost = 20;
    private int HowitzerIronCost = 20;
    /// <summary>
    /// Paired costs are checked together: a build goes ahead only when both stocks are at least
    /// their cost, and then both are deducted.
    /// </summary>
    private int Pounder42IronCost = 20, Pounder42WoodCost = 10;
    private int DahlgrenIronCost = 20, DahlgrenWoodCost = 10;
    private int MortarIronCost = 10, MortarWoodCost = 10;
    private int GatlingIronCost = 20;
    private int FlatBoatWoodCost = 20;
    private int GunboatWoodCost = 20, GunboatIronCost = 20;
    private int TorpedoWoodCost = 20, TorpedoIronCost = 20;
    private int SteamerWoodCost = 20, SteamerIronCost = 20;
    private int IroncladCSAWoodCost = 20, IroncladCSAIronCost = 20, IroncladUnionWoodCost = 20, IroncladUnionIronCost = 20;
    private int CampWoodCost = 5, CampCottonCost = 15;
    private int LandmineWoodCost = 5, LandmineIronCost = 5;
    private int RocketWoodCost = 5, RocketIronCost = 1;
    private int BalloonWoodCost = 20, BalloonCottonCost = 20;
    private int OfficersTentWoodCost = 10, OfficersTentCottonCost = 20;

    #region Line Building

    public List<GameObject> FenceSections = new List<GameObject>();
    private float BuildRotationY;
    /// <summary>
    /// Anchor for fence chaining; each new rail link is positioned relative to this object's
    /// position and forward axis.
    /// </summary>
    private GameObject LastBuildObject;
    /// <summary>
    /// Yaw the current fence line is heading along; it follows the player only while the player
    /// turns less than 30 degrees away from it.
    /// </summary>
    private float LineRotationY;
    public List<Vector3> heightpoints = new List<Vector3>();
    /// <summary>
    /// Kept between BuildFence calls, so if the downward raycast misses, the slope measured for the
    /// previous link is used again.
    /// </summary>
    private float SlopeAngle;
    private Vector3 BaseVector;
    public int ActiveLineNr;
    /// <summary>
    /// Reused hit buffer for the downward raycast in BuildFence.
    /// </summary>
    private RaycastHit RayHitDown;

    #endregion

    // Local things
    public void Build()
    {
        // When Dig is set, ActivePrefabNumber is ignored and every Build call digs the terrain
        // instead.
        if (!Dig)
        {
            // The 15 percent Engineering roll happens here, before the chosen BuildN checks
            // resources, so it is made whether or not that build then succeeds.
            if (Random.value < 0.15f)
            {
                SkillManager.Instance.Engineering += SkillManager.Instance.SkillGain;
                QuickTextUI.Instance.SetText("Engineering+");
            }
            // Calls the method whose name is "Build" plus the number, for example
            // ActivePrefabNumber 25 invokes Build25.
            Invoke("Build" + ActivePrefabNumber.ToString(), 0f);
        }
        else
        {
            // Digging costs no resources and gives no Engineering roll.
            Build5();
        }
    }

    /// <summary>
    /// Template for the single-resource builds: check the stock, spawn, then deduct, or show a
    /// message and change nothing.
    /// </summary>
    public void Build1() // Barricade
    {
        if (ResManager.Instance.Wood >= BarricadeWoodCost)
        {
            // transform.forward has length one, so the object appears one unit in front of the
            // player, rotated only around Y to the player's yaw.
            ActiveBuildObject = Instantiate(ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
            // Deducted after spawning; with 7 wood a barricade leaves 2, while with 4 wood only
            // the "Need more wood!" text appears.
            ResManager.Instance.Wood -= BarricadeWoodCost;
        }
        else
        {
            QuickTextUI.Instance.SetText("Need more wood!");
        }
    }

    public void Build2() // Cotton Bale
    {
        if (ResManager.Instance.Cotton >= CottonBaleCottonCost)
        {
            ActiveBuildObject = Instantiate(ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
            // With 3 cotton a bale leaves 1; with 1 cotton nothing is spawned.
            ResManager.Instance.Cotton -= CottonBaleCottonCost;
        }
        else
        {
            QuickTextUI.Instance.SetText("Need more cotton!");
        }
    }

    public void Build3() // Gabion
    {
        if (ResManager.Instance.Wood >= GabionWoodCost)
        {
            ActiveBuildObject = Instantiate(ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
            ResManager.Instance.Wood -= GabionWoodCost;
        }
        else
        {
            QuickTextUI.Instance.SetText("Need more wood!");
        }
    }

    public void Build4() // Fence
    {
        if (ResManager.Instance.Wood >= FenceWoodCost)
        {
            // BuildFence runs first and sets ActiveBuildObject to a rail link; the ActivePrefab
            // instance below then replaces it, so the next BuildFence call chains from that
            // instance.
            BuildFence();
            ActiveBuildObject = Instantiate(ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
            // The 4 wood is charged once for both the rail link and the prefab instance spawned in
            // this call.
            ResManager.Instance.Wood -= FenceWoodCost;
        }
        else
        {
            QuickTextUI.Instance.SetText("Need more wood!");
        }
    }

    public void Build5()
    {
        // Digs two units in front of the player on the main terrain, passing 1f as the third
        // argument.
        TerrainModManager.Instance.Dig(PlayerMotor.Instance.transform.position + (PlayerMotor.Instance.transform.forward * 2), TerrainModManager.Instance.TerrainMain, 1f);
        // The same point two units ahead is passed here before DigTextureChange, which receives
        // only the terrain.
        TerrainTextureMod.Instance.ConvertToTerrainInts(PlayerMotor.Instance.transform.position + (PlayerMotor.Instance.transform.forward * 2), TerrainModManager.Instance.TerrainMain);
        TerrainTextureMod.Instance.DigTextureChange(TerrainModManager.Instance.TerrainMain);
    }

    public void Build6()
    {
        
    }

    public void Build7()
    {
        
    }

    public void Build8() // Block House
    {
        if (ResManager.Instance.Wood >= BlockHouseWoodCost)
        {
            // Spawned at the player's own position raised 0.4 units along the player's up axis,
            // not in front of the player.
            ActiveBuildObject = Instantiate(ActivePrefab, PlayerMotor.Instance.transform.position + (PlayerMotor.Instance.transform.up * 0.4f), Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
            ResManager.Instance.Wood -= BlockHouseWoodCost;
        }
        else
        {
            QuickTextUI.Instance.SetText("Need more wood!");
        }
    }

    public void Build9() // Napoleon Cannon
    {
        if (ResManager.Instance.Iron >= NapoleonIronCost)
        {
            ActiveBuildObject = Instantiate(ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));

            // Faction 1 is set when the local player is not Union and 2 when Union; the prefab
            // must carry a CannonControl or GetComponent returns null here.
            if (!GameManager.Instance.UnionFaction)
            {
                ActiveBuildObject.GetComponent<CannonControl>().Faction = 1;
            }
            else
            {
                ActiveBuildObject.GetComponent<CannonControl>().Faction = 2;
            }


            ResManager.Instance.Iron -= NapoleonIronCost;
            // The Metallurgy roll sits inside the success branch, so it only happens after iron
            // has actually been spent.
            if (Random.value < 0.15f)
            {
                SkillManager.Instance.Metallurgy += SkillManager.Instance.SkillGain;
                QuickTextUI.Instance.SetText("Metallurgy+");
            }
        }
        else
        {
            QuickTextUI.Instance.SetText("Need more iron!");
        }
    }

    public void Build10() // Three Inch
    {
        if (ResManager.Instance.Iron >= ThreeInchIronCost)
        {
            ActiveBuildObject = Instantiate(ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));

            if (!GameManager.Instance.UnionFaction)
            {
                ActiveBuildObject.GetComponent<CannonControl>().Faction = 1;
            }
            else
            {
                ActiveBuildObject.GetComponent<CannonControl>().Faction = 2;
            }

            ResManager.Instance.Iron -= ThreeInchIronCost;
            if (Random.value < 0.15f)
            {
                SkillManager.Instance.Metallurgy += SkillManager.Instance.SkillGain;
                QuickTextUI.Instance.SetText("Metallurgy+");
            }
        }
        else
        {
            QuickTextUI.Instance.SetText("Need more iron!");
        }
    }

    public void Build11() // Parrott
    {
        if (ResManager.Instance.Iron >= ParrottIronCost)
        {
            ActiveBuildObject = Instantiate(ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));

            if (!GameManager.Instance.UnionFaction)
            {
                ActiveBuildObject.GetComponent<CannonControl>().Faction = 1;
            }
            else
            {
                ActiveBuildObject.GetComponent<CannonControl>().Faction = 2;
            }

            ResManager.Instance.Iron -= ParrottIronCost;
            if (Random.value < 0.15f)
            {
                SkillManager.Instance.Metallurgy += SkillManager.Instance.SkillGain;
                QuickTextUI.Instance.SetText("Metallurgy+");
            }
        }
        else
        {
            QuickTextUI.Instance.SetText("Need more iron!");
        }
    }

    public void Build12() // Howtizer
    {
        if (ResManager.Instance.Iron >= HowitzerIronCost)
        {
            ActiveBuildObject = Instantiate(ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));

            if (!GameManager.Instance.UnionFaction)
            {
                ActiveBuildObject.GetComponent<CannonControl>().Faction = 1;
            }
            else
            {
                ActiveBuildObject.GetComponent<CannonControl>().Faction = 2;
            }

            ResManager.Instance.Iron -= HowitzerIronCost;
            if (Random.value < 0.15f)
            {
                SkillManager.Instance.Metallurgy += SkillManager.Instance.SkillGain;
                QuickTextUI.Instance.SetText("Metallurgy+");
            }
        }
        else
        {
            QuickTextUI.Instance.SetText("Need more iron!");
        }
    }

    public void Build13() // Pounder 42 Gun
    {
        // Both checks must pass: with 15 wood and 25 iron the gun is built, leaving 5 wood and 5
        // iron; with 9 wood nothing is built.
        if (ResManager.Instance.Wood >= Pounder42WoodCost && ResManager.Instance.Iron >= Pounder42IronCost)
        {
            ActiveBuildObject = Instantiate(ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
            
            if (!GameManager.Instance.UnionFaction)
            {
                // This gun reads its faction from Gun42PounderControl rather than CannonControl.
                ActiveBuildObject.GetComponent<Gun42PounderControl>().Faction = 1;
            }
            else
            {
                ActiveBuildObject.GetComponent<Gun42PounderControl>().Faction = 2;
            }
            
            ResManager.Instance.Wood -= Pounder42WoodCost;
            ResManager.Instance.Iron -= Pounder42IronCost;
            if (Random.value < 0.15f)
            {
                SkillManager.Instance.Metallurgy += SkillManager.Instance.SkillGain;
                QuickTextUI.Instance.SetText("Metallurgy+");
            }
        }
        else
        {
            QuickTextUI.Instance.SetText("Resources needed!");
        }
    }

    public void Build14() // Dahlgren
    {
        if (ResManager.Instance.Wood >= DahlgrenWoodCost && ResManager.Instance.Iron >= DahlgrenIronCost)
        {
            ActiveBuildObject = Instantiate(ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
            ResManager.Instance.Wood -= DahlgrenWoodCost;
            ResManager.Instance.Iron -= DahlgrenIronCost;
            if (Random.value < 0.15f)
            {
                SkillManager.Instance.Metallurgy += SkillManager.Instance.SkillGain;
                QuickTextUI.Instance.SetText("Metallurgy+");
            }
        }
        else
        {
            QuickTextUI.Instance.SetText("Resources needed!");
        }
    }

    public void Build15() // Mortar
    {
        if (ResManager.Instance.Wood >= MortarWoodCost && ResManager.Instance.Iron >= MortarIronCost)
        {
            ActiveBuildObject = Instantiate(ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));

            if (!GameManager.Instance.UnionFaction)
            {
                // The mortar prefab carries MortarControl, which receives the faction here.
                ActiveBuildObject.GetComponent<MortarControl>().Faction = 1;
            }
            else
            {
                ActiveBuildObject.GetComponent<MortarControl>().Faction = 2;
            }

            ResManager.Instance.Wood -= MortarWoodCost;
            ResManager.Instance.Iron -= MortarIronCost;
            if (Random.value < 0.15f)
            {
                SkillManager.Instance.Metallurgy += SkillManager.Instance.SkillGain;
                QuickTextUI.Instance.SetText("Metallurgy+");
            }
        }
        else
        {
            QuickTextUI.Instance.SetText("Resources needed!");
        }
    }

    public void Build16() // Gatling Gun
    {
        if (ResManager.Instance.Iron >= GatlingIronCost)
        {
            ActiveBuildObject = Instantiate(ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
            
            if (!GameManager.Instance.UnionFaction)
            {
                // The Gatling prefab carries GatlingGunControl, which receives the faction here.
                ActiveBuildObject.GetComponent<GatlingGunControl>().Faction = 1;
            }
            else
            {
                ActiveBuildObject.GetComponent<GatlingGunControl>().Faction = 2;
            }

            ResManager.Instance.Iron -= GatlingIronCost;
            if (Random.value < 0.15f)
            {
                SkillManager.Instance.Metallurgy += SkillManager.Instance.SkillGain;
                QuickTextUI.Instance.SetText("Metallurgy+");
            }
        }
        else
        {
            QuickTextUI.Instance.SetText("Need more iron!");
        }
    }

    public void Build17() // Flat Boat
    {
        // Water builds are allowed only while the player stands at height 0 or below; any higher
        // position shows "Can not build here!" without touching resources.
        if (PlayerMotor.Instance.gameObject.transform.position.y <= 0f)
        {
            if (ResManager.Instance.Wood >= FlatBoatWoodCost)
            {
                // The boat is placed on the y = 0 plane, 40 units ahead of the player, whatever
                // the player's actual height.
                ActiveBuildObject = Instantiate(ActivePrefab, new Vector3(PlayerMotor.Instance.transform.position.x, 0f, PlayerMotor.Instance.transform.position.z) + PlayerMotor.Instance.transform.forward * 40f, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
                ResManager.Instance.Wood -= FlatBoatWoodCost;
            }
            else
            {
                QuickTextUI.Instance.SetText("Need more wood!");
            }
        }
        else
        {
            QuickTextUI.Instance.SetText("Can not build here!");
        }
    }

    public void Build18() // Gunboat
    {
        if (PlayerMotor.Instance.gameObject.transform.position.y <= 0f)
        {
            if (ResManager.Instance.Wood >= GunboatWoodCost && ResManager.Instance.Iron >= GunboatIronCost)
            {
                ActiveBuildObject = Instantiate(ActivePrefab, new Vector3(PlayerMotor.Instance.transform.position.x, 0f, PlayerMotor.Instance.transform.position.z) + PlayerMotor.Instance.transform.forward * 40f, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
                ResManager.Instance.Wood -= GunboatWoodCost;
                ResManager.Instance.Iron -= GunboatIronCost;
            }
            else
            {
                QuickTextUI.Instance.SetText("Resources needed!");
            }
        }
        else
        {
            QuickTextUI.Instance.SetText("Can not build here!");
        }
    }

    public void Build19() // Torpedo
    {
        if (PlayerMotor.Instance.gameObject.transform.position.y <= 0f)
        {
            if (ResManager.Instance.Wood >= TorpedoWoodCost && ResManager.Instance.Iron >= TorpedoIronCost)
            {
                ActiveBuildObject = Instantiate(ActivePrefab, new Vector3(PlayerMotor.Instance.transform.position.x, 0f, PlayerMotor.Instance.transform.position.z) + PlayerMotor.Instance.transform.forward * 40f, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
                ResManager.Instance.Wood -= TorpedoWoodCost;
                ResManager.Instance.Iron -= TorpedoIronCost;
            }
            else
            {
                QuickTextUI.Instance.SetText("Resources needed!");
            }
        }
        else
        {
            QuickTextUI.Instance.SetText("Can not build here!");
        }
    }

    public void Build20() // Steamer
    {
        if (PlayerMotor.Instance.gameObject.transform.position.y <= 0f)
        {
            if (ResManager.Instance.Wood >= SteamerWoodCost && ResManager.Instance.Iron >= SteamerIronCost)
            {
                ActiveBuildObject = Instantiate(ActivePrefab, new Vector3(PlayerMotor.Instance.transform.position.x, 0f, PlayerMotor.Instance.transform.position.z) + PlayerMotor.Instance.transform.forward * 40f, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
                ResManager.Instance.Wood -= SteamerWoodCost;
                ResManager.Instance.Iron -= SteamerIronCost;
            }
            else
            {
                QuickTextUI.Instance.SetText("Resources needed!");
            }
        }
        else
        {
            QuickTextUI.Instance.SetText("Can not build here!");
        }
    }

    public void Build21() // Ironclad
    {
        if (PlayerMotor.Instance.gameObject.transform.position.y <= 0f)
        {
            // The side decides which pair of Ironclad costs is checked and charged; each branch
            // spawns the same ActivePrefab.
            if (!GameManager.Instance.UnionFaction)
            {
                if (ResManager.Instance.Wood >= IroncladCSAWoodCost && ResManager.Instance.Iron >= IroncladCSAIronCost)
                {
                    ActiveBuildObject = Instantiate(ActivePrefab, new Vector3(PlayerMotor.Instance.transform.position.x, 0f, PlayerMotor.Instance.transform.position.z) + PlayerMotor.Instance.transform.forward * 40f, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
                    ResManager.Instance.Wood -= IroncladCSAWoodCost;
                    ResManager.Instance.Iron -= IroncladCSAIronCost;
                }
                else
                {
                    QuickTextUI.Instance.SetText("Resources needed!");
                }
            }
            else
            {
                if (ResManager.Instance.Wood >= IroncladUnionWoodCost && ResManager.Instance.Iron >= IroncladUnionIronCost)
                {
                    ActiveBuildObject = Instantiate(ActivePrefab, new Vector3(PlayerMotor.Instance.transform.position.x, 0f, PlayerMotor.Instance.transform.position.z) + PlayerMotor.Instance.transform.forward * 40f, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
                    ResManager.Instance.Wood -= IroncladUnionWoodCost;
                    ResManager.Instance.Iron -= IroncladUnionIronCost;
                }
                else
                {
                    QuickTextUI.Instance.SetText("Resources needed!");
                }
            }
        }
        else
        {
            QuickTextUI.Instance.SetText("Can not build here!");
        }
    }

    public void Build22()
    {
        
    }

    public void Build23()
    {
        
    }

    public void Build24()
    {
        
    }

    public void Build25() // Camp
    {
        if (ResManager.Instance.Wood >= CampWoodCost && ResManager.Instance.Cotton >= CampCottonCost)
        {
            // The camp is placed exactly at the player's position rather than in front of it.
            ActiveBuildObject = Instantiate(ActivePrefab, PlayerMotor.Instance.transform.position, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
            ResManager.Instance.Wood -= CampWoodCost;
            ResManager.Instance.Cotton -= CampCottonCost;

            // Health is raised before clamping: 70 becomes 120 and is then set to 100, while 40
            // becomes 90 and is left as it is.
            PlayerStats.Instance.Health += 50;
            PlayerStats.Instance.HealthBoost = true;
            if (PlayerStats.Instance.Health > 100) // Cap it at 100
            {
                PlayerStats.Instance.Health = 100;
            }
            // HealthUpdate is called after the clamp so it sees the final value.
            PlayerStats.Instance.HealthUpdate();
            QuickTextUI.Instance.SetText("Health regained");
        }
        else
        {
            QuickTextUI.Instance.SetText("Resources needed!");
        }

        // Banjo Playing Man
        if (!GameManager.Instance.UnionFaction)
        {
            // This spawn sits outside the resource check, so a banjo musician appears within two
            // units on X and Z of the player on every Build25 call, and it replaces
            // ActiveBuildObject.
            ActiveBuildObject = Instantiate(SoldierManager.Instance.MusicianBanjoSouth, PlayerMotor.Instance.transform.position + new Vector3(Random.Range(-2f, 2f), 0f, Random.Range(-2f, 2f)), Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
        }
        else
        {
            ActiveBuildObject = Instantiate(SoldierManager.Instance.MusicianBanjoNorth, PlayerMotor.Instance.transform.position + new Vector3(Random.Range(-2f, 2f), 0f, Random.Range(-2f, 2f)), Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
        }
    }

    public void Build26() // Officer's Tent
    {
        if (ResManager.Instance.Wood >= OfficersTentWoodCost && ResManager.Instance.Cotton >= OfficersTentCottonCost)
        {
            // Placed two units ahead, further out than most builds, at the player's yaw.
            ActiveBuildObject = Instantiate(ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward * 2, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
            ResManager.Instance.Wood -= OfficersTentWoodCost;
            ResManager.Instance.Cotton -= OfficersTentCottonCost;
        }
        else
        {
            QuickTextUI.Instance.SetText("Resources needed!");
        }
    }

    public void Build27()
    {
        
    }

    public void Build28()
    {
        
    }

    public void Build29()
    {
        
    }

    public void Build30() // Landmine
    {
        if (ResManager.Instance.Wood >= LandmineWoodCost && ResManager.Instance.Iron >= LandmineIronCost)
        {
            // With 6 wood and 6 iron a landmine leaves 1 of each.
            ActiveBuildObject = Instantiate(ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
            ResManager.Instance.Wood -= LandmineWoodCost;
            ResManager.Instance.Iron -= LandmineIronCost;
        }
        else
        {
            QuickTextUI.Instance.SetText("Resources needed!");
        }
    }
    public void Build31() // Rocket
    {
        if (ResManager.Instance.Wood >= RocketWoodCost && ResManager.Instance.Iron >= RocketIronCost)
        {
            // Costs 5 wood and 1 iron; with 5 wood and 0 iron nothing is built.
            ActiveBuildObject = Instantiate(ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
            ResManager.Instance.Wood -= RocketWoodCost;
            ResManager.Instance.Iron -= RocketIronCost;
        }
        else
        {
            QuickTextUI.Instance.SetText("Resources needed!");
        }
    }
    public void Build32()
    {
        // Wood and cotton must both reach 20 each.
        if (ResManager.Instance.Wood >= BalloonWoodCost && ResManager.Instance.Cotton >= BalloonCottonCost)
        {
            ActiveBuildObject = Instantiate(ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler(0f, PlayerMotor.RotationY, 0f));
            ResManager.Instance.Wood -= BalloonWoodCost;
            ResManager.Instance.Cotton -= BalloonCottonCost;
        }
        else
        {
            QuickTextUI.Instance.SetText("Resources needed!");
        }
    }
    /// <summary>
    /// Spawns one fence rail link and, when the player is within 6 units of the previous piece,
    /// snaps it 5.5 units along that piece's forward axis, so repeated calls lay a connected line.
    /// </summary>
    public void BuildFence()
    {
        // With a previous piece present it becomes the anchor; otherwise a new line begins and
        // takes the player's current yaw.
        if (ActiveBuildObject != null)
        {
            LastBuildObject = ActiveBuildObject;
        }
        else
        {
            LineRotationY = PlayerMotor.Instance.transform.eulerAngles.y;
        }

        // The link first appears at the player, pitched by the slope reported by PlayerMotor and
        // turned to the player's yaw.
        ActiveBuildObject = Instantiate(FenceRailLink, PlayerMotor.PlayerPos, Quaternion.Euler(-(90 - PlayerMotor.Instance.SlopeAngle), PlayerMotor.Instance.transform.eulerAngles.y, 0));
        // On the very first link there is nothing to chain to, so the link becomes its own anchor
        // and stays at the player.
        if (LastBuildObject == null)
        {
            LastBuildObject = ActiveBuildObject;
        }
        else
        {
            // Within 6 units the link is snapped onto the line; at 6 units or more it stays where
            // the player is and a new line direction starts.
            if ((PlayerMotor.PlayerPos - LastBuildObject.transform.position).magnitude < 6f)
            {
                // Casts 1.5 units down the link's own up axis to find the ground under it.
                if (Physics.Raycast(ActiveBuildObject.transform.position, -ActiveBuildObject.transform.up, out RayHitDown, 1.5f))
                {
                    // Angle between the ground normal and the link's flat forward direction; on
                    // level ground the normal is perpendicular to that direction, giving 90.
                    SlopeAngle = Vector3.Angle(RayHitDown.normal, new Vector3(ActiveBuildObject.transform.forward.x, 0, ActiveBuildObject.transform.forward.z));
                }

                // 5.5 units along the previous piece's forward axis, so each link starts where the
                // last one points.
                ActiveBuildObject.transform.position = LastBuildObject.transform.position + (LastBuildObject.transform.forward * 5.5f);

                if (Mathf.Abs(LineRotationY - PlayerMotor.Instance.transform.eulerAngles.y) < 30f)
                {
                    LineRotationY = PlayerMotor.Instance.transform.eulerAngles.y;
                }

                if (SlopeAngle != 0)
                {
                    // Pitch is 90 minus the measured angle, so level ground with 90 gives pitch 0
                    // and a 75 degree reading gives pitch 15.
                    ActiveBuildObject.transform.rotation = Quaternion.Euler(90 - SlopeAngle, LineRotationY, ActiveBuildObject.transform.rotation.z);
                }
                else
                {
                    // A zero slope reading falls back to an upright link at the line's yaw.
                    ActiveBuildObject.transform.rotation = Quaternion.Euler(0, LineRotationY, ActiveBuildObject.transform.rotation.z);
                }
            }
            else
            {
                // Too far from the previous piece: the line heading resets to the player's
                // rotation for the links that follow.
                LineRotationY = PlayerMotor.RotationY;
            }
        }
    }

    void Awake() 
    {
        Instance = this;
    }

    void Start() 
    {
        
    }
}

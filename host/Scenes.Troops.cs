// The troops' part of a sector's battlefield: soldier, officer, cavalry and formation prefabs, the camp panel,
// the player's command trigger, the soldier panels, and each side's troops by its forts in every sector of the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void BuildTroopParts(int buildIndex)
    {
        // The per-sector tallies, one entry per campaign sector.
        var war = Engine.Find<WarManager>();
        foreach (FieldInfo f in typeof(WarManager).GetFields().Where(f => f.FieldType == typeof(List<int>)))
            if (((List<int>)f.GetValue(war)).Count == 0) ((List<int>)f.GetValue(war)).AddRange(new int[12]);
        // The voices the soldiers pick from at random.
        var clips = Engine.Find<SoundClips>();
        foreach (FieldInfo f in typeof(SoundClips).GetFields().Where(f => f.FieldType == typeof(List<AudioClip>)))
            if (((List<AudioClip>)f.GetValue(clips)).Count == 0)
                ((List<AudioClip>)f.GetValue(clips)).AddRange(Enumerable.Range(0, 4).Select(i => new AudioClip { name = f.Name + i }));

        var bullet = Engine.Prefab(Bullet());
        var sm = Engine.Find<SoldierManager>();
        sm.ConfederateSoldierPrefab = sm.ConfederateSoldierPrefab ?? Engine.Prefab(Infantry("ConfederateSoldier", 1, bullet));
        sm.UnionSoldierPrefab = sm.UnionSoldierPrefab ?? Engine.Prefab(Infantry("UnionSoldier", 2, bullet));
        sm.SharpshooterSouthPrefab = sm.SharpshooterSouthPrefab ?? Engine.Prefab(Infantry("SharpshooterSouth", 1, bullet, sharpshooter: true));
        sm.SharpshooterNorthPrefab = sm.SharpshooterNorthPrefab ?? Engine.Prefab(Infantry("SharpshooterNorth", 2, bullet, sharpshooter: true));
        sm.OfficerSouthPrefab = sm.OfficerSouthPrefab ?? Engine.Prefab(Officer("OfficerSouth", 1, bullet));
        sm.OfficerNorthPrefab = sm.OfficerNorthPrefab ?? Engine.Prefab(Officer("OfficerNorth", 2, bullet));
        sm.FlagbearerSouthPrefab = sm.FlagbearerSouthPrefab ?? Engine.Prefab(Officer("FlagbearerSouth", 1, bullet, flag: true));
        sm.FlagbearerNorthPrefab = sm.FlagbearerNorthPrefab ?? Engine.Prefab(Officer("FlagbearerNorth", 2, bullet, flag: true));
        sm.ArtilleryOfficerSouthPrefab = sm.ArtilleryOfficerSouthPrefab ?? Engine.Prefab(Officer("ArtilleryOfficerSouth", 1, bullet, artillery: true));
        sm.ArtilleryOfficerNorthPrefab = sm.ArtilleryOfficerNorthPrefab ?? Engine.Prefab(Officer("ArtilleryOfficerNorth", 2, bullet, artillery: true));
        sm.ArtilleryPrivateSouthPrefab = sm.ArtilleryPrivateSouthPrefab ?? Engine.Prefab(Officer("ArtilleryPrivateSouth", 1, bullet, artillerist: true));
        sm.ArtilleryPrivateNorthPrefab = sm.ArtilleryPrivateNorthPrefab ?? Engine.Prefab(Officer("ArtilleryPrivateNorth", 2, bullet, artillerist: true));
        sm.MusicianBanjoSouth = sm.MusicianBanjoSouth ?? Engine.Prefab(Infantry("MusicianBanjoSouth", 1, bullet, musician: true));
        sm.MusicianBanjoNorth = sm.MusicianBanjoNorth ?? Engine.Prefab(Infantry("MusicianBanjoNorth", 2, bullet, musician: true));
        sm.CavalrySouthPrefab = sm.CavalrySouthPrefab ?? Engine.Prefab(Cavalry("CavalrySouth", 1, bullet, sm.ConfederateSoldierPrefab));
        sm.CavalryNorthPrefab = sm.CavalryNorthPrefab ?? Engine.Prefab(Cavalry("CavalryNorth", 2, bullet, sm.UnionSoldierPrefab));
        sm.CavalrySouthBlackPrefab = sm.CavalrySouthBlackPrefab ?? Engine.Prefab(Cavalry("CavalrySouthBlack", 1, bullet, sm.ConfederateSoldierPrefab));

        var formations = Engine.Find<FormationManager>();
        formations.FormationSPrefab = formations.FormationSPrefab ?? Engine.Prefab(Formation("FormationS", 1));
        formations.FormationNPrefab = formations.FormationNPrefab ?? Engine.Prefab(Formation("FormationN", 2));

        // The soldier, formation and guns' panels of the HUD, closed until troops or a gun come near.
        var hud = Engine.Find<GameMainUI>();
        foreach (string panel in new[] { "SoldierUI", "FormationUI", "FormationCommandUI", "FormationButton", "FormationCreateButton", "FormationLineButton",
                     "FormationColumnButton", "FlagBearerUI", "CavalryCallButton", "CannonUI", "MortarUI", "RocketUI", "GatlingGunUI" })
        {
            FieldInfo f = typeof(GameMainUI).GetField(panel);
            if (f.GetValue(hud) as GameObject == null) f.SetValue(hud, Closed(hud.transform, panel));
        }
        if (hud.CampUI == null)
        {
            hud.CampUI = Closed(hud.transform, "CampUI");
            var campUI = hud.CampUI.AddComponent<CampUI>();
            campUI.CampName = new GameObject("CampName").AddComponent<Text>();
            campUI.SoldierCount = new GameObject("SoldierCount").AddComponent<Text>();
            campUI.CampName.transform.SetParent(hud.CampUI.transform, false);
            campUI.SoldierCount.transform.SetParent(hud.CampUI.transform, false);
        }

        // The player's command range: its own trigger, so that only PlayerDetectCommand hears it.
        // A body of its own (kinematic) keeps the range's messages from the player's other scripts.
        var motor = Engine.Find<PlayerMotor>();
        if (motor.CommandDetectCol == null)
        {
            motor.CommandDetectCol = Part(motor.gameObject, "CommandDetectCol").AddComponent<SphereCollider>();
            motor.CommandDetectCol.isTrigger = true;
        }
        motor.CommandDetectCol.radius = 10f;
        GameObject command = motor.CommandDetectCol.gameObject;
        if (command.GetComponent<Rigidbody>() == null) command.AddComponent<Rigidbody>().isKinematic = true;
        if (command.GetComponent<PlayerDetectCommand>() == null)
        {
            command.AddComponent<PlayerDetectCommand>();
            UnityEngine.Object.Destroy(motor.GetComponent<PlayerDetectCommand>());
        }

        // Each side's troops by its forts, placed once the scene has woken.
        new GameObject("Armies").AddComponent<TroopSceneStart>();
    }

    /// <summary>
    /// What stands before each fort of a side (SoldierManager's prefab fields, "South" or "North" for the side): line
    /// infantry with an officer, a flag bearer, a musician and a sharpshooter before the first, a gun's crew before the
    /// second; the cavalry by its camp.
    /// </summary>
    static readonly string[][] FortTroops =
    {
        new[] { "Soldier", "Soldier", "Soldier", "Soldier", "Soldier", "OfficerSouth", "FlagbearerSouth", "MusicianBanjoSouth", "SharpshooterSouth" },
        new[] { "Soldier", "Soldier", "Soldier", "ArtilleryOfficerSouth", "ArtilleryPrivateSouth" },
    };
    const int Riders = 3;

    /// <summary>
    /// Once the scene is built: what the game sets only while it runs (the flag bearer near the player, the
    /// armies' objectives) starts empty, not as the stand-in objects WireAll gave those fields; and the soldiers
    /// the scene holds are placed, as copies of the prefabs, so their unset references stay unset: in each of the
    /// scene's sectors, each side's troops in a file before its forts, facing the enemy's, in that sector's folder.
    /// </summary>
    public class TroopSceneStart : MonoBehaviour
    {
        void Awake()
        {
            Unwire(PlayerStats.Instance, "FlagBearerNear");
            Unwire(ConfederacyStrategyManager.Instance, "ObjectivePrimary", "ObjectiveSecondary");
            Unwire(UnionStrategyManager.Instance, "ObjectivePrimary", "ObjectiveSecondary");
            SoldierManager sm = SoldierManager.Instance;
            foreach (SectorControl sector in Engine.FindAll<SectorControl>().ToList())
                for (int faction = 1; faction <= 2; faction++)
                {
                    Transform folder = SectorManager.Instance.SectorSoldiers[sector.SectorNr].transform;
                    string side = faction == 1 ? "South" : "North";
                    Quaternion facing = Quaternion.Euler(0, faction == 1 ? 90 : 270, 0);
                    List<GameObject> forts = ListOf(StrongholdManager.Instance, faction, sector.SectorNr);
                    for (int f = 0; f < FortTroops.Length; f++)
                        for (int i = 0; i < FortTroops[f].Length; i++)
                        {
                            string name = FortTroops[f][i] == "Soldier" ? (faction == 1 ? "ConfederateSoldier" : "UnionSoldier") : FortTroops[f][i].Replace("South", side);
                            var prefab = (GameObject)typeof(SoldierManager).GetField(name.StartsWith("Musician") ? name : name + "Prefab").GetValue(sm);
                            Place(prefab, forts[f].transform.position + facing * new Vector3(2f * i - FortTroops[f].Length, 0, 45), facing, folder, sector.SectorNr);
                        }
                    GameObject cavalryCamp = Engine.FindAll<StrongpointControl>().First(c => c.CavalryCamp && c.SectorNr == sector.SectorNr && c.Faction == faction).gameObject;
                    for (int i = 0; i < Riders; i++)
                        Place(faction == 1 ? sm.CavalrySouthPrefab : sm.CavalryNorthPrefab, cavalryCamp.transform.position + facing * new Vector3(4f * i - 4f, 0, 30), facing, folder, sector.SectorNr);
                }
        }

        static void Place(GameObject prefab, Vector3 position, Quaternion facing, Transform folder, int sector)
        {
            var go = UnityEngine.Object.Instantiate(prefab, position, facing);
            go.transform.SetParent(folder, true);
            if (go.GetComponent<SoldierMotor>() != null) go.GetComponent<SoldierMotor>().Sector = sector;
            else go.GetComponentInChildren<CavalryMotor>().Sector = sector;
        }
    }

    static void Unwire(Component c, params string[] fields)
    {
        foreach (string name in fields)
        {
            FieldInfo f = c.GetType().GetField(name);
            if (f.GetValue(c) is GameObject wired && wired != null && wired.name == name && wired.transform.parent == c.transform)
            {
                f.SetValue(c, null);
                UnityEngine.Object.Destroy(wired);
            }
        }
    }

    static GameObject Closed(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(false);
        return go;
    }

    static GameObject Part(GameObject parent, string name, Vector3 at = default)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = at;
        return go;
    }

    /// <summary>A trigger sphere on layer 2 (not in the way of line-of-sight rays).</summary>
    static SphereCollider Sensor(GameObject parent, string name, float radius, bool active)
    {
        var go = Part(parent, name);
        go.layer = 2;
        var sphere = go.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = radius;
        go.SetActive(active);
        return sphere;
    }

    /// <summary>What a unit finds only while it runs: left empty in the prefab.</summary>
    static readonly string[] RuntimeFields = { "FlagBearerNear", "CavalryFlagBearerToFollow", "TargetMain", "Stronghold", "CannonCrewPos", "HomeBarracks" };

    /// <summary>Empty GameObject fields get a child of that name; AudioSource and renderer fields a child carrying one.</summary>
    static void Fill(Component c)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.GetValue(c) is UnityEngine.Object o && o != null || RuntimeFields.Contains(f.Name)) continue;
            if (f.FieldType == typeof(GameObject)) f.SetValue(c, Part(c.gameObject, f.Name));
            else if (f.FieldType == typeof(AudioSource) || f.FieldType == typeof(MeshRenderer) || f.FieldType == typeof(SkinnedMeshRenderer) || f.FieldType == typeof(TrailRenderer))
                f.SetValue(c, Part(c.gameObject, f.Name).AddComponent(f.FieldType));
        }
    }

    static GameObject Bullet()
    {
        var go = new GameObject("MusketProjectile");
        // Heavy and straight: the stand-in steps without continuous collision, so a bullet flies at 40 m/s
        // (0.8 m a step, less than a soldier's width) and without drop, and still strikes what it is aimed at.
        var rb = go.AddComponent<Rigidbody>();
        rb.mass = 1f;
        rb.useGravity = false;
        go.AddComponent<SphereCollider>().radius = 0.1f;
        var p = go.AddComponent<MusketProjectile>();
        p.ProjectileRigidbody = rb;
        Fill(p);
        return go;
    }

    /// <summary>The parts every foot soldier and officer has: body, motor, controller, health, hands and weapons.</summary>
    static SoldierMotor Body(GameObject go, int faction)
    {
        go.tag = faction == 1 ? "SoldierS" : "SoldierN";
        var rb = go.AddComponent<Rigidbody>();
        rb.mass = 80f;
        rb.drag = 1f;
        rb.constraints = RigidbodyConstraints.FreezeRotation;
        var capsule = go.AddComponent<CapsuleCollider>();
        // The feet reach a little below the pivot, so a soldier on the ground stands just above the waterline (0).
        capsule.center = new Vector3(0, 0.85f, 0);
        capsule.radius = 0.4f;
        capsule.height = 1.8f;
        var motor = go.AddComponent<SoldierMotor>();
        motor.HumanRigidBody = rb;
        motor.HumanAnimator = go.AddComponent<Animator>();
        motor.Sector = 1;
        motor.Morale = 100f;
        motor.SpeedMultiplier = 1f;
        motor.RightHand = Part(go, "RightHand", new Vector3(0.3f, 1.3f, 0.2f));
        motor.LeftHand = Part(go, "LeftHand", new Vector3(-0.3f, 1.3f, 0.2f));
        motor.Musket = Part(motor.RightHand, "Musket");
        motor.Pistol = Part(motor.RightHand, "Pistol");
        motor.SoldierLOD1MeshRend = Part(go, "SoldierLOD1").AddComponent<MeshRenderer>();
        go.AddComponent<HumanStats>();
        return motor;
    }

    static GameObject Infantry(string name, int faction, GameObject bullet, bool musician = false, bool sharpshooter = false)
    {
        var go = new GameObject(name);
        SoldierMotor motor = Body(go, faction);
        motor.Musician = musician;
        motor.Sharpshooter = sharpshooter;
        var ai = go.AddComponent<SoldierAI>();
        var ctrl = go.AddComponent<SoldierCTRL>();
        motor.FromSoldierAI = ai;
        ai.FromSoldierMotor = ctrl.FromSoldierMotor = motor;
        ai.FromSoldierCTRL = ctrl;
        ctrl.FromSoldierAI = ai;
        ai.Faction = faction;
        ai.Union = faction == 2;
        ai.Grenades = 0;
        // Awake within 400 m of the player: the troops before the forts, some 300 m from the start, are in play from it.
        ai.DisableRange = ctrl.DisableRange = 400f;
        ai.DisableRangeVisible = ctrl.DisableRangeVisible = 600f;
        ai.MusketProjectilePrefab = bullet;
        ai.SoldierDetectCol = Sensor(go, "SoldierDetect", 45f, false);
        ai.SoldierDetect = ai.SoldierDetectCol.gameObject;
        ai.SoldierDetect.AddComponent<SoldierDetect>().FromSoldierAI = ai;
        ai.MusicianDetect = Sensor(go, "MusicianDetect", 12f, musician).gameObject;
        ai.MusicianDetect.AddComponent<MusicianDetect>().FromSoldierAI = ai;
        // The bayonet's reach, raised only in a charge.
        motor.BayonetDmgCol = Part(go, "BayonetDmgCol", new Vector3(0, 1.2f, 1.1f));
        motor.BayonetDmgCol.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 1.2f);
        motor.BayonetDmgCol.AddComponent<MusketBayonetAttackColNPC>().FromSoldierAI = ai;
        motor.BayonetDmgCol.SetActive(false);
        ai.DisplayStateText = Part(go, "DisplayStateText");
        ai.DisplayStateText.AddComponent<TextMesh>();
        Fill(motor);
        Fill(ai);
        foreach (GameObject off in new[] { ai.DisplayText, ai.DisplayStateText, ai.RammerTool, motor.MusketFireSmoke, motor.MusketFireParticles,
                     motor.MusketSmokeCloudParticles, motor.BloodSplatterParticles, motor.Saber, motor.Bayonet })
            off.SetActive(false);
        return go;
    }

    static GameObject Officer(string name, int faction, GameObject bullet, bool flag = false, bool artillery = false, bool artillerist = false)
    {
        var go = new GameObject(name);
        SoldierMotor motor = Body(go, faction);
        motor.Officer = true;
        motor.FlagBearer = flag;
        motor.Pistol.transform.SetParent(go.transform, false);
        motor.Pistol.transform.localPosition = new Vector3(0, 1.35f, 0.3f);
        motor.ArtilleryOfficer = artillery;
        motor.Artillerist = artillerist;
        go.AddComponent<OfficerMotor>();
        var ai = go.AddComponent<OfficerAI>();
        var ctrl = go.AddComponent<SoldierCTRL>();
        motor.FromOfficerAI = ai;
        ai.FromSoldierMotor = ctrl.FromSoldierMotor = motor;
        ai.FromSoldierCTRL = ctrl;
        ctrl.FromOfficerAI = ai;
        ai.Faction = faction;
        ai.Union = faction == 2;
        ai.DisableRange = ctrl.DisableRange = 400f;
        ai.DisableRangeVisible = ctrl.DisableRangeVisible = 600f;
        ai.MusketProjectilePrefab = bullet;
        ai.SoldierDetectCol = Sensor(go, "SoldierDetect", 50f, false);
        ai.SoldierDetect = ai.SoldierDetectCol.gameObject;
        ai.SoldierDetect.AddComponent<OfficerDetect>().FromOfficerAI = ai;
        ai.SaberDmgCol = Part(go, "SaberDmgCol", new Vector3(0, 1.2f, 1f));
        ai.SaberDmgCol.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 1.2f);
        ai.SaberDmgCol.AddComponent<SaberDmgColNPC>().FromOfficerAI = ai;
        ai.RammerToolDmgCol = Part(go, "RammerToolDmgCol", new Vector3(0, 1.2f, 1.2f));
        ai.RammerToolDmgCol.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 1.6f);
        ai.RammerToolDmgCol.AddComponent<RammerToolDmgCol>().FromOfficerAI = ai;
        if (flag) Sensor(go, "FlagBearerRange", 15f, true).gameObject.AddComponent<FlagBearerRangeDetect>().FromOfficerAI = ai;
        ai.DisplayStateText = Part(go, "DisplayStateText");
        ai.DisplayStateText.AddComponent<TextMesh>();
        Fill(motor);
        Fill(ai);
        foreach (GameObject off in new[] { ai.SaberDmgCol, ai.RammerToolDmgCol, ai.DisplayText, ai.DisplayStateText, motor.MusketFireSmoke, motor.MusketFireParticles,
                     motor.MusketSmokeCloudParticles, motor.BloodSplatterParticles, motor.Saber, motor.BayonetDmgCol })
            off.SetActive(false);
        return go;
    }

    /// <summary>A horse carrying its rider; the rider holds the AI, the detection sphere and the saber.</summary>
    static GameObject Cavalry(string name, int faction, GameObject bullet, GameObject infantry)
    {
        var horse = new GameObject(name) { tag = "Horse" };
        var horseBody = horse.AddComponent<Rigidbody>();
        horseBody.mass = 500f;
        horseBody.drag = 1.5f;
        horseBody.constraints = RigidbodyConstraints.FreezeRotation;
        var control = horse.AddComponent<HorseControl>();
        control.HorseRigidbody = horseBody;
        control.HorseAnimator = horse.AddComponent<Animator>();
        control.HorseBodyCol = horse.AddComponent<CapsuleCollider>();
        control.HorseBodyCol.center = new Vector3(0, 1.4f, 0);
        control.HorseBodyCol.radius = 0.6f;
        control.HorseBodyCol.height = 2.8f;
        // The hooves reach a little below the pivot, so a horse on the ground stands just above the waterline (0).
        control.HorseFeetCol = horse.AddComponent<CapsuleCollider>();
        control.HorseFeetCol.center = new Vector3(0, 0.45f, 0);
        control.HorseFeetCol.radius = 0.5f;
        control.HorseFeetCol.height = 1f;
        control.Mounted = true;
        control.SpeedMultiplier = control.HorseAttitude = control.HorseSpeed = control.RotationSpeedFactor = 1f;
        control.HorseHealth = 200f;

        var rider = Part(horse, "Rider", new Vector3(0, 1.2f, 0));
        rider.tag = faction == 1 ? "CavalryS" : "CavalryN";
        var riderBody = rider.AddComponent<Rigidbody>();
        riderBody.isKinematic = true;
        // The rider from the saddle up, below the eyes he looks out of (2 m above the saddle).
        var capsule = rider.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0, 0.5f, 0);
        capsule.radius = 0.35f;
        capsule.height = 1f;
        var motor = rider.AddComponent<CavalryMotor>();
        var ai = rider.AddComponent<CavalryAI>();
        var ctrl = rider.AddComponent<CavalryCTRL>();
        rider.AddComponent<HumanStats>();
        control.FromCavalryMotor = motor;
        motor.FromCavalryAI = ctrl.FromCavalryAI = ai;
        motor.FromHorseControl = ai.FromHorseControl = ctrl.FromHorseControl = control;
        ai.FromCavalryMotor = ctrl.FromCavalryMotor = motor;
        ai.FromCavalryCTRL = ctrl;
        motor.HumanRigidBody = riderBody;
        motor.HumanAnimator = rider.AddComponent<Animator>();
        motor.Sector = 1;
        motor.Morale = 100f;
        motor.InfantryPrefab = infantry;
        motor.SoldierSkinnedMesh = Part(rider, "SoldierMesh").AddComponent<SkinnedMeshRenderer>();
        motor.SoldierMesh = motor.SoldierSkinnedMesh.gameObject;
        motor.RightHand = Part(rider, "RightHand", new Vector3(0.3f, 1.2f, 0.2f));
        motor.Pistol = Part(motor.RightHand, "Pistol");
        ai.Faction = faction;
        ai.DisableRange = ctrl.DisableRange = 400f;
        ai.DisableRangeVisible = ctrl.DisableRangeVisible = 600f;
        ai.MusketProjectilePrefab = bullet;
        ai.SoldierDetectCol = Sensor(rider, "SoldierDetect", 60f, true);
        ai.SoldierDetect = ai.SoldierDetectCol.gameObject;
        ai.SoldierDetect.AddComponent<CavalryDetect>().FromCavalryAI = ai;
        ai.SaberDmgCol = Part(rider, "SaberDmgCol", new Vector3(0.8f, 0.2f, 1.2f));
        ai.SaberDmgCol.AddComponent<BoxCollider>().size = new Vector3(1.2f, 2f, 2.4f);
        ai.SaberDmgCol.AddComponent<SaberDmgColNPC>().FromCavalryAI = ai;
        Fill(control);
        Fill(motor);
        Fill(ai);
        foreach (GameObject off in new[] { ai.SaberDmgCol, ai.DisplayText, ai.DisplayStateText, motor.PistolFireSmoke, motor.PistolFireParticles,
                     motor.PistolSmokeCloudParticles, motor.BloodSplatterParticles, control.BloodSplatterParticles })
            off.SetActive(false);
        return horse;
    }

    /// <summary>Sixteen places in line, a trigger the player's command range finds, and a body the motor pushes.</summary>
    static GameObject Formation(string name, int faction)
    {
        var go = new GameObject(name) { tag = faction == 1 ? "FormationS" : "FormationN" };
        var rb = go.AddComponent<Rigidbody>();
        rb.mass = 1000f;
        rb.drag = 2f;
        rb.useGravity = false;
        rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(20, 2, 4);
        var stats = go.AddComponent<FormationStats>();
        var motor = go.AddComponent<FormationMotor>();
        var ai = go.AddComponent<FormationAI>();
        var ctrl = go.AddComponent<FormationCTRL>();
        stats.Faction = ai.Faction = faction;
        stats.PlayerControlled = ai.CommandedByPlayer = true;
        motor.FromFormationStats = stats;
        motor.FromFormationAI = ctrl.FromFormationAI = ai;
        motor.FormationRigidbody = rb;
        motor.SpeedMultiplier = 1f;
        ai.FromFormationStats = stats;
        ai.FromFormationMotor = ctrl.FromFormationMotor = motor;
        ai.FromFormationCTRL = ctrl;
        for (int i = 0; i < 16; i++) motor.UnitPositions[i] = Part(go, "UnitPosition" + i, new Vector3((i - 7.5f) * 1.2f, 0, 0));
        ai.FormationDetect = Sensor(go, "FormationDetect", 40f, false).gameObject;
        var detect = ai.FormationDetect.AddComponent<FormationDetect>();
        detect.FromFormationStats = stats;
        detect.FromFormationAI = ai;
        Fill(stats);
        Fill(ai);
        return go;
    }
}

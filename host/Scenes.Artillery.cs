// The artillery of a sector: a park of guns (field gun, 42-pounder, mortar, rocket battery, Gatling gun),
// their projectile prefabs, the barrage settings, an out-of-bounds zone and the boot camp's ranges.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>Where the park stands, on its own ground far east of the start, one gun every 15 units, all facing north.</summary>
    public static readonly Vector3 ArtilleryPark = new Vector3(560, 0, -60);
    /// <summary>The boot camp's artillery range west of the park: its gun, and four dummies 73 units north of it.</summary>
    public static readonly Vector3 ArtilleryRange = new Vector3(500, 0, -60);
    public static readonly Vector3 ShootingRange = new Vector3(400, 0, -60);
    /// <summary>A restricted zone (RestrictInside) far beyond the battlefield: entering it is leaving the battlefield.</summary>
    public static readonly Vector3 OutOfBounds = new Vector3(-1500, 0, -1500);

    /// <summary>
    /// Builds the prefabs first, since the gun builders and setters capture them, then the guns,
    /// then empties the run-time slots and tunes the scene's artillery manager. Only the artillery
    /// range gets a gun; the shooting range gets targets alone.
    /// </summary>
    static partial void BuildArtilleryParts(int buildIndex)
    {
        // The projectile setters below capture these blast prefabs, so they must exist first. A
        // shell leaves a blast of radius 5 and a case shot one of 8. The mortar reuses the shell's
        // script type with the larger radius 8.
        GameObject shellBlast = Blast<CannonShellDmgCol>("ShellDmgCol", 5f);
        GameObject caseShotBlast = Blast<CannonCaseShotDmgCol>("CaseShotDmgCol", 8f);
        GameObject mortarBlast = Blast<CannonShellDmgCol>("MortarDmgCol", 8f);
        // One shot prefab serves the field gun, the 42-pounder and the range gun, as both their
        // shot and their canister shot.
        GameObject cannonShot = Projectile<CannonProjectile>("CannonShot", p => { p.ProjectileRigidbody = p.GetComponent<Rigidbody>(); p.ExplosionShellDmgColPrefab = shellBlast; p.ExplosionCaseShotDmgColPrefab = caseShotBlast; });
        GameObject mortarShell = Projectile<MortarProjectile>("MortarShell", p => { p.ProjectileRigidbody = p.GetComponent<Rigidbody>(); p.Renderer = p.GetComponent<MeshRenderer>(); p.TrailRend = p.GetComponent<TrailRenderer>(); p.ExplosionMortarDmgColPrefab = mortarBlast; });
        // The setter runs after Projectile has given every body mass 5. The rocket therefore ends
        // at mass 1, pushed by a RocketForce of 40.
        GameObject rocket = Projectile<RocketProjectile>("Rocket", p => { p.ProjectileRigidbody = p.GetComponent<Rigidbody>(); p.ProjectileRigidbody.mass = 1f; p.RocketForce = 40f; p.ExplosionShellDmgColPrefab = shellBlast; p.ExplosionCaseShotDmgColPrefab = caseShotBlast; });
        // The Gatling bullet is lightened to 0.05 in the same way, and the setter fills its
        // renderer and trail before Projectile's loop looks for empty fields.
        GameObject bullet = Projectile<MusketProjectile>("GatlingBullet", p => { p.ProjectileRigidbody = p.GetComponent<Rigidbody>(); p.ProjectileRigidbody.mass = 0.05f; p.Renderer = p.GetComponent<MeshRenderer>(); p.TrailRenderer = p.GetComponent<TrailRenderer>(); });

        // The flat ground of the park and the ranges, at height 0.
        var ground = new GameObject("ArtilleryGround").AddComponent<Terrain>();
        // The terrain spans x 380 to 680 and z -160 to 140. It covers the park's guns (x 560 to
        // 620), both ranges (x 400 and 500) and their dummies at z 13.
        ground.transform.position = new Vector3(380, -1, -160);
        // The resolution must match the 9 x 9 height array below. Each height of 0.1 times the
        // size's 10 gives 1 unit, which cancels the -1 offset and puts the ground at world height
        // 0.
        ground.terrainData.heightmapResolution = 9;
        ground.terrainData.size = new Vector3(300, 10, 300);
        var heights = new float[9, 9];
        for (int y = 0; y < 9; y++) for (int x = 0; x < 9; x++) heights[y, x] = 0.1f;
        ground.terrainData.SetHeights(0, 0, heights);

        // Next reads step, then bumps it, so the guns land at x 560, 575, 590, 605 and 620 in call
        // order. Reordering the calls reorders the park.
        int step = 0;
        Vector3 Next() => ArtilleryPark + new Vector3(15 * step++, 0, 0);
        FieldGun("FieldGun", Next(), cannonShot);
        Gun42Pounder("Gun42Pounder", Next(), cannonShot);
        Mortar("Mortar", Next(), mortarShell);
        RocketBattery("RocketBattery", Next(), rocket);
        GatlingGun("GatlingGun", Next(), bullet);

        // First throws when no object carries an ArtilleryManager, so the scene must already hold
        // one before this part runs.
        var artillery = Engine.Objects.Select(o => o.GetComponent<ArtilleryManager>()).First(a => a != null);
        // Each name a script lacks is skipped by Unset. The three UI types can therefore share one
        // list of slot names.
        Unset(artillery, "ActiveCannon");
        foreach (var ui in Engine.Objects.SelectMany(o => new MonoBehaviour[] { o.GetComponent<MortarUI>(), o.GetComponent<RocketUI>(), o.GetComponent<GatlingGunUI>() }).Where(u => u != null).ToList())
            Unset(ui, "RefMortarControl", "RefRocketControl", "RefGatlingGunControl");
        // Artillery shell impacts use the widest blast here, radius 15.
        artillery.ArtilleryShellImpactPrefab = Blast<CannonShellDmgCol>("ArtilleryShellImpact", 15f);
        artillery.BarrageRequestDelay = 15;
        artillery.BarrageDuration = 30;
        artillery.MinFireInterval = 0.5f;
        artillery.MaxFireInterval = 2f;

        // The zone is a 200 x 100 x 200 trigger centred far outside the battlefield. Its
        // restriction script also holds the mortar shell prefab.
        var zone = new GameObject("OutOfBounds");
        zone.transform.position = OutOfBounds;
        zone.AddComponent<BoxCollider>().size = new Vector3(200, 100, 200);
        zone.GetComponent<BoxCollider>().isTrigger = true;
        var restriction = zone.AddComponent<AreaRestrictionControl>();
        restriction.RestrictInside = true;
        restriction.MortarProjectilePrefab = mortarShell;

        // The artillery range: a gun of the player's side facing four wooden targets.
        Range<ArtilleryRangeControl>("ArtilleryRange", ArtilleryRange, (r, marker, dummies) => { r.TargetDummyMarker = marker; r.TargetDummies.AddRange(dummies); });
        // The range gun takes the player's side: 2 when a GameManager exists and plays the Union,
        // otherwise 1. Every other gun here is set to 1.
        FieldGun("RangeGun", ArtilleryRange, cannonShot).GetComponent<CannonControl>().Faction = GameManager.Instance != null && GameManager.Instance.UnionFaction ? 2 : 1;
        // The shooting range gets the same trigger, marker and dummies as the artillery range, but
        // no gun.
        Range<ShootingRangeControl>("ShootingRange", ShootingRange, (r, marker, dummies) => { r.TargetDummyMarker = marker; r.TargetDummies.AddRange(dummies); });
    }

    /// <summary>
    /// Run-time slots a scene leaves empty (the gun the player stands at, a gun's crew and target, a second
    /// rotator): they hold a placeholder while the scene is wired and are emptied when it wakes.
    /// </summary>
    static void Unset(MonoBehaviour script, params string[] names)
    {
        // Every call shares one inactive holder, so a single UnsetSlots destroys it once. The
        // holder is told apart from the UnsetSlots object by lacking that component.
        GameObject holder = Engine.Objects.FirstOrDefault(o => o.name == "Unset" && o.GetComponent<UnsetSlots>() == null);
        if (holder == null)
        {
            // The holder stays inactive, so the placeholder components added to it do not run. The
            // UnsetSlots object is left active, so its Awake does run.
            holder = new GameObject("Unset");
            holder.SetActive(false);
            new GameObject("UnsetSlots", typeof(UnsetSlots)).GetComponent<UnsetSlots>().Holder = holder;
        }
        // The holder and the UnsetSlots are only ever created together, so this finds the one made
        // with the holder.
        var slots = Engine.Objects.Select(o => o.GetComponent<UnsetSlots>()).First(u => u != null);
        // GetField looks up public instance fields by name. Names the script's type does not have
        // are skipped rather than failing.
        foreach (var f in names.Select(n => script.GetType().GetField(n)).Where(f => f != null))
        {
            // A GameObject slot gets the holder itself. A component slot reuses the holder's first
            // component of a fitting type, or adds one. Several slots of one type thus share a
            // single placeholder.
            f.SetValue(script, f.FieldType == typeof(GameObject) ? holder : holder.GetComponents<Component>().FirstOrDefault(f.FieldType.IsInstanceOfType) ?? holder.AddComponent(f.FieldType));
            // Each script and field pair is recorded so that Awake can empty exactly these slots.
            slots.Slots.Add((script, f));
        }
    }

    class UnsetSlots : MonoBehaviour
    {
        public GameObject Holder;
        public readonly System.Collections.Generic.List<(MonoBehaviour, System.Reflection.FieldInfo)> Slots = new System.Collections.Generic.List<(MonoBehaviour, System.Reflection.FieldInfo)>();

        /// <summary>
        /// Sets every recorded slot to null, then removes the placeholder holder and this object
        /// itself.
        /// </summary>
        void Awake()
        {
            foreach (var (script, field) in Slots) field.SetValue(script, null);
            Destroy(Holder);
            Destroy(gameObject);
        }
    }

    /// <summary>A blast trigger prefab of the given radius, as an exploding shell leaves behind.</summary>
    static GameObject Blast<T>(string name, float radius) where T : MonoBehaviour
    {
        var go = new GameObject(name);
        var col = go.AddComponent<SphereCollider>();
        col.isTrigger = true;
        col.radius = radius;
        // T must have a public BlastRadius field; the trigger's radius and the script's
        // BlastRadius get the same value.
        typeof(T).GetField("BlastRadius").SetValue(go.AddComponent<T>(), radius);
        return Engine.Prefab(go);
    }

    /// <summary>A projectile prefab: a small ball with a body, a renderer, a trail, the script and its effects.</summary>
    static GameObject Projectile<T>(string name, System.Action<T> set) where T : MonoBehaviour
    {
        var go = new GameObject(name);
        // Every projectile starts at mass 5; the setter may override it, since the setter runs
        // after this line.
        go.AddComponent<Rigidbody>().mass = 5f;
        go.AddComponent<SphereCollider>().radius = 0.1f;
        go.AddComponent<MeshRenderer>();
        go.AddComponent<TrailRenderer>();
        T script = go.AddComponent<T>();
        set(script);
        // Its effects are children (the fire one off until it bursts) and its sounds sources on children.
        foreach (var f in typeof(T).GetFields().Where(f => f.GetValue(script) == null))
        {
            // Only public fields the setter left null are filled. Each gets a child named after
            // the field. A GameObject child is switched off when its name contains "Fire". An
            // AudioSource gets its own child.
            if (f.FieldType == typeof(GameObject)) { var child = Child(script, f.Name).gameObject; child.SetActive(!f.Name.Contains("Fire")); f.SetValue(script, child); }
            else if (f.FieldType == typeof(AudioSource)) f.SetValue(script, Child(script, f.Name).gameObject.AddComponent<AudioSource>());
        }
        return Engine.Prefab(go);
    }

    /// <summary>The common frame of a gun: the trigger the player walks into, a body, a barrel, a detection sphere.</summary>
    static GameObject Gun(string name, string tag, Vector3 position, float detectRadius, out GameObject barrel, out GameObject detection)
    {
        // The gun's own trigger of radius 3 sits on a kinematic body, so it is noticed without the
        // gun being pushed.
        var gun = new GameObject(name) { tag = tag };
        gun.transform.position = position;
        gun.AddComponent<Rigidbody>().isKinematic = true;
        var near = gun.AddComponent<SphereCollider>();
        near.isTrigger = true;
        near.radius = 3f;
        barrel = new GameObject("Barrel");
        barrel.transform.SetParent(gun.transform, false);
        barrel.transform.localPosition = new Vector3(0, 1, 0.5f);
        detection = new GameObject("Detection");
        detection.transform.SetParent(gun.transform, false);
        var sphere = detection.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = detectRadius;
        // The detection sphere starts off. Each gun's AI holds it and its collider. The Gatling
        // builder switches it on, and the mortar builder destroys it.
        detection.SetActive(false);
        gun.AddComponent<AudioSource>();
        return gun;
    }

    /// <summary>A gun stands uncrewed, with no target yet.</summary>
    static void Uncrewed(MonoBehaviour control, MonoBehaviour ai, params string[] more)
    {
        // The crew slots are always emptied; the extra names cover slots only some gun types have.
        // All four target slot names are passed to every AI type, and the ones it lacks are
        // skipped.
        Unset(control, new[] { "CrewArtillerist", "CrewGunner" }.Concat(more).ToArray());
        Unset(ai, "TargetMain", "TargetCannonControl", "TargetGun42PounderControl", "TargetIroncladControl");
    }

    /// <summary>
    /// A child rotator turning about the X axis, used for wheels, handles and a barrel cluster.
    /// </summary>
    static RotatorGeneric Wheel(GameObject gun, string name)
    {
        var wheel = new GameObject(name);
        wheel.transform.SetParent(gun.transform, false);
        var rotator = wheel.AddComponent<RotatorGeneric>();
        rotator.AxisX = true;
        return rotator;
    }

    static GameObject FieldGun(string name, Vector3 position, GameObject shot)
    {
        // The field gun detects within 60 units, while its AI is given a maximum target distance
        // of 300.
        GameObject gun = Gun(name, "Cannon", position, 60f, out GameObject barrel, out GameObject detection);
        var control = gun.AddComponent<CannonControl>();
        var ai = gun.AddComponent<CannonAI>();
        var detect = detection.AddComponent<CannonDetect>();
        control.FromCannonAI = ai;
        control.BarrelObject = barrel;
        control.CannonShotPrefab = control.CannonCanisterShotPrefab = shot;
        control.FromRotatorGeneric = Wheel(gun, "Wheels");
        // The crew's posts behind the trail, clear of the trigger the player walks into.
        control.CrewPosArtillerist = Part(gun, "CrewPosArtillerist", new Vector3(-1, 0, -3.5f));
        // At (±1, 0, -3.5) each post lies about 3.64 units from the centre, just outside the
        // 3-unit trigger.
        control.CrewPosGunner = Part(gun, "CrewPosGunner", new Vector3(1, 0, -3.5f));
        control.Faction = 1;
        ai.FromCannonControl = control;
        ai.Detection = detection;
        ai.DetectCol = detection.GetComponent<SphereCollider>();
        ai.MaxTargetDistance = 300f;
        ai.CannonAudioSource = gun.GetComponent<AudioSource>();
        detect.FromCannonControl = control;
        detect.FromCannonAI = ai;
        Uncrewed(control, ai, "FromRotatorGeneric2");
        return gun;
    }

    static GameObject Gun42Pounder(string name, Vector3 position, GameObject shot)
    {
        // The 42-pounder's detection sphere reaches 310 units, the widest of the guns built here.
        GameObject gun = Gun(name, "Cannon", position, 310f, out GameObject barrel, out GameObject detection);
        var control = gun.AddComponent<Gun42PounderControl>();
        var ai = gun.AddComponent<Gun42PounderAI>();
        var detect = detection.AddComponent<Gun42PounderDetect>();
        control.FromGun42PounderAI = ai;
        control.BarrelObject = barrel;
        control.CannonShotPrefab = control.CannonCanisterShotPrefab = shot;
        control.FromRotatorGeneric = Wheel(gun, "Wheels");
        control.Faction = 1;
        ai.FromGun42PounderControl = control;
        ai.Detection = detection;
        ai.DetectCol = detection.GetComponent<SphereCollider>();
        ai.CannonAudioSource = gun.GetComponent<AudioSource>();
        // The marker laid on a marked target stands apart from the gun, which turns toward it.
        ai.TargetMarkPos = new GameObject(name + "TargetMarkPos");
        detect.FromGun42PounderControl = control;
        detect.FromGun42PounderAI = ai;
        Uncrewed(control, ai);
        return gun;
    }

    static GameObject Mortar(string name, Vector3 position, GameObject shell)
    {
        GameObject gun = Gun(name, "Mortar", position, 1f, out GameObject barrel, out GameObject detection);
        // The mortar is built with a detection child of radius 1 only to discard it; it is given
        // no detection sphere or detect script.
        Object.Destroy(detection);
        var control = gun.AddComponent<MortarControl>();
        var ai = gun.AddComponent<MortarAI>();
        gun.AddComponent<MortarAimMotor>().RefMortarControl = control;
        control.RefMortarAI = ai;
        control.Barrel = barrel;
        // Euler 300 about X is -60 degrees. It tips the barrel's forward axis to about (0, 0.87,
        // 0.5), 60 degrees above horizontal, toward the north.
        barrel.transform.localRotation = Quaternion.Euler(300, 0, 0);
        control.MortarProjectilePrefab = shell;
        control.MortarAudioSource = gun.GetComponent<AudioSource>();
        control.Faction = 1;
        ai.RefMortarControl = control;
        // The mortar's AI also has its ironclad reference emptied along with the crew and target
        // slots.
        Uncrewed(control, ai, "RefIroncladAI");
        return gun;
    }

    static GameObject RocketBattery(string name, Vector3 position, GameObject rocket)
    {
        GameObject gun = Gun(name, "Rocket", position, 60f, out GameObject barrel, out GameObject detection);
        var control = gun.AddComponent<RocketControl>();
        var ai = gun.AddComponent<RocketAI>();
        var detect = detection.AddComponent<RocketDetect>();
        control.FromRocketAI = ai;
        control.BarrelObject = barrel;
        // One rocket prefab serves both sides' rocket slots.
        control.RocketPrefabCSA = control.RocketPrefabUnion = rocket;
        control.RocketPassive = new GameObject("RocketPassive");
        control.RocketPassive.transform.SetParent(barrel.transform, false);
        // The resting rocket sits 1.5 units along the barrel's forward axis, under the barrel, so
        // it follows the barrel's aim.
        control.RocketPassive.transform.localPosition = new Vector3(0, 0, 1.5f);
        control.Faction = 1;
        ai.FromRocketControl = control;
        ai.Detection = detection;
        ai.DetectCol = detection.GetComponent<SphereCollider>();
        ai.MaxTargetDistance = 300f;
        detect.FromRocketControl = control;
        detect.FromRocketAI = ai;
        Uncrewed(control, ai);
        return gun;
    }

    static GameObject GatlingGun(string name, Vector3 position, GameObject bullet)
    {
        // The Gatling gun's detection sphere reaches 100 units.
        GameObject gun = Gun(name, "GatlingGun", position, 100f, out GameObject barrel, out GameObject detection);
        var control = gun.AddComponent<GatlingGunControl>();
        var ai = gun.AddComponent<GatlingGunAI>();
        var detect = detection.AddComponent<GatlingGunDetect>();
        var aim = new GameObject("BarrelHorizAim");
        aim.transform.SetParent(gun.transform, false);
        // The barrel moves under the horizontal aim object and keeps its world position. Since the
        // aim sits at the gun's origin, its local offset stays (0, 1, 0.5).
        barrel.transform.SetParent(aim.transform, true);
        control.RefGatlingGunAI = ai;
        control.BarrelObject = barrel;
        control.BarrelHorizAimObject = aim;
        control.ProjectilePrefab = bullet;
        // The barrel cluster's rotator is a child of the barrel, so it turns with the barrel's
        // aim. The handle and both wheels hang from the gun itself.
        control.RefRotatorGenericBarrels = Wheel(barrel, "Barrels");
        control.RefRotatorGenericHandle = Wheel(gun, "Handle");
        control.RefRotatorGenericWheelL = Wheel(gun, "WheelL");
        control.RefRotatorGenericWheelR = Wheel(gun, "WheelR");
        control.Faction = 1;
        ai.RefGatlingGunControl = control;
        ai.Detection = detection;
        ai.DetectCol = detection.GetComponent<SphereCollider>();
        ai.GatlingAudioSource = gun.GetComponent<AudioSource>();
        // Nothing pulses the Gatling gun's sphere: it stays on.
        detection.SetActive(true);
        detect.RefGatlingGunControl = control;
        detect.RefGatlingGunAI = ai;
        Uncrewed(control, ai);
        return gun;
    }

    /// <summary>A range: the trigger the player walks into, a marker and four target dummies 73 units north, 15 apart, the first just beside the line of fire.</summary>
    static void Range<T>(string name, Vector3 position, System.Action<T, GameObject, GameObject[]> set) where T : MonoBehaviour
    {
        var range = new GameObject(name);
        range.transform.position = position;
        var col = range.AddComponent<SphereCollider>();
        col.isTrigger = true;
        // The range's own trigger has radius 10 around the range's position; for the artillery
        // range the range gun stands at that same point.
        col.radius = 10f;
        var marker = new GameObject(name + "Marker");
        marker.transform.SetParent(range.transform, false);
        marker.SetActive(false);
        var dummies = Enumerable.Range(0, 4).Select(i =>
        {
            var dummy = new GameObject(name + "Dummy" + i) { tag = "TargetDummy" };
            // The offsets 15i + 2 give dummies at x +2, +17, +32 and +47. All stand 73 units north
            // and 1 unit above the range's position.
            dummy.transform.position = position + new Vector3(15 * i + 2, 1, 73f);
            dummy.AddComponent<BoxCollider>().size = new Vector3(1.5f, 2f, 0.3f);
            // Each dummy carries a child named Splinters with a particle system.
            new GameObject("Splinters", typeof(ParticleSystem)).transform.SetParent(dummy.transform, false);
            return dummy;
        }).ToArray();
        set(range.AddComponent<T>(), marker, dummies);
    }
}

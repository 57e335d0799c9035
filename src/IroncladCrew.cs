/*
 * Spawns the crew of a ship as child objects of the ship, picking a spawn routine in CrewSetup
 * from RefIroncladControl's ShipType, Faction and boat flags. Each routine instantiates sailor or
 * soldier prefabs from SoldierManager at the transforms in GunnerPositions and SoldierPositions.
 * It flags each new man as naval crew and registers him in RefIroncladControl.Crew, and for some
 * routines also in the local Gunners or Soldiers list. Every routine ends by calling
 * RefIroncladControl.CrewKinematic. Start runs CrewSetup itself only for mortar schooners, torpedo
 * boats and small gunboats, and DisembarkSoldiers later detaches the boarded crew and places them
 * in front of the ship.
 */
using System.Collections.Generic;
using UnityEngine;

public class IroncladCrew : MonoBehaviour {
    public IroncladControl RefIroncladControl;
    public IroncladMotor RefIroncladMotor;

    public int MaxGunners;
    public int MaxSoldiers;
    /// <summary>
    /// Filled only by ConfederateIroncladCrewSpawn; the other routines register their gunners in
    /// RefIroncladControl.Crew alone.
    /// </summary>
    public List<GameObject> Gunners = new List<GameObject>();
    /// <summary>
    /// Receives every soldier created by the counted loops (steamers, ironclads, transports); the
    /// fixed-size routines such as MortarBargeCrewSpawn leave it untouched.
    /// </summary>
    public List<GameObject> Soldiers = new List<GameObject>();
    /// <summary>
    /// Spawn points read by index: a routine asked for n gunners reads entries 0 to n-1, so the
    /// list must hold at least that many (22 for ShipType 1, 24 for steamers, 16 for the
    /// Confederate ironclad) or the List indexer throws.
    /// </summary>
    public List<GameObject> GunnerPositions = new List<GameObject>();
    /// <summary>
    /// Same indexing rule for soldiers: transports read entries 0 to 7, and the mortar barge reads
    /// entries 0 and 1.
    /// </summary>
    public List<GameObject> SoldierPositions = new List<GameObject>();

    /// <summary>
    /// Scratch references reused for each instantiation; after a routine they hold only the last
    /// gunner or soldier created, while the lists and RefIroncladControl.Crew keep the rest.
    /// </summary>
    GameObject Gunner;
    GameObject Soldier;

    /// <summary>
    /// Spawns a fixed four-man crew for Faction 1 with southern prefabs or for Faction 2 with
    /// northern ones; for any other Faction nothing is spawned, but CrewKinematic still runs. The
    /// first two men become MortarControl's gunner and artillerist, each given the matching crew
    /// position in CannonCrewPos and switched with Opmode4. The other two are placed at
    /// SoldierPositions 0 and 1.
    /// </summary>
    public void MortarBargeCrewSpawn() {

        if (RefIroncladControl.Faction == 1) {

            Gunner = Object.Instantiate (SoldierManager.Instance.SailorSouthPrefab, GunnerPositions [0].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Gunner.transform.SetParent (this.gameObject.transform);
            Gunner.GetComponent<SoldierMotor> ().Opmode4 ();
            Gunner.GetComponent<SoldierMotor> ().Sailor = true;
            Gunner.GetComponent<OfficerAI> ().CannonCrewPos = RefIroncladControl.MortarControl.CrewPosGunner;
            Gunner.GetComponent<SoldierCTRL> ().NavalCrew = true;
            RefIroncladControl.MortarControl.CrewGunner = Gunner;
            RefIroncladControl.Crew.Add (Gunner);

            Gunner = Object.Instantiate (SoldierManager.Instance.SailorSouthPrefab, GunnerPositions [1].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Gunner.transform.SetParent (this.gameObject.transform);
            Gunner.GetComponent<SoldierMotor> ().Opmode4 ();
            Gunner.GetComponent<SoldierMotor> ().Sailor = true;
            Gunner.GetComponent<OfficerAI> ().CannonCrewPos = RefIroncladControl.MortarControl.CrewPosArtillerist;
            Gunner.GetComponent<SoldierCTRL> ().NavalCrew = true;
            RefIroncladControl.MortarControl.CrewArtillerist = Gunner;
            RefIroncladControl.Crew.Add (Gunner);

            // The third man uses the sailor prefab but gets no Opmode call and no mortar slot; he
            // is registered only as ordinary crew.
            Soldier = Object.Instantiate (SoldierManager.Instance.SailorSouthPrefab, SoldierPositions [0].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Soldier.transform.SetParent (this.gameObject.transform);
            Soldier.GetComponent<SoldierCTRL> ().NavalCrew = true;
            Soldier.GetComponent<SoldierMotor> ().Sailor = true;
            RefIroncladControl.Crew.Add (Soldier);

            // The fourth man uses the line-soldier prefab, and only NavalCrew is set on him.
            Soldier = Object.Instantiate (SoldierManager.Instance.ConfederateSoldierPrefab, SoldierPositions [1].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Soldier.transform.SetParent (this.gameObject.transform);
            Soldier.GetComponent<SoldierCTRL> ().NavalCrew = true;
            RefIroncladControl.Crew.Add (Soldier);

        } else if (RefIroncladControl.Faction == 2) {


            // As in the Confederate branch, both gunners carry the Sailor flag.
            Gunner = Object.Instantiate (SoldierManager.Instance.SailorNorthPrefab, GunnerPositions [0].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Gunner.transform.SetParent (this.gameObject.transform);
            Gunner.GetComponent<SoldierMotor> ().Opmode4 ();
            Gunner.GetComponent<SoldierMotor> ().Sailor = true;
            Gunner.GetComponent<OfficerAI> ().CannonCrewPos = RefIroncladControl.MortarControl.CrewPosGunner;
            Gunner.GetComponent<SoldierCTRL> ().NavalCrew = true;
            RefIroncladControl.MortarControl.CrewGunner = Gunner;
            RefIroncladControl.Crew.Add (Gunner);

            Gunner = Object.Instantiate (SoldierManager.Instance.SailorNorthPrefab, GunnerPositions [1].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Gunner.transform.SetParent (this.gameObject.transform);
            Gunner.GetComponent<SoldierMotor> ().Opmode4 ();
            Gunner.GetComponent<SoldierMotor> ().Sailor = true;
            Gunner.GetComponent<OfficerAI> ().CannonCrewPos = RefIroncladControl.MortarControl.CrewPosArtillerist;
            Gunner.GetComponent<SoldierCTRL> ().NavalCrew = true;
            RefIroncladControl.MortarControl.CrewArtillerist = Gunner;
            RefIroncladControl.Crew.Add (Gunner);

            Soldier = Object.Instantiate (SoldierManager.Instance.SailorNorthPrefab, SoldierPositions [0].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Soldier.transform.SetParent (this.gameObject.transform);
            Soldier.GetComponent<SoldierCTRL> ().NavalCrew = true;
            Soldier.GetComponent<SoldierMotor> ().Sailor = true;
            RefIroncladControl.Crew.Add (Soldier);


            // In this branch the line soldier is also given the Sailor flag.
            Soldier = Object.Instantiate (SoldierManager.Instance.UnionSoldierPrefab, SoldierPositions [1].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Soldier.transform.SetParent (this.gameObject.transform);
            Soldier.GetComponent<SoldierCTRL> ().NavalCrew = true;
            Soldier.GetComponent<SoldierMotor> ().Sailor = true;
            RefIroncladControl.Crew.Add (Soldier);

        }

        // Runs once, after every man of this routine exists and is parented to the ship.
        CrewKinematic ();

    }

    /// <summary>
    /// Spawns gunnercrewcount northern sailors at GunnerPositions 0 onward and soldiercrewcount
    /// Union soldiers at SoldierPositions 0 onward; a count of 0 skips its loop. Sailors go only
    /// into RefIroncladControl.Crew, while soldiers also go into Soldiers. CrewSetup calls it with
    /// (24, 0), so only the 24 sailors appear.
    /// </summary>
    public void SteamerGunboatUnionCrewSpawn(int gunnercrewcount, int soldiercrewcount) {

        // The bound i <= count - 1 is the same as i < count: for 24 the loop runs i = 0 to 23.
        for (int i = 0; i <= gunnercrewcount - 1; i++) {
            Gunner = Object.Instantiate (SoldierManager.Instance.SailorNorthPrefab, GunnerPositions [i].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Gunner.transform.SetParent (this.gameObject.transform);
            Gunner.GetComponent<SoldierCTRL> ().NavalCrew = true;
            Gunner.GetComponent<SoldierMotor> ().Sailor = true;
            RefIroncladControl.Crew.Add (Gunner);
        }
        for (int i = 0; i <= soldiercrewcount - 1; i++) {
            Soldier = Object.Instantiate (SoldierManager.Instance.UnionSoldierPrefab, SoldierPositions [i].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Soldier.transform.SetParent (this.gameObject.transform);
            Soldier.GetComponent<SoldierCTRL> ().NavalCrew = true;
            Soldier.GetComponent<SoldierMotor> ().Sailor = true;
            RefIroncladControl.Crew.Add (Soldier);
            Soldiers.Add (Soldier);
        }

        CrewKinematic ();

    }

    /// <summary>
    /// Same pattern as the Union steamer routine but with southern sailors and Confederate
    /// soldiers; CrewSetup uses it for ShipType 2 with Faction 1.
    /// </summary>
    public void SteamerGunboatCSACrewSpawn(int gunnercrewcount, int soldiercrewcount) {

        for (int i = 0; i <= gunnercrewcount - 1; i++) {
            Gunner = Object.Instantiate (SoldierManager.Instance.SailorSouthPrefab, GunnerPositions [i].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Gunner.transform.SetParent (this.gameObject.transform);
            Gunner.GetComponent<SoldierCTRL> ().NavalCrew = true;
            Gunner.GetComponent<SoldierMotor> ().Sailor = true;
            RefIroncladControl.Crew.Add (Gunner);
        }
        for (int i = 0; i <= soldiercrewcount - 1; i++) {
            Soldier = Object.Instantiate (SoldierManager.Instance.ConfederateSoldierPrefab, SoldierPositions [i].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Soldier.transform.SetParent (this.gameObject.transform);
            Soldier.GetComponent<SoldierCTRL> ().NavalCrew = true;
            Soldier.GetComponent<SoldierMotor> ().Sailor = true;
            RefIroncladControl.Crew.Add (Soldier);
            Soldiers.Add (Soldier);
        }

        CrewKinematic ();

    }

    /// <summary>
    /// Same spawn pattern with northern prefabs. These gunners get no Opmode call and no
    /// CannonCrewPos, unlike the Confederate ironclad's. CrewSetup calls it with (22, 0) for every
    /// ShipType 1, whatever the Faction.
    /// </summary>
    public void UnionIroncladCrewSpawn(int gunnercrewcount, int soldiercrewcount) {

        for (int i = 0; i <= gunnercrewcount - 1; i++) {
            Gunner = Object.Instantiate (SoldierManager.Instance.SailorNorthPrefab, GunnerPositions [i].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Gunner.transform.SetParent (this.gameObject.transform);
            Gunner.GetComponent<SoldierCTRL> ().NavalCrew = true;
            Gunner.GetComponent<SoldierMotor> ().Sailor = true;
            RefIroncladControl.Crew.Add (Gunner);
        }
        for (int i = 0; i <= soldiercrewcount - 1; i++) {
            Soldier = Object.Instantiate (SoldierManager.Instance.UnionSoldierPrefab, SoldierPositions [i].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Soldier.transform.SetParent (this.gameObject.transform);
            Soldier.GetComponent<SoldierCTRL> ().NavalCrew = true;
            Soldier.GetComponent<SoldierMotor> ().Sailor = true;
            RefIroncladControl.Crew.Add (Soldier);
            Soldiers.Add (Soldier);
        }

        CrewKinematic ();

    }

    /// <summary>
    /// Each gunner is bound to his own spawn point: CannonCrewPos is set to GunnerPositions[i]
    /// itself, Opmode4 is called, and he is added to Gunners as well as to Crew. CrewSetup passes
    /// (16, 0).
    /// </summary>
    public void ConfederateIroncladCrewSpawn(int gunnercrewcount, int soldiercrewcount) {

        for (int i = 0; i <= gunnercrewcount - 1; i++) {

            Gunner = Object.Instantiate (SoldierManager.Instance.SailorSouthPrefab, GunnerPositions [i].transform.position,
                Quaternion.Euler (0f, GunnerPositions [i].transform.localRotation.y, 0f));
            Gunner.transform.SetParent (this.gameObject.transform);
            Gunner.GetComponent<SoldierCTRL> ().NavalCrew = true;
            Gunner.GetComponent<SoldierMotor> ().Sailor = true;
            Gunner.GetComponent<SoldierMotor> ().Opmode4 ();
            Gunner.GetComponent<OfficerAI> ().CannonCrewPos = GunnerPositions [i];
            RefIroncladControl.Crew.Add (Gunner);
            Gunners.Add (Gunner);

        }
        for (int i = 0; i <= soldiercrewcount - 1; i++) {
            Soldier = Object.Instantiate (SoldierManager.Instance.ConfederateSoldierPrefab, SoldierPositions [i].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Soldier.transform.SetParent (this.gameObject.transform);
            Soldier.GetComponent<SoldierCTRL> ().NavalCrew = true;
            Soldier.GetComponent<SoldierMotor> ().Sailor = true;
            RefIroncladControl.Crew.Add (Soldier);
            Soldiers.Add (Soldier);
        }

        CrewKinematic ();

    }

    /// <summary>
    /// The loop reads only soldiercrewcount, so no sailors are created. With CrewSetup's (24, 8),
    /// eight Confederate soldiers appear at SoldierPositions 0 to 7.
    /// </summary>
    public void ConfederateTransportCrewSpawn(int gunnercrewcount, int soldiercrewcount)
    {

        for (int i = 0; i <= soldiercrewcount - 1; i++)
        {
            Soldier = Object.Instantiate (SoldierManager.Instance.ConfederateSoldierPrefab, SoldierPositions [i].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Soldier.transform.SetParent (this.gameObject.transform);
            Soldier.GetComponent<SoldierCTRL> ().NavalCrew = true;
            Soldier.GetComponent<SoldierMotor> ().Sailor = true;
            RefIroncladControl.Crew.Add (Soldier);
            Soldiers.Add (Soldier);
        }

        CrewKinematic();

    }
    /// <summary>
    /// Union counterpart of ConfederateTransportCrewSpawn, using UnionSoldierPrefab; with (24, 8)
    /// it likewise creates eight soldiers.
    /// </summary>
    public void UnionTransportCrewSpawn(int gunnercrewcount, int soldiercrewcount)
    {

        for (int i = 0; i <= soldiercrewcount - 1; i++)
        {
            Soldier = Object.Instantiate (SoldierManager.Instance.UnionSoldierPrefab, SoldierPositions [i].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Soldier.transform.SetParent (this.gameObject.transform);
            Soldier.GetComponent<SoldierCTRL> ().NavalCrew = true;
            Soldier.GetComponent<SoldierMotor> ().Sailor = true;
            RefIroncladControl.Crew.Add (Soldier);
            Soldiers.Add (Soldier);
        }

        CrewKinematic();

    }

    /// <summary>
    /// Spawns four northern sailors only when Faction is 2; any other faction gets no crew here.
    /// The men at GunnerPositions 0 and 1 become MortarControl's gunner and artillerist with
    /// Opmode4. The men at 2 and 3 are switched with Opmode0 and tied to no mortar slot, so
    /// GunnerPositions needs at least four entries.
    /// </summary>
    public void MortarSchoonerCrewSpawn() {

        if (RefIroncladControl.Faction == 2) {


            Gunner = Object.Instantiate (SoldierManager.Instance.SailorNorthPrefab, GunnerPositions [0].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Gunner.transform.SetParent (this.gameObject.transform);
            Gunner.GetComponent<SoldierMotor> ().Opmode4 ();
            Gunner.GetComponent<OfficerAI> ().CannonCrewPos = RefIroncladControl.MortarControl.CrewPosGunner;
            Gunner.GetComponent<SoldierCTRL> ().NavalCrew = true;
            Gunner.GetComponent<SoldierMotor> ().Sailor = true;
            RefIroncladControl.MortarControl.CrewGunner = Gunner;
            RefIroncladControl.Crew.Add (Gunner);

            Gunner = Object.Instantiate (SoldierManager.Instance.SailorNorthPrefab, GunnerPositions [1].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Gunner.transform.SetParent (this.gameObject.transform);
            Gunner.GetComponent<SoldierMotor> ().Opmode4 ();
            Gunner.GetComponent<OfficerAI> ().CannonCrewPos = RefIroncladControl.MortarControl.CrewPosArtillerist;
            Gunner.GetComponent<SoldierCTRL> ().NavalCrew = true;
            Gunner.GetComponent<SoldierMotor> ().Sailor = true;
            RefIroncladControl.MortarControl.CrewArtillerist = Gunner;
            RefIroncladControl.Crew.Add (Gunner);

            Gunner = Object.Instantiate (SoldierManager.Instance.SailorNorthPrefab, GunnerPositions [2].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Gunner.transform.SetParent (this.gameObject.transform);
            Gunner.GetComponent<SoldierMotor> ().Opmode0 ();
            Gunner.GetComponent<SoldierCTRL> ().NavalCrew = true;
            Gunner.GetComponent<SoldierMotor> ().Sailor = true;
            RefIroncladControl.Crew.Add (Gunner);

            Gunner = Object.Instantiate (SoldierManager.Instance.SailorNorthPrefab, GunnerPositions [3].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Gunner.transform.SetParent (this.gameObject.transform);
            Gunner.GetComponent<SoldierMotor> ().Opmode0 ();
            Gunner.GetComponent<SoldierCTRL> ().NavalCrew = true;
            Gunner.GetComponent<SoldierMotor> ().Sailor = true;
            RefIroncladControl.Crew.Add (Gunner);
        }


        CrewKinematic ();
    }


    /// <summary>
    /// Two southern sailors at GunnerPositions 0 and 1, with no Opmode or gun-position setup.
    /// Nothing here tests Faction, so the faction choice is made in CrewSetup.
    /// </summary>
    public void GunboatSmallCrewSpawnCSN() {
        
            Gunner = Object.Instantiate (SoldierManager.Instance.SailorSouthPrefab, GunnerPositions [0].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Gunner.transform.SetParent (this.gameObject.transform);
            Gunner.GetComponent<SoldierCTRL> ().NavalCrew = true;
            Gunner.GetComponent<SoldierMotor> ().Sailor = true;
            RefIroncladControl.Crew.Add (Gunner);

            Gunner = Object.Instantiate (SoldierManager.Instance.SailorSouthPrefab, GunnerPositions [1].transform.position, Quaternion.Euler (0f, 0f, 0f));
            Gunner.transform.SetParent (this.gameObject.transform);
            Gunner.GetComponent<SoldierCTRL> ().NavalCrew = true;
            Gunner.GetComponent<SoldierMotor> ().Sailor = true;
            RefIroncladControl.Crew.Add (Gunner);


        CrewKinematic ();

    }

    /// <summary>
    /// Northern counterpart of GunboatSmallCrewSpawnCSN. CrewSetup also uses it for a faction 2
    /// torpedo boat.
    /// </summary>
    public void GunboatSmallCrewSpawnUnion() {

        Gunner = Object.Instantiate (SoldierManager.Instance.SailorNorthPrefab, GunnerPositions [0].transform.position, Quaternion.Euler (0, 0f, 0f));
        Gunner.transform.SetParent (this.gameObject.transform);
        Gunner.GetComponent<SoldierCTRL> ().NavalCrew = true;
        Gunner.GetComponent<SoldierMotor> ().Sailor = true;
        RefIroncladControl.Crew.Add (Gunner);

        Gunner = Object.Instantiate (SoldierManager.Instance.SailorNorthPrefab, GunnerPositions [1].transform.position, Quaternion.Euler (0f, 0f, 0f));
        Gunner.transform.SetParent (this.gameObject.transform);
        Gunner.GetComponent<SoldierCTRL> ().NavalCrew = true;
        Gunner.GetComponent<SoldierMotor> ().Sailor = true;
        RefIroncladControl.Crew.Add (Gunner);

        CrewKinematic ();

    }

    /// <summary>
    /// One southern sailor at GunnerPositions 0. CrewSetup reaches this only for a ShipType 3
    /// torpedo boat whose Faction is not 2.
    /// </summary>
    public void TorpedoboatCrewSpawnCSN() {

        Gunner = Object.Instantiate (SoldierManager.Instance.SailorSouthPrefab, GunnerPositions [0].transform.position, Quaternion.Euler (0f, 0f, 0f));
        Gunner.transform.SetParent (this.gameObject.transform);
        Gunner.GetComponent<SoldierCTRL> ().NavalCrew = true;
        Gunner.GetComponent<SoldierMotor> ().Sailor = true;
        RefIroncladControl.Crew.Add (Gunner);
                      
        CrewKinematic();

    }


    /// <summary>
    /// Single point where every spawn routine hands over to RefIroncladControl.CrewKinematic.
    /// </summary>
    private void CrewKinematic() {

        RefIroncladControl.CrewKinematic();

    }

    public void EmbarkSoldiers() {


    }
    /// <summary>
    /// Each non-null entry of RefIroncladControl.CrewBoarded is detached so it no longer moves with
    /// the hull. It is then placed 40 units along the ship's forward direction and 2 units up, with
    /// a whole-number jitter; Random.Range with int arguments excludes the upper bound, so the x
    /// and z offsets run from -4 to 3. Example: a ship at (100, 0, 50) facing +z puts a man at
    /// (100+dx, 2, 90+dz).
    /// </summary>
    public void DisembarkSoldiers() {

        for (int i = 0; i <= RefIroncladControl.CrewBoarded.Count - 1; i++) {
            // Destroyed or missing entries are skipped, but the Clear below still removes them.
            if (RefIroncladControl.CrewBoarded [i] != null) {
                RefIroncladControl.CrewBoarded [i].transform.SetParent(null);
                RefIroncladControl.CrewBoarded [i].transform.position = RefIroncladControl.transform.position + RefIroncladControl.transform.forward * 40f +
                new Vector3(Random.Range(-4, 4), 2f, Random.Range(-4, 4));         
            }
        }
        // Clearing after the loop rather than inside it keeps the indices stable while iterating.
        // The disembark button is then hidden because the boarded list is empty.
        RefIroncladControl.CrewBoarded.Clear ();
        ShipUI.Instance.DisembarkSoldiersButton.SetActive (false);
    }



    /// <summary>
    /// Picks the spawn routine. ShipType 1 is the Union ironclad (22), 2 is a steamer by Faction
    /// (24), and 3 is the Confederate ironclad (16) unless it is a torpedo boat or small gunboat.
    /// ShipType 4 is the mortar barge, 5 the mortar schooner, and 6 a transport by Faction (8
    /// soldiers). A Faction other than 1 or 2 spawns nothing for types 2 and 6, and any other
    /// ShipType spawns nothing. Each call adds a fresh crew, so a second call doubles it.
    /// </summary>
    public void CrewSetup() {

        if (RefIroncladControl.ShipType == 1) {
            UnionIroncladCrewSpawn (22, 0);
        } else if (RefIroncladControl.ShipType == 2) {
            if (RefIroncladControl.Faction == 1) {
                SteamerGunboatCSACrewSpawn (24, 0);
            } else if (RefIroncladControl.Faction == 2) {
                SteamerGunboatUnionCrewSpawn (24, 0);
            }
        } else if (RefIroncladControl.ShipType == 3) {
            if (!RefIroncladControl.TorpedoBoat && !RefIroncladControl.GunBoatSmall) {
                ConfederateIroncladCrewSpawn (16, 0);
            } else if (RefIroncladControl.GunBoatSmall) {
                // Any Faction other than 1, not just 2, gets the northern small-gunboat crew here.
                if (RefIroncladControl.Faction == 1) {
                    GunboatSmallCrewSpawnCSN ();
                } else {
                    GunboatSmallCrewSpawnUnion ();
                }
            } else if(RefIroncladControl.Faction == 2) {
                GunboatSmallCrewSpawnUnion();
            } else {
                TorpedoboatCrewSpawnCSN();
            }
        } else if (RefIroncladControl.ShipType == 4) {
            MortarBargeCrewSpawn ();
        } else if (RefIroncladControl.ShipType == 5) {
            MortarSchoonerCrewSpawn ();
        } else if (RefIroncladControl.ShipType == 6) {
            if (RefIroncladControl.Faction == 1) {
                ConfederateTransportCrewSpawn (24, 8);
            } else if (RefIroncladControl.Faction == 2) {
                UnionTransportCrewSpawn (24, 8);
            }
        }

    }

    /// <summary>
    /// Only mortar schooners and torpedo or small gunboats are crewed here, and only they get
    /// CrewIsSpawned set. Every other ship leaves Start with no crew and the flag unchanged.
    /// </summary>
    void Start () {

		if (RefIroncladControl.ShipType == 5) {
            CrewSetup ();
            RefIroncladControl.CrewIsSpawned = true;
        }
        else if (RefIroncladControl.TorpedoBoat || RefIroncladControl.GunBoatSmall) {
            CrewSetup();
            RefIroncladControl.CrewIsSpawned = true;
        }

    }
}

/*
 * Holds the war's shared state as public fields on a scene singleton: force totals, the active
 * sector, per-sector lists of forces, deaths and spawn limits, morale and food, and names for
 * armies, commanders, divisions and brigades with their strongholds and camps. Awake stores the
 * component in the static Instance, so if two exist, the last to wake wins. It computes nothing
 * itself. UnionStrategyManager reads ActiveSector on each strategy tick to pick which sector's
 * stronghold list to plan an attack from.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarManager : MonoBehaviour {

	public static WarManager Instance;

	public int ConfederateForceCount, UnionForceCount;
	/// <summary>
	/// UnionStrategyManager maps values 1 to 10 to stronghold lists; 1 also allows naval plans, and
	/// 6 uses a single fixed stronghold.
	/// </summary>
	public int ActiveSector;	//current player location (0,1,2,3,4....., might keep same values)

	/// <summary>
	/// Each list starts empty and is filled in the Inspector or at runtime; the initializers only
	/// keep every list from being null.
	/// </summary>
	public  List<int> ConfederateSectorForces=new List<int> ();	//initial load of scene starting force values here - must assign replacements on reinforcing
	public  List<int> UnionSectorForces=new List<int> ();
	public List<int> ConfederateSectorDeaths=new List<int> ();
	public  List<int> UnionSectorDeaths=new List<int> ();
	public  List<int> ConfederateSectorSpawns=new List<int> ();	//maximum number of soldiers that can spawn at a given time - for variation of gameplay experience
	public List<int> UnionSectorSpawns=new List<int> ();
	public List<int> ConfederateSectorDeathsInf=new List<int> ();
	public List<int> ConfederateSectorDeathsCav=new List<int> ();
	public List<int> ConfederateSectorDeathsArt=new List<int> ();
	public List<int> UnionSectorDeathsInf=new List<int> ();
	public List<int> UnionSectorDeathsCav=new List<int> ();
	public List<int> UnionSectorDeathsArt=new List<int> ();

	public float ConfederateMorale, UnionMorale, ConfederateFoodRes, UnionFoodRes;

	public string ConfederateArmyName;
	public string ConfederateCommanderName;
	public string ConfederateCommanderRank;
	public GameObject ConfederateCommander;
	public string UnionArmyName;
	public string UnionCommanderName;
	public string UnionCommanderRank;
	public GameObject UnionCommander;

	public  List<string> ConfederateDivisionCommanderNames=new List<string> ();
	public  List<string> ConfederateDivisionNames=new List<string> ();
	public  List<GameObject> ConfederateDivisionCommanders=new List<GameObject> ();

	public List<string> CsaDiv1BrigadeNames=new List<string> ();
	public List<string> CsaDiv2BrigadeNames=new List<string> ();
	public List<string> CsaDiv3BrigadeNames=new List<string> ();
	public List<string> CsaDiv4BrigadeNames=new List<string> ();

	public List<GameObject> CsaDiv1BrigadeStrongholds=new List<GameObject>();
	public List<GameObject> CsaDiv2BrigadeStrongholds=new List<GameObject>();
	public List<GameObject> CsaDiv3BrigadeStrongholds=new List<GameObject>();
	public List<GameObject> CsaDiv4BrigadeStrongholds=new List<GameObject>();

	public List<GameObject> CsaDiv1BrigadeCamps=new List<GameObject>();
	public List<GameObject> CsaDiv2BrigadeCamps=new List<GameObject>();
	public List<GameObject> CsaDiv3BrigadeCamps=new List<GameObject>();
	public List<GameObject> CsaDiv4BrigadeCamps=new List<GameObject>();

	public  List<string> UnionCorpsNames=new List<string> ();
	public List<string> UnionCorpsCommanderNames=new List<string> ();
	public  List<GameObject> UnionCorpsCommanders=new List<GameObject> ();

	void Awake()
	{
		// Set in Awake rather than Start, so other scripts' Start methods can already read
		// Instance.
		Instance=this;
	}

	// Use this for initialization
	void Start () {
	
	}
}

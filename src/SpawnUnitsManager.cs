/*
 * Periodically spawns small groups of soldiers ahead of the player. A coroutine started in Start
 * waits SpawnTime seconds each cycle. When SpawnOn is set and a random roll passes SpawnFrequency,
 * it calls SpawnInfantry. That method picks one of two prefabs by coin flip for each soldier and
 * records every new object in SpawnedUnits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpawnUnitsManager : MonoBehaviour 
{
		public static SpawnUnitsManager Instance;
		
		private GameObject Soldier;
		
	    public bool SpawnOn;
	    public List<GameObject> SpawnedUnits = new List<GameObject>();
		public float SpawnFrequency = 1f;
		public float SpawnTime = 30f;

		IEnumerator MainTimer(){
			while (true) 
			{
					yield return new WaitForSeconds (SpawnTime);
				if (SpawnOn)
				{
						// SpawnFrequency acts as a per-cycle probability, so at 0 no group is ever
						// spawned.
						if (Random.value < SpawnFrequency)
						{                
							SpawnInfantry();
						}
				}
			}
		}      

		
		private void SpawnInfantry()
    	{
				// Integer Random.Range excludes its upper bound, so RandA is 1, 2 or 3.
				int RandA = Random.Range(1,4);

				for( int i = 1 ; i <= RandA ;  i ++ )
				{
            		if (Random.value < 0.5f)
            		{
						// The soldier lands 50 to 149 units ahead of the player, 25 units up and
						// -50 to 49 units to the side, with a random yaw of 0 to 359 degrees.
						Soldier = Instantiate(SoldierManager.Instance.ConfederateSoldierPrefab, PlayerMotor.Instance.transform.position + (PlayerMotor.Instance.transform.forward * (Random.Range(50,150))) + (PlayerMotor.Instance.transform.up * 25 ) + (PlayerMotor.Instance.transform.right * (Random.Range(-50,50) ) ), Quaternion.Euler(0, Random.Range (0, 360), 0)) as GameObject;
						SpawnedUnits.Add(Soldier);
        		   	}

                	else
                	{
						Soldier = Instantiate(SoldierManager.Instance.UnionSoldierPrefab, PlayerMotor.Instance.transform.position + (PlayerMotor.Instance.transform.forward * (Random.Range(50,150))) + (PlayerMotor.Instance.transform.up * 25 ) + (PlayerMotor.Instance.transform.right * (Random.Range(-50,50) ) ), Quaternion.Euler(0, Random.Range (0, 360), 0)) as GameObject;
						SpawnedUnits.Add(Soldier);
					}
				}
          }   
    		
		
		void Awake () 
		{
				Instance = this;

		}
		
		void Start ()
		{
					StartCoroutine ("MainTimer");
		} 
}

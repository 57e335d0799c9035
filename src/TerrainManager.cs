/*
 * Applies per-quality-level terrain rendering settings to every terrain in Terrains. Each
 * QualityLevel method copies one group of inspector values onto all listed terrains: pixel error,
 * detail distance and density, billboard start, tree distance and base map distance. Awake picks
 * the group that matches the current quality level index.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainManager : MonoBehaviour 
{
		public float 		PixelErrorQL2;
		public float 		PixelErrorQL3;
		public float 		PixelErrorQL4;
	
		public float 		BaseMapDistanceQL2;
		public float 		BaseMapDistanceQL3;	
		public float 		BaseMapDistanceQL4;	
	
		public float 		DetailDensityQL2;
		public float 		DetailDensityQL3;	
		public float 		DetailDensityQL4;
		
		public float 		DetailDistanceQL2;
		public float 		DetailDistanceQL3;	
		public float 		DetailDistanceQL4;
	
		public float 		BillBoardStartQL2;
		public float 		BillBoardStartQL3;	
		public float 		BillBoardStartQL4;	
	
		public float 		TreeDistanceQL2;
		public float 		TreeDistanceQL3;
		public float 		TreeDistanceQL4;	
	
		public List<Terrain> Terrains = new List<Terrain>();
	
		public void QualityLevel2()
		{
				// The loop covers every terrain in the list and does nothing when the list is
				// empty.
				for (int i = 0; i <= Terrains.Count - 1; i ++)
				{	
						Terrains[i].heightmapPixelError 	= PixelErrorQL2;
						Terrains[i].detailObjectDistance 	= DetailDistanceQL2;
						Terrains[i].detailObjectDensity 	= DetailDensityQL2;
						// The billboard value sets the distance at which trees switch to
						// billboards, and tree distance sets how far away trees are still drawn.
						Terrains[i].treeBillboardDistance 	= BillBoardStartQL2;
						Terrains[i].treeDistance 			= TreeDistanceQL2;
						Terrains[i].basemapDistance 		= BaseMapDistanceQL2;
				}
		}
	
	
		public void QualityLevel3()
		{
				for (int i = 0; i <= Terrains.Count - 1; i ++)
				{
						Terrains[i].heightmapPixelError 	= PixelErrorQL3;
						Terrains[i].detailObjectDistance 	= DetailDistanceQL3;
						Terrains[i].detailObjectDensity 	= DetailDensityQL3;
						Terrains[i].treeBillboardDistance   = BillBoardStartQL3;
						Terrains[i].treeDistance 			= TreeDistanceQL3;
						Terrains[i].basemapDistance 		= BaseMapDistanceQL3;
				}
		}	
	
		
		public void QualityLevel4 ()
   		{
				for (int i = 0; i <= Terrains.Count - 1; i ++)
				{
						Terrains[i].heightmapPixelError 	= PixelErrorQL4;
						Terrains[i].detailObjectDistance 	= DetailDistanceQL4;
						Terrains[i].detailObjectDensity 	= DetailDensityQL4;
						Terrains[i].treeBillboardDistance 	= BillBoardStartQL4;
						Terrains[i].treeDistance 			= TreeDistanceQL4;
						Terrains[i].basemapDistance 		= BaseMapDistanceQL4;
				}
		}	
	
	
		void Awake ()
		{
				// Only quality indices 2, 3 and 4 are handled, so at any other index the terrains
				// keep their current settings.
				if (QualitySettings.GetQualityLevel () == 2)
				{
				QualityLevel2 ();
			}

				else if (QualitySettings.GetQualityLevel () == 3)
				{
				QualityLevel3 ();
				}

				else if (QualitySettings.GetQualityLevel () == 4)
				{
				QualityLevel4 ();
				}	
	}
		
		void Start ()
		{
				
		}	 
}

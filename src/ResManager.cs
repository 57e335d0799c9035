/*
 * Keeps one faction's stock of goods in a scene-wide singleton and grows it from the strongholds
 * that faction holds in the war's active sector. ResourceProduction picks the Confederate or Union
 * stronghold list for WarManager's ActiveSector and sums each stronghold's ProductionFactor into a
 * cotton, wood or iron total. It then adds ten times each total to the matching stock and records
 * it as that call's daily yield. ResourcesDisplayUpdate writes rounded stock figures into a UI
 * text. Start either sets opening stock from GameManager's ArmyBranchType or reads saved stock
 * from PlayerPrefs, and on the transfer path also asks LoadManager to load the rest of the saved
 * game.
 */
using UnityEngine;

/// <summary>
/// Stocks are plain public floats that other components read and write directly. No method here
/// limits their range, so a maintainer adding spending code must do any range checks there.
/// </summary>
public class ResManager : MonoBehaviour {
	/// <summary>
	/// Holds the last ResManager whose Awake ran; with two in a scene the later one replaces the
	/// earlier. Nothing here clears it when the object is destroyed.
	/// </summary>
	public static ResManager Instance;
	public float Dollars;
	public float CottonRaw;
	public float Cotton;
	public float TobaccoRaw;
	public float Tobacco;
	public float SugarRaw;
	public float Sugar;
	public float Corn;
	public float Wheat;
	public float Yams;
	public float Wood;
	public float Iron;
	public float Coal;
	/// <summary>
	/// Per-call totals of ProductionFactor for each stronghold type. ResourceProduction zeroes them
	/// first, so a total left from an earlier call never leaks into the next one.
	/// </summary>
	private float WoodAmount;
	private float CottonAmount;
	private float IronAmount;
	// CottonProduction Daily Only
	public float CottonProductionDaily;
	/// <summary>
	/// Like the cotton figure, the wood and iron daily values hold only the yield of the latest
	/// ResourceProduction call, not a running total. They are zeroed at its start and added to
	/// once.
	/// </summary>
	public float WoodProductionDaily;
	public float IronProductionDaily;
	
	/// <summary>
	/// Yield per unit of ProductionFactor: a plantation with factor 1 adds 10 cotton per call. All
	/// three rates are equal, so the stronghold type only decides which stock grows.
	/// </summary>
	private float PlantationProductionStd = 10f;
	private float SawMillProductionStd = 10f;
	private float SupplyBaseProductionStd = 10f;
	


	/// <summary>
	/// Runs one production tick and adds its yield on top of the stock, so each extra call adds it
	/// again. Only the faction chosen in GameManager and only the active sector's list count;
	/// strongholds in any other sector add nothing. If ActiveSector is outside 1 to 10 no branch
	/// matches, every stock stays as it was and all three daily values read 0.
	/// </summary>
	public void ResourceProduction() {
		
		// Reset before summing. Without this the fields would carry the previous call's totals and
		// the yield would grow on every call.
		CottonAmount = 0f;
		WoodAmount = 0f;
		IronAmount = 0f;

		// Cleared here rather than in each branch, so a sector that matches no branch still
		// reports zero daily output.
		CottonProductionDaily = 0f;
		WoodProductionDaily = 0f;
		IronProductionDaily = 0f;
		
		// UnionFaction false selects the Confederate lists; the else branch further down does the
		// same work with the Union lists.
		if (!GameManager.Instance.UnionFaction)
		{
			// Sectors are tested one by one in a nested else-if ladder from 1 to 10. Every rung
			// runs the same loop and the same three updates and differs only in which
			// StrongholdManager list it reads.
			if (WarManager.Instance.ActiveSector == 1)
			{	
				// The index runs from 0 to Count - 1. An empty list skips the loop, and the
				// updates below then add 0.
				for (int i = 0; i <= StrongholdManager.Instance.ConfederateStrongholdsSector1.Count - 1; i++)
				{
					// The StrongpointControl flags on each entry pick one product. The checks form
					// an else-if chain: plantation wins over saw mill, and saw mill over supply
					// base. A stronghold with several flags counts only once, for the first flag
					// that is set, and one with no flag adds nothing.
					if (StrongholdManager.Instance.ConfederateStrongholdsSector1[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
					{
						// ProductionFactor is added as it is: a factor of 0 adds nothing, and
						// fractional factors give fractional stock.
						CottonAmount = CottonAmount + StrongholdManager.Instance.ConfederateStrongholdsSector1[i].GetComponent<StrongpointControl>().ProductionFactor;											
					}
					else
					{
							// Reached only when the plantation flag is false.
							if (StrongholdManager.Instance.ConfederateStrongholdsSector1[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
					{
						WoodAmount = WoodAmount + StrongholdManager.Instance.ConfederateStrongholdsSector1[i].GetComponent<StrongpointControl>().ProductionFactor;												
					}
						else
						{
								// Supply bases add to the iron total.
								if (StrongholdManager.Instance.ConfederateStrongholdsSector1[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
								{
									IronAmount = IronAmount + StrongholdManager.Instance.ConfederateStrongholdsSector1[i].GetComponent<StrongpointControl>().ProductionFactor;
								}
							
						}
					}
					
				}

				// Worked example: two plantations with factors 1 and 0.5 give CottonAmount 1.5, so
				// Cotton rises by 1.5 × 10 = 15.
				Cotton = Cotton + (CottonAmount * PlantationProductionStd);
				// The daily value was zeroed above, so in that example this sets it to exactly 15
				// rather than adding to an older figure.
				CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
				
				// A lone saw mill with factor 2 gives WoodAmount 2, so Wood and
				// WoodProductionDaily each change by 20.
				Wood = Wood + (WoodAmount * SawMillProductionStd);
				WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
				
				// Iron follows the same rule through SupplyBaseProductionStd.
				Iron = Iron + (IronAmount * SupplyBaseProductionStd);
				IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);
			}
			else
			{
				// Sector 2 repeats the sector 1 logic on ConfederateStrongholdsSector2.
				if (WarManager.Instance.ActiveSector == 2)
				{	
					for (int i = 0; i <= StrongholdManager.Instance.ConfederateStrongholdsSector2.Count - 1; i++)
					{
						if (StrongholdManager.Instance.ConfederateStrongholdsSector2[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
						{
							CottonAmount = CottonAmount + StrongholdManager.Instance.ConfederateStrongholdsSector2[i].GetComponent<StrongpointControl>().ProductionFactor;											
						}
						else
						{
							if (StrongholdManager.Instance.ConfederateStrongholdsSector2[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
							{
								WoodAmount = WoodAmount + StrongholdManager.Instance.ConfederateStrongholdsSector2[i].GetComponent<StrongpointControl>().ProductionFactor;												
							}
							else
							{
								if (StrongholdManager.Instance.ConfederateStrongholdsSector2[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
								{
									IronAmount = IronAmount + StrongholdManager.Instance.ConfederateStrongholdsSector2[i].GetComponent<StrongpointControl>().ProductionFactor;
								}	
							}
						}
						
					}
					
					Cotton = Cotton + (CottonAmount * PlantationProductionStd);
					CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
					
					Wood = Wood + (WoodAmount * SawMillProductionStd);
					WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
					
					Iron = Iron + (IronAmount * SupplyBaseProductionStd);
					IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);
				}
				else
				{
					// Sector 3 reads ConfederateStrongholdsSector3. As on every rung, strongholds
					// in other sectors do not count while this sector is active.
					if (WarManager.Instance.ActiveSector == 3)
					{	
						for (int i = 0; i <= StrongholdManager.Instance.ConfederateStrongholdsSector3.Count - 1; i++)
						{
							if (StrongholdManager.Instance.ConfederateStrongholdsSector3[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
							{
								CottonAmount = CottonAmount + StrongholdManager.Instance.ConfederateStrongholdsSector3[i].GetComponent<StrongpointControl>().ProductionFactor;											
							}
							else
							{
								if (StrongholdManager.Instance.ConfederateStrongholdsSector3[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
								{
									WoodAmount = WoodAmount + StrongholdManager.Instance.ConfederateStrongholdsSector3[i].GetComponent<StrongpointControl>().ProductionFactor;												
								}
								else
								{
									if (StrongholdManager.Instance.ConfederateStrongholdsSector3[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
									{
										IronAmount = IronAmount + StrongholdManager.Instance.ConfederateStrongholdsSector3[i].GetComponent<StrongpointControl>().ProductionFactor;
									}	
								}
							}
							
						}
						
						Cotton = Cotton + (CottonAmount * PlantationProductionStd);
						CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
						
						Wood = Wood + (WoodAmount * SawMillProductionStd);
						WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
						
						Iron = Iron + (IronAmount * SupplyBaseProductionStd);
						IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);
					}
					else
					{
						// Example for sector 4: a plantation with factor 1 and a supply base with
						// factor 3 give Cotton +10 and Iron +30, and WoodProductionDaily stays 0.
						if (WarManager.Instance.ActiveSector == 4)
						{	
							for (int i = 0; i <= StrongholdManager.Instance.ConfederateStrongholdsSector4.Count - 1; i++)
							{
								if (StrongholdManager.Instance.ConfederateStrongholdsSector4[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
								{
									CottonAmount = CottonAmount + StrongholdManager.Instance.ConfederateStrongholdsSector4[i].GetComponent<StrongpointControl>().ProductionFactor;											
								}
								else
								{
									if (StrongholdManager.Instance.ConfederateStrongholdsSector4[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
									{
										WoodAmount = WoodAmount + StrongholdManager.Instance.ConfederateStrongholdsSector4[i].GetComponent<StrongpointControl>().ProductionFactor;												
									}
									else
									{
										if (StrongholdManager.Instance.ConfederateStrongholdsSector4[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
										{
											IronAmount = IronAmount + StrongholdManager.Instance.ConfederateStrongholdsSector4[i].GetComponent<StrongpointControl>().ProductionFactor;
										}	
									}
								}
								
							}
							
							Cotton = Cotton + (CottonAmount * PlantationProductionStd);
							CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
							
							Wood = Wood + (WoodAmount * SawMillProductionStd);
							WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
							
							Iron = Iron + (IronAmount * SupplyBaseProductionStd);
							IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);
						}
						else
						{
							// Sectors 5 through 9 keep the same shape. A change to the production
							// rule must be copied into every rung, Confederate and Union alike, or
							// sectors will yield differently.
							if (WarManager.Instance.ActiveSector == 5)
							{	
								for (int i = 0; i <= StrongholdManager.Instance.ConfederateStrongholdsSector5.Count - 1; i++)
								{
									if (StrongholdManager.Instance.ConfederateStrongholdsSector5[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
									{
										CottonAmount = CottonAmount + StrongholdManager.Instance.ConfederateStrongholdsSector5[i].GetComponent<StrongpointControl>().ProductionFactor;											
									}
									else
									{
										if (StrongholdManager.Instance.ConfederateStrongholdsSector5[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
										{
											WoodAmount = WoodAmount + StrongholdManager.Instance.ConfederateStrongholdsSector5[i].GetComponent<StrongpointControl>().ProductionFactor;												
										}
										else
										{
											if (StrongholdManager.Instance.ConfederateStrongholdsSector5[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
											{
												IronAmount = IronAmount + StrongholdManager.Instance.ConfederateStrongholdsSector5[i].GetComponent<StrongpointControl>().ProductionFactor;
											}	
										}
									}
									
								}
								
								Cotton = Cotton + (CottonAmount * PlantationProductionStd);
								CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
								
								Wood = Wood + (WoodAmount * SawMillProductionStd);
								WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
								
								Iron = Iron + (IronAmount * SupplyBaseProductionStd);
								IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);
							}
							else
							{
								if (WarManager.Instance.ActiveSector == 6)
								{	
									for (int i = 0; i <= StrongholdManager.Instance.ConfederateStrongholdsSector6.Count - 1; i++)
									{
										if (StrongholdManager.Instance.ConfederateStrongholdsSector6[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
										{
											CottonAmount = CottonAmount + StrongholdManager.Instance.ConfederateStrongholdsSector6[i].GetComponent<StrongpointControl>().ProductionFactor;											
										}
										else
										{
											if (StrongholdManager.Instance.ConfederateStrongholdsSector6[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
											{
												WoodAmount = WoodAmount + StrongholdManager.Instance.ConfederateStrongholdsSector6[i].GetComponent<StrongpointControl>().ProductionFactor;												
											}
											else
											{
												if (StrongholdManager.Instance.ConfederateStrongholdsSector6[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
												{
													IronAmount = IronAmount + StrongholdManager.Instance.ConfederateStrongholdsSector6[i].GetComponent<StrongpointControl>().ProductionFactor;
												}	
											}
										}
										
									}
									
									Cotton = Cotton + (CottonAmount * PlantationProductionStd);
									CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
									
									Wood = Wood + (WoodAmount * SawMillProductionStd);
									WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
									
									Iron = Iron + (IronAmount * SupplyBaseProductionStd);
									IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);
								}
								else
								{
									if (WarManager.Instance.ActiveSector == 7)
									{
										for (int i = 0; i <= StrongholdManager.Instance.ConfederateStrongholdsSector7.Count - 1; i++)
										{
											if (StrongholdManager.Instance.ConfederateStrongholdsSector7[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
											{
												CottonAmount = CottonAmount + StrongholdManager.Instance.ConfederateStrongholdsSector7[i].GetComponent<StrongpointControl>().ProductionFactor;											
											}
											else
											{
												if (StrongholdManager.Instance.ConfederateStrongholdsSector7[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
												{
													WoodAmount = WoodAmount + StrongholdManager.Instance.ConfederateStrongholdsSector7[i].GetComponent<StrongpointControl>().ProductionFactor;												
												}
												else
												{
													if (StrongholdManager.Instance.ConfederateStrongholdsSector7[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
													{
														IronAmount = IronAmount + StrongholdManager.Instance.ConfederateStrongholdsSector7[i].GetComponent<StrongpointControl>().ProductionFactor;
													}	
												}
											}
											
										}
										

										Cotton = Cotton + (CottonAmount * PlantationProductionStd);
										CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
										
										Wood = Wood + (WoodAmount * SawMillProductionStd);
										WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
										
										Iron = Iron + (IronAmount * SupplyBaseProductionStd);
										IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);

									}
									else
									{
										// Only totals are kept, so the order of entries in the
										// list does not change the result beyond float rounding.
										if (WarManager.Instance.ActiveSector == 8)
										{
											for (int i = 0; i <= StrongholdManager.Instance.ConfederateStrongholdsSector8.Count - 1; i++)
											{
												if (StrongholdManager.Instance.ConfederateStrongholdsSector8[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
												{
													CottonAmount = CottonAmount + StrongholdManager.Instance.ConfederateStrongholdsSector8[i].GetComponent<StrongpointControl>().ProductionFactor;											
												}
												else
												{
													if (StrongholdManager.Instance.ConfederateStrongholdsSector8[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
													{
														WoodAmount = WoodAmount + StrongholdManager.Instance.ConfederateStrongholdsSector8[i].GetComponent<StrongpointControl>().ProductionFactor;												
													}
													else
													{
														if (StrongholdManager.Instance.ConfederateStrongholdsSector8[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
														{
															IronAmount = IronAmount + StrongholdManager.Instance.ConfederateStrongholdsSector8[i].GetComponent<StrongpointControl>().ProductionFactor;
														}	
													}
												}
												
											}
											
											Cotton = Cotton + (CottonAmount * PlantationProductionStd);
											CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
											
											Wood = Wood + (WoodAmount * SawMillProductionStd);
											WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
											
											Iron = Iron + (IronAmount * SupplyBaseProductionStd);
											IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);
										}
										else
										{
											if (WarManager.Instance.ActiveSector == 9)
											{
												for (int i = 0; i <= StrongholdManager.Instance.ConfederateStrongholdsSector9.Count - 1; i++)
												{
													if (StrongholdManager.Instance.ConfederateStrongholdsSector9[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
													{
														CottonAmount = CottonAmount + StrongholdManager.Instance.ConfederateStrongholdsSector9[i].GetComponent<StrongpointControl>().ProductionFactor;											
													}
													else
													{
														if (StrongholdManager.Instance.ConfederateStrongholdsSector9[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
														{
															WoodAmount = WoodAmount + StrongholdManager.Instance.ConfederateStrongholdsSector9[i].GetComponent<StrongpointControl>().ProductionFactor;												
														}
														else
														{
															if (StrongholdManager.Instance.ConfederateStrongholdsSector9[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
															{
																IronAmount = IronAmount + StrongholdManager.Instance.ConfederateStrongholdsSector9[i].GetComponent<StrongpointControl>().ProductionFactor;
															}	
														}
													}
													
												}
												

												Cotton = Cotton + (CottonAmount * PlantationProductionStd);
												CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
												
												Wood = Wood + (WoodAmount * SawMillProductionStd);
												WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
												
												Iron = Iron + (IronAmount * SupplyBaseProductionStd);
												IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);
												
											}
											else
											{
												// Sector 10 is the last rung. Any other ActiveSector
												// value falls through with no else, so stocks stay
												// unchanged.
												if (WarManager.Instance.ActiveSector == 10)
												{	
													for (int i = 0; i <= StrongholdManager.Instance.ConfederateStrongholdsSector10.Count - 1; i++)
													{
														if (StrongholdManager.Instance.ConfederateStrongholdsSector10[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
														{
															CottonAmount = CottonAmount + StrongholdManager.Instance.ConfederateStrongholdsSector10[i].GetComponent<StrongpointControl>().ProductionFactor;											
														}
														else
														{
															if (StrongholdManager.Instance.ConfederateStrongholdsSector10[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
															{
																WoodAmount = WoodAmount + StrongholdManager.Instance.ConfederateStrongholdsSector10[i].GetComponent<StrongpointControl>().ProductionFactor;												
															}
															else
															{
																if (StrongholdManager.Instance.ConfederateStrongholdsSector10[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
																{
																	IronAmount = IronAmount + StrongholdManager.Instance.ConfederateStrongholdsSector10[i].GetComponent<StrongpointControl>().ProductionFactor;
																}	
															}
														}
														
													}
													
													Cotton = Cotton + (CottonAmount * PlantationProductionStd);
													CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
													
													Wood = Wood + (WoodAmount * SawMillProductionStd);
													WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
													
													Iron = Iron + (IronAmount * SupplyBaseProductionStd);
													IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);
												}
												
											}
											
										}
										
									}
									
								}
								
							}
							
						}
						
					}
					
				}
				
			}
			
		}
		
		// UNION RESOURCE PRODUCTION
		else
		{
			// Union side: the same ladder over the UnionStrongholdsSector lists, with the same
			// rates and the same reset values from the top of the method.
			if (WarManager.Instance.ActiveSector == 1)
			{	
				for (int i = 0; i <= StrongholdManager.Instance.UnionStrongholdsSector1.Count - 1; i++)
				{
					// Same priority order as on the Confederate side: plantation first, then saw
					// mill, then supply base.
					if (StrongholdManager.Instance.UnionStrongholdsSector1[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
					{
						CottonAmount = CottonAmount + StrongholdManager.Instance.UnionStrongholdsSector1[i].GetComponent<StrongpointControl>().ProductionFactor;											
					}
					else
					{
							if (StrongholdManager.Instance.UnionStrongholdsSector1[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
					{
						WoodAmount = WoodAmount + StrongholdManager.Instance.UnionStrongholdsSector1[i].GetComponent<StrongpointControl>().ProductionFactor;												
					}
						else
						{
								if (StrongholdManager.Instance.UnionStrongholdsSector1[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
								{
									IronAmount = IronAmount + StrongholdManager.Instance.UnionStrongholdsSector1[i].GetComponent<StrongpointControl>().ProductionFactor;
								}
							
						}
					}
					
				}						
					
				// Example: with one saw mill of factor 1 and no other strongholds in sector 1,
				// only Wood rises, by 10. Cotton and Iron get 0 added and their daily values stay
				// 0.
				Cotton = Cotton + (CottonAmount * PlantationProductionStd);
				CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
				
				Wood = Wood + (WoodAmount * SawMillProductionStd);
				WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
				
				Iron = Iron + (IronAmount * SupplyBaseProductionStd);
				IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);
				
			}
			else
			{
				// Union sector 2 reads UnionStrongholdsSector2; the Confederate lists are never
				// read on this side.
				if (WarManager.Instance.ActiveSector == 2)
				{	
					for (int i = 0; i <= StrongholdManager.Instance.UnionStrongholdsSector2.Count - 1; i++)
					{
						if (StrongholdManager.Instance.UnionStrongholdsSector2[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
						{
							CottonAmount = CottonAmount + StrongholdManager.Instance.UnionStrongholdsSector2[i].GetComponent<StrongpointControl>().ProductionFactor;											
						}
						else
						{
							if (StrongholdManager.Instance.UnionStrongholdsSector2[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
							{
								WoodAmount = WoodAmount + StrongholdManager.Instance.UnionStrongholdsSector2[i].GetComponent<StrongpointControl>().ProductionFactor;												
							}
							else
							{
								if (StrongholdManager.Instance.UnionStrongholdsSector2[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
								{
									IronAmount = IronAmount + StrongholdManager.Instance.UnionStrongholdsSector2[i].GetComponent<StrongpointControl>().ProductionFactor;
								}	
							}
						}
						
					}
					
					Cotton = Cotton + (CottonAmount * PlantationProductionStd);
					CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
					
					Wood = Wood + (WoodAmount * SawMillProductionStd);
					WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
					
					Iron = Iron + (IronAmount * SupplyBaseProductionStd);
					IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);
					
				}
				else
				{
					if (WarManager.Instance.ActiveSector == 3)
					{	
						for (int i = 0; i <= StrongholdManager.Instance.UnionStrongholdsSector3.Count - 1; i++)
						{
							if (StrongholdManager.Instance.UnionStrongholdsSector3[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
							{
								CottonAmount = CottonAmount + StrongholdManager.Instance.UnionStrongholdsSector3[i].GetComponent<StrongpointControl>().ProductionFactor;											
							}
							else
							{
								if (StrongholdManager.Instance.UnionStrongholdsSector3[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
								{
									WoodAmount = WoodAmount + StrongholdManager.Instance.UnionStrongholdsSector3[i].GetComponent<StrongpointControl>().ProductionFactor;												
								}
								else
								{
									if (StrongholdManager.Instance.UnionStrongholdsSector3[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
									{
										IronAmount = IronAmount + StrongholdManager.Instance.UnionStrongholdsSector3[i].GetComponent<StrongpointControl>().ProductionFactor;
									}	
								}
							}
							
						}
						
						Cotton = Cotton + (CottonAmount * PlantationProductionStd);
						CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
						
						Wood = Wood + (WoodAmount * SawMillProductionStd);
						WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
						
						Iron = Iron + (IronAmount * SupplyBaseProductionStd);
						IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);
					}
					else
					{
						if (WarManager.Instance.ActiveSector == 4)
						{	
							for (int i = 0; i <= StrongholdManager.Instance.UnionStrongholdsSector4.Count - 1; i++)
							{
								if (StrongholdManager.Instance.UnionStrongholdsSector4[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
								{
									CottonAmount = CottonAmount + StrongholdManager.Instance.UnionStrongholdsSector4[i].GetComponent<StrongpointControl>().ProductionFactor;											
								}
								else
								{
									if (StrongholdManager.Instance.UnionStrongholdsSector4[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
									{
										WoodAmount = WoodAmount + StrongholdManager.Instance.UnionStrongholdsSector4[i].GetComponent<StrongpointControl>().ProductionFactor;												
									}
									else
									{
										if (StrongholdManager.Instance.UnionStrongholdsSector4[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
										{
											IronAmount = IronAmount + StrongholdManager.Instance.UnionStrongholdsSector4[i].GetComponent<StrongpointControl>().ProductionFactor;
										}	
									}
								}
								
							}
							
							Cotton = Cotton + (CottonAmount * PlantationProductionStd);
							CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
							
							Wood = Wood + (WoodAmount * SawMillProductionStd);
							WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
							
							Iron = Iron + (IronAmount * SupplyBaseProductionStd);
							IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);
						}
						else
						{
							// Union rungs 3 to 10 repeat the same steps, each with its own list.
							if (WarManager.Instance.ActiveSector == 5)
							{	
								for (int i = 0; i <= StrongholdManager.Instance.UnionStrongholdsSector5.Count - 1; i++)
								{
									if (StrongholdManager.Instance.UnionStrongholdsSector5[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
									{
										CottonAmount = CottonAmount + StrongholdManager.Instance.UnionStrongholdsSector5[i].GetComponent<StrongpointControl>().ProductionFactor;											
									}
									else
									{
										if (StrongholdManager.Instance.UnionStrongholdsSector5[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
										{
											WoodAmount = WoodAmount + StrongholdManager.Instance.UnionStrongholdsSector5[i].GetComponent<StrongpointControl>().ProductionFactor;												
										}
										else
										{
											if (StrongholdManager.Instance.UnionStrongholdsSector5[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
											{
												IronAmount = IronAmount + StrongholdManager.Instance.UnionStrongholdsSector5[i].GetComponent<StrongpointControl>().ProductionFactor;
											}	
										}
									}
									
								}
								
								Cotton = Cotton + (CottonAmount * PlantationProductionStd);
								CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
								
								Wood = Wood + (WoodAmount * SawMillProductionStd);
								WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
								
								Iron = Iron + (IronAmount * SupplyBaseProductionStd);
								IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);
							}
							else
							{
								if (WarManager.Instance.ActiveSector == 6)
								{	
									for (int i = 0; i <= StrongholdManager.Instance.UnionStrongholdsSector6.Count - 1; i++)
									{
										if (StrongholdManager.Instance.UnionStrongholdsSector6[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
										{
											CottonAmount = CottonAmount + StrongholdManager.Instance.UnionStrongholdsSector6[i].GetComponent<StrongpointControl>().ProductionFactor;											
										}
										else
										{
											if (StrongholdManager.Instance.UnionStrongholdsSector6[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
											{
												WoodAmount = WoodAmount + StrongholdManager.Instance.UnionStrongholdsSector6[i].GetComponent<StrongpointControl>().ProductionFactor;												
											}
											else
											{
												if (StrongholdManager.Instance.UnionStrongholdsSector6[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
												{
													IronAmount = IronAmount + StrongholdManager.Instance.UnionStrongholdsSector6[i].GetComponent<StrongpointControl>().ProductionFactor;
												}	
											}
										}
										
									}
									
									Cotton = Cotton + (CottonAmount * PlantationProductionStd);
									CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
									
									Wood = Wood + (WoodAmount * SawMillProductionStd);
									WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
									
									Iron = Iron + (IronAmount * SupplyBaseProductionStd);
									IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);
								}
								else
								{
									if (WarManager.Instance.ActiveSector == 7)
									{
										for (int i = 0; i <= StrongholdManager.Instance.UnionStrongholdsSector7.Count - 1; i++)
										{
											if (StrongholdManager.Instance.UnionStrongholdsSector7[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
											{
												CottonAmount = CottonAmount + StrongholdManager.Instance.UnionStrongholdsSector7[i].GetComponent<StrongpointControl>().ProductionFactor;											
											}
											else
											{
												if (StrongholdManager.Instance.UnionStrongholdsSector7[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
												{
													WoodAmount = WoodAmount + StrongholdManager.Instance.UnionStrongholdsSector7[i].GetComponent<StrongpointControl>().ProductionFactor;												
												}
												else
												{
													if (StrongholdManager.Instance.UnionStrongholdsSector7[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
													{
														IronAmount = IronAmount + StrongholdManager.Instance.UnionStrongholdsSector7[i].GetComponent<StrongpointControl>().ProductionFactor;
													}	
												}
											}
											
										}
										
										Cotton = Cotton + (CottonAmount * PlantationProductionStd);
										CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
										
										Wood = Wood + (WoodAmount * SawMillProductionStd);
										WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
										
										Iron = Iron + (IronAmount * SupplyBaseProductionStd);
										IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);
									}
									else
									{
										if (WarManager.Instance.ActiveSector == 8)
										{
											for (int i = 0; i <= StrongholdManager.Instance.UnionStrongholdsSector8.Count - 1; i++)
											{
												if (StrongholdManager.Instance.UnionStrongholdsSector8[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
												{
													CottonAmount = CottonAmount + StrongholdManager.Instance.UnionStrongholdsSector8[i].GetComponent<StrongpointControl>().ProductionFactor;											
												}
												else
												{
													if (StrongholdManager.Instance.UnionStrongholdsSector8[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
													{
														WoodAmount = WoodAmount + StrongholdManager.Instance.UnionStrongholdsSector8[i].GetComponent<StrongpointControl>().ProductionFactor;												
													}
													else
													{
														if (StrongholdManager.Instance.UnionStrongholdsSector8[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
														{
															IronAmount = IronAmount + StrongholdManager.Instance.UnionStrongholdsSector8[i].GetComponent<StrongpointControl>().ProductionFactor;
														}	
													}
												}
												
											}
											
											Cotton = Cotton + (CottonAmount * PlantationProductionStd);
											CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
											
											Wood = Wood + (WoodAmount * SawMillProductionStd);
											WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
											
											Iron = Iron + (IronAmount * SupplyBaseProductionStd);
											IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);
										}
										else
										{
											if (WarManager.Instance.ActiveSector == 9)
											{
												for (int i = 0; i <= StrongholdManager.Instance.UnionStrongholdsSector9.Count - 1; i++)
												{
													if (StrongholdManager.Instance.UnionStrongholdsSector9[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
													{
														CottonAmount = CottonAmount + StrongholdManager.Instance.UnionStrongholdsSector9[i].GetComponent<StrongpointControl>().ProductionFactor;											
													}
													else
													{
														if (StrongholdManager.Instance.UnionStrongholdsSector9[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
														{
															WoodAmount = WoodAmount + StrongholdManager.Instance.UnionStrongholdsSector9[i].GetComponent<StrongpointControl>().ProductionFactor;												
														}
														else
														{
															if (StrongholdManager.Instance.UnionStrongholdsSector9[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
															{
																IronAmount = IronAmount + StrongholdManager.Instance.UnionStrongholdsSector9[i].GetComponent<StrongpointControl>().ProductionFactor;
															}	
														}
													}
													
												}
												

												Cotton = Cotton + (CottonAmount * PlantationProductionStd);
												CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
												
												Wood = Wood + (WoodAmount * SawMillProductionStd);
												WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
												
												Iron = Iron + (IronAmount * SupplyBaseProductionStd);
												IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);
												
											}
											else
											{
												// Last Union rung. ActiveSector values above 10 or
												// below 1 match nothing here either.
												if (WarManager.Instance.ActiveSector == 10)
												{	
													for (int i = 0; i <= StrongholdManager.Instance.UnionStrongholdsSector10.Count - 1; i++)
													{
														if (StrongholdManager.Instance.UnionStrongholdsSector10[i].GetComponent<StrongpointControl>().PlantationStronghold == true)
														{
															CottonAmount = CottonAmount + StrongholdManager.Instance.UnionStrongholdsSector10[i].GetComponent<StrongpointControl>().ProductionFactor;											
														}
														else
														{
															if (StrongholdManager.Instance.UnionStrongholdsSector10[i].GetComponent<StrongpointControl>().SawMillStronghold == true)
															{
																WoodAmount = WoodAmount + StrongholdManager.Instance.UnionStrongholdsSector10[i].GetComponent<StrongpointControl>().ProductionFactor;												
															}
															else
															{
																if (StrongholdManager.Instance.UnionStrongholdsSector10[i].GetComponent<StrongpointControl>().SupplyBaseStronghold == true)
																{
																	IronAmount = IronAmount + StrongholdManager.Instance.UnionStrongholdsSector10[i].GetComponent<StrongpointControl>().ProductionFactor;
																}	
															}
														}
														
													}
													
													Cotton = Cotton + (CottonAmount * PlantationProductionStd);
													CottonProductionDaily = CottonProductionDaily + (CottonAmount * PlantationProductionStd);
													
													Wood = Wood + (WoodAmount * SawMillProductionStd);
													WoodProductionDaily = WoodProductionDaily + (WoodAmount * SawMillProductionStd);
													
													Iron = Iron + (IronAmount * SupplyBaseProductionStd);
													IronProductionDaily = IronProductionDaily + (IronAmount * SupplyBaseProductionStd);
												}
												
											}
											
										}
										
									}
									
								}
								
							}
							
						}
						
					}
					
				}
				
			}
		}
	}

	
	/// <summary>
	/// Rebuilds the whole resource text in one assignment, with one product per line. It only reads
	/// the stocks, so it needs to be called after ResourceProduction, Start or a load before the
	/// text shows the new values.
	/// </summary>
	public void ResourcesDisplayUpdate() {
		// Mathf.RoundToInt sends an exact .5 to the nearest even integer, so a stock of 12.5 shows
		// as 12 and 13.5 as 14. The stored floats keep their fractions. Values are read through
		// the static Instance, which is this object when only one ResManager exists.
		GameMainUI.Instance.ResourcesText.text = "Wood:  " + Mathf.RoundToInt (Instance.Wood).ToString() + "\nIron:  " + Mathf.RoundToInt (Instance.Iron).ToString() 
			+ "\nCoal:  " + Mathf.RoundToInt (Instance.Coal).ToString() 
				+ "\nCotton:  " + Mathf.RoundToInt (Instance.Cotton).ToString () + "\nSugar:  " + Mathf.RoundToInt (Instance.Sugar).ToString () + "\nCorn:  " + Mathf.RoundToInt (Instance.Corn).ToString () + "\nWheat:  " + Mathf.RoundToInt (Instance.Wheat).ToString ();
		
	}

	/// <summary>
	/// Reads the saved stock for the player's faction. Confederate keys start with C and Union keys
	/// with U, so each side keeps its own saved values.
	/// </summary>
	private void LoadResources() {
		if (GameManager.Instance.UnionFaction == false) {
			// PlayerPrefs.GetFloat returns 0 for a key that was never saved, so a missing save
			// gives empty stocks rather than an error. Only these five stocks are restored; every
			// other field keeps its current value.
			Wood = PlayerPrefs.GetFloat ("CWood");
			Iron = PlayerPrefs.GetFloat ("CIron");
			Cotton = PlayerPrefs.GetFloat ("CCotton");
			Coal = PlayerPrefs.GetFloat ("CCoal");
			Tobacco = PlayerPrefs.GetFloat ("CTobacco"); }
		else {
			// Key names must match the names used when saving, including case, or the read falls
			// back to 0.
			Wood = PlayerPrefs.GetFloat ("UWood");
			Iron = PlayerPrefs.GetFloat ("UIron");
			Cotton = PlayerPrefs.GetFloat ("UCotton");
			Coal = PlayerPrefs.GetFloat ("UCoal");
			Tobacco = PlayerPrefs.GetFloat ("UTobacco");
	}
		}
		
	/// <summary>
	/// Unity runs Awake before any Start for objects present when the scene loads, so the singleton
	/// is set before the Start methods that use it.
	/// </summary>
	void Awake () {
		Instance = this;
		
	}
	
	/// <summary>
	/// Chooses one of three paths. A new game sets the opening stock, a normal load reads
	/// PlayerPrefs, and the transfer path reads PlayerPrefs and then loads the rest of the saved
	/// game.
	/// </summary>
	void Start() {
		// TransferMenuActivate true sends control to the final else, which also clears the flag.
		if (GameManager.Instance.TransferMenuActivate == false)
		{
// LoadingGame false means a fresh start, and the opening stock then depends only on
// ArmyBranchType.
if (LoadManager.Instance.LoadingGame == false)
		{
			// Branch 1 starts with extra wood: 40 wood, 25 iron and 25 cotton.
			if (GameManager.Instance.ArmyBranchType == 1)
		{
			Wood = 40f;
			Iron = 25f;
			Cotton = 25f;
		}
		else
		{
			// Branch 2 gets 25 each of wood, iron and cotton.
			if (GameManager.Instance.ArmyBranchType == 2)
		{
			Wood = 25f;
			Iron = 25f;
			Cotton = 25f;
		}
			else
		{
			// Branch 3 has extra iron instead of extra wood: 25 wood, 40 iron, 25 cotton.
			if (GameManager.Instance.ArmyBranchType == 3)
		{
			Wood = 25f;
			Iron = 40f;
			Cotton = 25f;
		}
			else
		{
			// Branch 4 gets both extra wood and extra iron, and of the five branches only this one
			// sets coal.
			if (GameManager.Instance.ArmyBranchType == 4)
		{
			Wood = 40f;
			Iron = 40f;
			Cotton = 25f;
			Coal = 10f;
		}
		else
		{
			// Branch 5 is the set of 25s plus 2 tobacco. An ArmyBranchType outside 1 to 5 matches
			// nothing, so all stocks keep the values they already had, such as those set in the
			// Inspector.
			if (GameManager.Instance.ArmyBranchType == 5)
		{
			Wood = 25f;
			Iron = 25f;
			Cotton = 25f;
			Tobacco = 2f;
	}

	}

			}
			}
			 
			}
}
		else {
				// Loading a saved game outside the transfer path: only the stocks come from
				// PlayerPrefs, and LoadManager is not called.
				LoadResources ();}
		}
		else {
			// Stocks are read before LoadManager runs. If its load routine also writes these
			// fields, its values are the ones that remain.
			LoadResources();
			// Faction decides which of LoadManager's two load routines runs, matching the C or U
			// keys read just before.
			if (GameManager.Instance.UnionFaction == false) {
				LoadManager.Instance.LoadGameCSA ();
			} else {
				LoadManager.Instance.LoadGameUnion ();
			}
			// Cleared so that the next Start takes one of the normal paths instead of running the
			// transfer load again.
			GameManager.Instance.TransferMenuActivate = false;
		}

	}
}

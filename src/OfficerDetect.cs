/*
 * Handles colliders entering an officer's detection trigger and feeds the linked OfficerAI in two
 * ways. Living enemy infantry or cavalry are appended to the AI's Targets list without duplicates,
 * and so is the player when the player is on the opposing side. Artillery pieces (cannons,
 * 42-pounders, rockets and mortars) are claimed for crewing: the AI's CannonCrewPos is set to one
 * of the piece's crew positions, and the officer's parent object is written into the matching crew
 * slot. The AI's Union flag decides which soldier tag counts as enemy. A crew claim is made only
 * while CannonCrewPos is still null, so this script gives one officer at most one post.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfficerDetect : MonoBehaviour {

	/// <summary>
	/// The OfficerAI whose Targets, Faction, CannonCrewPos and FromSoldierMotor are read and
	/// written here; it must be assigned, because every branch dereferences it.
	/// </summary>
	public OfficerAI FromOfficerAI;
	
	/// <summary>
	/// Unity calls this once each time a collider enters the trigger, so an object already inside
	/// is not looked at again until it leaves and re-enters.
	/// </summary>
	void OnTriggerEnter(Collider target) {
		// Union false selects this branch, where "SoldierN" objects are enemies; the else branch
		// mirrors it with "SoldierS".
		if(FromOfficerAI.Union==false){
			if(target.tag=="SoldierN"){
				// The Contains check keeps Targets free of duplicates when the same collider
				// enters more than once.
				if(!FromOfficerAI.Targets.Contains(target.gameObject)){
					// Only a living soldier or cavalryman is added; an object with neither motor,
					// or with a dead one, is ignored.
					if(target.GetComponent<SoldierMotor>()!=null && !target.GetComponent<SoldierMotor>().Dead){
						FromOfficerAI.Targets.Add(target.gameObject);
					}else if(target.GetComponent<CavalryMotor>()!=null && !target.GetComponent<CavalryMotor>().Dead){
						FromOfficerAI.Targets.Add(target.gameObject);
					}
				}
			}else if(GameManager.Instance.UnionFaction==true && target.tag=="Player"){
				if(!FromOfficerAI.Targets.Contains(target.gameObject)){
						FromOfficerAI.Targets.Add(target.gameObject);
				}
			}else if(target.tag=="Cannon"){
				// Only soldiers flagged as artillerist or artillery officer take posts on cannons
				// and mortars.
				if(FromOfficerAI.FromSoldierMotor.Artillerist==true || FromOfficerAI.FromSoldierMotor.ArtilleryOfficer==true){
					// A Cannon-tagged object without a CannonControl is handled through its
					// Gun42PounderControl instead.
					if(target.GetComponent<CannonControl>() !=null){
						if(target.GetComponent<CannonControl>().Faction==FromOfficerAI.Faction){
							// A null CannonCrewPos means the officer has no post yet. The
							// artillerist slot is filled before the gunner slot, and if both are
							// taken nothing changes.
							if(FromOfficerAI.CannonCrewPos==null){
								if(target.GetComponent<CannonControl>().CrewArtillerist==null){
									FromOfficerAI.CannonCrewPos = target.GetComponent<CannonControl>().CrewPosArtillerist;
									// The crew slot stores the detector's parent object, so this
									// component is expected to sit on a child of the soldier.
									target.GetComponent<CannonControl>().CrewArtillerist=transform.parent.gameObject;
								}else if(target.GetComponent<CannonControl>().CrewGunner==null){
									FromOfficerAI.CannonCrewPos = target.GetComponent<CannonControl>().CrewPosGunner;
									target.GetComponent<CannonControl>().CrewGunner=transform.parent.gameObject;
								}
							}
							
						}else if(FromOfficerAI.CannonCrewPos==null && target.GetComponent<CannonControl>().CrewArtillerist==null && target.GetComponent<CannonControl>().CrewGunner==null){
							// A piece of another faction is taken only when it has no crew at all.
							// The officer takes the artillerist post and the piece's Faction is
							// flipped: for example, Faction 1 becomes 2, while 2 or any other
							// value becomes 1.
							FromOfficerAI.CannonCrewPos = target.GetComponent<CannonControl>().CrewPosArtillerist;
							target.GetComponent<CannonControl>().CrewArtillerist=transform.parent.gameObject;
							if(target.GetComponent<CannonControl>().Faction==1){
								target.GetComponent<CannonControl>().Faction=2;
							}else{
								target.GetComponent<CannonControl>().Faction=1;
							}
						}
					}else{
						// The same slot rules as the CannonControl case, applied to the
						// 42-pounder's fields.
						if(target.GetComponent<Gun42PounderControl>().Faction==FromOfficerAI.Faction){
							if(FromOfficerAI.CannonCrewPos==null){
								if(target.GetComponent<Gun42PounderControl>().CrewArtillerist==null){
									FromOfficerAI.CannonCrewPos = target.GetComponent<Gun42PounderControl>().CrewPosArtillerist;
									target.GetComponent<Gun42PounderControl>().CrewArtillerist=transform.parent.gameObject;
								}else if(target.GetComponent<Gun42PounderControl>().CrewGunner==null){
									FromOfficerAI.CannonCrewPos = target.GetComponent<Gun42PounderControl>().CrewPosGunner;
									target.GetComponent<Gun42PounderControl>().CrewGunner=transform.parent.gameObject;
								}
							}
							
						}else if(FromOfficerAI.CannonCrewPos==null && target.GetComponent<Gun42PounderControl>().CrewArtillerist==null && target.GetComponent<Gun42PounderControl>().CrewGunner==null){
							FromOfficerAI.CannonCrewPos = target.GetComponent<Gun42PounderControl>().CrewPosArtillerist;
							target.GetComponent<Gun42PounderControl>().CrewArtillerist=transform.parent.gameObject;
							if(target.GetComponent<Gun42PounderControl>().Faction==1){
								target.GetComponent<Gun42PounderControl>().Faction=2;
							}else{
								target.GetComponent<Gun42PounderControl>().Faction=1;
							}
						}
					}
				}
			}else if(target.tag=="Rocket"){
				// Rockets are crewed without the artillerist role check, and a rocket of another
				// faction is never taken over or flipped.
				if(target.GetComponent<RocketControl>().Faction==FromOfficerAI.Faction && FromOfficerAI.CannonCrewPos==null){
					if(target.GetComponent<RocketControl>().CrewArtillerist==null){
						FromOfficerAI.CannonCrewPos = target.GetComponent<RocketControl>().CrewPosArtillerist;
						target.GetComponent<RocketControl>().CrewArtillerist=transform.parent.gameObject;
					}else if(target.GetComponent<RocketControl>().CrewGunner==null){
						FromOfficerAI.CannonCrewPos = target.GetComponent<RocketControl>().CrewPosGunner;
						target.GetComponent<RocketControl>().CrewGunner=transform.parent.gameObject;
					}
				}
			}else if(target.tag=="Mortar"){
				if(FromOfficerAI.FromSoldierMotor.Artillerist==true || FromOfficerAI.FromSoldierMotor.ArtilleryOfficer==true){
					// Mortars marked as barge or schooner types are skipped entirely, whatever
					// their faction or crew.
					if(target.GetComponent<MortarAI>().MortarBargeType==false && target.GetComponent<MortarAI>().MortarSchoonerType==false){
						if(target.GetComponent<MortarControl>() !=null){
							// Same-faction and other-faction mortars follow the cannon rules,
							// including the Faction flip when an other-faction mortar has no crew.
							if(target.GetComponent<MortarControl>().Faction==FromOfficerAI.Faction){
								if(FromOfficerAI.CannonCrewPos==null){
									if(target.GetComponent<MortarControl>().CrewArtillerist==null){
										FromOfficerAI.CannonCrewPos = target.GetComponent<MortarControl>().CrewPosArtillerist;
										target.GetComponent<MortarControl>().CrewArtillerist=transform.parent.gameObject;
									}else if(target.GetComponent<MortarControl>().CrewGunner==null){
										FromOfficerAI.CannonCrewPos = target.GetComponent<MortarControl>().CrewPosGunner;
										target.GetComponent<MortarControl>().CrewGunner=transform.parent.gameObject;
									}
								}
							}else if(FromOfficerAI.CannonCrewPos==null && target.GetComponent<MortarControl>().CrewArtillerist==null && target.GetComponent<MortarControl>().CrewGunner==null){
								FromOfficerAI.CannonCrewPos = target.GetComponent<MortarControl>().CrewPosArtillerist;
								target.GetComponent<MortarControl>().CrewArtillerist=transform.parent.gameObject;
								if(target.GetComponent<MortarControl>().Faction==1){
									target.GetComponent<MortarControl>().Faction=2;
								}else{
									target.GetComponent<MortarControl>().Faction=1;
								}
							}
						}
					}
				}
			}
		}else{
			// With Union true the roles swap: "SoldierS" objects are enemies, and the player
			// counts as one only when UnionFaction is false.
			if(target.tag=="SoldierS"){
				if(!FromOfficerAI.Targets.Contains(target.gameObject)){
					if(target.GetComponent<SoldierMotor>()!=null && !target.GetComponent<SoldierMotor>().Dead){
						FromOfficerAI.Targets.Add(target.gameObject);
					}else if(target.GetComponent<CavalryMotor>()!=null && !target.GetComponent<CavalryMotor>().Dead){
						FromOfficerAI.Targets.Add(target.gameObject);
					}
				}
			}else if(GameManager.Instance.UnionFaction==false && target.tag=="Player"){
				if(!FromOfficerAI.Targets.Contains(target.gameObject)){
						FromOfficerAI.Targets.Add(target.gameObject);
				}
			}else if(target.tag=="Cannon"){
				// The artillery handling below repeats the Union-false branch unchanged, because
				// crew claims compare Faction values rather than the Union flag.
				if(FromOfficerAI.FromSoldierMotor.Artillerist==true || FromOfficerAI.FromSoldierMotor.ArtilleryOfficer==true){
					if(target.GetComponent<CannonControl>() !=null){
						if(target.GetComponent<CannonControl>().Faction==FromOfficerAI.Faction){
							if(FromOfficerAI.CannonCrewPos==null){
								if(target.GetComponent<CannonControl>().CrewArtillerist==null){
									FromOfficerAI.CannonCrewPos = target.GetComponent<CannonControl>().CrewPosArtillerist;
									target.GetComponent<CannonControl>().CrewArtillerist=transform.parent.gameObject;
								}else if(target.GetComponent<CannonControl>().CrewGunner==null){
									FromOfficerAI.CannonCrewPos = target.GetComponent<CannonControl>().CrewPosGunner;
									target.GetComponent<CannonControl>().CrewGunner=transform.parent.gameObject;
								}
							}
							
						}else if(FromOfficerAI.CannonCrewPos==null && target.GetComponent<CannonControl>().CrewArtillerist==null && target.GetComponent<CannonControl>().CrewGunner==null){
							FromOfficerAI.CannonCrewPos = target.GetComponent<CannonControl>().CrewPosArtillerist;
							target.GetComponent<CannonControl>().CrewArtillerist=transform.parent.gameObject;
							if(target.GetComponent<CannonControl>().Faction==1){
								target.GetComponent<CannonControl>().Faction=2;
							}else{
								target.GetComponent<CannonControl>().Faction=1;
							}
						}
					}else{
						// As in the first branch, a Cannon-tagged object without a CannonControl
						// is handled through its Gun42PounderControl.
						if(target.GetComponent<Gun42PounderControl>().Faction==FromOfficerAI.Faction){
							if(FromOfficerAI.CannonCrewPos==null){
								if(target.GetComponent<Gun42PounderControl>().CrewArtillerist==null){
									FromOfficerAI.CannonCrewPos = target.GetComponent<Gun42PounderControl>().CrewPosArtillerist;
									target.GetComponent<Gun42PounderControl>().CrewArtillerist=transform.parent.gameObject;
								}else if(target.GetComponent<Gun42PounderControl>().CrewGunner==null){
									FromOfficerAI.CannonCrewPos = target.GetComponent<Gun42PounderControl>().CrewPosGunner;
									target.GetComponent<Gun42PounderControl>().CrewGunner=transform.parent.gameObject;
								}
							}
							
						}else if(FromOfficerAI.CannonCrewPos==null && target.GetComponent<Gun42PounderControl>().CrewArtillerist==null && target.GetComponent<Gun42PounderControl>().CrewGunner==null){
							FromOfficerAI.CannonCrewPos = target.GetComponent<Gun42PounderControl>().CrewPosArtillerist;
							target.GetComponent<Gun42PounderControl>().CrewArtillerist=transform.parent.gameObject;
							// The same flip as above: Faction 1 becomes 2, and anything else
							// becomes 1.
							if(target.GetComponent<Gun42PounderControl>().Faction==1){
								target.GetComponent<Gun42PounderControl>().Faction=2;
							}else{
								target.GetComponent<Gun42PounderControl>().Faction=1;
							}
						}
					}
				}
			}else if(target.tag=="Rocket"){
				// As before, there is no role check, and a rocket from another faction is never
				// taken over.
				if(target.GetComponent<RocketControl>().Faction==FromOfficerAI.Faction && FromOfficerAI.CannonCrewPos==null){
					if(target.GetComponent<RocketControl>().CrewArtillerist==null){
						FromOfficerAI.CannonCrewPos = target.GetComponent<RocketControl>().CrewPosArtillerist;
						target.GetComponent<RocketControl>().CrewArtillerist=transform.parent.gameObject;
					}else if(target.GetComponent<RocketControl>().CrewGunner==null){
						FromOfficerAI.CannonCrewPos = target.GetComponent<RocketControl>().CrewPosGunner;
						target.GetComponent<RocketControl>().CrewGunner=transform.parent.gameObject;
					}
				}
			}else if(target.tag=="Mortar"){
				if(FromOfficerAI.FromSoldierMotor.Artillerist==true || FromOfficerAI.FromSoldierMotor.ArtilleryOfficer==true){
					// Barge and schooner mortars are again excluded before any crew slot is
					// examined.
					if(target.GetComponent<MortarAI>().MortarBargeType==false && target.GetComponent<MortarAI>().MortarSchoonerType==false){
						if(target.GetComponent<MortarControl>() !=null){
							if(target.GetComponent<MortarControl>().Faction==FromOfficerAI.Faction){
								if(FromOfficerAI.CannonCrewPos==null){
									if(target.GetComponent<MortarControl>().CrewArtillerist==null){
										FromOfficerAI.CannonCrewPos = target.GetComponent<MortarControl>().CrewPosArtillerist;
										target.GetComponent<MortarControl>().CrewArtillerist=transform.parent.gameObject;
									}else if(target.GetComponent<MortarControl>().CrewGunner==null){
										FromOfficerAI.CannonCrewPos = target.GetComponent<MortarControl>().CrewPosGunner;
										target.GetComponent<MortarControl>().CrewGunner=transform.parent.gameObject;
									}
								}
							}else if(FromOfficerAI.CannonCrewPos==null && target.GetComponent<MortarControl>().CrewArtillerist==null && target.GetComponent<MortarControl>().CrewGunner==null){
								FromOfficerAI.CannonCrewPos = target.GetComponent<MortarControl>().CrewPosArtillerist;
								target.GetComponent<MortarControl>().CrewArtillerist=transform.parent.gameObject;
								// The flip happens only after the officer has taken the empty
								// artillerist slot on this other-faction mortar.
								if(target.GetComponent<MortarControl>().Faction==1){
									target.GetComponent<MortarControl>().Faction=2;
								}else{
									target.GetComponent<MortarControl>().Faction=1;
								}
							}
						}
					}
				}
			}
		}
	}
}

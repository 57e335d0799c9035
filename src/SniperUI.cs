/*
 * On start, shows exactly one of the two scoped-rifle labels, chosen by the game manager's faction
 * flag: the Whitworth label when not Union, the other one otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class SniperUI : MonoBehaviour 
{
	public Text WhitworthRifleScoped;
	public Text MorganJamesRifleScoped;

	// Use this for initialization
	void Start () 
	{
		if (GameManager.Instance.UnionFaction == false) 
		{
			WhitworthRifleScoped.gameObject.SetActive(true);
			MorganJamesRifleScoped.gameObject.SetActive(false);
		} 
		else 
		{
			WhitworthRifleScoped.gameObject.SetActive(false);
			MorganJamesRifleScoped.gameObject.SetActive(true);
		}
	}
}

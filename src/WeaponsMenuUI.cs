/*
 * Shows the weapons menu on request and hides it automatically 1.75 seconds later. Opening it
 * while it is already shown does nothing and does not restart the timer.
 */
using UnityEngine;

public class WeaponsMenuUI : MonoBehaviour 
{
	public static WeaponsMenuUI Instance;

	public GameObject WeaponsMenu;
	
	public void WeaponsMenuOpen()
	{
		if (WeaponsMenu.activeSelf == false) 
		{
			WeaponsMenu.SetActive(true);
			Invoke("WeaponsMenuClose", 1.75f);
		}
	}
	
	public void WeaponsMenuClose()
	{
		if (WeaponsMenu.activeSelf == true) 
		{
			WeaponsMenu.SetActive(false);
		}
	}
	

	
	public void SniperButtonClick()
	{

	}
	
	public void MortarButtonClick()
	{

	}
	
	// Use this for initialization
	void Awake () 
	{
		Instance = this;
	}
	
	void Start () 
	{
		
	}
}

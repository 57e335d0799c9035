/*
 * Animates a water surface by bobbing it up and down and drifting its material's texture offset,
 * reversing both every three seconds.
 */
using UnityEngine;

public class WaterTextureAnim : MonoBehaviour 
{
	/// <summary>
	/// The material is tiled 20 times on each axis at start.
	/// </summary>
	private float startscale = 20;
	private float ScaleRate = 0.1f;
	public Material WaterMaterial;

	/// <summary>
	/// WaterHeight starts at zero, so the object's height moves around zero whatever height it was
	/// placed at.
	/// </summary>
	private float WaterHeight;

	private float startoffset = 0.0f;
	private bool Reverse;
	private float ReverseTimer;
	
	// Use this for initialization
	void Start ()
	{
		WaterMaterial.mainTextureOffset = new Vector2 (startoffset, startoffset);
		WaterMaterial.mainTextureScale = new Vector2 (startscale, startscale);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Time accumulates until it passes three seconds, then the direction flips, so the water
		// sinks for about three seconds and then rises for three.
		ReverseTimer += Time.deltaTime;

		if (ReverseTimer > 3.0f) 
		{
			if (Reverse == false) 
			{
				Reverse = true;
			} 
			else 
			{
				Reverse = false;
			}

			ReverseTimer = 0.0f;
		}

		if (Reverse == false) 
		{
			// Height moves 0.1 units per second, about 0.3 per half-cycle, and the texture offset
			// moves 0.01 per second on both axes.
			WaterHeight -= Time.deltaTime * 0.1f;
			transform.position = new Vector3(transform.position.x, WaterHeight, transform.position.z);
			var offsetx = WaterMaterial.mainTextureOffset.x - (ScaleRate * Time.deltaTime * 0.1f);
			var offsety = WaterMaterial.mainTextureOffset.y - (ScaleRate * Time.deltaTime * 0.1f);
			WaterMaterial.mainTextureOffset = new Vector2 (offsetx, offsety);
		} 
		else 
		{
			WaterHeight += Time.deltaTime * 0.1f;
			transform.position = new Vector3(transform.position.x, WaterHeight, transform.position.z);
			var offsetx = WaterMaterial.mainTextureOffset.x + (ScaleRate * Time.deltaTime * 0.1f);
			var offsety = WaterMaterial.mainTextureOffset.y + (ScaleRate * Time.deltaTime * 0.1f);
			WaterMaterial.mainTextureOffset = new Vector2 (offsetx, offsety);
		}
	}
}

/*
 * Spins its object each frame while RotationOn is set, at 10 × Speed degrees per second about the
 * first enabled axis, X before Y before Z.
 */
using UnityEngine;

public class RotatorGeneric : MonoBehaviour
{
	public bool AxisX;

	public bool AxisY;

	public bool AxisZ;

	public bool RotationOn;

	public float Speed;

	private void Start()
	{
	}

	private void Update()
	{
		if (RotationOn)
		{
			if (AxisX)
			{
				base.transform.Rotate(10f * Speed * Time.deltaTime, 0f, 0f);
			}
			else if (AxisY)
			{
				base.transform.Rotate(0f, 10f * Speed * Time.deltaTime, 0f);
			}
			else if (AxisZ)
			{
				base.transform.Rotate(0f, 0f, 10f * Speed * Time.deltaTime);
			}
		}
	}
}

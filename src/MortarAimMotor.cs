/*
 * While the player operates the mortar, turns this object by PlayerMotor.h and the barrel's local
 * pitch by PlayerMotor.v, each at 10 degrees per second. Pitch is clamped to 275–330, which is -85
 * to -30 degrees.
 */
using UnityEngine;

public class MortarAimMotor : MonoBehaviour
{
    public MortarControl RefMortarControl;

    void Start()
    {
        
    }

    private void FixedUpdate()
    {
        if (RefMortarControl.PlayerOperating)
        {
            // Horizontal
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y + PlayerMotor.h * Time.deltaTime * 10, 0);
            // Vertical
            float tVertRot = Mathf.Clamp(RefMortarControl.Barrel.transform.localEulerAngles.x + PlayerMotor.v * Time.deltaTime * 10, 275, 330);
            RefMortarControl.Barrel.transform.localEulerAngles = new Vector3(tVertRot, 0, 0);
        }
    }
}

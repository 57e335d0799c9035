/*
 * Counts colliders tagged "Slave" entering and leaving this trigger into the linked FieldControl's
 * SlavesWorking, which gates that field's growth and sets its per-second harvest.
 */
using UnityEngine;

public class FieldDetect : MonoBehaviour
{
    public FieldControl FromFieldControl;

    void OnTriggerEnter(Collider target)
    {
        if (target.gameObject.tag == "Slave")
        {
            FromFieldControl.SlavesWorking++;
        }
    }
    void OnTriggerExit(Collider target)
    {
        if (target.gameObject.tag == "Slave")
        {
            FromFieldControl.SlavesWorking--;
        }        
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }
}

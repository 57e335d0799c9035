/*
 * Every frame, copies the name, estimated value, loyalty and energy of the slave manager's active
 * slave into four UI text fields, reading them from its HumanStats component.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlaveUI : MonoBehaviour 
{
	public Text SlaveName;
	public Text EstValueAmount;
	public Text Loyalty;
	public Text Energy;

	public void UpdateDisplay ()
	{
		// ActiveSlave must be set whenever this component is enabled, because nothing here checks
		// it.
		SlaveName.text = SlaveManager.Instance.ActiveSlave.GetComponent<HumanStats>().Name.ToString ();
		EstValueAmount.text = "Est. Value: " + SlaveManager.Instance.ActiveSlave.GetComponent<HumanStats>().Value.ToString ();
		Loyalty.text = "Loyalty: " + SlaveManager.Instance.ActiveSlave.GetComponent<HumanStats>().Loyalty.ToString();
		Energy.text = "Energy: " + SlaveManager.Instance.ActiveSlave.GetComponent<HumanStats>().Energy.ToString();
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateDisplay ();
	}
}

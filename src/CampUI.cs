using UnityEngine;
using UnityEngine.UI;

public class CampUI : MonoBehaviour
{
    public Text CampName;
    public Text SoldierCount;

    void OnEnable()
    {       
         // OnEnable runs when StrongpointDetect activates CampUI, after it has set ActiveCamp.
         // ActiveCamp must be set before the menu is enabled.
         CampName.text = CampManager.Instance.ActiveCamp.GetComponent<StrongpointControl>().StrongholdName; //Update text on Camp Menu UI
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (CampManager.Instance.ActiveCamp != null)
        {
            if(GameManager.Instance.UnionFaction == false)
            {
                // The count includes the player, since the player is added to their own faction's
                // list.
                SoldierCount.text = "Soldiers: " + CampManager.Instance.ActiveCamp.GetComponent<StrongpointControl>().ConfederateSoldiersNear.Count; //Update text on Camp Menu UI
            }
            else
            {
                SoldierCount.text = "Soldiers: " + CampManager.Instance.ActiveCamp.GetComponent<StrongpointControl>().UnionSoldiersNear.Count; //Update text on Camp Menu UI
            }
        }

    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This component has no behaviour. The fort menu is toggled through GameMainUI.FortUI.
/// </summary>
public class FortUI : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

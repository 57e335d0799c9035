/*
 * Holds a coercion level that other scripts read through a static instance set in Awake.
 */
using UnityEngine;

public class OverseerManager : MonoBehaviour
{
    public static OverseerManager Instance;

    public int CoercionLevel;



    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        
    }
    void Update()
    {
  
    }


}

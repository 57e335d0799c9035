/*
 * Public list of tip strings; Awake registers the component in the static Instance field.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadScreenTipsUI : MonoBehaviour
{
    public static LoadScreenTipsUI Instance;

    public List<string> Tips = new List<string>() { };


    void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }


}

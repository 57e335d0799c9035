/*
 * While On is set, pulses OrderIcon's scale between 1 and 1 + SizeFactorIncrease.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSizeFlipFlop : MonoBehaviour
{
    public Button OrderIcon;
    public bool On;
    public float Frequency;
    public float SizeFactorIncrease;

    void Update()
    {
        if(On == true)
        {
            // Each rise or fall takes 1/Frequency seconds whatever the factor; setting On false
            // freezes the current scale.
            OrderIcon.image.rectTransform.localScale = new Vector3(1.0f + Mathf.PingPong(Time.time * Frequency * SizeFactorIncrease, SizeFactorIncrease), 1.0f + Mathf.PingPong(Time.time * Frequency * SizeFactorIncrease, SizeFactorIncrease), 1.0f + Mathf.PingPong(Time.time * Frequency * SizeFactorIncrease, SizeFactorIncrease));
        }  
    }
}

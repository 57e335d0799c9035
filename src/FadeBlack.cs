/*
 * Fades the RawImage on this object between clear and opaque black. With FadeToBlack false, alpha
 * runs from 1 down to 0; with it true, from 0 up to 1. Start begins the fade at once or StartDelay
 * seconds later, and Reset restarts it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeBlack : MonoBehaviour
{
    public bool FadeToBlack = false;
    public float StartDelay = 0f;

    public float FadeSpeed = 1.0f;
    public Color NewColor;

    private float NewAlphaValue = 1f;

    private bool FadeIsDone = true;

    void Awake()
    {
        // NewColor is built before the branch below, so it holds the field's initial alpha of 1;
        // the image itself is not coloured until Update.
        NewColor = new Color(0, 0, 0, NewAlphaValue);

        if (FadeToBlack == false)
        {
            NewAlphaValue = 1f;
        }
        else
        {
            NewAlphaValue = 0f;
        }
    }

    void DelayedStart()
    {
        FadeIsDone = false;
    }

    public void Reset()
    {
        if(FadeToBlack == false)
        {
            NewAlphaValue = 1f;
        }
        else
        {
            NewAlphaValue = 0f;
        }

        FadeIsDone = false;

    }

    void Start()
    {

        if (StartDelay > 0)
        {
            // Invoke finds DelayedStart by its name string, so renaming that method stops the
            // delayed start.
            Invoke("DelayedStart", StartDelay);
        }
        else
        {
            FadeIsDone = false;
        }

    }

    // Update is called once per frame
    void Update()
    {

        if (FadeIsDone == false)
        {
            if (FadeToBlack == false)
            {
                if (NewAlphaValue > 0f)
                {
                    // Alpha moves FadeSpeed per second, so FadeSpeed 0.5 takes about 2 s. The last
                    // step can pass 0 slightly, and FadeIsDone is only set on the next frame.
                    NewAlphaValue -= (FadeSpeed * 1.0f) * Time.deltaTime;
                    NewColor = new Color(0, 0, 0, NewAlphaValue);
                    gameObject.GetComponent<RawImage>().color = NewColor;
                }
                else
                {
                    FadeIsDone = true;
                }
            }
            else
            {
                if (NewAlphaValue < 1f)
                {
                    NewAlphaValue += (FadeSpeed * 1.0f) * Time.deltaTime;
                    NewColor = new Color(0, 0, 0, NewAlphaValue);
                    gameObject.GetComponent<RawImage>().color = NewColor;
                }
                else
                {
                    FadeIsDone = true;
                }
            }
        }
    }
}

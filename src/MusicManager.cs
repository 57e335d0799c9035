/*
 * Keeps a music AudioSource alive across scenes and can fade it out, then stop it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour {


    public static MusicManager Instance;
    public AudioSource MusicAudioSource;
    

    /// <summary>
    /// Every 0.5 s volume is multiplied by 0.9; from 1.0 it falls below 0.001 after 66 steps, about
    /// 33 s, and then playback stops and StopCoroutine is called by name.
    /// </summary>
    IEnumerator VolumeFadeDown()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            MusicAudioSource.volume = MusicAudioSource.volume * 0.9f;
            if (MusicAudioSource.volume < 0.001f)
            {
                MusicAudioSource.Stop();
                StopCoroutine("VolumeFadeDown");
            }
        }
    }
      
    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
    void Start () {
		
	}
	 
}

/*
 * Exposes one footstep AudioSource through a static Instance set in Awake.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour 
{		
		public static SoundManager Instance;

		public AudioSource FootStepsSource;



		// Use this for initialization
		void Awake () 
		{
				Instance = this;

		}
		
		void Start ()
		{

		} 
}

/*
 * Audio settings asset, loaded lazily from Resources under the name AudioConfig. It holds the BGM
 * and SE clip lists, plus a flag that says whether an AudioListener should be created.
 */
using UnityEngine;
using System;

namespace Belravio
{
	public class AudioConfig : ScriptableObject
	{   
		static AudioConfig _instance = null;

		[Serializable]
		public class AudioListConfig
		{
			public AudioClip[] AudioList;
		}

		public AudioListConfig BGM;
		public AudioListConfig SE;
		public bool CreateAudioListener = true;

		public static AudioConfig Instance
        {
            get
            {
                if(_instance == null)
                {
					_instance = Resources.Load<AudioConfig>( "AudioConfig" );
                }
                return _instance;
            }
        }
	}
}

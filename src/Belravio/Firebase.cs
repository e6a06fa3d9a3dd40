using UnityEngine;

namespace Belravio
{
    public class Firebase
    {
        private static bool initialized = false;

        public static void Initialize()
        {
            if (initialized)
            {
                return;
            }

            initializePlatform();
            initialized = true;
        }

        private static void initializePlatform()
        {
#if UNITY_IOS
			Debug.Log("Calling FIRApp.Configure");
			FIRApp.Configure();
#endif
        }
    }
}

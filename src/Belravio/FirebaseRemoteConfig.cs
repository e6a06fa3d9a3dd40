/*
 * Wraps Android Firebase Remote Config through JNI as one instance that callers reach through the
 * static Instance field. Initialize first initializes Firebase, and then the private constructor
 * gets the Java Remote Config object, installs any default values and starts a fetch. When the
 * fetch task completes, a Java OnCompleteListener proxy activates the fetched values if the task
 * succeeded and reports the outcome. That outcome is stored for GetFetchStatus and passed on to
 * the caller's optional callback. The typed getters read straight from the Java object and do not
 * wait for the fetch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Belravio
{
    public class FirebaseRemoteConfig
    {
        /// <summary>
        /// NoFetchYet holds until the first fetch completes, and Throttled is never set here
        /// because the listener reports only Success or Failure.
        /// </summary>
        public enum FetchStatus
        {
            Success,
            Failure,
            Throttled,
            NoFetchYet
        };

        /// <summary>
        /// Null until Initialize runs, and each further Initialize call replaces it with a new
        /// instance that starts a new fetch.
        /// </summary>
        public static FirebaseRemoteConfig Instance;

        private AndroidJavaObject firebaseRemoteConfig;
        private FetchStatus fetchStatus = FetchStatus.NoFetchYet;

        private FirebaseRemoteConfig(Dictionary<string, object> defaultValues, Action<FetchStatus> fetchCompleted)
        {
            firebaseRemoteConfig = new AndroidJavaClass("com.google.firebase.remoteconfig.FirebaseRemoteConfig").
                CallStatic<AndroidJavaObject>("getInstance");

            setDefaultValues(defaultValues);
            // Defaults are set before the fetch starts, so keys read while the fetch is still
            // pending already resolve to them.
            fetch(fetchCompleted);
        }

        public static void Initialize(Dictionary<string, object> defaultValues = null,
            Action<FetchStatus> fetchCompleted = null)
        {
            Firebase.Initialize();
            Instance = new FirebaseRemoteConfig(defaultValues, fetchCompleted);
        }

        private class OnCompleteListener : AndroidJavaProxy
        {
            private AndroidJavaObject firebaseRemoteConfig;
            private Action<FetchStatus> onCompleteAction;

            public OnCompleteListener(AndroidJavaObject firebaseRemoteConfig, Action<FetchStatus> onComplete) :
                base("com.google.android.gms.tasks.OnCompleteListener")
            {
                this.firebaseRemoteConfig = firebaseRemoteConfig;
                this.onCompleteAction = onComplete;
            }

            /// <summary>
            /// Called by name through the AndroidJavaProxy when the Java task ends. A failed task
            /// reports Failure and activates nothing.
            /// </summary>
            private void onComplete(AndroidJavaObject task)
            {
                bool taskIsSuccessful = task.Call<bool>("isSuccessful");
                FetchStatus fetchStatus = FetchStatus.Failure;

                if (taskIsSuccessful)
                {
                    fetchStatus = FetchStatus.Success;
                    // Activation makes the fetched values the ones the getters return, and its
                    // boolean result is ignored.
                    firebaseRemoteConfig.Call<bool>("activateFetched");
                }

                onCompleteAction.Invoke(fetchStatus);
            }
        }

        private void fetch(Action<FetchStatus> fetchCompleted = null)
        {
            // Wraps the caller's callback so that the stored fetchStatus is updated first, even
            // when no callback was given.
            Action<FetchStatus> onCompleteAction = delegate(FetchStatus status)
            {
                fetchStatus = status;

                if (fetchCompleted != null)
                {
                    fetchCompleted(status);
                }
            };

            OnCompleteListener onCompleteListener = new OnCompleteListener(firebaseRemoteConfig, onCompleteAction);
            // Passed to the Java fetch as the cache expiration in seconds, so values fetched
            // within that window come from cache.
            long expirationSec = AppConfig.Instance.FirebaseRemoteConfig.CacheExpirationSec;
            AndroidJavaObject fetchTask = firebaseRemoteConfig.Call<AndroidJavaObject>("fetch", expirationSec);
            fetchTask.Call<AndroidJavaObject>("addOnCompleteListener", onCompleteListener);
        }

        private void setDefaultValues(Dictionary<string, object> defaultValues)
        {
            if (defaultValues == null)
            {
                return;
            }

            AndroidJavaObject defaultValuesHashMap = new AndroidJavaObject("java.util.HashMap");
            // The HashMap put method ID is looked up once and reused for every entry through raw
            // JNI calls.
            IntPtr putMethod = AndroidJNIHelper.GetMethodID(defaultValuesHashMap.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");

            foreach (KeyValuePair<string, object> entry in defaultValues)
            {
                object[] args = null;
                Type type = entry.Value.GetType();

                // Each value is boxed as a Java object chosen by its C# type. An int is widened
                // and stored as java.lang.Long, so 5 becomes Long 5, and any type not listed falls
                // back to its ToString text. A null value throws at GetType.
                if (type.Equals(typeof(int)))
                {
                    long val = (int)entry.Value;
                    args = new object[2] { new AndroidJavaObject("java.lang.String", entry.Key), new AndroidJavaObject("java.lang.Long", val) };
                }
                else if (type.Equals(typeof(long)))
                {
                    long val = (long)entry.Value;
                    args = new object[2] { new AndroidJavaObject("java.lang.String", entry.Key), new AndroidJavaObject("java.lang.Long", val) };
                }
                else if (type.Equals(typeof(double)))
                {
                    double val = (double)entry.Value;
                    args = new object[2] { new AndroidJavaObject("java.lang.String", entry.Key), new AndroidJavaObject("java.lang.Double", val) };
                }
                else if (type.Equals(typeof(bool)))
                {
                    bool val = (bool)entry.Value;
                    args = new object[2] { new AndroidJavaObject("java.lang.String", entry.Key), new AndroidJavaObject("java.lang.Boolean", val) };
                }
                else if (type.Equals(typeof(string)))
                {
                    string val = (string)entry.Value;
                    args = new object[2] { new AndroidJavaObject("java.lang.String", entry.Key), new AndroidJavaObject("java.lang.String", val) };
                }
                else
                {
                    string val = entry.Value.ToString();
                    args = new object[2] { new AndroidJavaObject("java.lang.String", entry.Key), new AndroidJavaObject("java.lang.String", val) };
                }

                AndroidJNI.CallObjectMethod(defaultValuesHashMap.GetRawObject(), putMethod, AndroidJNIHelper.CreateJNIArgArray(args));
            }

            firebaseRemoteConfig.Call("setDefaults", defaultValuesHashMap);
        }

        /// <summary>
        /// Returns the status from the last completed fetch, or NoFetchYet before any fetch
        /// completes.
        /// </summary>
        public FetchStatus GetFetchStatus()
        {
            return fetchStatus;
        }

        public long GetLong(string key)
        {
            return firebaseRemoteConfig.Call<long>("getLong", key);
        }

        public double GetDouble(string key)
        {
            return firebaseRemoteConfig.Call<double>("getDouble", key);
        }

        public bool GetBool(string key)
        {
            return firebaseRemoteConfig.Call<bool>("getBoolean", key);
        }

        public string GetString(string key)
        {
            return firebaseRemoteConfig.Call<string>("getString", key);
        }
    }
}

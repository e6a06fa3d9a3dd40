/*
 * Logs analytics events to the Android Firebase Analytics SDK through Unity's JNI bridge.
 * OnInitialize has to run first: it initializes Firebase, takes the current Unity activity and
 * stores the FirebaseAnalytics instance that every other call uses. Each event is built as an
 * android.os.Bundle from typed parameters. Screen and error logs go through the same LogEvent with
 * fixed parameter names.
 */
using System;
using UnityEngine;

namespace Belravio
{
    public class FirebaseAnalyticsModule : AnalyticsModule
    {
        private AndroidJavaObject firebaseAnalytics;

        public void LogEvent(string name)
        {
            // An empty parameter array still yields an empty Bundle, so the event is logged with
            // no parameters.
            LogEvent(name, new AnalyticsParameter[0]);
        }

        public void LogEvent(string name, params AnalyticsParameter[] parameters)
        {
            AndroidJavaObject eventLogBundle = new AndroidJavaObject("android.os.Bundle");

            foreach (AnalyticsParameter parameter in parameters)
            {
                // The parameter's Type picks the Bundle put method, and Value is unboxed to
                // exactly that type, so a Value boxed as another type throws InvalidCastException.
                // A Type with no case here is skipped without an error.
                switch (parameter.Type)
                {
                    case (AnalyticsParameter.ValueType.Int):
                        eventLogBundle.Call("putInt", new object[2] {parameter.Name, (int)parameter.Value});
                        break;
                    case (AnalyticsParameter.ValueType.Long):
                        eventLogBundle.Call("putLong", new object[2] {parameter.Name, (long)parameter.Value});
                        break;
                    case (AnalyticsParameter.ValueType.Double):
                        eventLogBundle.Call("putDouble", new object[2] {parameter.Name, (double)parameter.Value});
                        break;
                    case (AnalyticsParameter.ValueType.String):
                        eventLogBundle.Call("putString", new object[2] {parameter.Name, (string)parameter.Value});
                        break;
                }
            }

            firebaseAnalytics.Call("logEvent", new object[2] {name, eventLogBundle});
        }

        public void LogScreen(string screen)
        {
            LogEvent("Screen", new AnalyticsParameter("screen_name", screen));
        }

        public void LogError(string name, string error)
        {
            LogEvent(name, new AnalyticsParameter("error", error));
        }

        public void LogError(string name, Exception exception) 
        {
            // The message and the stack trace go in as two separate string parameters.
            LogEvent(name,
                new AnalyticsParameter("error", exception.Message),
                new AnalyticsParameter("stacktrace", exception.StackTrace));
        }

        public void SetUserProperty(string name, string property)
        {
            firebaseAnalytics.Call("setUserProperty", new object[2]{ name, property });
        }

        public void SetUserId(string userId)
        {
            firebaseAnalytics.Call("setUserId", new object[1]{ userId });
        }

        public void OnInitialize()
        {
            Firebase.Initialize();
            // getInstance needs an Android Context, and the Unity player's current activity serves
            // as it.
            AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"); 
            AndroidJavaClass firebaseAnalyticsClass = new AndroidJavaClass("com.google.firebase.analytics.FirebaseAnalytics");
            firebaseAnalytics = firebaseAnalyticsClass.CallStatic<AndroidJavaObject>("getInstance", activity);
        }

        public void OnPause()
        {
        }

        public void OnResume()
        {
        }

        public void OnQuit()
        {
        }
    }
}

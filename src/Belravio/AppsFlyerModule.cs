/*
 * Forwards tracking calls to the AppsFlyer SDK. OnInitialize sets the dev key from AppConfig and
 * the app ID from the Unity bundle identifier, then starts the SDK, so it has to run before any
 * logging. Plain events, screens and errors become trackEvent calls with a single string value,
 * and events with parameters are flattened into a string-to-string dictionary for trackRichEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Belravio
{
    public class AppsFlyerModule : TrackingModule
    {
        public void OnInitialize()
        {
            AppsFlyer.setAppsFlyerKey(AppConfig.Instance.AppsFlyer.DevKey);
            AppsFlyer.setAppID(Application.identifier);
            AppsFlyer.init(AppConfig.Instance.AppsFlyer.DevKey);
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

        public void LogEvent(string name)
        {
            AppsFlyer.trackEvent(name, string.Empty);
        }

        public void LogEvent(string name, params AnalyticsParameter[] parameters)
        {
            Dictionary<string, string> parameterDictionary = new Dictionary<string, string>();
            foreach (AnalyticsParameter parameter in parameters)
            {
                // Each value becomes text through ToString, and Add throws if two parameters share
                // a name.
                parameterDictionary.Add(parameter.Name, parameter.Value.ToString());
            }

            AppsFlyer.trackRichEvent(name, parameterDictionary);
        }

        public void LogScreen(string screen)
        {
            // A screen is sent as an event named Screen whose value is the screen name.
            AppsFlyer.trackEvent("Screen", screen);
        }

        public void LogError(string name, string error)
        {
            AppsFlyer.trackEvent(name, error);
        }

        public void LogError(string name, Exception exception)
        {
            // The message and stack trace are joined with " : " into the one event value.
            AppsFlyer.trackEvent(name, exception.Message + " : " + exception.StackTrace);
        }

        public void SetUserProperty(string name, string property)
        {
        }

        public void SetUserId(string userId) 
        {
            AppsFlyer.setCustomerUserID(userId);
        }
    }
}

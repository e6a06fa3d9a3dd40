/*
 * Implements the analytics module contract with methods that do nothing. Events, screens, errors,
 * user properties and lifecycle callbacks are all accepted and then dropped, so it fits wherever a
 * module is required but nothing should be recorded.
 */
using System;
using UnityEngine;

namespace Belravio
{
    public class DummyAnalyticsModule : AnalyticsModule
    {
        public void LogEvent( string name ){}
        public void LogEvent( string name , params AnalyticsParameter[] parameters ){}
        public void LogScreen( string screen ){}
        public void LogError( string name , string error ){}
        public void LogError( string name , Exception exception ){}
        public void SetUserProperty( string name , string property ){}
        public void SetUserId( string userId ){}

        public void OnInitialize(){}
        public void OnPause(){}
        public void OnResume(){}
        public void OnQuit(){}
    }
}

/*
 * A tracking module whose lifecycle callbacks all do nothing.
 */
using UnityEngine;


namespace Belravio
{
    public class DummyTrackingModule : TrackingModule
    {
        // Implement CallbackObject
        public void OnInitialize(){}
        public void OnPause(){}
        public void OnResume(){}
        public void OnQuit(){}
    }
}

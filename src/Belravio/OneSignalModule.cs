/*
 * Starts the OneSignal SDK at initialization with the Android app ID and Google project number
 * from AppConfig. The pause, resume and quit hooks do nothing.
 */
using UnityEngine;

namespace Belravio
{
    public class OneSignalModule : NotificationModule
    {
        public void OnInitialize()
        {
            OneSignal.StartInit(AppConfig.Instance.OneSignal.Android.AppID,
                    AppConfig.Instance.OneSignal.Android.GoogleProjectNumber)
                .EndInit();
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

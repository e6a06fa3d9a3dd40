// Stand-in for the AppsFlyer and OneSignal Unity plugins (global classes AppsFlyer, OneSignal): each
// call goes to the SDK's Java class through the Java layer and writes one `[android] ...` line.
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyer
{
    private static void Lib(string method, params object[] args) => new AndroidJavaClass("com.appsflyer.AppsFlyerLib").CallStatic(method, args);

    public static void setAppsFlyerKey(string key) => Lib(nameof(setAppsFlyerKey), key);
    public static void setAppID(string appleAppId) => Lib(nameof(setAppID), appleAppId);
    public static void init(string devKey) => Lib(nameof(init), devKey);
    public static void setCustomerUserID(string id) => Lib(nameof(setCustomerUserID), id);
    public static void trackEvent(string eventName, string eventValue) => Lib(nameof(trackEvent), eventName, eventValue);
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) => Lib(nameof(trackRichEvent), eventName, eventValues);
}

public class OneSignal
{
    private static void Lib(string method, params object[] args) => new AndroidJavaClass("com.onesignal.OneSignal").CallStatic(method, args);

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        Lib(nameof(StartInit), appID, googleProjectNumber);
        return new UnityBuilder();
    }

    public class UnityBuilder
    {
        public void EndInit() => Lib(nameof(EndInit));
    }
}

/*
 * Data classes that JsonUtility fills from the recommend-apps JSON, so field names must match its
 * keys. AppInfo's *_text properties pick the Japanese or English subtitle by system language, and
 * the iOS or Android URL by platform. Any platform other than iPhone gets the Android value.
 * Environment reads both settings when its static fields are initialised.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RecommendApp
{
    [Serializable]
    public class RecommendInfo
    {
        public List<AppInfo> app_info;
    }

    [Serializable]
    public class AppInfo
    {
        /// <summary>
        /// Compared with RecommendAppList's excludeAppId so that app can be left out of the list.
        /// </summary>
        public string id;
        public string title;
        public SubTitle sub_title;
        public IconUrl icon_url;
        public StoreUrl store_url;

        public string sub_title_text { get { 
            return Environment.Language == SystemLanguage.Japanese ? sub_title.jp : sub_title.en; } }

        public string icon_url_text { get { 
            return Environment.Platform == RuntimePlatform.IPhonePlayer ? icon_url.ios : icon_url.android; } }
        
        public string store_url_text { get { 
            return Environment.Platform == RuntimePlatform.IPhonePlayer ? store_url.ios : store_url.android; } }
    }

    [Serializable]
    public class SubTitle
    {
        public string jp;
        public string en;
    }

    [Serializable]
    public class IconUrl
    {
        public string ios;
        public string android;
    }

    [Serializable]
    public class StoreUrl
    {
        public string ios;
        public string android;
    }

    public class Environment
    {
        public static SystemLanguage Language = Application.systemLanguage;
        public static RuntimePlatform Platform = Application.platform;
    }
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Localized strings from Resources/LocalizeText: { key: { language code: text } }, language codes
/// as in Locale.Languages.
/// </summary>
public class LocalizeText
{
    public class Entry
    {
        public string text;
    }

    private static Dictionary<string, object> table;

    private static Dictionary<string, object> Table
    {
        get
        {
            if (table == null)
                table = MiniJSON.Json.Deserialize(Resources.Load<TextAsset>("LocalizeText").text) as Dictionary<string, object>;
            return table;
        }
    }

    /// <summary>
    /// The text for the current language, else English, else the key itself.
    /// </summary>
    public static Entry getText(string key)
    {
        var entry = new Entry { text = key };
        object texts, text;
        if (Table.TryGetValue(key, out texts)) {
            var byLang = (Dictionary<string, object>)texts;
            if (byLang.TryGetValue(Locale.Languages[(int)Locale.CurrentLang], out text) || byLang.TryGetValue("en", out text))
                entry.text = (string)text;
        }
        return entry;
    }

    /// <summary>
    /// Localizes every active Text whose text is a key.
    /// </summary>
    public static void ReplaceText()
    {
        foreach (var label in Object.FindObjectsOfType<Text>()) {
            if (label.text != null && Table.ContainsKey(label.text))
                label.text = getText(label.text).text;
        }
    }
}

/// <summary>
/// Turns the platform's reported language code into a Lang value: CurrentLang asks getCurrentLocale
/// for a lowercase code, finds it in Languages and falls back to DefaultLang when it is absent.
/// </summary>
public class Locale
{
    public enum Lang
    {
        Ja,
        En,
        Zh,
        Tw,
        Hi,
        Es,
        Pt,
        Ru,
        Fr,
        De,
        It,
        Ar,
        Ko,
        Vi,
        Th
    }

    /// <summary>
    /// Each code must sit at the same position as its Lang member, because CurrentLang casts the
    /// array index straight to Lang; index 1, "en", becomes Lang.En.
    /// </summary>
    public static string[] Languages = new string[]
    {
        "ja",
        "en",
        "zh",
        "tw",
        "hi",
        "es",
        "pt",
        "ru",
        "fr",
        "de",
        "it",
        "ar",
        "ko",
        "vi",
        "th"
    };

    public static Lang DefaultLang = Lang.En;

    public static Lang CurrentLang
    {
        get
        {
            var currentLocale = getCurrentLocale();
            var index = System.Array.IndexOf(Languages, currentLocale);
            if (index < 0)
            {
                return DefaultLang;
            }
            else
            {
                return (Lang)index;
            }
        }
    }

    private static string getCurrentLocale()
    {
        var result = Belravio.NativeUtilsPlugin.GetLanguage();
        if (
            result == "zh" &&
            UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.ChineseTraditional
        )
        {
            // A Traditional Chinese system gets its own code so that it maps to Lang.Tw instead of
            // Lang.Zh.
            result = "tw";
        }
        return result.ToLower();
    }
}

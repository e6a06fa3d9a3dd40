/*
 * Looks up the AdMob unit id string for each ad category in a fixed static table.
 */
using System.Collections.Generic;

namespace Belravio
{
    public class AdMobUnitIdConverter
    {
        static Dictionary<AdCategory, string> dict = new Dictionary<AdCategory, string>{
            { AdCategory.InterstitialNext , "YOUR_ADMOB_INTERSTITIAL_NEXT_UNIT_ID" },
            { AdCategory.Rectangle , "YOUR_ADMOB_RECTANGLE_UNIT_ID" },
            { AdCategory.Banner , "YOUR_ADMOB_BANNER_UNIT_ID" },
            // Video
            { AdCategory.Video , "YOUR_ADMOB_VIDEO_UNIT_ID" },
        }; 
        public static string ToUnitIdString( AdCategory category )
        {
            // A category that has no entry in the table throws KeyNotFoundException.
            return dict[category];
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

public partial class StageData_Stage16 
{
    /// <summary>
    /// Keyed by level name; filled by the static constructor in src/StageData/StageData_Stage16.cs.
    /// </summary>
    public static Dictionary<string, StageData> StageDataDict;
}

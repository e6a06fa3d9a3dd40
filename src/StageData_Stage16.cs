using System.Collections.Generic;
using UnityEngine;

public partial class StageData_Stage16 
{
    /// <summary>
    /// Keyed by level name; stays null until assigned, so lookups before that throw.
    /// </summary>
    public static Dictionary<string, StageData> StageDataDict;
}

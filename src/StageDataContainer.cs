/*
 * Copies per-stage level layouts from generated classes into persisted storage once, choosing
 * either the "_v1" set or the newer set, and serves level lookups from that storage. Initialize
 * returns early whenever a "stage_version" value is stored; otherwise it writes the dictionaries
 * for stages 1 to 18 and then the version. Lookups that find a stage's dictionary missing clear
 * the version and rerun Initialize with it, so the same layout set is rebuilt.
 */
using Core.Biz;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[System.Serializable]
public class StageData
{
    public int Stage;
    public int Level;
    public int[,] BlockFrame;
    public List<int[,]> BlockList;

    public StageData(int Stage, int Level, int[,] BlockFrame, List<int[,]> BlockList)
    {
        this.Stage = Stage;
        this.Level = Level;
        this.BlockFrame = BlockFrame;
        this.BlockList = BlockList;
    }
}

public class StageDataContainer
{
    public static void Initialize(string storedVersion = null)
    {
        string stageVersion = DataSerializer.GetData<string>("stage_version");

        if (!string.IsNullOrEmpty(stageVersion))
        {
            return;
        }
            
        bool isV1 = false;

        // Cleared levels in stage 1 mark old progress, so that player keeps the "_v1" layouts. A
        // rebuild keeps the version stored before it.
        if (storedVersion == "1" || (string.IsNullOrEmpty(storedVersion) && Properties.GetClearedCount(1) > 0))
        {
            isV1 = true;
            stageVersion = "1";
        }
        else
        {
            stageVersion = "2";
        }

        Debug.Log("stage version  :  " + stageVersion);

        for (int stage = 1; stage <= 18; stage++)
        {
            string versionSuffix = string.Empty;
            
            if (isV1)
            {
                versionSuffix = "_v1";
            }

            // Each stage needs a class named "StageData_Stage" plus the number and suffix,
            // exposing a static StageDataDict field, which GetValue(null) reads.
            System.Reflection.FieldInfo info = System.Type.GetType("StageData_Stage" + stage + versionSuffix).GetField("StageDataDict");

            Dictionary<string, StageData> stageDataDict = (Dictionary<string, StageData>)info.GetValue(null);

            string key = "stagedata_" + stage;
            DataSerializer.SetData(key, stageDataDict, true);
        }

        // The version is written last, so a run stopped partway leaves no version and the next
        // Initialize redoes the copy.
        DataSerializer.SetData("stage_version", stageVersion, true);
    }

    public static StageData GetStageData(int stage, int level)
    {
        // Keys have the form "stage-level", so stage 3 level 5 reads "3-5".
        return getStageDataDict(stage)[stage + "-" + level];
    }

    public static int GetLevelCount(int stage)
    {
        // The trailing dash keeps stage 1 from counting keys of stage 13, such as "13-2".
        return getStageDataDict(stage).Keys.Where(k => k.StartsWith(stage + "-")).Count();
    }

    private static Dictionary<string, StageData> getStageDataDict(int stage)
    {
        string key = "stagedata_" + stage;

        var stageDataDict = DataSerializer.GetData<Dictionary<string, StageData>>(key);

        if (stageDataDict == null)
        {
            string stageVersion = DataSerializer.GetData<string>("stage_version");
            // The version must be removed first, since Initialize returns early while it is set.
            DataSerializer.RemoveData("stage_version", false);
            Initialize(stageVersion);

            stageDataDict = DataSerializer.GetData<Dictionary<string, StageData>>(key);
        }

        return stageDataDict;
    }
}

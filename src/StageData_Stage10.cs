/*
 * Holds a fixed table of six stage settings, ids 5005 through 5010, built once when the class is
 * first used and looked up by the id written as a string. Each entry sets its Id, a target_dust
 * goal, a WideLayer_Num of 50 and an Open_Skill map whose flags all start false.
 */
using System.Collections.Generic;

public class StageData_Stage10
{
    /// <summary>
    /// Each key matches its entry's Id as text, such as "5007" for Id 5007, which has the only
    /// target_dust of 35. A repeated key would make the initializer throw when the class first
    /// loads. Open_Skill sizes differ: 5006 lists skills 0 and 1, 5007 lists 0 to 2, and the rest
    /// list only 0.
    /// </summary>
    public static Dictionary<string, StageData> StageDataDict = new Dictionary<string, StageData>
    {
        {
            "5005",new StageData
            {
                Id = 5005,
                target_dust = 30,
                WideLayer_Num = 50,
                Open_Skill = new  Dictionary<int,bool>
                {
                    {0,false}
                }
                
            }
        },
         {
            "5006",new StageData
            {
                Id = 5006,
                target_dust = 30,
                WideLayer_Num = 50,
                Open_Skill = new  Dictionary<int,bool>
                {
                    {0,false},
                    {1,false}
                }
                
            }
        },
        {
            "5007",new StageData
            {
                Id = 5007,
                target_dust = 35,
                WideLayer_Num = 50,
                Open_Skill = new  Dictionary<int,bool>
                {
                    {0,false},
                    {1,false},
                    {2,false}
                }
                
            }
        },
        {
            "5008",new StageData
            {
                Id = 5008,
                target_dust = 30,
                WideLayer_Num = 50,
                Open_Skill = new  Dictionary<int,bool>
                {
                    {0,false}
                }
                
            }
        },
        {
            "5009",new StageData
            {
                Id = 5009,
                target_dust = 30,
                WideLayer_Num = 50,
                Open_Skill = new  Dictionary<int,bool>
                {
                    {0,false}
                }
                
            }
        },
        {
            "5010",new StageData
            {
                Id = 5010,
                target_dust = 30,
                WideLayer_Num = 50,
                Open_Skill = new  Dictionary<int,bool>
                {
                    {0,false}
                }
                
            }
        },
    };
}

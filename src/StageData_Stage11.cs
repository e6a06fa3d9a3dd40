/*
 * Builds a lookup from stage id to its StageData for stages s1-1 through s1-10. Each entry passes
 * the id, an array of four names and an integer to the constructor. An object initializer then
 * sets OrbSkullRate, exactly one of FriendlyPigeon or OrbFriendlyPigeon, and on most stages an
 * EXCLUDES list.
 */
using System.Collections.Generic;

public partial class StageData_Stage11
{
    /// <summary>
    /// The collection initializer calls Add for each entry, so a repeated key throws when the
    /// static field is first initialized. Each key repeats the constructor's first argument, so
    /// edit the two together.
    /// </summary>
    static public Dictionary<string, StageData> StageDataDict = new Dictionary<string, StageData>()
    {
      { 
            "s1-1", 
            new StageData("s1-1",new[]{"PolarBear", "Penguin", "Cinnamoroll", "Tuxedosam"}, 24)
            {
                // OrbSkullRate is 0.2 on every stage except s1-10, which uses 0.3.
                OrbSkullRate=0.2f,
                FriendlyPigeon=true,
            }
        },

        {
            "s1-2", 
            new StageData("s1-2",new[]{"PolarBear", "Penguin", "Tuxedosam", "Cinnamoroll"}, 23)
            {
                // s1-1 and s1-3 leave EXCLUDES unset, so they keep the value StageData gives it by
                // default.
                OrbSkullRate=0.2f,
                OrbFriendlyPigeon=true,
                EXCLUDES=new List<string>(){ "G1"},
            }
        },

        {
            "s1-3", 
            new StageData("s1-3",new[]{"Cinnamoroll", "Minnie", "Hellokitty", "Penguin"}, 20)
            {
                OrbSkullRate=0.2f,     
                FriendlyPigeon=true,                       
            }
        },

        {
            "s1-4", 
            new StageData("s1-4",new[]{"Cinnamoroll", "Penguin", "Pou", "Hellokitty"}, 22)
            {
                OrbSkullRate=0.2f,
                FriendlyPigeon=true,
                EXCLUDES=new List<string>(){ "P2", "P6"},
            }
        },

        {
            "s1-5", 
            new StageData("s1-5",new[]{"Pou", "Hellokitty", "Pikachu", "Cinnamoroll"}, 26)
            {
                OrbSkullRate=0.2f,
                OrbFriendlyPigeon=true,
                EXCLUDES=new List<string>(){ "K1"},

            }
        },


        {
      
            "s1-6", 
            new StageData("s1-6",new[]{"Minions", "Pou", "Penguin", "Pikachu"}, 21)
            {
                OrbSkullRate=0.2f,
                FriendlyPigeon=true,
                EXCLUDES=new List<string>(){ "G1", "G5"},

                
            }
        },

        {
      
            "s1-7", 
            new StageData("s1-7",new[]{"Penguin", "Olaf", "Hellokitty", "Minions"}, 25)
            {
                OrbSkullRate=0.2f,
                OrbFriendlyPigeon=true,
                EXCLUDES=new List<string>(){ "C2", "C6", "C7", "C8"},
                
            }
        },

        {
      
            "s1-8", 
            new StageData("s1-8",new[]{"Cinnamoroll", "Olaf", "Minions", "Minnie"}, 26)
            {
                OrbSkullRate=0.2f,
                FriendlyPigeon=true,
                EXCLUDES=new List<string>(){ "P7"},
            }
        },

        {
      
            "s1-9", 
            new StageData("s1-9",new[]{"Olaf", "PolarBear", "Cinnamoroll", "Minions"}, 25)
            {
                OrbSkullRate=0.2f,
                OrbFriendlyPigeon=true,
                EXCLUDES=new List<string>(){ "E1"},
            }
        },

        {
      
            "s1-10", 
            new StageData("s1-10",new[]{"Pikachu", "Minnie", "Olaf", "PolarBear"}, 25)
            {
                // Unlike the stages before it, s1-10 raises OrbSkullRate from 0.2 to 0.3.
                OrbSkullRate=0.3f,
                FriendlyPigeon=true,
                EXCLUDES=new List<string>(){ "K5" },
            }
        },


    };
}

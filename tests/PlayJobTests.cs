/*
 * Drives the game through text commands given to Run (send, tap, key, wait, drag) and then reads
 * the resulting screen back through Find, Text and HasChild. The first test sets some level clears
 * and checks the stage screen's star count, its per-level icons, the lock message and the opening
 * of a level. The second test solves level 1 by dragging each block onto the frame and checks the
 * logged score, achievement and analytics lines and the saved clear flag.
 */
using System.Globalization;
using System.Linq;
using PreviewLabs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// StageSelect, playing a level to its clear.
public class PlayJobTests : GameTest
{
    static string Text(string name) => Find(name).GetComponent<Text>().text;

    /// <summary>
    /// Children are matched by name prefix, not by full name.
    /// </summary>
    static bool HasChild(string name, string child) => Find(name).transform.Cast<Transform>().Any(t => t.name.StartsWith(child));

    // Top's Blue1 button: StageSelect of stage 1.
    static void OpenStage1() => Run("send Scripts SelectStage 1", "wait 1");

    // Drags Block_n by one of its cells to the place its number marks in the level's frame.
    static void Place(int n)
    {
        var frame = BlockManager.StageData.BlockFrame;
        // Lists the (row, column) of every frame cell that holds n. These are the cells block n
        // has to cover.
        var cells = Enumerable.Range(0, frame.GetLength(0)).SelectMany(r => Enumerable.Range(0, frame.GetLength(1))
            .Where(c => frame[r, c] == n).Select(c => (r, c))).ToList();
        // Aims at the centre of the bounding box of those cells, with the frame centred on the
        // origin, one unit per cell and row 0 at the top. For example, in a frame 4 columns wide
        // and 3 rows high, cells in row 0, columns 1 to 2 give x = -2 + 1.5 + 0.5 = 0 and y = 1.5
        // - 0 - 0.5 = 1.
        var target = new Vector3(frame.GetLength(1) * -0.5f + (cells.Min(p => p.c) + cells.Max(p => p.c)) * 0.5f + 0.5f,
                                 frame.GetLength(0) * 0.5f - (cells.Min(p => p.r) + cells.Max(p => p.r)) * 0.5f - 0.5f, 0);
        var block = Find("Block_" + n).transform;
        var from = block.Find("BlockPiece").position;
        // Keeps the piece's offset from the block's origin, so the drag carries block.position
        // onto target.
        var to = from + target - block.position;
        // The invariant culture keeps decimal points from turning into commas under other locales.
        Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", from.x, from.y, to.x, to.y));
    }

    [Fact]
    public void StageSelect_ShowsStarsLocksAndStartsALevel()
    {
        Boot();
        Properties.SetLevelClear(1, 1);
        Properties.SetLevelClear(1, 2);
        OpenStage1();
        Assert.Equal("2", Text("Text_Star"));
        Assert.True(HasChild("Button_Level_2", "Image_IconStar"));
        Assert.True(HasChild("Button_Level_3", "Image_IconNullStar"));
        Run("tap Button_Level_6");
        Assert.Equal("This level is locked.\nClear the levels before it to play it.", Text("Text_Message"));
        Run("send LevelLock Close", "tap Button_Level_5", "wait 1");
        Assert.Equal("Emerald: stage 5", Text("Text_Title"));
    }

    [Fact]
    public void PlayingALevel_ByDraggingEveryPiece_ClearsIt()
    {
        Boot();
        OpenStage1();
        Run("tap Button_Level_1", "wait 1");
        // Blocks are placed in number order, one drag each, so the move count checked below equals
        // the block count.
        for (var n = 1; n <= BlockManager.StageData.BlockList.Count; n++) Place(n);
        Run("wait 2");
        Assert.Equal("Emerald: 1", Text("Text_Stage"));
        Assert.True(Logged("[social] score 1 on"));
        Assert.True(Logged("[social] achievement ACHIEVEMENT_ID_EMERALD_1"));
        Assert.True(Logged("logEvent(\"play_stage\", Bundle{version=\"2\", stage=\"01-001\"})"));
        Assert.True(Logged("logEvent(\"clear_stage\", Bundle{version=\"2\", stage=\"01-001\", move=" + BlockManager.StageData.BlockList.Count + ","));
        FrameRunner.Reset();                           // what was saved, not what is in memory
        Assert.True(PlayerPrefs.GetBool("cleared.level.1-1"));
    }
}

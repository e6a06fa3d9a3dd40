/*
 * Builds the pieces for one stage and level and lays them out around the edges of the visible play
 * area. Create reads the screen, header and banner sizes into shared static fields and loads the
 * stage data. It builds one coloured piece per block entry, each with a half-transparent shadow
 * copy, and hands the pieces to the nested allocator. The allocator packs them into rows and sends
 * the rows alternately to the bottom and the top of the screen. InGameRect and the allocator both
 * read the static sizes, so initializeParams (run by Create) must come first. CreatePiece can also
 * be called alone to draw a piece without mouse handling.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlockManager
{
  /// <summary>
  /// World-unit gap kept clear on every side of the play area, used both by InGameRect and by the
  /// allocator's width and height limits.
  /// </summary>
  public static float Margin = 0.05f;
  /// <summary>
  /// Extra world-unit gap at the bottom; zero unless the language is Japanese and the "remove_ad"
  /// flag is false.
  /// </summary>
  public static float BannerMargin;
  /// <summary>
  /// Height of the header in world units, reserved at the top by InGameRect and by the allocator.
  /// </summary>
  public static float HeaderHeight;
  /// <summary>
  /// Twice the world point of the screen's top-right corner, which equals the full visible width
  /// and height when the camera is centred on the origin.
  /// </summary>
  public static Vector3 RectSize;
  public static StageData StageData;
  /// <summary>
  /// Prefab cache keyed by name, filled once by the static constructor and read by CreatePiece and
  /// the shadow helpers.
  /// </summary>
  private static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

  /// <summary>
  /// Runs once, before the first use of any static member, so the prefab lookups below can index
  /// the dictionary directly.
  /// </summary>
  static BlockManager()
  {
    var blockPrefab = Resources.Load("Prefabs/Game/Block/Block") as GameObject;
    prefabs.Add("Block", blockPrefab);

    var shadowPrefab = Resources.Load("Prefabs/Game/Block/Shadow") as GameObject;
    prefabs.Add("Shadow", shadowPrefab);

    var bottomPrefab = Resources.Load("Prefabs/Game/Block/BlockBottom") as GameObject;
    prefabs.Add("BlockBottom", bottomPrefab);
  }

  public static GameObject Create(int stage, int level)
  {
    var blockGroups = new GameObject();
    blockGroups.name = "BlockGroups";

    // Must run before the colour list is built, because StageData is only assigned here.
    initializeParams(stage, level);

    var colorList = Utils.GetColorList(StageData.BlockList.Count, true);
    var blockGroupScriptList = new List<Game.BlockGroup>();

    for (var i = 0; i < StageData.BlockList.Count; i++)
    {
      var blockData = StageData.BlockList[i];
      // The modulo reuses colours if the list is shorter than the block list; with 5 colours,
      // block 6 gets the first colour again.
      var color = colorList[i % colorList.Count];
      var blockGroup = CreatePiece(blockData, color, false, StageData, true);
      var blockGroupScript = blockGroup.GetComponent<Game.BlockGroup>();

      blockGroup.name = "Block_" + (i + 1);
      blockGroup.transform.SetParent(blockGroups.transform, false);

      // The shadow is cloned after the piece is fully built, so it copies every child sprite; it
      // stays hidden until other code activates it.
      var shadowGroup = addBlockShadow(blockGroupScript);
      shadowGroup.name = blockGroupScript.gameObject.name + "_Shadow";
      shadowGroup.SetActive(false);
      shadowGroup.transform.SetParent(blockGroups.transform, false);

      blockGroupScript.ShadowBlock = shadowGroup;
      blockGroupScriptList.Add(blockGroupScript);
    }

    // Positions are set only after every piece has its ShadowBlock, because the allocator moves
    // each shadow along with its piece.
    setBlockPositions(blockGroupScriptList);

    return blockGroups;
  }

  private static void initializeParams(int stage, int level)
  {
    RectSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)) * 2;
    var header = GameObject.Find("Canvas_Header");
    var referenceY = header.GetComponent<CanvasScaler>().referenceResolution.y;
    var headerHeight = GameObject.Find("Image_Header").GetComponent<RectTransform>().sizeDelta.y;
    // The header's share of the canvas reference height, scaled to world height; a 200-unit header
    // on a 1920 reference with RectSize.y of 10 gives about 1.04.
    HeaderHeight = RectSize.y * (headerHeight / referenceY);
    if (Locale.CurrentLang == Locale.Lang.Ja && !PreviewLabs.PlayerPrefs.GetBool("remove_ad"))
    {
      // The fixed 50 is scaled into world units through the height reported by the native plugin.
      BannerMargin = 50 / Belravio.NativeUtilsPlugin.GetHeight() * RectSize.y;
    } else {
      BannerMargin = 0;
    }
    StageData = StageDataContainer.GetStageData(stage, level);
  }

  /// <summary>
  /// Returns false when any edge of the rectangle crosses the margins: the bottom limit also
  /// reserves the banner and the top limit the header. An edge lying exactly on a limit still
  /// counts as inside.
  /// </summary>
  public static bool InGameRect(Rect rect)
  {
    if (rect.xMin < (RectSize.x * -0.5f) + Margin ||
        rect.xMax > (RectSize.x * 0.5f) - Margin ||
        rect.yMin < (RectSize.y * -0.5f) + (Margin + BannerMargin) ||
        rect.yMax > (RectSize.y * 0.5f) - (Margin + HeaderHeight))
    {
      return false;
    }

    return true;
  }

  private static void setBlockPositions(List<Game.BlockGroup> blockGroupScriptList)
  {
    var blockAllocater = new BlockAllocater(blockGroupScriptList);
    blockAllocater.Allocate();
  }
  /// <summary>
  /// Places already built pieces. The constructor sorts them, works out the usable bounds and
  /// splits the pieces into rows, retrying once without horizontal gaps if they are too tall;
  /// Allocate then sets the positions.
  /// </summary>
  private class BlockAllocater
  {
    List<Game.BlockGroup> blockGroupScriptList;
    List<List<Game.BlockGroup>> blockList = new List<List<Game.BlockGroup>>();
    /// <summary>
    /// Usable width in cells, centred on the origin.
    /// </summary>
    float stageCols;
    /// <summary>
    /// Distance from the centre down to the lowest usable cell edge.
    /// </summary>
    float stageBottomRows;
    /// <summary>
    /// Distance from the centre up to the highest usable cell edge.
    /// </summary>
    float stageTopRows;
    /// <summary>
    /// Vertical gap between stacked rows of pieces.
    /// </summary>
    int rowMargin = 0;
    /// <summary>
    /// Horizontal gap after each piece; set to 0 for the second layout attempt.
    /// </summary>
    int colMargin = 1;

    public BlockAllocater(List<Game.BlockGroup> blockGroupScriptList)
    {
      // Sorts tallest first, so pieces of similar height share a row; the per-row heights summed
      // later depend on this grouping.
      blockGroupScriptList.Sort((blockG1, blockG2) =>
                                blockG2.Rows - blockG1.Rows
                               );
      this.blockGroupScriptList = blockGroupScriptList;

      var _stageRows = BlockManager.StageData.BlockFrame.GetLength(0);
      var _stageCols = BlockManager.StageData.BlockFrame.GetLength(1);

      // block sticks out under the rect, if stageFrame is even number.
      // To avoid that, stage blocks go 0.5 up on horizontal or vertical.
      // ex) stage[6, 4] stageCols = 4;  stageRows = 6.0;
      // ex) stage[5, 4] stageCols = 4;  stageRows = 5.5;
      stageCols = (Mathf.FloorToInt(BlockManager.RectSize.x * 0.5f - BlockManager.Margin - (_stageCols % 2) * 0.5f) + (_stageCols % 2) * 0.5f) * 2;
      // Example: RectSize.y 10, no banner, Margin 0.05 and a stage with 5 rows gives floor(5 -
      // 0.05 - 0.5) + 0.5 = 4.5, while 6 rows gives floor(4.95) = 4.
      stageBottomRows = Mathf.FloorToInt(BlockManager.RectSize.y * 0.5f - (BlockManager.BannerMargin + BlockManager.Margin) - (_stageRows % 2) * 0.5f) + (_stageRows % 2) * 0.5f;
      // Same as the bottom limit, but the header is reserved instead of the banner.
      stageTopRows = Mathf.FloorToInt(BlockManager.RectSize.y * 0.5f - (BlockManager.HeaderHeight + BlockManager.Margin) - (_stageRows % 2) * 0.5f) + (_stageRows % 2) * 0.5f;

      devideBlocksToRows();

      // On a second failure the error is only logged and the layout goes ahead, so pieces can then
      // extend past the limits.
      if (!checkAllocatedBlocks())
      {
        colMargin = 0;
        devideBlocksToRows();

        if (!checkAllocatedBlocks())
        {
          Debug.LogError("Block Allocate Failed : " + BlockManager.StageData.Stage + "-" + BlockManager.StageData.Level);
        }
      }
    }

    public void Allocate()
    {
      allocateBlocksToStagePosition();
    }

    // Blocks devide from top
    // upper block rows equals or more larger than lower row block
    private void devideBlocksToRows()
    {
      // Reset on each call, because the constructor may run this twice.
      blockList = new List<List<Game.BlockGroup>>();
      var row = new List<Game.BlockGroup>();
      int rowCols = 0;

      for (var i = 0; i < blockGroupScriptList.Count; i++)
      {
        var blockG = blockGroupScriptList[i];
        // The gap is added after each piece, so the width check counts the gaps of the pieces
        // already in the row but not a trailing one. A piece wider than stageCols still goes alone
        // into its own row; a row is never cut before its first piece.
        if (row.Count > 0 && rowCols + blockG.Cols > stageCols)
        {
          Utils.Shuffle(row);
          blockList.Add(row);
          row = new List<Game.BlockGroup>();
          rowCols = 0;
        }

        row.Add(blockG);
        // With stageCols 8, pieces of widths 3, 3 and 2 and a gap of 1: 0+3 fits (total 4), 4+3
        // fits (total 8), 8+2 exceeds 8, so the third piece starts a new row.
        rowCols += blockG.Cols + colMargin;
      }

      if (row.Count > 0)
      {
        Utils.Shuffle(row);
        blockList.Add(row);
      }

      // The order of this list decides each row's side, since allocation sends even indices to the
      // bottom and odd ones to the top.
      Utils.Shuffle(blockList);
    }

    private bool checkAllocatedBlocks()
    {
      // Each row takes the height of its tallest piece; rows are never empty, so Max is safe here.
      var blocksMaxRows = blockList.Sum(row => row.Max(b => b.Rows));
      // Rounded because the two half-cell limits can add up to a whole number, e.g. 4.5 + 3.5 = 8.
      var totalRows = Mathf.RoundToInt(stageBottomRows + stageTopRows);
      return blocksMaxRows <= totalRows;
    }

    private void allocateBlocksToStagePosition()
    {
      // Cells already used, counted inward from the bottom limit and from the top limit.
      float downIndex = 0;
      float upIndex = 0;

      for (var i = 0; i < blockList.Count; i++)
      {
        var rowMaxRows = blockList[i].Max(b => b.Rows);

        float startY;
        if (i % 2 == 0)
        {
          // Example: stageBottomRows 4.5, row height 3, downIndex 0 gives startY = -3, so the row
          // covers -4.5 to -1.5, and the next bottom row starts 3 cells higher.
          startY = (stageBottomRows - downIndex - rowMaxRows * 0.5f) * -1;
          downIndex += rowMaxRows + rowMargin;
        }
        else
        {
          // Mirror of the bottom case, stacking downward from the top limit.
          startY = stageTopRows - upIndex - rowMaxRows * 0.5f;
          upIndex += rowMaxRows + rowMargin;
        }

        allocateBlocksRow(i, startY);
      }
    }

    private void allocateBlocksRow(int i, float y)
    {
      var rowMaxRows = blockList[i].Max(b => b.Rows);

      // Pieces are laid out left to right from the left edge of the usable width, each centred
      // half its width past the current edge.
      float startX = stageCols * -0.5f;
      foreach (var blockG in blockList[i])
      {
        float x = startX + blockG.Cols * 0.5f;
        float pieceY = y;
        // A piece whose row count differs in parity from the tallest piece's is moved half a cell
        // away from the centre line, so its cells land on the same half-cell grid; at y -3, a
        // 2-row piece beside a 3-row one goes to -3.5.
        if (rowMaxRows % 2 != blockG.Rows % 2)
        {
          pieceY = y + 0.5f * Mathf.Sign(y);
        }
        blockG.transform.position = new Vector2(x, pieceY);
        // The shadow is placed over its piece so the two line up once the shadow is shown.
        blockG.ShadowBlock.transform.position = blockG.transform.position;
        blockG.SetfillStageCellList();

        startX += blockG.Cols + colMargin;
      }
    }
  }

  /// <summary>
  /// Creates one child sprite for each positive cell of blockData, centred on the group origin,
  /// with row 0 drawn at the top. With disableMouseListener it skips the tag and the BlockGroup
  /// component and removes each cell's collider and Game.Block script.
  /// </summary>
  public static GameObject CreatePiece(int[,] blockData, Color color, bool disableMouseListener = false, StageData stageData = null, bool addShadow = true)
  {
    var groupObj = new GameObject();
    var blockPrefab = prefabs["Block"];
    var blockRenderer = blockPrefab.GetComponent<SpriteRenderer>();
    var blockRows = blockData.GetLength(0);
    var blockCols = blockData.GetLength(1);
    // Centre of the first column: with 3 columns of size 1 this is -1.5 + 0.5 = -1, so the centres
    // are -1, 0 and 1.
    var startX = (blockRenderer.bounds.size.x * blockCols) * -0.5f + (blockRenderer.bounds.size.x * 0.5f);
    var startY = (blockRenderer.bounds.size.y * blockRows) * -0.5f + (blockRenderer.bounds.size.y * 0.5f);

    for (int row = 0; row < blockRows; row++)
    {
      for (int col = 0; col < blockCols; col++)
      {
        if (blockData[row, col] > 0)
        {
          var x = (col * blockRenderer.bounds.size.x) + startX;
          // Rows are flipped so that array row 0 sits highest on screen.
          var y = ((blockRows - row - 1) * blockRenderer.bounds.size.y) + startY;
          var block = UnityEngine.Object.Instantiate(blockPrefab, new Vector2(x, y), Quaternion.identity);
          block.name = "BlockPiece";
          if (!disableMouseListener)
          {
            block.tag = "BlockPiece";
          }
          block.GetComponent<SpriteRenderer>().color = color;
          var blockScript = block.GetComponent<Game.Block>();
          blockScript.Row = row;
          blockScript.Col = col;

          if (addShadow)
          {
            addBottomShadow(block, blockData, row, col, color);
            addRightShadow(block, blockData, row, col, color);
          }

          if (disableMouseListener)
          {
            // Destroy takes effect at the end of the frame, not at once.
            UnityEngine.Object.Destroy(block.GetComponent<BoxCollider2D>());
            UnityEngine.Object.Destroy(block.GetComponent<Game.Block>());
          }
          block.transform.SetParent(groupObj.transform);
        }
      }
    }

    if (!disableMouseListener)
    {
      // Create relies on this component being present, so it always passes false for
      // disableMouseListener.
      var groupScript = groupObj.AddComponent(typeof(Game.BlockGroup)) as Game.BlockGroup;
      var pieceSize = new Vector2(blockRenderer.bounds.size.x, blockRenderer.bounds.size.y);
      groupScript.SetStageData(blockData, pieceSize);
    }
    return groupObj;
  }

  /// <summary>
  /// Adds a "BlockBottom" strip under each cell that has no filled cell below it, and a "Shadow1"
  /// strip along the top edge of each cell that has a filled cell above it. The strips go at local
  /// z -1 and take the piece colour.
  /// </summary>
  private static void addBottomShadow(GameObject block, int[,] blockData, int r, int c, Color color)
  {
    var blockPrefab = prefabs["Block"];
    var blockRenderer = blockPrefab.GetComponent<SpriteRenderer>();

    var shadowPrefab = prefabs["Shadow"];
    var shadowRenderer = shadowPrefab.GetComponent<SpriteRenderer>();
    var bottomPrefab = prefabs["BlockBottom"];
    var bottomRenderer = bottomPrefab.GetComponent<SpriteRenderer>();

    if (isBottomBlock(blockData, r, c))
    {
      // Places the strip so that its top touches the cell's lower edge.
      var y = (blockRenderer.bounds.size.y * -0.5f) + (bottomRenderer.bounds.size.y * -0.5f);
      var bottom = UnityEngine.Object.Instantiate(bottomPrefab, new Vector3(0, y, -1f), Quaternion.identity);
      bottom.name = "BlockBottom";
      bottom.GetComponent<SpriteRenderer>().color = color;
      bottom.transform.SetParent(block.transform, false);
    }
    if (!isTopBlock(blockData, r, c))
    {
      var y = (blockRenderer.bounds.size.y * 0.5f) - (shadowRenderer.bounds.size.y * 0.5f);
      var shadow1 = UnityEngine.Object.Instantiate(shadowPrefab, new Vector3(0, y, -1f), Quaternion.identity);
      shadow1.name = "Shadow1";
      shadow1.GetComponent<SpriteRenderer>().color = color;
      shadow1.transform.SetParent(block.transform, false);
    }
  }

  /// <summary>
  /// Adds a rotated "Shadow2" strip on the left edge of a cell whose left neighbour is filled. The
  /// x offset uses the shadow's height, because after the 90-degree turn that height lies along x.
  /// </summary>
  private static void addRightShadow(GameObject block, int[,] blockData, int r, int c, Color color)
  {
    var blockPrefab = prefabs["Block"];
    var blockRenderer = blockPrefab.GetComponent<SpriteRenderer>();

    var shadowPrefab = prefabs["Shadow"];
    var shadowRenderer = shadowPrefab.GetComponent<SpriteRenderer>();

    if (c > 0 && blockData[r, c - 1] > 0)
    {
      var x = (blockRenderer.bounds.size.x * -0.5f) + (shadowRenderer.bounds.size.y * 0.5f);
      var shadow2 = UnityEngine.Object.Instantiate(shadowPrefab, new Vector3(x, 0, -1), Quaternion.identity);
      shadow2.name = "Shadow2";
      shadow2.GetComponent<SpriteRenderer>().color = color;
      shadow2.transform.Rotate(new Vector3(0, 0, 90f));
      shadow2.transform.SetParent(block.transform, false);
    }
  }

  /// <summary>
  /// Clones the whole group, including its components, hides the "BlockBottom" strips and sets
  /// every sprite, inactive ones too, to half alpha.
  /// </summary>
  private static GameObject addBlockShadow(Game.BlockGroup blockGroup)
  {
    var shadow = UnityEngine.Object.Instantiate(blockGroup.gameObject, blockGroup.transform.position, Quaternion.identity);
    var bottoms = shadow.GetComponentsInChildren<Transform>(true).Where(t => t.gameObject.name == "BlockBottom");
    foreach (var bottom in bottoms)
    {
      bottom.gameObject.SetActive(false);
    }
    var renderers = shadow.GetComponentsInChildren<SpriteRenderer>(true);
    foreach (var renderer in renderers)
    {
      renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, 0.5f);
    }

    return shadow;
  }

  /// <summary>
  /// True on the last row, or when the cell below is not positive.
  /// </summary>
  private static bool isBottomBlock(int[,] blockData, int r, int c)
  {
    if (r == blockData.GetLength(0) - 1)
    {
      return true;
    }

    return (blockData[r + 1, c] <= 0);
  }

  /// <summary>
  /// True on the first row, or when the cell above is not positive.
  /// </summary>
  private static bool isTopBlock(int[,] blockData, int r, int c)
  {
    if (r == 0)
    {
      return true;
    }

    return (blockData[r - 1, c] <= 0);
  }
}

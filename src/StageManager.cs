/*
 * Builds the stage object: a border of frame sprites around the BlockFrame grid of the chosen
 * stage and level, plus a StageFrame component that holds the data. The static constructor loads
 * 15 frame prefabs keyed by 4-digit binary strings. Create puts one frame piece at each corner of
 * the (rows+1) by (cols+1) corner grid, choosing the prefab from which of the four surrounding
 * cells are filled. Corners with no filled neighbor get no piece.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

// Stage自体(Bg+Frame1)をつくるのに必要な情報
public class StageManager
{
    /// <summary>
    /// Each key digit marks whether a cell is filled, in the order left-top, right-top,
    /// left-bottom, right-bottom.
    /// </summary>
    static Dictionary<string, GameObject> framePrefabDict = new Dictionary<string, GameObject>();

    // プレハブを全部ロードしておく
    static StageManager()
    {
        for (int i = 1; i <= 15; i++)  {
            // For example, i = 5 gives "101", padded to "0101"; "0000" is never loaded.
            string key = Convert.ToString(i, 2).PadLeft(4, '0');
            string path = "Prefabs/Game/Stage/Frame" + key;
            GameObject prefab = Resources.Load(path) as GameObject;
            framePrefabDict.Add(key, prefab);
        }
    }

    /*----------------------------------------
     * ステージを作ります
     * BlockFrameの周りに1周木枠を張る！  
     * →枠の数：Row+1×Col+1
       →Width,Height:Row+1,Col+1
     *----------------------------------------*/
    public static GameObject Create(int stage, int level)
    {
        // 親オブジェクトを作る
        GameObject stageObj = new GameObject();
        stageObj.name = "Stage";
        stageObj.isStatic = true;

        StageData stageData = StageDataContainer.GetStageData(stage, level);

        // プレハブのサイズだけ取得したい(Rootが(0,0,0)にない場合は別途考えなければいけない)
        Vector2 size = framePrefabDict.First().Value.GetComponent<SpriteRenderer>().bounds.size;

        // Any loaded prefab gives the piece size, which works only if all frame sprites share one
        // size.
        int rows = stageData.BlockFrame.GetLength(0);
        int cols = stageData.BlockFrame.GetLength(1);

        // 左下のフレーム中心の位置。枠が偶数だと中途半端に配置される
        float left = size.x * cols * -0.5f;
        // Half the grid size, negated, centers the grid on the origin; for example, 4 columns of
        // width 1 put the left edge at -2.
        float bottom = size.y * rows * -0.5f;
        Vector2 pos = new Vector2(left, bottom);

        // 枠の生成
        for (int i = 0; i < rows + 1; i++) {
            // The loops run to rows and cols inclusive, because there is one more corner than
            // cells in each direction.
            for (int j = 0; j < cols + 1; j++) {

                // フレームの作成
                GameObject framePiece = createFramePiece(stageData, i, j, pos, size);
                // A null piece means an empty corner, and nothing is attached.
                if (framePiece != null) {
                    framePiece.name = "FramePiece";
                    framePiece.transform.SetParent(stageObj.transform);
                }
            }
        }

        // Stageをあるべき場所へ移動
        stageObj.transform.position = Vector2.zero;

        // Stageクラスオブジェクトを作成し、ステージ情報を与える
        Game.StageFrame frame = stageObj.AddComponent(typeof(Game.StageFrame)) as Game.StageFrame;
        // BlockGroup maps world coordinates to cells with no stage offset, so it relies on the
        // stage being at the origin as set just above.
        frame.SetStageData(stageData, size);

        return stageObj;
    }

    // 枠を作る
    private static GameObject createFramePiece(
        StageData stageData, int r, int c, Vector2 offset, Vector2 size)
    {
        // Corner (r, c) touches cells r-1 and r vertically and c-1 and c horizontally.
        int lefttop = check(stageData, r - 1, c - 1);
        int righttop = check(stageData, r - 1, c);
        int leftbottom = check(stageData, r, c - 1);
        int rightbottom = check(stageData, r, c);

        // For example, only the two right-hand cells filled gives "0101".
        string key = string.Empty + lefttop + righttop + leftbottom + rightbottom;

        // An all-empty corner gives "0000", which has no prefab, so no piece is created.
        if (!framePrefabDict.ContainsKey(key)) { return null; }
        
        GameObject prefab = framePrefabDict[key];
        float x = c * size.x + offset.x;
        // Row 0 is the top. For example, with 4 rows, size 1 and bottom -2, r = 0 gives y 2 and r
        // = 4 gives y -2.
        float y = stageData.BlockFrame.GetLength(0) * size.y - r * size.y + offset.y;
        return UnityEngine.Object.Instantiate(prefab, new Vector2(x, y), Quaternion.identity);
    }

    // 座標rcの有無を判定
    private static int check(StageData stageData, int r, int c)
    {
        // Out-of-range cells count as empty, so corners on the outer border see only their inside
        // cells; a cell counts as filled when its value is above 0.
        if (r < 0 || r >= stageData.BlockFrame.GetLength(0) || c < 0 || c >= stageData.BlockFrame.GetLength(1)) {
            return 0;
        }
        return (stageData.BlockFrame[r, c] > 0) ? 1 : 0;
    }
}

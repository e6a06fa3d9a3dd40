/*
 * Lets the player drag a multi-piece block over the stage grid and drop it. Pressing frees the
 * stage cells the block held. Dragging moves the block by the mouse delta and snaps a ShadowBlock
 * to the grid; the shadow only takes a spot where every piece is inside the game area and touches
 * no other block. Releasing moves the block to the shadow, fills the recorded cells, counts a move
 * and triggers ClearGame once StageFrame reports every cell filled. fillStageCellList carries the
 * cells under the last accepted shadow position from drag to release.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Belravio.Audio;
using Belravio;

namespace Game
{
	public class BlockGroup : MonoBehaviour
	{
		public int Rows;
		public int Cols;
		public Vector2 Size;
		public Vector2 PieceSize;
		public GameObject ShadowBlock;
        /// <summary>
        /// Rows and Cols are the first and second dimensions of this array, set together in
        /// SetStageData.
        /// </summary>
        public int[,] BlockData;
		/// <summary>
		/// True from press until release; Block.Update polls it to send the release.
		/// </summary>
		public bool IsCatchBlock;

        /// <summary>
        /// Each entry is {row, col} on the stage, with row 0 at the top. The cells are filled in
        /// StageFrame on release and emptied on the next press.
        /// </summary>
        private List<int[]> fillStageCellList = new List<int[]>(); // 配置されるステージのセルのリスト
        /// <summary>
        /// Only the change since the previous event is applied, so the block keeps its offset from
        /// the pointer instead of jumping to it.
        /// </summary>
        private Vector3 prevMousePosition;
        private GameObject _stageFrame; // よくアクセスする
        private StageFrame _stageFrameScript; // よくアクセスする
        private GameController _gameController; // よくアクセスする

        /// <summary>
        /// Looked up by name on first use and cached; a destroyed Unity object compares equal to
        /// null, so it would be searched for again.
        /// </summary>
        private GameObject stageFrame {
            get {
                if (_stageFrame == null) { _stageFrame = GameObject.Find("Stage"); }
                return _stageFrame;
            }
        }
        private StageFrame stageFrameScript {
            get {
                if (_stageFrameScript == null) { _stageFrameScript = stageFrame.GetComponent<StageFrame>(); }
                return _stageFrameScript;
            }
        }

        private GameController gameController {
            get {
                if (_gameController == null) { _gameController = GameObject.Find("Scripts").GetComponent<GameController>(); }
                return _gameController;
            }
        }
        
        // ステージのデータ（配列）と、1ピースの大きさをセットする
        public void SetStageData(int[,] blockData, Vector2 pieceSize)
        {
            // For example, a 2x3 array with piece size (1,1) gives Rows 2, Cols 3 and Size (3,2),
            // since x follows columns and y follows rows.
            BlockData = blockData;
            Rows = BlockData.GetLength(0);
            Cols = BlockData.GetLength(1);

            PieceSize = pieceSize;
            Size = new Vector2(pieceSize.x * Cols, pieceSize.y * Rows);
        }

		void _OnMouseDown()
		{
            // No pickup while the game is paused, for example while the hint dialog is open.
            if (gameController.InPause) { return; }

            Vector3 mousePosition = Utils.GetMousePosition();
            IsCatchBlock = true;
			AudioManager.Instance.PlaySE(SE.se_block_get);
            
            // The cells this block occupied are released first, so they count as free while it
            // moves; on release they are filled again only where the new spot fits.
            foreach (var cell in fillStageCellList) {
                stageFrameScript.EmptyCell(cell[0], cell[1]);
            }
            fillStageCellList.Clear();

            enableBottomShadow();
			Utils.SetSortingLayer(transform, "SelectBlock");
            // Setting this before the drag call makes the first drag see a zero delta, so it only
            // places the shadow at the block's current spot.
            prevMousePosition = mousePosition;
            _OnMouseDrag();
		}

		void _OnMouseUp()
		{
            if (!IsCatchBlock) { return; }
            
            // The block lands where the shadow last passed the overlap check, not under the
            // pointer.
            transform.position = ShadowBlock.transform.position; // 影の位置に
			ShadowBlock.SetActive(false);

            // 合致した「空きマス」データを埋める (fillStageCellListに最後の位置が入っているので)
            foreach (var cell in fillStageCellList) {
                stageFrameScript.FillCell(cell[0], cell[1]);
            }
            Utils.SetSortingLayer(transform, "Block");

            // 埋まったマスのあり・なしで効果音が分岐
            if (fillStageCellList.Count == 0) {
                // An empty list means the shadow lies outside the stage or did not map onto
                // settable cells.
                AudioManager.Instance.PlaySE(SE.se_block_release_outside);
            }
            else {
                AudioManager.Instance.PlaySE(SE.se_block_release_inside);
                // Bottom shadows are trimmed only for blocks that land inside the stage.
                disableBottomShadow();
            }

            // Every release counts as a move, whether or not it lands inside.
            stageFrameScript.MoveCount++;
			// Checked after the fill above, so the placement that completes the grid triggers the
			// clear.
			if (stageFrameScript.IsFilledAll()) {
				gameController.SendMessage("ClearGame");
			}
           
			IsCatchBlock = false;
		}
		
		// マウスドラッグ時
		// 着地判定はフレーム内をくまなく捜査する → 他ブロックとかぶらないか？（障害物の判定をマージする？）
		// あたり判定はブロック単位でOK
		void _OnMouseDrag()
		{
            // Guards against drag messages that arrive after release or while paused.
            if (!IsCatchBlock) { return; }

			Vector3 curMousePosition = Utils.GetMousePosition();

            Vector3 diff = curMousePosition - prevMousePosition;
            Vector3 pos = transform.position + diff;

            // シャドウブロックをクリックしに行く場合があるので一旦非表示にする
			ShadowBlock.SetActive(false);
            // Kept so the shadow can go back here if the snapped spot is rejected.
            Vector3 prevShadowBlockPosition = ShadowBlock.transform.position;

            // ブロックを当ててシャドウブロックの挙動（後述 FitBlockShadow）
            Vector2 shadowPosition = FitBlockShadow(pos);

			// シャドウブロックを配置可能か
			if (IsNotOverlapBlock()) {
				// The list is cleared only when the spot is free but off the stage; when InStage
				// succeeds, it has already replaced the list.
				ShadowBlock.SetActive(true);
                // フレーム内にない場合、配置可能なら埋めるセルは無い
                if (!InStage(shadowPosition)) {
                    fillStageCellList.Clear();
                }
			}
            else {
                // A rejected spot leaves both the shadow and fillStageCellList as they were on the
                // last accepted spot.
                ShadowBlock.transform.position = prevShadowBlockPosition;
            }

            // The block itself follows the pointer freely; only the shadow snaps.
            transform.position = pos;
            prevMousePosition = Utils.GetMousePosition();
		}

		/// <summary>
		/// Makes one rect per shadow piece, found by the name BlockPiece. Inactive pieces are
		/// included, which matters because the shadow was just hidden. Returns false if any rect
		/// lies outside BlockManager's game rect or overlaps a piece tagged BlockPiece that belongs
		/// to another group.
		/// </summary>
		bool IsNotOverlapBlock()
		{
			// 全ブロックピースを取得
			var pieces = ShadowBlock.gameObject
                .GetComponentsInChildren<Transform>(true)
                .Where(tr => tr.gameObject.name == "BlockPiece"); 

            List<Rect> rects = new List<Rect>();
			foreach (Transform piece in pieces) {
                Rect rect = Utils.GetRect(piece.position, PieceSize);
                rects.Add(rect);

                // ステージ外にある。->false
                if (!BlockManager.InGameRect(rect)) {
                    return false;
                }
			}

			// ブロックピースのそれぞれで他ブロックとの重なり判定をとる
			GameObject[] OtherPieceList = GameObject.FindGameObjectsWithTag("BlockPiece");
			foreach (GameObject TargetPiece in OtherPieceList) {
                var other = TargetPiece.transform.parent.gameObject.GetComponent<BlockGroup>();
                // This group's own pieces are skipped, so the block does not collide with itself.
                if (other == this) {
                    continue;
                }

                // 重なる。->false
                Rect otherRect = Utils.GetRect(TargetPiece.transform.position, other.PieceSize);
                foreach (Rect rect in rects) {
                    if (rect.Overlaps(otherRect)) {
                        return false;
                    }
                }
			}
			return true;
		}
		
		// ブロックの配置予測
		Vector2 FitBlockShadow(Vector3 position)
		{
            // When the block's row count and the frame's row count have different parity, y snaps
            // to a half value; otherwise it rounds to a whole number. Columns work the same way on
            // x. For example, with a 4-row frame, y 1.3 becomes 1.5 for a 3-row block and 1 for a
            // 2-row block.
            float x = position.x;
            float y = position.y;

            // 次の配置に来られるとき、ドラッグ中のpos位置になるように調整
            if (Rows % 2 != BlockManager.StageData.BlockFrame.GetLength(0) % 2) {
                y = Mathf.Floor(y) + 0.5f;
            } else {
                y = Mathf.Round(y);
            }
            if (Cols % 2 != BlockManager.StageData.BlockFrame.GetLength(1) % 2) {
                x = Mathf.Floor(x) + 0.5f;
            } else {
                x = Mathf.Round(x);
            }

            // 表示位置を反映しつつ返す
            var pos = new Vector2(x, y);
            ShadowBlock.transform.position = pos;
            return pos;
		}

		//ステージの中にある時のみシャドウ表示
		bool InStage(Vector2 position)
		{
            // A cheap bounds overlap check comes first. Only then is each piece mapped to a cell.
            // Returns true, and replaces fillStageCellList, only when every piece maps to a
            // settable cell.
            Rect shadowRect = Utils.GetRect(position, Size);
            Rect stageRect = Utils.GetRect(stageFrame.transform.position, stageFrameScript.Size);

            if (!stageRect.Overlaps(shadowRect)) {
                return false;
            }
            
            // 「空きマス」を埋める
            List<int[]> cells = getFillStageCellList();
            if (cells != null) {
                fillStageCellList = cells;
                return true;
            }
            return false;
		}

		/// <summary>
		/// True when pos lies inside the rect of one of this group's active pieces.
		/// </summary>
		bool CheckCatchBlock(Vector3 pos)
		{
            var pieces = gameObject.GetComponentsInChildren<Transform>().Where(tr => tr.gameObject.name == "BlockPiece"); 
			foreach (Transform piece in pieces) {
                Rect rect = Utils.GetRect(piece.position, PieceSize);
				if (rect.Contains(pos)) {
					return true;
				}
			}
			return false;
        }

        // セルの左上から計算
        // rc：セルの行と列
        private List<int[]> getFillStageCellList()
        {
            List<int[]> retList = new List<int[]>();
            // The pieces are taken from the shadow, so the cells describe wherever the shadow sits
            // now.
            var pieces = ShadowBlock.gameObject
                .GetComponentsInChildren<Transform>(true)
                .Where(tr => tr.gameObject.name == "BlockPiece"); 

            foreach (Transform piece in pieces) {
                Rect rect = Utils.GetRect(piece.position, PieceSize);

                    // Rows / 2 is integer division. For example, with 4 rows and a piece center at
                    // y 0.5, y becomes 2.5, then 2 after the even adjustment, and the row is 3 - 2
                    // = 1. With 5 rows, a center at 0 gives row 2, the middle row.
                    float y = stageFrameScript.Rows / 2 + rect.center.y; // int["Frame"]列の座標は整数値のはず。4/2+0.5=2.5
                    float x = stageFrameScript.Cols / 2 + rect.center.x; // int["Frame"]行の座標は整数値のはず
                    if (stageFrameScript.Rows % 2 == 0) { y -= 0.5f; }
                    if (stageFrameScript.Cols % 2 == 0) { x -= 0.5f; }

                    int rowStage = (stageFrameScript.Rows - 1) - Mathf.RoundToInt(y); // y座標=行
                    // For example, with 4 columns and a center at x -1.5, x becomes 0.5, then 0
                    // after the even adjustment, so the piece is in column 0.
                    int colStage = Mathf.RoundToInt(x); // -> 列
                    // A single unsettable cell rejects the whole position, so a block never
                    // half-fills the stage.
                    if (!stageFrameScript.Settable(rowStage, colStage)) {
                        return null;
                    }
                    retList.Add(new int[] {rowStage, colStage});
            }
            return retList;
        }

        // 真下のフレームに置けないセルにあるBottomShadowの表示を消す
        void disableBottomShadow()
        {
            // Collects the filled cells whose cell directly below (row + 1) is not settable. It
            // turns each one back into a piece by its offset from the smallest filled row and
            // column, and hides that piece's BlockBottom. For example, cells (2,3) and (3,3) with
            // (4,3) not settable match the piece with Row 1, Col 0.
            int minRow = int.MaxValue;
            int minCol = int.MaxValue;
            var checkEmpty = new List<int[]>();

            // 最小の行列を求める
            foreach (var cell in fillStageCellList) {
                int row = cell[0];
                int col = cell[1];
                minRow = Mathf.Min(minRow, row);
                minCol = Mathf.Min(minCol, col);

                if (!stageFrameScript.Settable(row + 1, col)) {
                    checkEmpty.Add(cell);
                }
            }

            // Blockのピースをループ
            foreach (Transform child in transform) {
                var block = child.gameObject.GetComponent<Block>();
                var shadow = child.Find("BlockBottom");

                // 係数を減らしておく。->いちいち見ない
                if (shadow != null) {
                    // チェックしおわったcellは消す
                    foreach (var cell in checkEmpty) {
                        // This only matches if Block.Row and Block.Col count from the group's
                        // top-left piece in the same direction as stage rows and columns.
                        if (block.Row == cell[0] - minRow && block.Col == cell[1] - minCol) { // 行列が同じか
                            // The break right after the removal stops the loop over the list that
                            // was just changed.
                            checkEmpty.Remove(cell);
                            shadow.gameObject.SetActive(false);
                            break;
                        }
                    }
                }
            }
        }

        // ドラッグ開始したときにBottomShadowを表示状態に戻す(0,1のとき消したので)
        void enableBottomShadow()
        {
            // Pickup turns every bottom shadow back on, because the next landing spot may need all
            // of them.
            foreach (Transform child in transform) {
                var shadow = child.Find("BlockBottom");
                if (shadow != null) {
                    shadow.gameObject.SetActive(true);
                }
            }
        }

        // BlockManagerが直接呼ぶ
        public void SetfillStageCellList()
        {
            // Uses the block's own position for the bounds check, but InStage takes the cells from
            // the ShadowBlock's pieces, so the two agree only while the shadow sits on the block.
            bool ok = InStage(transform.position);
            if (ok) {
                foreach (var cell in fillStageCellList) {
                    stageFrameScript.FillCell(cell[0], cell[1]);
                }
            }
        }
	}
}

/*
 * Tracks which frame cells are filled. SetStageData must run first to build the grid and sizes,
 * and callers then fill and empty cells until IsFilledAll reports completion.
 */
using UnityEngine;

namespace Game {
	public class StageFrame : MonoBehaviour {
		public int Rows;
		public int Cols;
		public Vector2 Size;
		public Vector2 PieceSize;
		public int MoveCount;
		/// <summary>
		/// -1 marks a cell outside the shape, 0 an empty cell and 1 a filled cell. Frame values
		/// above 0 belong to the shape.
		/// </summary>
		private int[,] checkFilled;
		private StageData stageData;

		public void SetStageData(StageData stageData, Vector2 pieceSize) {
			this.stageData = stageData;

			checkFilled = new int[this.stageData.BlockFrame.GetLength(0), this.stageData.BlockFrame.GetLength(1)];
			for (var r = 0; r<this.stageData.BlockFrame.GetLength(0); r++) {
				for (var c = 0; c<this.stageData.BlockFrame.GetLength(1); c++) {
					if (this.stageData.BlockFrame[r, c] > 0) {
						checkFilled[r, c] = 0;
					} else {
						checkFilled[r, c] = -1;
					}
				}
			}
			Rows = this.stageData.BlockFrame.GetLength(0);
			Cols = this.stageData.BlockFrame.GetLength(1);

			PieceSize = pieceSize;
			// Example: a 1x1 piece with 5 columns and 4 rows gives a size of 5x4.
			Size = new Vector2(pieceSize.x * Cols, pieceSize.y * Rows);
		}

		public bool IsEmptyCell(int row, int col) {
			return checkFilled[row, col] == 0;
		}

		public bool FillCell(int row, int col) {
			if (checkFilled[row, col] < 0) return false;
			checkFilled[row, col] = 1;
			return true;
		}

		public bool EmptyCell(int row, int col) {
			if (checkFilled[row, col] < 0) return false;
			checkFilled[row, col] = 0;
			return true;
		}

		/// <summary>
		/// Checks bounds first, so out-of-range cells return false instead of throwing.
		/// </summary>
		public bool Settable(int row, int col) {
			if (row < 0 || col < 0) return false;
			if (row >= checkFilled.GetLength(0)) return false;
			if (col >= checkFilled.GetLength(1)) return false;
			return checkFilled[row, col] >= 0;
		}

		/// <summary>
		/// Cells marked -1 never block completion.
		/// </summary>
		public bool IsFilledAll() {
			foreach (var n in checkFilled) {
				if (n == 0) return false;
			}
			return true;
		}
	}
}

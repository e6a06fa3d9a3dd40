/*
 * Runs one level. Start reads StageParams, loads the stage data, sizes the camera, builds the hint
 * button and creates the frame and blocks. InPause is shared: the pause, hint and clear paths set
 * it, and it is cleared by GamePauseController.Play, the end of the hint animation or the video
 * callback. Hints reveal blocks in numbered order as translucent copies, and a global counter
 * checked against a remote interval sends some requests through HintConfirm and a reward video.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game {
	public class GameController : MonoBehaviour {
		/// <summary>
		/// While true, Escape and the hint button do nothing.
		/// </summary>
		public bool InPause;

		private GameObject stageFrame;
		// ヒントボタンの回数
		private int hintCount;
		// ヒントボタンの最大回数
		private int hintCountMax = 3;
		// ステージ情報
		private StageData stageData;

		private double startTime;

		// Use this for initialization
		void Start () {
			startTime = Time.time;
			stageData = StageDataContainer.GetStageData (StageParams.Stage, StageParams.Level);
			string stageColorName = Properties.ToStageColorName(StageParams.Stage);
			AnalyticsManager.ViewScreen("play_" + stageColorName + "-" + StageParams.Level);
			AnalyticsManager.PlayStage(StageParams.Stage, StageParams.Level);

			initCamera ();
			// Must come before initHintButton, whose prefab name uses hintCountMax.
			if (stageData.Stage >= 4) {
				hintCountMax = 6;
			}
			initHintButton ();
			loadStage ();
		}

		// Update is called once per frame
		void Update () {
			if (Input.GetKeyUp(KeyCode.Escape) && InPause == false) ShowPauseDialog();
		}

		/// <summary>
		/// クリア画面に遷移する関数
		/// </summary>
		public void ClearGame() {
			Properties.SetLevelClear(StageParams.Stage, StageParams.Level);
			var count = Properties.GetAllClearedCount();
			GameCenter.ReportScore(count);
			GameCenter.CheckAndReportAchievement(StageParams.Stage);

			InPause = true;
			Belravio.AudioManager.Instance.PlaySE(Belravio.Audio.SE.se_game_clear);
			var frame = stageFrame.GetComponent<StageFrame>();
			AnalyticsManager.ClearStage(StageParams.Stage, StageParams.Level, frame.MoveCount, Time.time - startTime);
			SceneManager.LoadScene("Game_Clear", LoadSceneMode.Additive);
		}

		/// <summary>
		/// ポーズダイアログを表示させる用の関数
		/// </summary>
		public void ShowPauseDialog() {
			Belravio.AudioManager.Instance.PlaySE(Belravio.Audio.SE.se_select);
			InPause = true;
			GamePauseController.StartTime = startTime;
			SceneManager.LoadScene("Game_Pause", LoadSceneMode.Additive);
		}

		public void ShowHintFromDialog() {
			// A finished rewarded video resets the global hint count and shows the hint. A skipped
			// video, or a failed one after an alert, only releases InPause.
			Belravio.AdManager.Instance.ShowRewardBasedVideoAd(Belravio.AdCategory.Video, (c, result, rewarded) => {
				if(result) {
					if (rewarded) {
						Properties.HintCount = 0;
						showHint();
					} else {
						InPause = false;
					}
				} else {
					var errorTitle = LocalizeText.getText("video_play_error_title").text;
					var errorMessage = LocalizeText.getText("video_play_error_message").text;
					Belravio.NativeUtilsPlugin.Alert(errorTitle, errorMessage);
					InPause = false;
				}
			});
		}

		/// <summary>
		/// 正解ブロック表示用の関数
		/// </summary>
		public void ShowHint() {
			if (InPause) return;
			InPause = true;

			// Example: with an interval of 3, a count of 2 gives 3 >= 3, so HintConfirm opens. A
			// count of 1 shows the hint and the count becomes 2.
			var interval = (int)Belravio.FirebaseRemoteConfig.Instance.GetLong("hint_interval");
			if (Properties.HintCount + 1 >= interval) {
				SceneManager.LoadScene("HintConfirm", LoadSceneMode.Additive);
			} else {
				Properties.HintCount++;
				showHint();
			}
		}

		private void showHint() {
			Belravio.AudioManager.Instance.PlaySE(Belravio.Audio.SE.se_hint);
			AnalyticsManager.UseHint(StageParams.Stage, StageParams.Level);

			// The nth hint shows block n, using BlockList[n-1] and the color of Block_n on the
			// board.
			int hintBlockNumber = hintCount + 1;
			var hintPosition = getHintBlockPosition(hintBlockNumber);
			var pieceColor = GameObject.Find("Block_" + hintBlockNumber).transform.Find("BlockPiece").GetComponent<SpriteRenderer>().color;
			var hintBlock = BlockManager.CreatePiece(stageData.BlockList[hintBlockNumber - 1], pieceColor, true, stageData, false);
			hintBlock.name = "HintBlock_" + hintBlockNumber;
			hintBlock.transform.position = hintPosition;
			hintBlock.transform.SetParent(GameObject.Find("BlockGroups").transform, false);
			foreach (Transform piece in hintBlock.transform) {
				var srenderer = piece.GetComponent<SpriteRenderer>();
				var c = srenderer.color;
				srenderer.color = new Color(c.r, c.g, c.b, 0.4f);
			}

			// Counting up first makes the rebuilt button show one fewer remaining hint, or disable
			// itself.
			hintCount++;
			initHintButton();
			showHintBlock(hintBlock);
		}

		/// <summary>
		/// The copy starts at the origin at five times size and tweens to its cell over 0.7
		/// seconds. InPause is released only when the scale tween ends.
		/// </summary>
		private void showHintBlock(GameObject hintBlock) {
			Utils.SetSortingLayer(hintBlock.transform, "SelectBlock");
			Vector2 posGoal = hintBlock.transform.position;
			hintBlock.transform.localScale = new Vector2(5f, 5f);
			hintBlock.transform.position = Vector2.zero;
			LeanTween.move(hintBlock, posGoal, 0.7f);
			LeanTween.scale(hintBlock, Vector2.one, 0.7f).setOnComplete(() => {
				Utils.SetSortingLayer(hintBlock.transform, "HintBlock");
				InPause = false;
			});
		}

		/// <summary>
		/// ヒントブロックの座標を返す用の関数
		/// </summary>
		/// <returns>ヒントブロックの座標</returns>
		/// <param name="blockNum">Block number.</param>
		private Vector2 getHintBlockPosition(int blockNum) {
			// Takes the bounding box of the cells marked blockNum and centers the frame on the
			// origin at one unit per cell. Example: in a 4x4 frame, rows 0 to 1 and columns 2 to 3
			// give x = -2 + 2.5 + 0.5 = 1 and y = 2 - 0.5 - 0.5 = 1.
			int minRow = int.MaxValue;
			int maxRow = 0;
			int minCol = int.MaxValue;
			int maxCol = 0;

			for (var r = 0; r < stageData.BlockFrame.GetLength(0); r++) {
				for (var c = 0; c < stageData.BlockFrame.GetLength(1); c++) {
					if (stageData.BlockFrame[r, c] == blockNum) {
						minRow = Mathf.Min(minRow, r);
						minCol = Mathf.Min(minCol, c);
						maxRow = Mathf.Max(maxRow, r);
						maxCol = Mathf.Max(maxCol, c);
					}
				}
			}

			var row = (maxRow - minRow) * 0.5f + minRow;
			var col = (maxCol - minCol) * 0.5f + minCol;
			var x = stageData.BlockFrame.GetLength(1) * -0.5f + col + 0.5f;
			var y = stageData.BlockFrame.GetLength(0) * 0.5f - row - 0.5f;
			return new Vector2(x, y);
		}

		/// <summary>
		/// ステージに応じてカメラの大きさを調整する用の関数
		/// </summary>
		private void initCamera() {
			// Later stages zoom out, and stage 8 and above use 12.
			switch (StageParams.Stage) {
			case 1:
				Camera.main.orthographicSize = 8.5f;
				break;
			case 2:
			case 3:
				Camera.main.orthographicSize = 9f;
				break;
			case 4:
			case 5:
				Camera.main.orthographicSize = 10f;
				break;
			case 6:
			case 7:
				Camera.main.orthographicSize = 11f;
				break;
			default:
				Camera.main.orthographicSize = 12f;
				break;
			}
		}

		/// <summary>
		/// ヒントボタンの初期化と周りを調整する用の関数
		/// </summary>
		private void initHintButton() {
			var preButton = GameObject.Find("Button_Hint");
			if (preButton != null) {
				Destroy(preButton);
			}

			// Example: Button_Hint_2_3 after one of three hints.
			var hintResouce = Resources.Load("Prefabs/Game/Hint/Button_Hint_" + (hintCountMax - hintCount) + "_" + hintCountMax) as GameObject;
			var button = Instantiate(hintResouce);
			button.name = "Button_Hint";
			// Disabled once every hint is used or the next hint number would exceed the block
			// count.
			if (hintCount == hintCountMax || hintCount + 1 > stageData.BlockList.Count) {
				button.GetComponent<Button>().enabled = false;
			} else {
				button.GetComponent<Button>().onClick.AddListener(() => {
					ShowHint();
				});
			}

			button.transform.SetParent(GameObject.Find("Panel_Header").transform, false);
		}

		/// <summary>
		/// ステージを初期化する用の関数
		/// </summary>
		private void loadStage() {
			// Kept so that ClearGame can read MoveCount.
			stageFrame = StageManager.Create(StageParams.Stage, StageParams.Level);
			BlockManager.Create(StageParams.Stage, StageParams.Level);

			var stageName = Properties.ToStageColorName(StageParams.Stage) + ": stage " + StageParams.Level;
			var stageNameLabel = GameObject.Find("Text_Title").GetComponent<Text>();
			stageNameLabel.text = stageName;

			GameObject.Find("Image_Header").GetComponent<Image>().color = Utils.GetColor(StageParams.Stage);
		}

		/// <summary>
		/// Like showHint, but it neither sets InPause first nor uses the global count or rebuilds
		/// the button.
		/// </summary>
		public void Debug_ShowHint() {
			Belravio.AudioManager.Instance.PlaySE(Belravio.Audio.SE.se_hint);

			int hintBlockNumber = hintCount + 1;
			var hintPosition = getHintBlockPosition(hintBlockNumber);
			var pieceColor = GameObject.Find("Block_" + hintBlockNumber).transform.Find("BlockPiece").GetComponent<SpriteRenderer>().color;
			var hintBlock = BlockManager.CreatePiece(stageData.BlockList[hintBlockNumber - 1], pieceColor, true, stageData, false);
			hintBlock.name = "HintBlock_" + hintBlockNumber;
			hintBlock.transform.position = hintPosition;
			hintBlock.transform.SetParent(GameObject.Find("BlockGroups").transform, false);
			foreach (Transform piece in hintBlock.transform) {
				var srenderer = piece.GetComponent<SpriteRenderer>();
				var c = srenderer.color;
				srenderer.color = new Color(c.r, c.g, c.b, 0.4f);
			}

			hintCount++;
			showHintBlock(hintBlock);
		}

		/// <summary>
		/// Rolls level 100 over to level 1 of the next stage and stops at stage 18, level 100.
		/// </summary>
		public void Debug_Next() {
			if (StageParams.Level == 100 && StageParams.Stage == 18) return;
			StageParams.Level++;
			if (StageParams.Level > 100) {
				StageParams.Stage++;
				StageParams.Level = 1;
			}
			SceneManager.LoadScene("Game");
		}

		/// <summary>
		/// Mirrors Debug_Next and stops at stage 1, level 1.
		/// </summary>
		public void Debug_Prev() {
			if (StageParams.Level == 1 && StageParams.Stage == 1) return;
			StageParams.Level--;
			if (StageParams.Level < 1) {
				StageParams.Stage--;
				StageParams.Level = 100;
			}
			SceneManager.LoadScene("Game");
		}
	}
}

/*
 * Runs the top menu scene. It holds a horizontal row of panels (settings, top, then one per level
 * group) that slide inside Panel_Main, stage buttons with clear counts and icons, and a background
 * of drifting coloured blocks. Start builds the buttons, places the panels, restores the panel of
 * the last chosen stage and seeds the blocks. Every animated panel change goes through
 * moveByPanelNumber, which tweens Panel_Main and sets PanelMoving so that the button handlers and
 * MouseListener ignore input until the tween ends. Progress, badges and notifications are kept in
 * PreviewLabs PlayerPrefs keys, and the Debug_ methods rewrite those keys and reload the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PreviewLabs;
using Belravio;
using Belravio.Audio;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

namespace Top
{
	public class GameController : MonoBehaviour
	{
		public bool PanelMoving;
		public int CurrentPanel;
		/// <summary>
		/// Also serves as the highest valid panel number. MoveRight, moveByPanelNumber and the drag
		/// code all treat it as the right edge.
		/// </summary>
		public static int PanelCount { get { return panelDict.Count; } }
		public const int DefaultPanel = 2;

		/// <summary>
		/// Set in Start to the visible world width and height when the camera is centred on the
		/// origin. It places the background block rows and sets their travel.
		/// </summary>
		private Vector3 rectSize;
		private GameObject buttonLeft;
		private GameObject buttonRight;
		private const float blockInterval = 2.5f;
		/// <summary>
		/// Alternates between 0 and 1 on each createBlocks call, so successive waves fill odd rows
		/// and then even rows.
		/// </summary>
		private int rowParity;

		/// <summary>
		/// Static, so it survives a reload of the Top scene. The start BGM therefore plays only on
		/// the first load in a run.
		/// </summary>
		private static bool applicationStarted;	//静的変数
		/// <summary>
		/// Set at the end of Start. Until then moveByPanelNumber accepts only immediate moves,
		/// which is what initPanels uses.
		/// </summary>
		private bool started;
		/// <summary>
		/// Maps a panel number to the scene object name of that panel. initPanels positions each
		/// one by its offset from DefaultPanel.
		/// </summary>
		private static readonly Dictionary<int, string> panelDict = new Dictionary<int, string> {
			{ (int)Panel.Option, "Panel_Setting" },
			{ (int)Panel.Default, "Panel_Top" },
			{ (int)Panel.Level01, "Panel_Beginner" },
			{ (int)Panel.Level02, "Panel_Expert" },
			{ (int)Panel.Level03, "Panel_Professional" },
			{ (int)Panel.Level04, "Panel_Master" },
			{ (int)Panel.Level05, "Panel_Demigod" },
			{ (int)Panel.Level06, "Panel_Creator" }
		};

		/// <summary>
		/// The order of calls matters here. Stage unlocks run before the buttons are built so the
		/// icons reflect them. buttonLeft and buttonRight are found before initPanels, which may
		/// call moveByPanelNumber and toggle them. notificationMessage runs after initPanels so it
		/// compares against the restored CurrentPanel.
		/// </summary>
		void Start()
		{
			AnalyticsManager.ViewScreen("top");

			checkUnlockStage();

			initStageButtons();

			// 表示サイズの取得
			rectSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)) * 2;

			PanelMoving = false;
			CurrentPanel = DefaultPanel; // トップ

			buttonLeft = GameObject.Find("Button_Left");
			buttonRight = GameObject.Find("Button_Right");

			// サウンドボタン読み込み
			var button_on  = GameObject.Find("Button_Sound").transform.Find("Text_On");
			var button_off = GameObject.Find("Button_Sound").transform.Find("Text_Off");
			// Only the label that matches the current mute state is shown.
			button_on.gameObject.SetActive(!AudioManager.Instance.Mute);
			button_off.gameObject.SetActive(AudioManager.Instance.Mute);

			initPanels();

			if (!applicationStarted)
			{
				AudioManager.Instance.PlayBGM(BGM.bgm_start);
			}

			notificationMessage();
			updateRemoveAdButton();

			Destroy(GameObject.Find("Button_Restore")); //未実装なので

			// 画面上にブロックを作っておく
			for (int i = 0; i < 5; i++)
				createBlocks(5f * i);
			// Block 生成
			StartCoroutine(waitAndCreateBlocks(5f));

			applicationStarted = true;
			started = true;
		}

		void Update()
		{
			// Back key: go to the top panel, or quit when already on it; ignored while a panel slides.
			if (Input.GetKeyUp(KeyCode.Escape) && !PanelMoving)
			{
				if (CurrentPanel != DefaultPanel)
					moveByPanelNumber(DefaultPanel);
				else
					Application.Quit();
			}
		}

		/// <summary>
		/// Adds a wave every waitTime seconds for as long as this component runs. Start pre-fills
		/// the screen with five waves at elapsed times 0, 5, 10, 15 and 20, which matches this
		/// 5-second spacing, so the background looks as if it was already moving.
		/// </summary>
		private IEnumerator waitAndCreateBlocks(float waitTime)
		{
			while(true)
			{
				createBlocks();
				yield return new WaitForSeconds(waitTime);
			}
		}

		public void MoveLeft() {
			// 移動中は除外
			if (PanelMoving) return;
			// 最左は除外
			if (CurrentPanel <= (int)Panel.Option) return;
			// 左スライドする
			moveByPanelNumber(CurrentPanel - 1);
		}

		/// <summary>
		/// CurrentPanel equal to PanelCount is the last panel.
		/// </summary>
		public void MoveRight() {
			// 移動中は除外
			if (PanelMoving) return;
			// 最右は除外
			if (CurrentPanel >= PanelCount) return;
			// 右スライドする
			moveByPanelNumber(CurrentPanel + 1);
		}

		/// <summary>
		/// Shows an interstitial, then picks the panel of the furthest consecutively unlocked
		/// group. Only stages with number % 3 == 1 (1, 4, 7, …) are checked, and the loop stops at
		/// the first locked one. Example: stages 1 and 4 unlocked and 7 locked give ceil(4/3) + 2 =
		/// 4. If stage 1 is locked, the default DefaultPanel + 1 = 3 is kept.
		/// </summary>
		public void GameStart() {
			//-- AdManager
			AdManager.Instance.ShowInterstitial(AdCategory.InterstitialNext);

			// 選択されている面(3面) × 3 + 2（トップのインデックス）で選択されているパネル
			var panelNumber = DefaultPanel + 1;
			foreach(Properties.StageColors stage in System.Enum.GetValues(typeof(Properties.StageColors)))
			{
				var no = (int)stage;
				if (no % 3 != 1) continue;	// 先頭以外

				if (!Properties.IsUnLockedStage(no)) break;   // 連番前提
				panelNumber = Mathf.CeilToInt((float)no / 3) + DefaultPanel;
			}
			moveByPanelNumber(panelNumber);
		}

		public void OpenRecommendApps() {
			if (PanelMoving) {
				return;
			}
			AudioManager.Instance.PlaySE(SE.se_select);
			// The recommend-apps badge flag is saved before the scene fade starts.
			PlayerPrefs.SetBool("badge_recommend_apps", true);
			PlayerPrefs.Save();
			Fade.LoadScene("RecommendApps");
		}

		// 該当するパネルに遷移する
		private void moveByPanelNumber(int panelNumber)
		{
			moveByPanelNumber(panelNumber, false);
		}

		// 該当するパネルに遷移する
		private void moveByPanelNumber(int panelNumber, bool immediately)
		{
			// Before Start finishes, only immediate moves pass, so only initPanels' restore can
			// move the panel during setup.
			if (!started && !immediately) return;

			// パネルが存在しない場合は無視
			if (panelNumber > PanelCount || panelNumber < (int)Panel.Option) return;

			// トップ画面のX位置を求める
			var movePositionX = GetPositionXByPanel(panelNumber);
			var mainPanelTr = GameObject.Find("Panel_Main").GetComponent<RectTransform>();

			// Keeps the current y, so only x changes.
			var modePositin = new Vector3(movePositionX, mainPanelTr.anchoredPosition.y, 0);
			// An immediate move sets CurrentPanel at once. A tweened move sets it only in the
			// completion callback, so during the 0.3 s slide CurrentPanel still holds the old
			// panel while PanelMoving blocks further input.
			if (immediately)
			{
				mainPanelTr.anchoredPosition = modePositin;
				CurrentPanel = panelNumber;
			}
			else
			{
				PanelMoving = true;
				LeanTween.move(mainPanelTr, modePositin, 0.3f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
				{
					PanelMoving = false;
					CurrentPanel = panelNumber;
				});
			}
			// The arrows follow the target panel rather than the current one, so they update as
			// soon as the slide starts.
			buttonRight.SetActive(true);
			buttonLeft.SetActive(true);

			if (panelNumber >= PanelCount)
				buttonRight.SetActive(false);
			if (panelNumber <= (int)Panel.Option)
				buttonLeft.SetActive(false);

			if (!immediately)
				AudioManager.Instance.PlaySE(SE.se_swipe);

			// Reaching the panel named in the unlock notification stops the right-arrow pulse
			// started in notificationMessage. It also resets the arrow's scale and deletes the key
			// so the pulse does not return.
			if (PlayerPrefs.GetInt("notification.unlock.panel", 0) == panelNumber)
			{
				LeanTween.cancel(buttonRight);
				buttonRight.transform.localScale = new Vector3(1, 1, 1);
				PlayerPrefs.DeleteKey("notification.unlock.panel");
			}

			updateRemoveAdButton();

			// オプション設定画面のバッジを非表示
			if (panelNumber == (int)Panel.Option && !PlayerPrefs.GetBool("badge_settings"))
			{
				// The first visit to the settings panel saves its badge flag and refreshes every
				// badge.
				PlayerPrefs.SetBool("badge_settings", true);
				PlayerPrefs.Save();
				BadgeIcon.UpdateBadges();
			}
		}

		// パネル番号からX座標を取得する
		public float GetPositionXByPanel(int panelNumber)
		{
			// 画面サイズ
			var canvasTr = GameObject.Find("Canvas_Main").GetComponent<RectTransform>();
			// Panel_Main shifts left by one canvas width for each panel right of the top panel.
			// With width 1080, panel 4 gives 1080 × (4 − 2) × −1 = −2160, and panel 1 gives +1080.
			var canvasRectSize = canvasTr.rect.width;
			return canvasRectSize * (panelNumber - DefaultPanel) * -1;
		}

		private void initPanels()
		{
			// 画面サイズ
			var canvasTr = GameObject.Find("Canvas_Main").GetComponent<RectTransform>();
			var canvasRectSize = canvasTr.rect;
			var mainPanelTr = GameObject.Find("Panel_Main").GetComponent<RectTransform>();
			var mainRectSize = mainPanelTr.rect;

			// パネルの初期位置を決める
			foreach (var p in panelDict) {
				if (p.Key == DefaultPanel) continue;	// トップ位置はデフォルトのまま
				var i = p.Key - DefaultPanel;
				var posX = canvasRectSize.width * i;
				// Each panel sits at its offset times the canvas width, pushed out to at least the
				// main panel width so that it starts off screen. Example: canvas 1080, main 1200
				// and offset −1 give min(−1200, −1080) = −1200.
				if (posX < 0)
					posX = Mathf.Min(mainRectSize.width * -1, posX);
				else
					posX = Mathf.Max(mainRectSize.width, posX);
				GameObject.Find(p.Value).GetComponent<RectTransform>().anchoredPosition = new Vector2(posX, 0);
			}

			// 選択されているステージから面選択
			if (StageParams.Stage > 0)
			{
				// Three stages per panel, starting at DefaultPanel + 1. Stage 4 gives ceil(4/3) +
				// 2 = 4, and stage 3 gives 1 + 2 = 3. The move is immediate because started is
				// still false here.
				var panelNumber = Mathf.CeilToInt((float)StageParams.Stage / 3) + DefaultPanel;
				moveByPanelNumber(panelNumber, true);
			}
		}

		private void createBlocks(float eapsedTime = 0) {
			// Example: rectSize.y = 10 gives ceil(4) + 1 = 5 rows, r = 0..4. rowParity 0 fills rows 1
			// and 3, and rowParity 1 fills rows 0, 2 and 4.
			var rowCount = Mathf.CeilToInt(rectSize.y / blockInterval) + 1;

			// Nine shuffled colours. Each filled row picks one at random, so rows in a wave can
			// share a colour.
			var colorList = Utils.GetColorList(9, isShuffle: true);
			for (var r = 0; r < rowCount; r++)
			{
				if (rowParity == 0 && r % 2 == 0) continue;
				if (rowParity == 1 && r % 2 != 0) continue;

				var color = colorList[Random.Range(0, colorList.Count)];
				createRandomBlock(color, r, eapsedTime);
			}
			// Flips rowParity 0 → 1 → 0.
			rowParity = Mathf.Abs(rowParity - 1);
		}

		private void createRandomBlock(Color color, int r, float eapsedTime) {
						// Integer Random.Range excludes its upper bound, so the prefab is one of
						// Block1 to Block6.
						var typeName = "Prefabs/Top/Block" + Random.Range(1, 7);
						var prefab = Utils.GetPrefabWithCache(typeName);

			// 特に意味のないオブジェクト階層のラッパー
			var blockGroup = Object.Instantiate(prefab);
			blockGroup.name = "Block";

						blockGroup.GetComponent<SpriteRenderer>().color = color;
						// Scale is 0.3, 0.4, 0.5 or 0.6.
						var scale = Random.Range(3, 7) * 0.1f;

						// 移動距離
						var distance = (1 - scale) * rectSize.x * 4;
						// Blocks start 2 units past the right edge and end 2 units past the left
						// edge, so they enter and leave off screen.
						var from = rectSize.x * 0.5f + 2;
						// Rows are blockInterval apart, counted up from the bottom edge, with a
						// jitter of −1.0 to 0.9 units.
						var y = rectSize.y * -0.5f + blockInterval * r + Random.Range(-10, 10) * 0.1f;
						var to = new Vector2(rectSize.x * -0.5f - 2, y);
						// A pre-placed block starts eapsedTime / distance of the way along its
						// path and gets that many fewer seconds. With 5 elapsed out of 24, it
						// moves 5/24 toward to.x and is left 19 s.
						if (eapsedTime > 0)
						{
							// すでに動いた割合で動かす
							from = from + (to.x - from) * (eapsedTime / distance);
							distance -= eapsedTime;
						}

						blockGroup.transform.localScale = new Vector3(scale, scale, 0);
			// z ranges from −3 to −6 with scale, so larger blocks get lower z.
			blockGroup.transform.position = new Vector3(from, y, Mathf.RoundToInt(scale * -10));

			// Random quarter turn of 0, 90, 180 or 270 degrees.
			float randomAngle = Random.Range(0, 4) * 90;
			blockGroup.transform.Rotate(new Vector3(0, 0, randomAngle));
			// With worldPositionStays false, the position and scale set above become local to
			// Blocks.
			blockGroup.transform.SetParent(GameObject.Find("Blocks").transform, false);

			// The third argument is the tween time in seconds, so distance works as a duration.
			// rectSize.x 12 and scale 0.5 give (1 − 0.5) × 12 × 4 = 24 s, so smaller blocks drift
			// slower. Each block is destroyed on arrival.
			LeanTween.move(blockGroup, to, distance).setOnComplete(() => {
                        	Destroy(blockGroup);
						});
					}

		private void initStageButtons()
		{
			var button_text_count = Resources.Load("Prefabs/Top/Text_Count") as GameObject;

			foreach(Properties.StageColors stage in System.Enum.GetValues(typeof(Properties.StageColors)))
			{
                                var no = (int)stage;

				// ボタン名作成 
				var stageStr = stage.ToString();
				// The enum name gets its first letter uppercased, so a value named red2 would map
				// to Button_Red2.
				var btName = "Button_" + stageStr[0].ToString().ToUpper() + stageStr.Substring(1);
                var clearCount = Properties.GetClearedCount(no);

                // アイコン
                var iconName = "Image_IconNullStar";
                // Icon priority is lock, then trophy at exactly 100 clears, then star for any
                // clear, and otherwise an empty star.
                if (!Properties.IsUnLockedStage(no))
                    iconName = "Image_IconLock";
                else if (clearCount == 100)
                    iconName = "Image_IconTrophy";
                else if (clearCount > 0)
                    iconName = "Image_IconStar";

                                // Buttonオブジェクトに配置する
                var button = GameObject.Find(btName);

                var resIcon = Utils.GetPrefabWithCache($"Prefabs/Top/{iconName}");
                var icon = Object.Instantiate(resIcon, resIcon.transform.position, Quaternion.identity);
                icon.name = iconName;
                icon.transform.SetParent(button.transform, false);

                // 子オブジェクト追加
                var countObj = Object.Instantiate(button_text_count, button_text_count.transform.position, Quaternion.identity);
                // The count is padded to three digits out of 100, so 7 shows as "007/100".
                countObj.GetComponent<Text>().text = string.Format("{0}/{1}", clearCount.ToString().PadLeft(3, '0'), 100);
                countObj.transform.SetParent(button.transform, false);
            }
            LocalizeText.ReplaceText();
        }

        // 音楽設定
        public void SwitchSound() {
			// 移動中は除外
			if (PanelMoving) return;

			// Toggles mute, brings the On/Off labels in line with it, and restarts the start BGM.
			AudioManager.Instance.Mute = !AudioManager.Instance.Mute;

			// ボタンの表示切り替え実施
			var button_on =  GameObject.Find("Button_Sound").transform.Find("Text_On");
			var button_off = GameObject.Find("Button_Sound").transform.Find("Text_Off");
			button_on.gameObject.SetActive(!AudioManager.Instance.Mute);
			button_off.gameObject.SetActive(AudioManager.Instance.Mute);

			AudioManager.Instance.PlayBGM(BGM.bgm_start);
		}

		/// <summary>
		/// A locked stage opens the StageLock scene on top, passing its title key and stage through
		/// static fields. An unlocked stage is stored in StageParams.Stage, which lets initPanels
		/// reopen this stage's panel the next time Top starts.
		/// </summary>
		public void SelectStage(int stage) {
			// 移動中は除外
			if (PanelMoving) return;

			AudioManager.Instance.PlaySE(SE.se_select);

			// 未開放ステージはロック表示
			if (!Properties.IsUnLockedStage(stage))
			{
				// titleだけ差し替え
				Dialog.StageLockController.TitleKey = "stage_lock_dialog_header1";
				Dialog.StageLockController.Stage = stage;
				SceneManager.LoadScene("StageLock", LoadSceneMode.Additive);
				return;
			}

			StageParams.Stage = stage;
						Fade.LoadScene("StageSelect");
		}

		public void Contact()
		{
			if (PanelMoving) {
				return;
			}
			AudioManager.Instance.PlaySE(SE.se_select);
			// The contact address comes from localized text, so it can differ per language.
			var url = LocalizeText.getText("contact_url").text;
			Application.OpenURL(url);
		}
		
		public void Review()
		{
			if (PanelMoving) {
				return;
			}
			AudioManager.Instance.PlaySE(SE.se_select);
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.blocks");
		}

		#region 広告削除 復元
		/// <summary>
		/// Shows the loading indicator and disables MouseListener for the whole purchase. The
		/// callback restores both whatever the result, then greys the button if remove_ad is now
		/// set. hideBadge runs right after the purchase starts and does not wait for the result.
		/// </summary>
		public void RemoveAd() {

			AudioManager.Instance.PlaySE(SE.se_select);
			Utils.ShowLoading();
			var mouseListener = GameObject.Find("MouseListener");
			mouseListener.SetActive(false);
			IAPManager.Instance.Purchase(IAPProduct.RemoveAd, (IAPProduct p, IAPResult r) => {
				switch(r) {
					case IAPResult.Succeed:
							//楽観的に
							break;
					case IAPResult.Failed:
							AlertController.TextLabel = "purchase_failed";
							SceneManager.LoadScene("Alert", LoadSceneMode.Additive);
							break;
					case IAPResult.Cancelled:
							// 何もしない
							break;
				}

				Utils.HideLoading();
				mouseListener.SetActive(true);
				updateRemoveAdButton();
			});

			hideBadge();
		}

		/// <summary>
		/// Does nothing once the flag is set, so the save and the badge refresh happen only once.
		/// </summary>
		private void hideBadge() 
		{
			// 広告ボタンをクリックしたらバッジを非表示
			if (PlayerPrefs.GetBool("badge_remove_ad", false))
				return;

			PlayerPrefs.SetBool("badge_remove_ad", true);
			PlayerPrefs.Save();
			BadgeIcon.UpdateBadges();
		}
		#endregion

		public void ShowRanking() {
			if (PanelMoving) {
				return;
			}
			GameCenter.ShowRanking();
		}

		public void ShowAchievement() {
			if (PanelMoving) {
				return;
			}
			GameCenter.ShowAchievement();
		}

		/// <summary>
		/// Acts only when remove_ad is true and never re-enables the button.
		/// </summary>
		private void updateRemoveAdButton() {
			// 広告を削除しているなら無効表示
			if (PlayerPrefs.GetBool("remove_ad", false)) {

				// 広告非表示ボタンを押してたらバッジは不要
				hideBadge();

				var button = GameObject.Find("Button_RemoveAd").GetComponent<Button>();
				var text = button.transform.Find("Text").GetComponent<Text>();
				button.interactable = false;
				text.color = new Color(0.8f, 0.8f, 0.8f);
			}
		}

		/// <summary>
		/// Moving allstagescleared from 1 to 2 makes the clear message appear once. It is skipped
		/// while a Canvas_Message already exists. MouseListener stays disabled until the message's
		/// callback runs.
		/// </summary>
		private void notificationMessage()
		{
			if (GameObject.Find("Canvas_Message") == null && PlayerPrefs.GetInt("allstagescleared", 0) == 1)
			{
				PlayerPrefs.SetInt("allstagescleared", 2);

				MessageController.TextLabel = "gameclear_message";

				var mouseListener = GameObject.Find("MouseListener");
				mouseListener.SetActive(false);
				MessageController.Callback = () => {
					mouseListener.SetActive(true);
				};

				SceneManager.LoadScene("Message", LoadSceneMode.Additive);
			}

			var unlockedPanel = PlayerPrefs.GetInt("notification.unlock.panel", 0);
			// Pulses the right arrow while the unlocked panel lies to the right. The loop runs
			// until moveByPanelNumber reaches that panel and cancels it.
			if (unlockedPanel > 0 && unlockedPanel > CurrentPanel)
				LeanTween.scale(buttonRight, new Vector3(1.5f, 1.5f, 0), 0.4f).setLoopType(LeanTweenType.pingPong);
		}

		/// <summary>
		/// Runs on every Start, so Blue1 and Purple1 are always unlocked when the top screen opens.
		/// </summary>
		private void checkUnlockStage()
		{
			Properties.UnlockStage((int)Properties.StageColors.Blue1, false, false);
			Properties.UnlockStage((int)Properties.StageColors.Purple1, false, false);
		}

		//以下、Debug.unityからのみ呼び出す用メソッド
		public void Debug_DataClear()
		{
			// Wipes every pref, then reloads Top after 0.1 s.
			AudioManager.Instance.PlaySE(SE.se_select);
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
			LeanTween.delayedCall(0.1f, () => {
				SceneManager.LoadScene("Top");
			});
		}

		// 危険なので注意
		public void Debug_AllUnLock()
		{
			// Marks levels 1–100 of stages 1–18 as cleared, unlocks levels above 3 and unlocks
			// each stage.
			AudioManager.Instance.PlaySE(SE.se_select);
			for(var stage = 1; stage <= 18; stage++)
			{
				for(var level = 1; level <= 100; level++)
				{
					// 3手以上はunlock
					if (level > 3)
					{
						var unlockKey = "unlocked.level." + stage + "-" + level;
						PlayerPrefs.SetBool(unlockKey, true);
					}
					var clearedKey = "cleared.level." + stage + "-" + level;
					PlayerPrefs.SetBool(clearedKey, true);
				}
				Properties.UnlockStage(stage, true, false);
			}
			SceneManager.LoadScene("Top");
		}

		public void Debug_900UnLock()
		{
			// Same as Debug_AllUnLock but for stages 1–9, giving 900 cleared levels.
			AudioManager.Instance.PlaySE(SE.se_select);
			for(var stage = 1; stage <= 9; stage++)
			{
				for(var level = 1; level <= 100; level++)
				{
					// 3手以上はunlock
					if (level > 3)
					{
						var unlockKey = "unlocked.level." + stage + "-" + level;
						PlayerPrefs.SetBool(unlockKey, true);
					}
					var clearedKey = "cleared.level." + stage + "-" + level;
					PlayerPrefs.SetBool(clearedKey, true);
				}
				Properties.UnlockStage(stage, true, false);
			}
			SceneManager.LoadScene("Top");
		}

		public void Debug_1200UnLock()
		{
			// Stages 1–12, giving 1200 cleared levels.
			AudioManager.Instance.PlaySE(SE.se_select);
			for(var stage = 1; stage <= 12; stage++)
			{
				for(var level = 1; level <= 100; level++)
				{
					// 3手以上はunlock
					if (level > 3)
					{
						var unlockKey = "unlocked.level." + stage + "-" + level;
						PlayerPrefs.SetBool(unlockKey, true);
					}
					var clearedKey = "cleared.level." + stage + "-" + level;
					PlayerPrefs.SetBool(clearedKey, true);
				}
				Properties.UnlockStage(stage, true, false);
			}
			SceneManager.LoadScene("Top");
		}

		public void Debug_1799UnLock()
		{
			// All 18 stages except stage 18 level 100, giving 1799 cleared levels.
			AudioManager.Instance.PlaySE(SE.se_select);
			for(var stage = 1; stage <= 18; stage++)
			{
				for(var level = 1; level <= 100; level++)
				{
					// 3手以上はunlock
					if (level > 3)
					{
						var unlockKey = "unlocked.level." + stage + "-" + level;
						PlayerPrefs.SetBool(unlockKey, true);
					}
					// Skips only the clear key. The unlock key above is still written for that
					// level.
					if (stage == 18 && level == 100) continue;
					var clearedKey = "cleared.level." + stage + "-" + level;
					PlayerPrefs.SetBool(clearedKey, true);
				}
				Properties.UnlockStage(stage, true, false);
			}
			SceneManager.LoadScene("Top");
		}

		public void Debug_VersionClear()
		{
			// Removes start_version and reloads Top.
			PlayerPrefs.DeleteKey("start_version");
			SceneManager.LoadScene("Top");
		}

        public void Debug_ResetPurchase()
        {
            // Consumes the purchased products and clears the remove_ad flag without reloading the
            // scene.
            IAPManager.Instance.Debug_ConsumeAllProducts();
            PlayerPrefs.SetBool("remove_ad", false);
            PlayerPrefs.Save();
        }
    }
}

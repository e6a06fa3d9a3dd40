/*
 * Runs the clear screen, which the game scene loads additively. Start styles the buttons and label
 * and builds nine colored bars, which a coroutine slides across while the panel and input are off.
 * Mid-slide it hides the board, shows the clear panel and may show an unlock message, a review
 * prompt and a banner; then the bars slide off and input returns. Home and Next fade out, show an
 * interstitial and then load the next scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Dialog;

namespace Game {
	public class GameClearController : MonoBehaviour {
		private GameObject coverImage;

		// Use this for initialization
		void Start () {
			string stageColorName = Properties.ToStageColorName(StageParams.Stage);
			AnalyticsManager.ViewScreen("clear_" + stageColorName + "-" + StageParams.Level);

			var buttonImage = GameObject.Find("Image_ButtonBack").GetComponent<Image>();
			buttonImage.color = Utils.GetColor(StageParams.Stage);
			// Stage 18, level 100 is the last level, so Next is removed and Home takes its place.
			if (StageParams.Stage == 18 && StageParams.Level == 100) {
				modifyButtonForLastStage();
			}

			coverImage = GameObject.Find("Image_Cover");
			coverImage.SetActive(false);

			var stageLabel = GameObject.Find("Text_Stage").GetComponent<Text>();
			stageLabel.text = Properties.ToStageColorName(StageParams.Stage) + ": " + StageParams.Level;

			initBars();
		}

		// Update is called once per frame
		void Update () {
			if (Input.GetKeyUp(KeyCode.Escape)) MoveToHome();
		}

		private void initGameObjects() {
			var canvasTr = GameObject.Find("Canvas_Clear").GetComponent<RectTransform>();
			// The canvas height is split into nine equal bands, and posY starts at the center of
			// the top band. Example: a height of 900 gives bands of 100, with bars at y 400, 300
			// and so on down to -400.
			float height = canvasTr.sizeDelta.y / 9f;
			var barPrefab = Utils.GetPrefabWithCache("Prefabs/Game/Clear/Image_Bar");
			float width = barPrefab.GetComponent<Image>().preferredWidth;
			float posY = (canvasTr.sizeDelta.y * 0.5f) - (height * 0.5f);

			var rightBars = GameObject.Find("Right_Bars");
			var leftBars = GameObject.Find("Left_Bars");

			Vector2 barSizeDelta = new Vector2(width, height);
			for (int i = 0; i < 9; ++i) {
				var go = Instantiate(barPrefab, Vector2.zero, Quaternion.identity);
				var image = go.GetComponent<Image>();
				image.color = Utils.GetColor(i + 1);
				go.name = "Image_Bar" + "_" + i;
				go.GetComponent<RectTransform>().sizeDelta = barSizeDelta;
				// Even bars go to Left_Bars and odd bars go to Right_Bars, turned 180 degrees.
				// Example: with a canvas width of 1000 and a bar width of 100, the x values are
				// -550 and 550, just past each half-width.
				if (i % 2 == 0) {
					go.transform.position = new Vector2((width * -1.0f) + ((width - canvasTr.sizeDelta.x) * 0.5f), posY);
					go.transform.SetParent(leftBars.transform, false);
				} else {
					go.transform.position = new Vector2((width * 1.0f) - ((width - canvasTr.sizeDelta.x) * 0.5f), posY);
					go.transform.Rotate(0f, 0f, 180f);
					go.transform.SetParent(rightBars.transform, false);
				}
				posY -= height;
			}
		}

		/// <summary>
		/// The scene load waits for the fade-out and then for the interstitial callback. When that
		/// callback's second argument is true, the remove-ad counter is checked.
		/// </summary>
		public void MoveToHome() {
			Belravio.AudioManager.Instance.PlaySE(Belravio.Audio.SE.se_select);
			if (!PreviewLabs.PlayerPrefs.GetBool("remove_ad")) {
				Belravio.AdManager.Instance.HideBannerAd(Belravio.AdCategory.Rectangle);
			}
			Fade.Out().AddOnFadeOutComplete((fade) => {
				Belravio.AdManager.Instance.ShowInterstitial(Belravio.AdCategory.InterstitialNext, (c, r) => {
					SceneManager.LoadScene("Top");
					Belravio.AudioManager.Instance.PlayBGM(Belravio.Audio.BGM.bgm_start);
					fade.In();
					if (r) showRemoveAdDialog();
				});
			});
		}

		/// <summary>
		/// Raises clear_interstitial_count by one and shows RemoveAdDialog when the new count
		/// appears in the remote JSON array. Example: a stored 2 and the array [3, 10] open the
		/// dialog and save 3. The counter is saved whether or not it matches.
		/// </summary>
		private static void showRemoveAdDialog() {
			if (PreviewLabs.PlayerPrefs.GetBool("remove_ad")) {
				return;
			}

			var clearCount = PreviewLabs.PlayerPrefs.GetLong("clear_interstitial_count", 0L);
			var counts = Belravio.FirebaseRemoteConfig.Instance.GetString("remove_ad_dialog_counts");
			var showDialogClearCount = MiniJSON.Json.Deserialize(counts) as List<object>;
			foreach (var number in showDialogClearCount) {
				if (clearCount + 1 == int.Parse(number.ToString())) {
					SceneManager.LoadScene("RemoveAdDialog", LoadSceneMode.Additive);
					break;
				}
			}
			PreviewLabs.PlayerPrefs.SetLong("clear_interstitial_count", clearCount + 1L);
			PreviewLabs.PlayerPrefs.Save();
		}

		/// <summary>
		/// Level 100 rolls over to level 1 of the next stage. The last level returns after the
		/// sound only.
		/// </summary>
		public void MoveToNext() {
			Belravio.AudioManager.Instance.PlaySE(Belravio.Audio.SE.se_select);
			if (StageParams.Level == 100 && StageParams.Stage == 18) return;

			int level = StageParams.Level + 1;
			int stage = StageParams.Stage;
			// StageParams changes only below, so on the lock path it keeps this level.
			if (level > 100) {
				stage++;
				level = 1;
				// A locked next stage opens StageLock on top, and its callback leads to
				// StageSelect instead of Game.
				if (!Properties.IsUnLockedStage(stage)) {
					StageLockController.TitleKey = "stage_lock_dialog_header2";
					StageLockController.Stage = stage;
					StageLockController.Callback = () => {
						Fade.LoadScene("StageSelect");
					};
					SceneManager.LoadScene("StageLock", LoadSceneMode.Additive);
					if (!PreviewLabs.PlayerPrefs.GetBool("remove_ad")) {
						Belravio.AdManager.Instance.HideBannerAd(Belravio.AdCategory.Rectangle);
					}
					return;
				}
			}
			StageParams.Stage = stage;
			StageParams.Level = level;

			Belravio.AudioManager.Instance.PlaySE(Belravio.Audio.SE.se_select);
			if (!PreviewLabs.PlayerPrefs.GetBool("remove_ad")) {
				Belravio.AdManager.Instance.HideBannerAd(Belravio.AdCategory.Rectangle);
			}
			Fade.Out().AddOnFadeOutComplete((fade) => {
				Belravio.AdManager.Instance.ShowInterstitial(Belravio.AdCategory.InterstitialNext, (c, r) => {
					SceneManager.LoadScene("Game");
					Belravio.AudioManager.Instance.PlayBGM(Belravio.RandomAudio.BGM);
					if (r) showRemoveAdDialog();
					fade.In();
				});
			});
		}

		private void startLoading() {}

		private void endLoading() {
			coverImage.SetActive(false);
		}

		/// <summary>
		/// The panel stays hidden until the first slide ends, and the EventSystem stays off until
		/// the second slide ends, so no button can be pressed mid-animation.
		/// </summary>
		private void initBars() {
			initGameObjects();
			var clearPanel = GameObject.Find("Panel_Clear");
			var eventSystem = GameObject.Find("EventSystem");
			clearPanel.SetActive(false);
			eventSystem.SetActive(false);
			StartCoroutine(moveBars(clearPanel, eventSystem));
		}

		private IEnumerator moveBars(GameObject panelClear, GameObject eventSystem) {
			yield return new WaitForSeconds(0.3f);

			var stage = GameObject.Find("Stage");
			var blockGroup = GameObject.Find("BlockGroups");
			var header = GameObject.Find("Canvas_Header");

			var canvasTr = GameObject.Find("Canvas_Clear").GetComponent<RectTransform>();
			var rightBars = GameObject.Find("Right_Bars");
			var leftBars = GameObject.Find("Left_Bars");
			var rightTr = rightBars.GetComponent<RectTransform>();
			var leftTr = leftBars.GetComponent<RectTransform>();
			var width = Utils.GetPrefabWithCache("Prefabs/Game/Clear/Image_Bar").GetComponent<Image>().preferredWidth;

			// The time scales with canvas width at 0.0005 seconds per unit, so a width of 1080
			// slides in 0.54 seconds.
			var moveTime = canvasTr.sizeDelta.x * 0.0005f;
			LeanTween.move(rightTr, new Vector2(canvasTr.sizeDelta.x * -1.0f, 0f), moveTime);
			LeanTween.move(leftTr, new Vector2(canvasTr.sizeDelta.x * 1.0f, 0f), moveTime).setOnComplete(() => {
				stage.SetActive(false);
				blockGroup.SetActive(false);
				header.SetActive(false);
				panelClear.SetActive(true);

				// A pending unlock message takes precedence, and its callback shows the banner
				// later. Without it, the review prompt (skipped when review.finished is set) and
				// the banner run here.
				var alreadyNotificated = stageNotification();
				if (!alreadyNotificated) {
					var notificated = PreviewLabs.PlayerPrefs.GetBool("review.finished", false);
					if (!notificated) {
						reviewNotification();
					}
					if (!PreviewLabs.PlayerPrefs.GetBool("remove_ad")) {
						Belravio.AdManager.Instance.ShowBannerAd(Belravio.AdCategory.Rectangle);
					}
				}

				// The second slide lasts 0.001 seconds per unit of width plus rightTr's current x.
				// It ends a full bar width past the canvas.
				moveTime = (width + canvasTr.sizeDelta.x - (canvasTr.sizeDelta.x - rightTr.transform.position.x)) * 0.001f;
				LeanTween.move(rightTr, new Vector2((width + canvasTr.sizeDelta.x) * -1.0f, 0f), moveTime);
				LeanTween.move(leftTr, new Vector2((width + canvasTr.sizeDelta.x) * 1.0f, 0f), moveTime).setOnComplete(() => {
					eventSystem.SetActive(true);
				});
			});
		}

		/// <summary>
		/// Home is centered at x 0 and doubled in width to fill the gap left by Next, and its Text
		/// child is centered too.
		/// </summary>
		private void modifyButtonForLastStage() {
			var nextButton = GameObject.Find("Button_Next");
			var split = GameObject.Find("Image_Split");
			nextButton.SetActive(false);
			split.SetActive(false);

			var homeButton = GameObject.Find("Button_Home");
			var homeButtonRectTr = homeButton.GetComponent<RectTransform>();
			homeButtonRectTr.anchoredPosition = new Vector2(0, homeButtonRectTr.anchoredPosition.y);
			homeButtonRectTr.sizeDelta = new Vector2(homeButtonRectTr.sizeDelta.x * 2f, homeButtonRectTr.sizeDelta.y);
			var textRectTr = homeButton.transform.Find("Text").GetComponent<RectTransform>();
			textRectTr.anchoredPosition = new Vector2(0, textRectTr.anchoredPosition.y);
		}

		/// <summary>
		/// Consumes the notification.unlock.dialog flag: the message shows once, and the key is
		/// deleted.
		/// </summary>
		private bool stageNotification() {
			if (PreviewLabs.PlayerPrefs.GetBool("notification.unlock.dialog")) {
				MessageController.TextLabel = "stage_unlock_message";
				MessageController.Callback = () => {
					if (!PreviewLabs.PlayerPrefs.GetBool("remove_ad")) {
						Belravio.AdManager.Instance.ShowBannerAd(Belravio.AdCategory.Rectangle);
					}
				};
				SceneManager.LoadScene("Message", LoadSceneMode.Additive);
				PreviewLabs.PlayerPrefs.DeleteKey("notification.unlock.dialog");
				return true;
			}
			return false;
		}

		/// <summary>
		/// With no saved review_version, asks when the total cleared count matches an entry in the
		/// remote array. Once a version is saved, it asks only when the app version differs.
		/// Showing the dialog saves the current version, so it does not repeat for that version.
		/// </summary>
		private bool reviewNotification() {
			var reviewVersion = PreviewLabs.PlayerPrefs.GetString("review_version", string.Empty);
			var shouldReview = false;
			if (string.IsNullOrEmpty(reviewVersion)) {
				var count = Properties.GetAllClearedCount();
				var reviewDialogCounts = Belravio.FirebaseRemoteConfig.Instance.GetString("review_dialog_stages");
				Debug.Log("###" + reviewDialogCounts);
				var counts = MiniJSON.Json.Deserialize(reviewDialogCounts) as List<object>;
				foreach (var showCount in counts) {
					var sc = int.Parse(showCount.ToString());
					if (sc == count) {
						shouldReview = true;
						break;
					}
				}
			} else {
				var version = Belravio.NativeUtilsPlugin.GetVersion();
				if (reviewVersion != version) {
					shouldReview = true;
				}
			}

			if (shouldReview) {
				var url = "com.example.fits";
				var langStr = "";
				if (Application.systemLanguage == SystemLanguage.Japanese) {
					langStr = "[\"評価のお願い\",\"よろしければアプリの評価をお願いします\\n⭐\uFE0F\uFE0F\uFE0F\uFE0F⭐\uFE0F\uFE0F\uFE0F\uFE0F⭐\uFE0F\uFE0F\uFE0F\uFE0F⭐\uFE0F\uFE0F\uFE0F\uFE0F⭐\uFE0F\uFE0F\uFE0F\uFE0F\",\"評価する\",\"評価しない\"]";
				} else {
					langStr = "[\"Request for evaluation\", \"Please evaluate the application if you like.\\n⭐\uFE0F\uFE0F\uFE0F\uFE0F⭐\uFE0F\uFE0F\uFE0F\uFE0F⭐\uFE0F\uFE0F\uFE0F\uFE0F⭐\uFE0F\uFE0F\uFE0F\uFE0F⭐\uFE0F\uFE0F\uFE0F\uFE0F\", \"YES\", \"NO\"]";
				}
				// The strings form a JSON array read by index: title, message, positive label and
				// negative label.
				var lang = MiniJSON.Json.Deserialize(langStr) as List<object>;
				var title = lang[0].ToString();
				var message = lang[1].ToString();
				var positive = lang[2].ToString();
				var negative = lang[3].ToString();
				Belravio.NativeUtilsPlugin.OpenReviewDialog(url, title, message, positive, negative, null);
				PreviewLabs.PlayerPrefs.SetString("review_version",  Belravio.NativeUtilsPlugin.GetVersion());
			}
			return shouldReview;
		}
	}
}

/*
 * Pause overlay. Play restores the BGM volume, unloads Game_Pause and clears InPause. The other
 * buttons log the exit time, fade out, show an interstitial and then load a scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game {
	public class GamePauseController : MonoBehaviour {
		/// <summary>
		/// Set by GameController before loading this scene, and subtracted from Time.time for the
		/// exit analytics.
		/// </summary>
		public static double StartTime;

		// Use this for initialization
		void Start () {
			// BGM is lowered while paused and restored when the pause ends, by Play or by leaving the level.
			Belravio.AudioManager.Instance.SetVolume(0.4f, Belravio.AudioManager.Type.BGM);
		}

		// Update is called once per frame
		void Update () {
			if (Input.GetKeyUp(KeyCode.Escape)) Play();
		}

		public void Play() {
			Belravio.AudioManager.Instance.SetVolume(1f, Belravio.AudioManager.Type.BGM);
			Belravio.AudioManager.Instance.PlaySE(Belravio.Audio.SE.se_select);
			SceneManager.UnloadSceneAsync("Game_Pause");
			GameObject.Find("Scripts").GetComponent<GameController>().InPause = false;
		}

		public void SelectStage() {
			loadSceneWithAd("StageSelect");
		}

		public void MoveToTop() {
			loadSceneWithAd("Top");
		}

		private void loadSceneWithAd(string scene) {
			Belravio.AudioManager.Instance.PlaySE(Belravio.Audio.SE.se_select);
			// Leaving skips Play, so the volume is restored here.
			Belravio.AudioManager.Instance.StopBGM();
			Belravio.AudioManager.Instance.SetVolume(1f, Belravio.AudioManager.Type.BGM);
			AnalyticsManager.ExitStage(StageParams.Stage, StageParams.Level, Time.time - StartTime);
			Fade.Out().AddOnFadeOutComplete((fade) => {
				Belravio.AdManager.Instance.ShowInterstitial(Belravio.AdCategory.InterstitialNext, (category, result) => {
					SceneManager.LoadScene(scene);
					Belravio.AudioManager.Instance.PlayBGM(Belravio.Audio.BGM.bgm_start);
					fade.In();
				});
			});
		}
	}
}

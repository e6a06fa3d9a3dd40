/*
 * Runs the stage-select screen for the stage in StageParams.Stage. Start logs the screen view,
 * colours and labels the header, shows the cleared-level count and builds one button per level
 * under ScrollContent. Locked levels get a button that opens the LevelLock scene additively.
 * Unlocked ones show their number, the stage colour and a filled or empty star, and they start the
 * Game scene at that level. Escape or Close returns to Top. The Debug_ methods write clear or
 * unlock state for levels 1 to 100 and then reload this scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Belravio;
using Belravio.Audio;

namespace StageSelect
{
	public class GameController : MonoBehaviour
	{
		/// <summary>
		/// Set in Start and read by the button builders and debug methods; until Start runs it
		/// holds 0.
		/// </summary>
		private int stage;

		// Use this for initialization
		void Start ()
		{
			AnalyticsManager.ViewScreen("stage_select");

			stage = StageParams.Stage;

            string stageColorName = Properties.ToStageColorName(stage);

            GameObject.Find("Image_Header").GetComponent<Image>().color = Utils.GetColor(stage);
            GameObject.Find("Text_Stage").GetComponent<Text>().text = stageColorName;

            initStarCount();
            initStageButtons();

		}

		// Update is called once per frame
		void Update ()
		{
            if (Input.GetKeyUp(KeyCode.Escape))
			{
                Close();
			}
		}

		private void initStageButtons()
		{
            GameObject content = GameObject.Find("ScrollContent");

            int count = StageDataContainer.GetLevelCount(stage);

            for (int i = 0; i < count; i++)
            {
                // Levels are 1-based, so a count of 5 gives buttons 1 to 5.
                int level = i + 1;
				GameObject button = createStageButton(level, Vector2.zero);

				// Passing false keeps the prefab's local position, rotation and scale under the
				// content instead of preserving world values.
				button.transform.SetParent(content.transform, false);
			}
		}

		private GameObject createStageButton(int level, Vector2 pos)
		{
            GameObject prefabButton = Utils.GetPrefabWithCache ("Prefabs/StageSelect/StageButton");
            GameObject prefabButtonLock = Utils.GetPrefabWithCache ("Prefabs/StageSelect/StageButtonLock");
            GameObject prefabIconStar = Utils.GetPrefabWithCache("Prefabs/StageSelect/Image_IconStar");
            GameObject prefabIconNullStar = Utils.GetPrefabWithCache("Prefabs/StageSelect/Image_IconNullStar");

            GameObject button = null;
            if (!Properties.IsUnLockedLevel(stage, level))
            {
                button = Instantiate(prefabButtonLock, (Vector3)pos, Quaternion.identity);
                button.name = "Button_Level_" + level;

                button.GetComponent<Button>().onClick.AddListener(() => {
                    Belravio.AudioManager.Instance.PlaySE(Belravio.Audio.SE.se_select);
                    SceneManager.LoadScene("LevelLock", LoadSceneMode.Additive);
                });
                
            }
            else
            {
                button = Instantiate(prefabButton, (Vector3)pos, Quaternion.identity);
			    button.name = "Button_Level_" + level;

			    Text text = button.transform.Find("Text").GetComponent<Text>();
                text.text = string.Empty + level;

                Image image = button.GetComponent<Image>();
                image.color = Utils.GetColor(stage);

                if (Properties.IsClearedLevel(stage, level))
                {
                    // Both star kinds are placed at the empty-star prefab's position and
                    // reparented with local values kept, so filled and empty stars sit in the same
                    // spot.
                    GameObject icon = Instantiate(prefabIconStar, prefabIconNullStar.transform.position, Quaternion.identity);
                    icon.transform.SetParent(button.transform, false);
                }
                else
                {
                    GameObject icon = Instantiate(prefabIconNullStar, prefabIconNullStar.transform.position, Quaternion.identity);
                    icon.transform.SetParent(button.transform, false);
                }

                button.GetComponent<Button>().onClick.AddListener(() => {
                    // The level is parsed back from the button label instead of using the captured
                    // value, so the label must stay a plain integer.
                    int lv = int.Parse(button.transform.Find("Text").GetComponent<Text>().text);

                    StartGame(lv);
                });
			}
			
			return button;
		}

		public void StartGame(int level)
		{
            Belravio.AudioManager.Instance.PlaySE(Belravio.Audio.SE.se_select);

			StageParams.Level = level;

            Fade.LoadScene("Game");

            Belravio.AudioManager.Instance.PlayBGM(Belravio.RandomAudio.BGM);
		}

		public void Close()
		{
            Belravio.AudioManager.Instance.PlaySE(Belravio.Audio.SE.se_select);

            Fade.LoadScene("Top");
		}

		private void initStarCount()
		{
			int count = Properties.GetClearedCount(stage);

			GameObject textStar = GameObject.Find("Text_Star");
            textStar.GetComponent<Text>().text = count.ToString();

			// The digit count picks the label's position and size. For example, 7 gives font 75 at
			// x -90, 42 gives 70 at x -80, and 100 or more gives 52 at x -85.
			if (count >= 100) 
			{
				textStar.GetComponent<RectTransform>().anchoredPosition = new Vector2 (-85, -82);
				textStar.GetComponent<Text>().fontSize = 52;
			}
			else if (count >= 10) 
			{
				textStar.GetComponent<RectTransform>().anchoredPosition = new Vector2 (-80, -82);
				textStar.GetComponent<Text>().fontSize = 70;
			} 
			else 
			{
				textStar.GetComponent<RectTransform>().anchoredPosition = new Vector2 (-90, -82);
				textStar.GetComponent<Text>().fontSize = 75;
			}

		}

		public void Debug_ClearPlus1()
		{
			// Marks the first uncleared level from 1 to 100 as cleared; if all of them are
			// cleared, nothing changes.
			for (int i = 1; i <= 100; i++)
			{
                if (!Properties.IsClearedLevel(stage, i))
				{
                    Properties.SetLevelClear(stage, i);
					break;
				}
			}

            PreviewLabs.PlayerPrefs.DeleteKey("notification.unlock.dialog");
            SceneManager.LoadScene("StageSelect");
		}

		public void Debug_ClearPlus10()
		{
			// Clears up to ten uncleared levels in ascending order and skips ones already cleared;
			// fewer are cleared if fewer remain in 1 to 100.
			int count = 0;
			for (int i = 1; i <= 100; i++)
			{
                if (!Properties.IsClearedLevel(stage, i))
				{
					Properties.SetLevelClear (stage, i);
					count++;
					if (count == 10) 
					{
						break;
					}
				}
			}

            PreviewLabs.PlayerPrefs.DeleteKey("notification.unlock.dialog");
            SceneManager.LoadScene("StageSelect");
		}

		public void Debug_OpenAll()
		{
			// Levels 1 to 100 are checked whatever the stage's real level count is.
			for (int i = 1; i <= 100; i++)
			{
                if (!Properties.IsUnLockedLevel(stage, i))
				{
                    // Builds the key as unlocked.level.<stage>-<level>; for example, stage 2 level
                    // 5 gives unlocked.level.2-5.
                    string key = "unlocked.level." + stage + "-" + i;
                    PreviewLabs.PlayerPrefs.SetBool (key, true);
				}
			}
            SceneManager.LoadScene("StageSelect");
		}
	}
}

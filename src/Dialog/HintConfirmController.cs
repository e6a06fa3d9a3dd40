/*
 * Answers a hint request from a dialog scene loaded on top of the game. Both buttons play a sound
 * and unload the HintConfirm scene. Ok asks the GameController on the "Scripts" object to show the
 * hint. Cancel only clears InPause, which is the flag BlockGroup checks before it lets a block be
 * picked up.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Belravio;
using Belravio.Audio;
using Game;

namespace Dialog
{
    public class HintConfirmController : MonoBehaviour
    {
        void Start()
        {
            LocalizeText.ReplaceText();
        }

        public void Ok()
        {
            AudioManager.Instance.PlaySE(SE.se_select);
            SceneManager.UnloadSceneAsync("HintConfirm");
            GameObject.Find("Scripts").GetComponent<Game.GameController>().ShowHintFromDialog();
        }

        public void Cancel()
        {
            AudioManager.Instance.PlaySE(SE.se_select);
            SceneManager.UnloadSceneAsync("HintConfirm");
            GameObject.Find("Scripts").GetComponent<Game.GameController>().InPause = false;
        }
    }
}

/*
 * Localizes the level-lock dialog's texts on start, and unloads its scene with a click sound when
 * closed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Belravio;
using Belravio.Audio;

namespace Dialog
{
    public class LevelLockController : MonoBehaviour
    {

        void Start()
        {
            LocalizeText.ReplaceText();
        }

        public void Close()
        {
            AudioManager.Instance.PlaySE(SE.se_select);
            SceneManager.UnloadSceneAsync("LevelLock");
        }
    }
}

/*
 * Shows the stage-lock dialog. Callers set the static TitleKey, Stage and an optional Callback
 * before loading the StageLock scene. Start writes the key into the first text, lays out the
 * panel, localizes, and only then formats the second message with a stage color name. Close
 * unloads the scene and runs Callback. OnDestroy clears Callback so a later dialog does not
 * inherit it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Belravio;
using Belravio.Audio;

namespace Dialog
{
    public class StageLockController : MonoBehaviour
    {
        public static string TitleKey = "stage_lock_dialog_header1";
        public static int Stage;
        /// <summary>
        /// Static, so it outlives the dialog that set it until OnDestroy resets it.
        /// </summary>
        public static System.Action Callback = null; // ダイアログを消したときに何か処理したい場合

        void Start()
        {
            // The raw key goes in before ReplaceText runs.
            GameObject.Find("Text_Message1").GetComponent<Text>().text = TitleKey;
            initComponents();

            LocalizeText.ReplaceText(); // localize

            // Read only after ReplaceText, so string.Format works on the text as it stands after
            // replacement, not on the text the scene was loaded with.
            Text msg2 = GameObject.Find("Text_Message2").GetComponent<Text>();
            string tmpl = msg2.text;
            // The color name comes from Stage - 1; for example, Stage 5 formats with the name that
            // ToStageColorName gives for 4.
            string colorName = Properties.ToStageColorName(Stage - 1);
            tmpl = string.Format(tmpl, colorName);
            msg2.text = tmpl;
        }

        // 解放条件によって内容を変えるために、サイズやポジションの初期値をここで上書きする
        private void initComponents()
        {
            // These values overwrite whatever the scene holds, so the panel has the same layout
            // each time it opens.
            RectTransform back = GameObject.Find("Image_Back").GetComponent<RectTransform>();
            back.sizeDelta = new Vector2(back.sizeDelta.x, 600.0f);

            RectTransform message1 = GameObject.Find("Text_Message1").GetComponent<RectTransform>();
            message1.anchoredPosition = new Vector2(0.0f, 180.0f);

            RectTransform message2 = GameObject.Find("Text_Message2").GetComponent<RectTransform>();
            message2.anchoredPosition = new Vector2(0.0f, 0.0f);

            RectTransform close = GameObject.Find("Button_Close").GetComponent<RectTransform>();
            close.anchoredPosition = new Vector2(0.0f, -190.0f);
            close.sizeDelta = new Vector2(350, 120);
        }

        public void Close()
        {
            AudioManager.Instance.PlaySE(SE.se_select);
            SceneManager.UnloadSceneAsync("StageLock");

            // Runs after the unload is requested, and only if a caller supplied a Callback.
            if (Callback != null) {
                Callback();
            }
        }

        void OnDestroy()
        {
            // Without this reset, a Callback set for a dialog that was left without Close would
            // fire when a later StageLock dialog closes.
            Callback = null;
        }

        /// <summary>
        /// For stages 4, 5 and 6, finds the button named "Button_" plus the stage's color name. If
        /// the button still has an Image_IconLock child, the lock image is destroyed and a gray
        /// star is placed under the button instead.
        /// </summary>
        private void unlockStages()
        {
            int[] stages = { 4, 5, 6 };

            foreach (var stage in stages) {
                string colorName = Properties.ToStageColorName(stage);
                string btnName = "Button_" + colorName;
                var btn = GameObject.Find(btnName);

                // 「木」の子供から錠前画像を探す
                var img = btn.transform.Find("Image_IconLock");
                if (img != null) {
                    UnityEngine.Object.Destroy(img.gameObject); // 木の錠前画像を消す
                    
                    // グレーの星をつける
                    var grayStar = Utils.GetPrefabWithCache("Prefabs/Top/Image_IconNullStar");
                    // The star is created at the prefab's stored position. SetParent with
                    // worldPositionStays false keeps that value as its local position, so the star
                    // sits at the same offset inside every button.
                    var star = UnityEngine.Object.Instantiate(grayStar, grayStar.transform.position, Quaternion.identity);
                    star.transform.SetParent(btn.transform, false);
                }
            }
        }
    }
}

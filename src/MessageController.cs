/*
 * Shows a message dialog for the static TextLabel key, which by default is the version-up review
 * prompt. Start writes the key into the text, sets its height, localizes, and hides the review
 * button once review.finished is stored. Close and Review both unload the Message scene and run
 * the static Callback once before clearing it. Review also records the review as done and opens an
 * external page with Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PreviewLabs;
using Belravio;
using Belravio.Audio;

public class MessageController : MonoBehaviour
{
    public static string TextLabel = "versionup_review_message";
    public static System.Action Callback = null; // ダイアログを消したときに何か処理したい場合

    void Start()
    {
        GameObject messageText = GameObject.Find("Text_Message");
        messageText.GetComponent<Text>().text = TextLabel;

        // The review prompt sits at y 60 and every other message at y 40; the check compares the
        // raw key, before localization.
        if (TextLabel == "versionup_review_message") {
            messageText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 60.0f);
        } else {
            messageText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 40.0f);
        }

        // localize
        LocalizeText.ReplaceText();
        
        // レビュー完了済みなら、ボタンを無効にする
        if (PreviewLabs.PlayerPrefs.GetBool("review.finished", false)) {
            // Only runs when the preference already says the review was done.
            disableReviewButton();
        }
    }

    public void Close()
    {
        AudioManager.Instance.PlaySE(SE.se_select);
        SceneManager.UnloadSceneAsync("Message"); // ダイアログ閉じる

        if (Callback != null) {
            Callback();
            // Cleared after running, so a Callback fires at most once and never for a later
            // message.
            Callback = null;
        }
    }

    public void Review()
    {
        SceneManager.UnloadSceneAsync("Message"); // ダイアログ閉じる

        PreviewLabs.PlayerPrefs.SetBool("review.finished", true);   // 完了したことを記録
        // A counter of -1 is stored along with the finished flag.
        PreviewLabs.PlayerPrefs.SetInt("versionup_review_message_counter", -1);   // カウンターもリセットしてレビューダイアログが出ないようにする

        if (Callback != null) {
            Callback();
            Callback = null;
        }
            
        // 開く
        Application.OpenURL("https://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER");
    }

    // ボタンを押したくないので消す。ダイアログも間延びしてるので詰める
    private void disableReviewButton()
    {
        GameObject.Find("Button_Review").SetActive(false);
        RectTransform trans = GameObject.Find("Button_Close").GetComponent<RectTransform>();
        // The Close button keeps its y, moves to x 0 and becomes 360 by 120, so it is centered on
        // its own.
        trans.anchoredPosition = new Vector2(0.0f, trans.anchoredPosition.y);
        trans.sizeDelta = new Vector2(360, 120);
    }
}

/*
 * Shows the alert text looked up from the static TextLabel key, which callers set before loading
 * the Alert scene; Close plays a sound and unloads it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Belravio;
using Belravio.Audio;

public class AlertController : MonoBehaviour
{
    [SerializeField] Text text;

    /// <summary>
    /// Static, so it still holds the last key set when the next alert opens.
    /// </summary>
    public static string TextLabel = string.Empty;

    void Start()
    {
        text.text = LocalizeText.getText(TextLabel).text;
    }

    public void Close()
    {
        AudioManager.Instance.PlaySE(SE.se_select);
        SceneManager.UnloadSceneAsync("Alert");
    }
}

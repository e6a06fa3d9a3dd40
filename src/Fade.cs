using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Fades the screen to black and back on one full-screen overlay that lives through scene loads.
/// The overlay is active only while it is not fully clear.
/// </summary>
public class Fade : MonoBehaviour
{
    private const float duration = 0.3f;
    private static Fade instance;

    private Image image;
    private float alpha;
    private float target;
    private Action<Fade> onFadeOutComplete;

    /// <summary>
    /// Starts a fade to black.
    /// </summary>
    public static Fade Out()
    {
        if (instance == null) {
            var go = new GameObject("Fade");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<Fade>();
            instance.image = go.AddComponent<Image>();
            instance.image.color = new Color(0, 0, 0, 0);
        }
        instance.target = 1;
        instance.gameObject.SetActive(true);
        return instance;
    }

    /// <summary>
    /// Out, load the scene when black, then In.
    /// </summary>
    public static void LoadScene(string sceneName)
    {
        Out().AddOnFadeOutComplete((fade) => {
            SceneManager.LoadScene(sceneName);
            fade.In();
        });
    }

    /// <summary>
    /// Runs the callback once the fade-out ends (at once if it has).
    /// </summary>
    public Fade AddOnFadeOutComplete(Action<Fade> callback)
    {
        if (target == 1 && alpha >= 1)
            callback(this);
        else
            onFadeOutComplete += callback;
        return this;
    }

    /// <summary>
    /// Fades back to clear.
    /// </summary>
    public Fade In()
    {
        target = 0;
        return this;
    }

    void Update()
    {
        var step = Time.deltaTime / duration;
        alpha = target > alpha ? Mathf.Min(alpha + step, target) : Mathf.Max(alpha - step, target);
        image.color = new Color(0, 0, 0, alpha);

        if (target == 1 && alpha >= 1 && onFadeOutComplete != null) {
            var callback = onFadeOutComplete;
            onFadeOutComplete = null;
            callback(this);
        } else if (target == 0 && alpha <= 0) {
            gameObject.SetActive(false);
        }
    }
}

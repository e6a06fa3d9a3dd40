using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers shared by the scenes.
/// </summary>
public static class Utils
{
    private static Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();
    private static GameObject loading;

    /// <summary>
    /// The pointer in world units, on the z = 0 plane.
    /// </summary>
    public static Vector3 GetMousePosition()
    {
        var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        return new Vector3(position.x, position.y, 0);
    }

    /// <summary>
    /// The rect of the given size centred on center.
    /// </summary>
    public static Rect GetRect(Vector2 center, Vector2 size)
    {
        return new Rect(center.x - size.x * 0.5f, center.y - size.y * 0.5f, size.x, size.y);
    }

    /// <summary>
    /// Moves every sprite under the transform (itself included) to the sorting layer.
    /// </summary>
    public static void SetSortingLayer(Transform transform, string layer)
    {
        foreach (var renderer in transform.gameObject.GetComponentsInChildren<SpriteRenderer>())
            renderer.sortingLayerName = layer;
    }

    /// <summary>
    /// Fisher-Yates shuffle in place.
    /// </summary>
    public static void Shuffle<T>(List<T> list)
    {
        for (var i = list.Count - 1; i > 0; i--) {
            var j = Random.Range(0, i + 1);
            var tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
    }

    /// <summary>
    /// The stage's colour (stage 1-18) from Properties.BlockColors.
    /// </summary>
    public static Color GetColor(int stage)
    {
        var rgb = Properties.BlockColors[stage - 1];
        return new Color(rgb[0] / 255f, rgb[1] / 255f, rgb[2] / 255f);
    }

    /// <summary>
    /// The first count stage colours (at most all of them), shuffled when asked.
    /// </summary>
    public static List<Color> GetColorList(int count, bool isShuffle)
    {
        var list = Enumerable.Range(1, Mathf.Min(count, Properties.BlockColors.Length)).Select(GetColor).ToList();
        if (isShuffle) Shuffle(list);
        return list;
    }

    /// <summary>
    /// Resources.Load once per path.
    /// </summary>
    public static GameObject GetPrefabWithCache(string path)
    {
        GameObject prefab;
        if (!prefabCache.TryGetValue(path, out prefab)) {
            prefab = Resources.Load<GameObject>(path);
            prefabCache[path] = prefab;
        }
        return prefab;
    }

    /// <summary>
    /// A dimmed overlay with the Indicator spinner, kept through scene loads until HideLoading.
    /// </summary>
    public static void ShowLoading()
    {
        if (loading != null) return;
        loading = new GameObject("Loading");
        loading.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
        var spinner = new GameObject("Indicator");
        spinner.AddComponent<Image>();
        spinner.AddComponent<Indicator>();
        spinner.transform.SetParent(loading.transform, false);
        Object.DontDestroyOnLoad(loading);
    }

    public static void HideLoading()
    {
        if (loading != null) Object.Destroy(loading);
        loading = null;
    }
}

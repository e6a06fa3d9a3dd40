/*
 * Shows or hides every object tagged DebugMenu. The static flag keeps the choice, so a menu that
 * starts later turns itself off in Start when the flag is false.
 */
using UnityEngine;

public class DebugMenu : MonoBehaviour {
    private static bool showDebugMenu = true;
    // Use this for initialization
    void Start () {
        if (showDebugMenu == false)
        {
            this.gameObject.SetActive(false);
        }
	}

    public static void SetDebugMenu(bool show)
    {
        showDebugMenu = show;
        GameObject[] debug_menus = GameObject.FindGameObjectsWithTag("DebugMenu");
        foreach(var debug_menu in debug_menus)
        {
            debug_menu.SetActive(show);
        }
    }
}

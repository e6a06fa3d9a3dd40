/*
 * Destroys this badge's GameObject once the boolean pref named by DataKey is true; UpdateBadges
 * rechecks every BadgeIcon it finds in the scene.
 */
using UnityEngine;

public class BadgeIcon : MonoBehaviour {

	public string DataKey;

	void Awake()
	{
		UpdateIcon ();
	}

	public void UpdateIcon()
	{
		if (DataKey.Length == 0) return;
		
		if (PreviewLabs.PlayerPrefs.GetBool (DataKey)) {
			Destroy (gameObject);
		}
	}

	// 外からプロパティが変わった時などに呼び出してください
	public static void UpdateBadges()
	{
		BadgeIcon[] badges = GameObject.FindObjectsOfType<BadgeIcon>();
		foreach (BadgeIcon badge in badges) {
			badge.UpdateIcon ();
		}
	}
}

/*
 * Shows one app entry. SetData sets the label and color and starts an icon download that retries
 * every five seconds until it succeeds. OpenUrl opens the stored link, and OnDestroy frees the
 * downloaded texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class AppButton : MonoBehaviour {
	[SerializeField]
	private RawImage iconImage;
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Image buttonImage;
	[SerializeField]
	private RectTransform rectTransform;
	private string url;

	/// <summary>
	/// The icon texture is made at runtime by the download, so it is destroyed together with the
	/// button.
	/// </summary>
	void OnDestroy() {
		if (iconImage != null && iconImage.texture != null) {
			Destroy(iconImage.texture);
		}
	}

	public void SetData(string name, string icon, string url, Color color) {
		this.url = url;
		nameText.text = name;
		buttonImage.color = color;
		var iconUrl = "https://assets.example/app_icons/android/" + icon;
		StartCoroutine(downloadIconImage(iconUrl));
	}

	public void OpenUrl() {
		if (string.IsNullOrEmpty(url)) return;
		Application.OpenURL(url);
	}

	private System.Collections.IEnumerator downloadIconImage(string iconUrl) {
		var loading = true;
		while (loading) {
			var www = new WWW(iconUrl);
			yield return new WaitUntil(() => www.isDone);
			if (string.IsNullOrEmpty(www.error)) {
				iconImage.texture = www.textureNonReadable;
				loading = false;
			} else {
				// A failed request waits five seconds and then tries again, with no limit on
				// attempts.
				yield return new WaitForSeconds(5f);
			}
			www.Dispose();
		}
	}
}

/*
 * Shows one recommended app. SetRecommendApp stores the AppInfo, fills the title and subtitle,
 * tints the button from Properties.BlockColors and starts loading the icon, which stays hidden
 * until its texture arrives. The click listener added in Start opens the store URL of whichever
 * AppInfo is stored at click time, so it does nothing before SetRecommendApp runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace RecommendApp
{
    public class RecommendAppRow : MonoBehaviour
    {
        [SerializeField]
        Button button;

        [SerializeField]
        Text titleText;

        [SerializeField]
        Text subTitleText;

        [SerializeField]
        Image iconImage;

        AppInfo appInfo;

        void Start()
        {
            if (button != null)
            {
                button.onClick.AddListener(() => {
                    if (appInfo != null)
                    {
                        Application.OpenURL(appInfo.store_url_text);
                    }
                });
            }
        }

        public void SetRecommendApp(AppInfo appInfo, int idx)
        {
            this.appInfo = appInfo;

            if (titleText != null)
            {
                titleText.text = appInfo.title;
            }

            if (subTitleText != null)
            {
                subTitleText.text = appInfo.sub_title_text;
            }

            if (iconImage != null)
            {
                // The icon is hidden first so an empty image does not show before loadIconImage
                // succeeds.
                iconImage.gameObject.SetActive(false);
                StartCoroutine(loadIconImage(appInfo.icon_url_text));
            }

            // The colours repeat when there are more rows than Properties.BlockColors; each entry
            // is read as three 0–255 channels, e.g. {255,128,0} gives (1, 0.5, 0).
            int[] rgb = Properties.BlockColors[idx % Properties.BlockColors.Length];
            button.image.color = new Color(rgb[0] / 255f, rgb[1] / 255f, rgb[2] / 255f);
        }

        /// <summary>
        /// There is no retry limit: it waits one second after each failed or non-200 response. On
        /// success it shows the icon and wraps the whole texture in a sprite with a bottom-left
        /// pivot at 1 pixel per unit.
        /// </summary>
        IEnumerator loadIconImage(string iconImageUrl)
        {
            bool isContinuation = true;

            while (isContinuation)
            {
                UnityWebRequest request = UnityWebRequest.Get(iconImageUrl);
                // A new texture handler goes with each new request, because both are disposed at
                // the end of every pass.
                DownloadHandlerTexture downloadTexture = new DownloadHandlerTexture();

                request.downloadHandler = downloadTexture;
                yield return request.Send();

                if (request.isHttpError || request.isNetworkError || request.responseCode != 200)
                {
                    yield return new WaitForSeconds(1f);
                }
                else 
                {
                    iconImage.gameObject.SetActive(true);

                    Texture2D tex = downloadTexture.texture;
                    iconImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero, 1);
            
                    isContinuation = false;
                }
                request.Dispose();
            }
        }
    }
}

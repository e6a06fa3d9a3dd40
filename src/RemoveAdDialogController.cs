/*
 * Offers the purchase that removes ads. Start appends the localized store price to the button
 * label when the product's metadata is available. OK shows a loading overlay and starts the
 * purchase. On success, the callback stores remove_ad, saves the prefs and disables banner and
 * interstitial ads; on failure, it opens the Alert scene with purchase_failed. Either way, and for
 * any other result, it hides the overlay and unloads this dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Belravio;
using Belravio.Audio;

public class RemoveAdDialogController : MonoBehaviour
{
    [SerializeField] Text removeAdButtonText;

    void Start()
    {
        // ボタンのネイティブ通貨表示
        var metadata = IAPManager.Instance.GetMetadata(IAPProduct.RemoveAd);
        // Without metadata the label keeps its scene text and shows no price.
        if (metadata != null) {
            removeAdButtonText.text += " (" + metadata.LocalizedPriceString + ")";
        }
    }

    public void OK()
    {
        AudioManager.Instance.PlaySE(SE.se_select);
        Utils.ShowLoading();
        IAPManager.Instance.Purchase(IAPProduct.RemoveAd, (product, result) => {
            if (result == IAPResult.Succeed) {
                PreviewLabs.PlayerPrefs.SetBool("remove_ad", true);
                PreviewLabs.PlayerPrefs.Save();
                AdManager.Instance.DisableAds(new AdType[] { AdType.BannerView, AdType.Interstitial });
            } else if (result == IAPResult.Failed) {
                // Set before the Alert scene loads, because AlertController reads it in Start.
                AlertController.TextLabel = "purchase_failed";
                SceneManager.LoadScene("Alert", LoadSceneMode.Additive);
            }
            // Runs for every result, so the overlay never stays up after the store answers.
            Utils.HideLoading();
            SceneManager.UnloadSceneAsync("RemoveAdDialog");
            
        });
    }

    public void Cancel()
    {
        AudioManager.Instance.PlaySE(SE.se_select);
        SceneManager.UnloadSceneAsync("RemoveAdDialog");
    }
}

/*
 * Handles completed purchases. RemoveAd saves the remove_ad flag and turns off banner and
 * interstitial ads; every other product simply reports success.
 */
using Belravio;
using UnityEngine.Purchasing;

public class IAPCallback : UnityIAPCallback
{
	public bool OnPurchasedProcess(IAPProduct product, PurchaseEventArgs e)
	{
		try
		{
			switch (product)
			{
				case IAPProduct.RemoveAd:
					PreviewLabs.PlayerPrefs.SetBool("remove_ad", true);
					PreviewLabs.PlayerPrefs.Save();
					ManagerBase<AdManager>.Instance.DisableAds(AdType.BannerView, AdType.Interstitial);
					break;
			}

			return true;
		}
		catch
		{
			// Any exception from saving prefs or disabling ads turns into a false result.
			return false;
		}
	}
}

/*
 * Adapts AdColony video ads to AdMovieImpl, with subclasses supplying the version, app id and
 * zone. The callback is stored only once a video has started, and the finish event reports
 * Finished or Skipped to it once.
 */
using UnityEngine;
using System;

public abstract class AdColonyBase : AdMovieImpl {

    public AdColonyBase() {
        // 新バージョン対応
        AdColony.Configure(getVersion(), getId(), new string[] { getZoneId() });

        AdColony.OnVideoFinished += shown =>
        {
            if (callback != null)
            {
                // 失敗した場合はスキップと同じ。shownはfalseになる。
                AdManager.MovieResult adResult = shown ? AdManager.MovieResult.Finished : AdManager.MovieResult.Skipped;

                callback(adResult);
                // Cleared so that a later finish event calls nothing.
                callback = null;
            }
        };
    }

    private Action<AdManager.MovieResult> callback;
	public void ShowMovie(Action<AdManager.MovieResult> callback)
	{
        // Both refusal paths answer NotReady immediately without storing the callback.
        if (!AdColony.IsVideoAvailable(getZoneId()))
        {
            callback(AdManager.MovieResult.NotReady);
            return;
        }
        if (!AdColony.ShowVideoAd(getZoneId()))
        {
            callback(AdManager.MovieResult.NotReady);
            return;
        }
        this.callback = callback;
	}

    protected abstract string getVersion();
    protected abstract string getId();
    protected abstract string getZoneId();

}

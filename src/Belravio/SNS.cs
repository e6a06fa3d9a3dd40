/*
 * Posts to Twitter or Facebook through static methods on an Android Java plugin class and reports
 * the outcome through a callback. Each Post method first creates a new GameObject carrying an SNS
 * component that holds the completion action, then calls the plugin. CompletePost maps a result
 * string to SNSResult, invokes the action and destroys its own object.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

namespace Belravio
{
	public class SNS : MonoBehaviour
	{
		private const string JavaClassName = "jp.co.belravio.sns.SNSPlugin";

		/// <summary>
		/// Tweet画像なしのとき
		/// </summary>
		/// <param name="message">Tweetメッセージ</param>
		/// <param name="url">URL</param>
		[DllImport ("__Internal")]
		private static extern void _renrilio_postTwitter (string message, string url);

		/// <summary>
		/// Tweet画像ありのとき
		/// </summary>
		/// <param name="fileName">Tweet画像ファイル名</param>
		/// <param name="message">Tweetメッセージ</param>
		/// <param name="url">URL</param>
		[DllImport ("__Internal")]
		private static extern void _renrilio_postTwitterImage (string fileName, string message, string url);

		/// <summary>
		/// Facebook共有
		/// </summary>
		/// <param name="message">Facebookメッセージ</param>
		/// <param name="url">URL</param>
		[DllImport ("__Internal")]
		private static extern void _renrilio_postFacebook (string message, string url);

		/// <summary> シェア後に終わる処理 </summary>
		private Action<SNSResult> CompleteAction { get; set; }

		/// <summary>
		/// Twitterに投稿する
		/// </summary>
		/// <param name="message">投稿する文章</param>
		/// <param name="url">投稿するURL</param>
		/// <param name="completeAction">シェア後に終わる処理</param>
		public static void PostTwitter (string message, string url, Action<SNSResult> completeAction = null)
		{
			// The callback object is created before the plugin call, so it exists by the time the
			// plugin runs.
			CreateCallbackObject (completeAction);
			
			// The using block disposes the Java class reference after the single static call.
			using (var pluginClass = new AndroidJavaClass (JavaClassName)) {
				pluginClass.CallStatic ("postTwitter", message, url);
			}
		}
		
		public static void PostTwitterImage (string fileName, string message, string url, string progressMessage, Action<SNSResult> completeAction = null)
		{
			CreateCallbackObject (completeAction);

			using (var pluginClass = new AndroidJavaClass (JavaClassName)) {
				// Arguments go to the plugin in the order fileName, message, url, progressMessage.
				pluginClass.CallStatic ("postTwitterImage", fileName, message, url, progressMessage);
			}
		}
		
		/// <summary>
		/// Facebookに投稿する
		/// </summary>
		/// <param name="message">投稿する文章</param>
		/// <param name="url">投稿するURL</param>
		/// <param name="completeAction">シェア後に終わる処理</param>
		public static void PostFacebook (string message, string url, Action<SNSResult> completeAction = null)
		{
			CreateCallbackObject (completeAction);
			
			using (var pluginClass = new AndroidJavaClass (JavaClassName)) {
				pluginClass.CallStatic ("postFacebook", url);
			}
		}
		
		private static void CreateCallbackObject (Action<SNSResult> completeAction)
		{
			// Every post makes its own object under this same name, so several can exist at once
			// until CompletePost destroys each one.
			var gameObject = new GameObject ("BelravioSNSCallBack");
            var script = gameObject.AddComponent<SNS>();
			script.CompleteAction = completeAction;
		}
		
		/// <summary>
		/// Results 0 to 3 map to Done, Cancelled, NotAccount and NoIntentApp. Any other string, or
		/// a null action, calls nothing, but the object is destroyed either way.
		/// </summary>
		private void CompletePost (string result)
		{
			if (CompleteAction != null) {
                if ("0".Equals(result)) {
                    CompleteAction(SNSResult.Done);
                } else if ("1".Equals(result)) {
                    CompleteAction(SNSResult.Cancelled);
                } else if ("2".Equals(result)) {
	                CompleteAction(SNSResult.NotAccount);
	            } else if ("3".Equals(result)) {
	                CompleteAction(SNSResult.NoIntentApp);
	            }
			}
			
			Destroy (gameObject);
		}
	}
}

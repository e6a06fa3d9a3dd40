/*
 * Downloads a JSON list of recommended apps, retrying every second until a 200 response parses. It
 * then instantiates one row prefab per app under the scroll view content, skipping the app whose
 * id equals excludeAppId, and hides the loading indicator. Start checks the row prefab and content
 * references before it starts the coroutine. Each row that is built gets a running index, which
 * RecommendAppRow uses to pick its colour.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.Networking;

namespace RecommendApp
{
    public class RecommendAppList : MonoBehaviour
    {
        const string jsonUrl = "https://cdn.example/recommend_apps/recommend-apps.json";

        [SerializeField]
        GameObject recommendAppRowPrefab;

        [SerializeField]
        GameObject scrollViewContent;

        [SerializeField]
        GameObject loading;

        [SerializeField]
        string excludeAppId;

        void Start()
        {
            if (recommendAppRowPrefab == null)
            {
                Debug.LogWarning("recommendAppRowPrefab is null");
                return;
            }

            if (scrollViewContent == null)
            {
                Debug.LogWarning("scrollViewContent is null");
                return;
            }

            StartCoroutine(loadRecommendApps());
        }

        /// <summary>
        /// There is no retry limit. A network or HTTP error, a non-200 code, or an exception while
        /// parsing or building rows leaves isContinuation true, so a new request is made and sent
        /// again after one second.
        /// </summary>
        IEnumerator loadRecommendApps()
        {
            bool isContinuation = true;

            while (isContinuation)
            {
                UnityWebRequest request = UnityWebRequest.Get(jsonUrl);
                yield return request.Send();

                if (!request.isHttpError && !request.isNetworkError && request.responseCode == 200)
                {
                    string json = request.downloadHandler.text;

                    try
                    {
                        RecommendInfo recommendInfo = JsonUtility.FromJson<RecommendInfo>(json);
                        setRecommendInfo(recommendInfo);
                        isContinuation = false;
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
                // Runs on every pass, whether it succeeded or not, because each loop creates a new
                // request.
                request.Dispose();

                if (isContinuation)
                {
                    yield return new WaitForSeconds(1f);
                }
            }

            // Reached only after a successful load; the loading object is optional and may be left
            // unset.
            if (loading != null)
            {
                loading.SetActive(false);
            }
        }

        void setRecommendInfo(RecommendInfo recommendInfo)
        {
            // Only rows that are actually configured advance blockIndex, so excluded apps and
            // prefabs without RecommendAppRow use no colour. For example, if the second of three
            // apps is excluded, the third gets index 1.
            int blockIndex = 0;

            foreach (var appInfo in recommendInfo.app_info)
            {
                if (appInfo.id == excludeAppId)
                    continue;

                GameObject row = Instantiate(recommendAppRowPrefab);
                RecommendAppRow recommendRow = row.GetComponent<RecommendAppRow>();

                if (recommendRow == null)
                {
                    Debug.LogWarning("RecommendAppRow is not attached to prefab.");
                    continue;
                }

                // The index selects an entry in Properties.BlockColors, from the first again when
                // more apps are shown than there are colours.
                recommendRow.SetRecommendApp(appInfo, blockIndex++);

                // SetParent keeps the world transform here, so the next line resets the local
                // scale that it adjusted.
                row.transform.SetParent(scrollViewContent.transform);
                row.transform.localScale = Vector2.one;
            }
        }
    }
}

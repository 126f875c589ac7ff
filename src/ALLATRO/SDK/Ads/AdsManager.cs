/*
 * Fetches a batch of ads from an HTTP server, fills a row of on-screen ad item views with them,
 * and reports viewing time and clicks back to the same server. Start sets the host address once.
 * After that, LoadAds or ShowAd send a GET whose callback parses the JSON list and passes it to
 * TakeAdsData. ShowAd opens the panel at once when a batch is cached; otherwise it starts a load,
 * and the panel opens when the data arrives. While an ad is showing, Update adds up milliseconds,
 * and CloseAds sends that total with the shown ad log IDs before clearing all state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BestHTTP;
using ALLATRO.SDK.Ads.Responses;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ALLATRO.SDK.Ads
{
    /// <summary>
    /// Abstract, so a subclass supplies the scene component. LoadAds is virtual, and GetAd, GetUrl
    /// and the state fields are protected so the subclass can drive the same flow.
    /// </summary>
    public abstract class AdsManager : MonoBehaviour
    {
        private const string pathGetAds = "ads/get/";
        private const string pathSetLog = "ads/setlog/";

        public GameObject panelAds;
        public GameObject panelLoading;
        public Image loadingIndicator;
        public List<ItemAdsBase> listItemAds = new List<ItemAdsBase>();
        public bool isSandbox;
        /// <summary>
        /// Sent to the server as the limit query value. Only the first listItemAds.Count ads
        /// returned are ever displayed.
        /// </summary>
        public int numOfAds = 1;
        public string apiKey = string.Empty;
        public string passwordConfig = string.Empty;
        public string serverAddress = "http://192.168.117.99:8082/";
        /// <summary>
        /// Lowercased into the request path, giving ads/get/&lt;value&gt;/.
        /// </summary>
        public AdsEnums.ShowType showType;
        protected bool isAdsLoading;
        protected bool isAdsShowing;
        /// <summary>
        /// Milliseconds. ShowAd resets it and Update adds to it each frame while an ad is showing.
        /// </summary>
        protected int viewTime;
        protected List<AdsData> cacheListMultiAds = new List<AdsData>();
        /// <summary>
        /// AdLogId of each displayed ad that has not been clicked yet. ClickAds removes an ID so
        /// each ad's click is logged only once.
        /// </summary>
        protected List<string> listAdsID = new List<string>();

        private string secretAddressReal = "+M+IuDNNjJMVAcjfrxqdtOXYVgfSejnGcTE1dT+1kcI=;03c02e5e15b589838f64c5ae4f7d3f4c";
        private string secretAddressSandbox = "e+wWMk4oIxY0L2Vh+0+iJvGMQRK8wLQGZJeE9Hqwl5w=;ee391999c9abf0bac483f5fadff3aec4";
        /// <summary>
        /// Prefix of every request URL. Start sets it, so requests should not be made before Start
        /// has run.
        /// </summary>
        private string hostAddress = string.Empty;

        /// <summary>
        /// Static, so one image cache is shared by every manager instance.
        /// </summary>
        public static AdsCacheImage cacheImage = new AdsCacheImage();
        public OnGetAdsSuccessListener onGetAdsSuccessListener { get; set; }
        public OnGetAdsErrorListener onGetAdsErrorListener { get; set; }

        private void Start()
        {
            GetUrl(passwordConfig, isSandbox);
        }

        protected void Update()
        {
            if (isAdsShowing)
            {
                // Time.deltaTime is in seconds and the cast truncates each frame. At 60 fps,
                // 0.0167 s becomes 16.7 and adds 16 ms.
                viewTime += (int)(Time.deltaTime * 1000);
            }
        }

        public bool IsAdLoading()
        {
            return isAdsLoading;
        }

        public bool IsAdShowing()
        {
            return isAdsShowing;
        }

        public void CloseAds()
        {
            // Logged before ResetAds because the reset clears listAdsID and viewTime is no longer
            // counted.
            SendLogViewAd(viewTime, listAdsID, false);
            ResetAds();
        }

        public virtual void LoadAds()
        {
            // Prevents a second request while one is in flight. The callback or ResetAds clears
            // the flag.
            if (isAdsLoading)
            {
                return;
            }

            GetAd(numOfAds);
        }

        public void ShowAd()
        {
            panelLoading.SetActive(true);
            loadingIndicator.gameObject.SetActive(true);
            // The loading panel is already active here, so a repeated call while an ad is showing
            // only re-activates it.
            if (isAdsShowing)
            {
                return;
            }

            isAdsShowing = true;
            viewTime = 0;

            // With a cached batch, IDs are rebuilt for min(listItemAds.Count, batch size) ads, the
            // same count TakeAdsData displays. For example, 3 views and 5 ads give 3 IDs.
            if (cacheListMultiAds != null && cacheListMultiAds.Count > 0)
            {
                listAdsID.Clear();
                for (int i = 0; i < listItemAds.Count && i < cacheListMultiAds.Count; i++)
                {
                    listAdsID.Add(cacheListMultiAds[i].AdLogId);
                }
                panelAds.SetActive(true);
                loadingIndicator.gameObject.SetActive(false);
            }
            else
            {
                // isAdsShowing is already true, so TakeAdsData opens the panel once the data
                // arrives.
                LoadAds();
            }
        }

        public void ClickAds(string id)
        {
            // The click log carries the viewing time so far. A second click on the same ID is
            // ignored because it was removed.
            if (listAdsID.Contains(id))
            {
                SendLogViewAd(viewTime, new List<string>() { id }, true);
                listAdsID.Remove(id);
            }
        }

        /// <summary>
        /// Returns the manager to idle. It runs on close and on every failure path.
        /// </summary>
        private void ResetAds()
        {
            isAdsShowing = false;
            isAdsLoading = false;
            panelAds.SetActive(false);
            cacheListMultiAds.Clear();
            listAdsID.Clear();
            panelLoading.SetActive(false);
        }

        private void TakeAdsData(List<AdsData> adsData)
        {
            // Null or empty data is no ad, as an empty reply is: the panel closes and 444 is reported.
            if (adsData == null || adsData.Count == 0)
            {
                ResetAds();
                if (onGetAdsErrorListener != null)
                {
                    onGetAdsErrorListener(444, "No ad", null);
                }
                return;
            }

            listAdsID.Clear();
            // Keeps the list itself, which the success listener then receives.
            cacheListMultiAds = adsData;
            for (int i = 0; i < listItemAds.Count; i++)
            {
                if (i < cacheListMultiAds.Count)
                {
                    AdsData newData = cacheListMultiAds[i];
                    listAdsID.Add(cacheListMultiAds[i].AdLogId);
                    listItemAds[i].gameObject.SetActive(true);
                    listItemAds[i].SetAds(newData, this);
                    listItemAds[i].gameObject.SetActive(true);
                }
                else
                {
                    listItemAds[i].gameObject.SetActive(false);
                }
            }

            if (onGetAdsSuccessListener != null)
            {
                onGetAdsSuccessListener(cacheListMultiAds);
            }

            // A plain LoadAds only preloads. The panel opens only if ShowAd already asked for it.
            if (isAdsShowing)
            {
                panelAds.SetActive(true);
            }
        }

        // GET
        protected void GetAd(int limit)
        {
            try
            {
                // Example: hostAddress + "ads/get/" + showType + "/?orientation=1&os=" + GetOS() +
                // "&limit=3".
                StringBuilder urlStringBuilder = new StringBuilder();
                urlStringBuilder.Append(hostAddress);
                urlStringBuilder.Append(pathGetAds);
                urlStringBuilder.Append(showType.ToString().ToLower());
                urlStringBuilder.Append("/");
                urlStringBuilder.Append("?orientation=" + GetOrientation().ToString());
                urlStringBuilder.Append("&os=" + GetOS().ToString());
                urlStringBuilder.Append("&limit=" + limit.ToString());

                isAdsLoading = true;
                HTTPRequest r = new HTTPRequest(new Uri(urlStringBuilder.ToString()), HTTPMethods.Get, GetAdCallback);
                // Allows 10 seconds to connect and 20 seconds for the whole request.
                r.ConnectTimeout = TimeSpan.FromSeconds(10);
                r.Timeout = TimeSpan.FromSeconds(20);
                r.AddHeader("Content-Type", "application/x-www-form-urlencoded");
                r.AddHeader("Api-Key", apiKey);
                r.Send();
            }
            catch (System.Exception exception)
            {
                Debug.Log("Exception " + exception);
            }
        }

        private void SendLogViewAd(int viewingTime, List<string> listId, bool isClick)
        {
            // Sent without a callback, so the result of the log request is not examined.
            var request = new HTTPRequest(new Uri(hostAddress + pathSetLog), HTTPMethods.Post);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddField("viewTime", viewingTime.ToString());
            // IDs are sent comma-joined, for example "a,b", and isClick is sent as "True" or
            // "False".
            request.AddField("sListid", string.Join(",", listId.ToArray()));
            request.AddField("isClick", isClick.ToString());
            request.Send();
        }

        private void GetAdCallback(HTTPRequest req, HTTPResponse resp)
        {
            // Cleared first so that any outcome allows another load.
            isAdsLoading = false;
            if (resp == null)
            {
                // No response object at all, as after a timeout or a connection failure. A main
                // menu dialog is shown and code 0 is reported.
                MainMenu.Instance.mainMenuDialog.ShowDialog(DataLoader.responseMessage[ResponseCode.RESPONSE_NULL.ToString()], DialogAction.STAY, true);
                ResetAds();
                if (onGetAdsErrorListener != null)
                {
                    onGetAdsErrorListener(0, "No response", null);
                }
            }
            else if (resp.IsSuccess)
            {
                // A successful but empty body counts as no ad, matching the 444 report in
                // TakeAdsData.
                if (string.IsNullOrEmpty(resp.DataAsText))
                {
                    ResetAds();
                    if (onGetAdsErrorListener != null)
                    {
                        onGetAdsErrorListener(444, "No ad", null);
                    }
                }
                else
                {
                    // This local hides the field of the same name; TakeAdsData is what stores the
                    // list in the field. A body of "null" deserializes to null and ends in the 444
                    // path.
                    List<AdsData> cacheListMultiAds = JsonConvert.DeserializeObject<List<AdsData>>(resp.DataAsText);
                    TakeAdsData(cacheListMultiAds);
                    loadingIndicator.gameObject.SetActive(false);
                }
            }
            else
            {
                // Any non-success status passes the status code, message and body on to the
                // listener.
                ResetAds();
                if (onGetAdsErrorListener != null)
                {
                    onGetAdsErrorListener(resp.StatusCode, resp.Message, resp.DataAsText);
                }
            }
        }

        /// <summary>
        /// Maps portrait to 0 and landscape to 1. Any other reported orientation also gives 0.
        /// </summary>
        private int GetOrientation()
        {
            int orientation = 0;
            if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
            {
                orientation = 0;
            }

            if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                orientation = 1;
            }

            return orientation;
        }

        private int GetOS()
        {
            int os = 0;
            os = 1;
            return os;
        }

        protected void GetUrl(string password, bool isSandbox = false)
        {
            com.dev.util.SecurityHelper.DataEncryption dataEncryption = new com.dev.util.SecurityHelper.DataEncryption(password, password);
            if (isSandbox)
            {
                hostAddress = dataEncryption.Decrypt(secretAddressSandbox);
            }
            else
            {
                hostAddress = dataEncryption.Decrypt(secretAddressReal);
            }
            // Runs after either branch, so hostAddress always ends up equal to serverAddress. That
            // value must end with a slash because paths are appended to it directly.
            hostAddress = serverAddress;
        }
    }
}

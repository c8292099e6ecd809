/*
 * Downloads one DLC bundle, found by bundleName in DLCManager, to its local path and shows
 * progress through UI widgets and UnityEvents. Start gets the URL and target path from DLCManager
 * and creates the directory, so DLCManager's Start must already have built its list. DownloadFile
 * starts a WebClient transfer whose handlers only record progress and set the downloading,
 * finished and cancelled flags. Update turns those flags into UI changes each frame. After a
 * successful download with loadBundle set, a coroutine loads the bundle and FinishLoading unlocks
 * the finish button and fires onBundleLoaded.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DLCSystem
{
    public class DLCDownloader : MonoBehaviour
    {
        [Header("Informations")]
        public string bundleName;
        /// <summary>
        /// One-based pack number: pack 1 reads levelPackInfo[0] when deciding whether to unlock the
        /// finish button.
        /// </summary>
        public int packIndex;
        /// <summary>
        /// When true, Start begins the download without waiting for DownloadFile to be called from
        /// the UI.
        /// </summary>
        public bool onStart;
        /// <summary>
        /// When true, a finished download is loaded as an AssetBundle before the finish button is
        /// unlocked.
        /// </summary>
        public bool loadBundle;

        [Header("Display")]
        public Slider progressBar;
        public Text progressText;
        public Text bytesText;

        [Header("Finish")]
        public Button finishedButton;
        public GameObject downloadButton;
        public GameObject downloadFrame;

        [Header("Events")]
        public UnityEvent onDownloaded;
        public UnityEvent onBundleLoaded;
        public UnityEvent onError;

        private string uri;
        /// <summary>
        /// Percentage from 0 to 100, written by the progress handler and copied to the UI in
        /// Update.
        /// </summary>
        private float progress;
        /// <summary>
        /// Received and total size in kilobytes (bytes divided by 1000), e.g. "1536 / 2048".
        /// </summary>
        private string bytes;

        private bool downloading;
        /// <summary>
        /// Set by the completion handler on both success and cancel; Update handles it once and
        /// clears it.
        /// </summary>
        private bool finished;

        private bool loadingBundle;

        private string savePath;
        private string fileName;

        private DLCContent currentDLC;

        private AssetBundleCreateRequest bundleRequest;

        WebClient client;

        /// <summary>
        /// Set before a cancel so the completion handler and Update treat the end of the transfer
        /// as a cancel, not an error.
        /// </summary>
        private bool cancelled;

        /// <summary>
        /// offButtons are disabled during a download and re-enabled by Open; offLvls are only ever
        /// disabled here.
        /// </summary>
        public Button[] offButtons, offLvls;

        [Header("Options")]
        public bool showBytes = true;

        void Start()
        {
            Debug.Log("DLCDownloader start");

            // Progress values are percentages, so the slider range is forced to 0–100.
            if (progressBar != null && progressBar.maxValue != 100f)
            {
                progressBar.maxValue = 100f;
            }

            if (progressBar != null)
            {
                progressBar.value = 0f;
            }

            // Null when bundleName is not in DLCManager's list; the bundle is then never loaded
            // after the download.
            currentDLC = DLCManager.Instance.FoundDLC(bundleName);

            //dlc url
            uri = DLCManager.Instance.GetDLCUrl(bundleName);

            //full path
            string filePath = DLCManager.Instance.GetDLCPath(bundleName);
            // The DLC path is split so the directory can be created before WebClient writes the
            // file into it.
            fileName        = Path.GetFileName(filePath);
            //save path
            savePath        = Path.GetDirectoryName(filePath);

            //Check directory
            DirectoryInfo dir = new DirectoryInfo(savePath);
            if (!dir.Exists)
            {
                Directory.CreateDirectory(savePath);
            }

            //Auto start download
            if (onStart)
            {
                DownloadFile();
            }
        }

        public void DownloadFile()
        {
            if (downloadButton != null)
            {
                downloadButton.SetActive(false);
            }
            if (downloadFrame != null)
            {
                downloadFrame.SetActive(true);
            }

            cancelled = false;

            // Any earlier client is disposed so repeated downloads do not leave old instances
            // behind.
            if (client != null)
            {
                client.Dispose();
            }
            client = new WebClient();
            // The file goes to the same path that DLCContent.IsDownloaded checks.
            client.DownloadFileAsync(new Uri(uri), savePath + "/" + fileName);
            downloading = true;
            client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
            client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(DownloadFileCompleted);
            // Other buttons stay locked while the transfer runs; Open, called on cancel or error,
            // unlocks offButtons again.
            CloseAll();
        }

        void Update()
        {

            if (downloading)
            {
                if (progressBar != null)
                {
                    progressBar.value = progress;
                } 

                if (progressText != null)
                {
                    progressText.text = progress.ToString() + "% ";
                }

                if (showBytes && bytesText != null)
                {
                    bytesText.text = "Recieved : " + bytes + " kb";
                }
            }



            // finished is cleared in both branches, so this block runs once per ended transfer.
            if (finished)
            {
                if (cancelled)
                {
                    if (bytesText != null)
                    {
                        bytesText.text = "Canceled";
                    }
                    if (progressText != null)
                    {
                        progressText.text = "0 %";
                    }

                    finished = false;
                }
                else
                {
                    // Without bundle loading, the download itself ends the flow. The finish button
                    // unlocks only if the player reached level 5 in this pack, or in a debug
                    // build, and the download widgets are hidden.
                    if (!loadBundle && finishedButton != null && !finishedButton.interactable)
                    {
                        if (PlayerData.levelPackInformation.levelPackInfo[packIndex-1].currentHighestLevel >= 5 || Debug.isDebugBuild)
                        {
                            finishedButton.interactable = true;
                        }

                        if (downloadButton != null)
                        {
                            downloadButton.SetActive(false);
                        }
                        if (downloadFrame != null)
                        {
                            downloadFrame.SetActive(false);
                        }
                    }



                    if (bytesText != null)
                    {
                        bytesText.text = "Recieved : Completed";
                    }
                    if (progressText != null)
                    {
                        progressText.text = "100 %";
                    }

                    finished = false;

                    // IsDownloaded rechecks the file on disk before the bundle is loaded from it.
                    if (loadBundle && currentDLC != null && currentDLC.IsDownloaded)
                    {
                        StartCoroutine(LoadCurrentBundle());
                    }
                }
            }
            // While the bundle loads, the bar shows load progress: 0.42 becomes 42 on the slider
            // and "42% " in the text.
            if (loadingBundle)
            {
                if (progressBar != null)
                {
                    progressBar.value = bundleRequest.progress * 100f;
                }

                if (progressText != null)
                {
                    int p = (int)(bundleRequest.progress * 100f);
                    progressText.text = p.ToString() + "% ";
                }

                if (showBytes && bytesText != null)
                {
                    bytesText.text = "Unpacking...";
                }

                return;
            }
        }

        private void DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // A cancel also ends here; only the flags are set, and Update shows the cancel text.
            if (cancelled)
            {
                Debug.Log("Canceled");
                this.downloading = false;
                this.finished = true;
            }
            else if (e.Error == null)
            {
                Debug.Log("Completed");
                this.downloading = false;
                this.finished = true;
                if (onDownloaded != null)
                {
                    onDownloaded.Invoke();
                }
            }
            else {
                // On failure the partial file is deleted so IsDownloaded does not report it as
                // present, and the download button is shown again for a retry.
                Debug.Log("Download error! Info: " + e.Error.ToString());
                this.downloading = false;
                Open();

                File.Delete(Path.Combine(savePath, fileName));

                if (downloadButton != null)
                {
                    downloadButton.SetActive(true);
                }

                if (onError != null)
                {
                    onError.Invoke();
                }
            }
        }

        void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // The total size can be unknown (zero or less); the percentage then keeps its last
            // value.
            if (e.TotalBytesToReceive > 0)
            {
                // Integer maths on longs: 512 of 2048 bytes gives 51200 / 2048 = 25, so fractions
                // of a percent are dropped.
                this.progress = (e.BytesReceived * 100) / e.TotalBytesToReceive;
            }
            this.bytes = (e.BytesReceived / 1000) + " / " + (e.TotalBytesToReceive / 1000);
        }

        public void CancelDownload()
        {
            // Open re-enables offButtons and returns the menu to the level list; it is called both
            // before and after the cancel is issued.
            Open();

            this.cancelled = true;
            if (client != null)
            {
                client.CancelAsync();
            }

            if (downloadButton != null)
            {
                downloadButton.SetActive(true);
            }

            Open();
        }




        public void Open()
        {
            foreach (Button btn in offButtons)
            {
                btn.interactable = true;
            }

            MenuController.instance.OpenLevels();
        }

        public void CloseAll()
        {
            foreach (Button btn in offButtons)
            {
                btn.interactable = false;
            }

            foreach (Button btn in offLvls)
            {
                btn.interactable = false;
            }
        }

        void OnDisable()
        {
            // Disabling the object cancels any running transfer, so the completion handler reports
            // it as a cancel.
            cancelled = true;
            if (client != null)
            {
                client.CancelAsync();
            }
        }

        IEnumerator LoadCurrentBundle()
        {
            // loadingBundle makes Update show unpacking progress until this request finishes.
            bundleRequest = AssetBundle.LoadFromFileAsync(currentDLC.Path);
            loadingBundle = true;

            //do loading...
            yield return bundleRequest;

            // Storing the bundle on the shared DLCContent makes IsLoaded true for DLCManager too,
            // so its scene loader reuses the bundle without loading it again.
            currentDLC.AssetBundle = bundleRequest.assetBundle;
            // On failure the UI keeps its last values and no event fires.
            if (currentDLC.AssetBundle == null)
            {
                Debug.Log("Failed to load bundle " + currentDLC.Name);
                loadingBundle = false;
                yield break;
            }

            loadingBundle = false;

            FinishLoading();
        }

        void FinishLoading()
        {

            if (progressBar != null)
            {
                progressBar.value = 100f;
            }

            if (progressText != null)
            {
                progressText.text = "100% ";
            }

            if (showBytes && bytesText != null)
            {
                bytesText.text = "Completed!";
            }

            if (finishedButton != null)
            {
                // Same unlock rule as the path without bundle loading: level 5 reached in this
                // pack, or a debug build.
                if (PlayerData.levelPackInformation.levelPackInfo[packIndex - 1].currentHighestLevel >= 5 || Debug.isDebugBuild)
                {
                    finishedButton.interactable = true;
                }
            }

            if (downloadButton != null)
            {
                downloadButton.SetActive(false);
            }
            if (downloadFrame != null)
            {
                downloadFrame.SetActive(false);
            }

            //load level from bundle
            if (onBundleLoaded != null)
            {
                onBundleLoaded.Invoke();
            }
        }

    }
}

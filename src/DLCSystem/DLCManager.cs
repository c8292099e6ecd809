using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DLCSystem
{
    public class DLCManager : MonoBehaviour
    {
        public static DLCManager Instance;

        [SerializeField] private string           dlcUrl;

        [SerializeField] private string           projectName;

        [SerializeField]
        //edytor (AssetBundle -> Build All AssetBundles)
        private bool                              isDebug = true;

        private string                            dlcDir;

        private Dictionary<string, DLCContent>    dlcContent = new Dictionary<string, DLCContent>();




        void Awake()
        {
            Instance = this;
        }



        void Start()
        {
            Debug.Log("DLCManager start");
            dlcDir = Path.Combine(Application.persistentDataPath, "dlc");

            //file with names!
            DLCConfig dlcCfg = Resources.Load<DLCConfig>("dlcConfig");

            if (dlcCfg != null)
            {
                dlcContent.Clear();
                foreach (DLCData data in dlcCfg.dlcList)
                {
                    string path = Path.Combine(dlcDir, data.name); //local path!

                    dlcContent.Add(data.name, new DLCContent(data.name, path));
                }
            }
        }

        public DLCContent FoundDLC(string bundleName)
        {
            DLCContent content;
            if (dlcContent.TryGetValue(bundleName, out content))
            {
                return content;
            }

            return null;
        }

        public bool IsDLCDownloaded(string bundleName)
        {
            DLCContent content = FoundDLC(bundleName);
            if (content == null)
            {
                return false;
            }

            return content.IsDownloaded;
        }

        public bool IsDLCLoaded(string bundleName)
        {
            DLCContent content = FoundDLC(bundleName);
            if (content == null)
            {
                return false;
            }

            return content.IsLoaded;
        }



        public string GetDLCUrl(string bundleName)
        {
#if UNITY_ANDROID
            string platform = "Android";
#elif UNITY_IPHONE
            string platform = "IOS";
#else
            string platform = "StandaloneWindows";
#endif

            if (isDebug)
            {
                //editor
                string localPath = Path.GetFullPath(Path.Combine("AssetBundles_" + "Editor", bundleName));
                return "file://" + localPath;
            }

            return dlcUrl + "/" + projectName + "/" + bundleName + "_" + platform;
        }

        public string GetDLCPath(string bundleName)
        {
            DLCContent content = FoundDLC(bundleName);

            if (content == null)
            {
                return string.Empty;
            }

            return content.Path;
        }

        public bool LoadSceneFromDLC(string dlcName)
        {
            DLCContent foundDlc = FoundDLC(dlcName);
            if (foundDlc == null)
            {
                return false;
            }

            if (foundDlc.IsLoaded)
            {
                //bundle already loaded, so load scene from dlc
                string[] scenePaths = foundDlc.AssetBundle.GetAllScenePaths();
                if (scenePaths.Length > 0) //its need to have at least one scene in bundle!
                {
                    StartCoroutine(asyncLoadDLCScene(scenePaths[0], foundDlc)); //path to scene!
                    return true;
                }
            }
            else
            {
                //bundle not loaded yet
                StartCoroutine(asyncLoadDLCBundle(foundDlc, (bool isLoaded) => {
                    if (isLoaded)
                    {
                        LoadSceneFromDLC(dlcName);
                    }
                }));

                return true;
            }

            return false;
        }

        IEnumerator asyncLoadDLCScene(string scenePath, DLCContent foundDlc)
        {
            AsyncOperation lvlAsync = SceneManager.LoadSceneAsync(scenePath);
            yield return lvlAsync;

            foundDlc.AssetBundle.Unload(false);
            
            Debug.Log("Scene from bundle is loaded!");
        }

        IEnumerator asyncLoadDLCBundle(DLCContent foundDlc, Action<bool> onFinish)
        {
            AssetBundleCreateRequest bundleAsync = AssetBundle.LoadFromFileAsync(foundDlc.Path);

            yield return bundleAsync;

            foundDlc.AssetBundle = bundleAsync.assetBundle;

            if (foundDlc.AssetBundle != null)
            {
                onFinish(true);
            }
            else
            {
                onFinish(false);
            }
        }
    }
}

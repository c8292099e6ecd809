/*
 * Holds one named DLC item and its local file path. IsDownloaded checks the disk on every read.
 * IsLoaded depends only on the public AssetBundle field, which callers set after loading the
 * bundle.
 */
using UnityEngine;
using System.IO;

namespace DLCSystem
{
    public class DLCContent
    {
        private string      name;
        private string      path;

        public AssetBundle  AssetBundle;

        public DLCContent(string name, string path)
        {
            this.name       = name;
            this.path       = path;
        }

        public string Path
        {
            get
            {
                return path;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Scene, AssetsBundle itp
        /// </summary>
        public bool IsDownloaded
        {
            get
            {
                return File.Exists(path);
            }
        }

        /// <summary>
        /// Tylko dla AssetsBundle (np. prefab)
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                return AssetBundle != null;
            }
        }
    }
}

/*
 * Keeps a local copy of the update server's bundles and hands them out with reference counts.
 * initialize must run first, to read the config and the installed list. prepare then fetches the
 * server list, or reuses the installed one, and collectPending fills _pending and an UpdateInfo
 * with the count and byte total. start runs downloadPending as a coroutine: it reports progress
 * through the events, writes the installed list to disk after each bundle, and sets the ready flag
 * once nothing has failed. Loading resolves names against the installed list only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace Lnk
{
    /// <summary>
    /// Keeps the update server's asset bundles under Application.persistentDataPath: reads the
    /// server's bundle list, downloads the bundles that are missing or changed, and loads them.
    /// Bundles named with the extra prefix are downloaded only when extra bundles are asked for,
    /// and a bundle named "name.variant" only for an active variant.
    /// </summary>
    public class AssetUpdater : MonoBehaviour
    {
        /// <summary>
        /// Each UpdateInfo callback receives the same shared _info object, updated in place during
        /// one download run.
        /// </summary>
        public delegate void OneUpdating(UpdateInfo info);
        public delegate void OneUpdated(UpdateInfo info);
        public delegate void AllUpdated(UpdateInfo info);
        public delegate void OneFailed(UpdateInfo info, string error);
        public delegate void OnQueryRetry(Action retry);
        public delegate void VersionFileNotFound(string error);

        public event OneUpdating onOneUpdating;
        public event OneUpdated onOneUpdated;
        public event AllUpdated onUpdateCompleted;
        public event OneFailed onOneFailed;
        public event OnQueryRetry onQueryRetry;
        public event VersionFileNotFound onVersionFileError;

        /// <summary>
        /// Read as JSON from a Resources text asset. retryCount is the number of extra attempts per
        /// bundle after the first.
        /// </summary>
        class Config
        {
            public string bundleFolder;
            public int retryCount;
        }

        /// <summary>
        /// One bundle in the version list, which uses the same format on the server and on disk.
        /// hash decides whether a copy is stale, and size drives the progress totals.
        /// </summary>
        class BundleEntry
        {
            public string name;
            public uint size;
            public string hash;
        }

        class BundleList
        {
            public List<BundleEntry> bundles = new List<BundleEntry>();
        }

        /// <summary>
        /// count is the number of loadAssetBundle calls not yet matched by unloadAssetBundle.
        /// </summary>
        class LoadedBundle
        {
            public AssetBundle bundle;
            public int count;
        }

        static AssetUpdater _instance;

        private IFileDownloader _downloader;
        private string _localFolder;
        private int _retryCount;
        private string _extraBundleNamePrefix;
        private string _assetNameSuffix;
        private bool _includeExtraBundles;
        private string[] _activeVariants;
        private bool _forceDownload;

        private string _updateUrl;
        private BundleList _remoteList;
        /// <summary>
        /// Bundles present on disk, by name. Its contents are saved to the local version file after
        /// each download, and it is the only set that resolve searches.
        /// </summary>
        private Dictionary<string, BundleEntry> _installed = new Dictionary<string, BundleEntry>();
        private Dictionary<string, LoadedBundle> _loaded = new Dictionary<string, LoadedBundle>();
        private List<BundleEntry> _pending = new List<BundleEntry>();
        private UpdateInfo _info = new UpdateInfo();
        /// <summary>
        /// Bytes of bundles finished in the current run; the base that in-flight progress is added
        /// to.
        /// </summary>
        private long _doneSize;
        private Coroutine _running;
        private bool _isUpdating;
        private bool _paused;
        private bool _ready;

        static public AssetUpdater instance
        {
            get
            {
                // Created on first access and kept across scene loads by DontDestroyOnLoad.
                if (_instance == null)
                {
                    GameObject go = new GameObject("AssetUpdater");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<AssetUpdater>();
                }
                return _instance;
            }
        }

        static public bool hasInstance()
        {
            return _instance != null;
        }

        // Bundles are used once an update has completed; until then assets come from Resources.
        static public bool canUseAssetBundle
        {
            // _ready is set only when a download run ends with no failures, and stop does not
            // clear it.
            get { return _instance != null && _instance._ready; }
        }

        static public void destroy()
        {
            if (_instance == null)
            {
                return;
            }
            // Every loaded bundle is unloaded with its objects, whatever its reference count.
            foreach (LoadedBundle loaded in _instance._loaded.Values)
            {
                loaded.bundle.Unload(true);
            }
            _instance._loaded.Clear();
            DestroyImmediate(_instance.gameObject);
            _instance = null;
        }

        /// <summary>
        /// Reads the config from Resources and the list of bundles already downloaded; false when
        /// the config is missing or the bundle folder cannot be made.
        /// </summary>
        public bool initialize(string configFilename, IFileDownloader fileDownloader, string extraBundleNamePrefix, string assetNameSuffix, bool shouldIncludeExtraBundles, string[] activeVariants, bool forceDownload)
        {
            TextAsset configAsset = Resources.Load<TextAsset>(configFilename);
            if (configAsset == null)
            {
                return false;
            }

            Config config = JsonConvert.DeserializeObject<Config>(configAsset.text);
            // The bundle folder is always relative to persistentDataPath.
            _localFolder = Path.Combine(Application.persistentDataPath, config.bundleFolder);
            try
            {
                Directory.CreateDirectory(_localFolder);
            }
            catch (IOException e)
            {
                Debug.LogError(e.Message);
                return false;
            }

            _retryCount = config.retryCount;
            _downloader = fileDownloader;
            _extraBundleNamePrefix = extraBundleNamePrefix;
            _assetNameSuffix = assetNameSuffix;
            _includeExtraBundles = shouldIncludeExtraBundles;
            _activeVariants = activeVariants;
            _forceDownload = forceDownload;

            // Cleared so that a second initialize does not keep entries from an earlier folder.
            _installed.Clear();
            string listPath = Path.Combine(_localFolder, AssetUpdaterConst.versionFilename);
            if (File.Exists(listPath))
            {
                foreach (BundleEntry entry in JsonConvert.DeserializeObject<BundleList>(File.ReadAllText(listPath)).bundles)
                {
                    _installed[entry.name] = entry;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the bundle list at updateUrl and hands what needs downloading to onPrepared.
        /// Without the version check the installed list stands for the server's, so only bundles
        /// gone from disk are downloaded again.
        /// </summary>
        public void prepare(string updateUrl, bool needToCheckVersion, Action<UpdateInfo> onPrepared)
        {
            _updateUrl = updateUrl;
            if (needToCheckVersion)
            {
                StartCoroutine(downloadBundleList(onPrepared));
                return;
            }

            _remoteList = new BundleList();
            // Copying the installed entries makes every hash match, so collectPending only picks
            // bundles whose file is gone, plus all of them under forceDownload.
            _remoteList.bundles.AddRange(_installed.Values);
            onPrepared(collectPending());
        }

        public void updateExtraBundles(Action<UpdateInfo> onPrepared)
        {
            // Reuses the _remoteList set by prepare, so prepare must have run first. The flag
            // stays on for every later collect.
            _includeExtraBundles = true;
            onPrepared(collectPending());
        }

        public void start()
        {
            if (_isUpdating)
            {
                return;
            }
            _isUpdating = true;
            _paused = false;
            Coroutine running = StartCoroutine(downloadPending());
            // With nothing pending, downloadPending finishes inside StartCoroutine and has already
            // cleared _isUpdating, so no finished coroutine is kept in _running.
            _running = _isUpdating ? running : null;
        }

        public void stop()
        {
            if (_running != null)
            {
                // _pending is left unchanged, so the next start goes through the same list again.
                StopCoroutine(_running);
            }
            _running = null;
            _isUpdating = false;
            _paused = false;
        }

        // A bundle already downloading finishes; the next one waits for resume.
        public void pause()
        {
            _paused = true;
        }

        public void resume()
        {
            _paused = false;
        }

        public bool hasAssetBundle(string bundleName)
        {
            return resolve(bundleName) != null;
        }

        /// <summary>
        /// Each load is counted, and the bundle stays in memory until it is unloaded as many times.
        /// </summary>
        public AssetBundle loadAssetBundle(string bundleName)
        {
            string name = resolve(bundleName);
            if (name == null)
            {
                return null;
            }

            LoadedBundle loaded;
            if (!_loaded.TryGetValue(name, out loaded))
            {
                // The file is found through the resolved name, which may be a variant. A failed
                // load returns null and records nothing.
                AssetBundle bundle = AssetBundle.LoadFromFile(bundlePath(name));
                if (bundle == null)
                {
                    return null;
                }
                loaded = new LoadedBundle();
                loaded.bundle = bundle;
                _loaded.Add(name, loaded);
            }
            // For example, two loads followed by one unload keep the bundle in memory; the second
            // unload releases it.
            loaded.count++;
            return loaded.bundle;
        }

        public void unloadAssetBundle(string bundleName, bool unloadAllLoadedObjects)
        {
            string name = resolve(bundleName);
            LoadedBundle loaded;
            if (name == null || !_loaded.TryGetValue(name, out loaded))
            {
                return;
            }

            loaded.count--;
            if (loaded.count <= 0)
            {
                // Only the call that drops the count to 0 decides whether loaded objects are
                // unloaded too.
                loaded.bundle.Unload(unloadAllLoadedObjects);
                _loaded.Remove(name);
            }
        }

        /// <summary>
        /// The suffixed asset is tried before the plain one. A load that finds nothing is not
        /// counted against the bundle.
        /// </summary>
        public UnityEngine.Object loadAsset(string bundleName, string assetName, Type type)
        {
            AssetBundle bundle = loadAssetBundle(bundleName);
            if (bundle == null)
            {
                return null;
            }

            UnityEngine.Object asset = null;
            if (!string.IsNullOrEmpty(_assetNameSuffix))
            {
                // With a suffix of "_hd", asset "hero" is first looked for as "hero_hd".
                asset = bundle.LoadAsset(assetName + _assetNameSuffix, type);
            }
            if (asset == null)
            {
                asset = bundle.LoadAsset(assetName, type);
            }
            if (asset == null)
            {
                // Gives back the count taken by loadAssetBundle above, so a failed lookup leaves
                // the bundle's count where it was.
                unloadAssetBundle(bundleName, false);
            }
            return asset;
        }

        // private

        private IEnumerator downloadBundleList(Action<UpdateInfo> onPrepared)
        {
            byte[] data = null;
            string error = null;
            _remoteList = null;
            // Download progress is ignored. The error and the data come back through the
            // callbacks, and _remoteList stays null until parsing succeeds.
            yield return _downloader.download(_updateUrl + "/" + AssetUpdaterConst.versionFilename, (progress) => { }, (e) => error = e, (d) => data = d);

            if (data != null)
            {
                try
                {
                    _remoteList = JsonConvert.DeserializeObject<BundleList>(Encoding.UTF8.GetString(data));
                }
                catch (JsonException e)
                {
                    error = e.Message;
                }
            }

            // A failed download, bad JSON or a JSON null all end here. onVersionFileError reports
            // it, and onPrepared is not called.
            if (_remoteList == null)
            {
                if (onVersionFileError != null)
                {
                    onVersionFileError(error);
                }
                yield break;
            }
            onPrepared(collectPending());
        }

        private UpdateInfo collectPending()
        {
            _pending.Clear();
            // A fresh UpdateInfo is made each time, so an object handed out by an earlier collect
            // is not changed.
            _info = new UpdateInfo();
            _doneSize = 0;
            foreach (BundleEntry entry in _remoteList.bundles)
            {
                if (isWanted(entry.name) && !isInstalled(entry))
                {
                    _pending.Add(entry);
                    // For example, pending entries of 100 and 300 bytes give totalSize 400 and
                    // numBundle 2.
                    _info.totalSize += entry.size;
                }
            }
            _info.numBundle = _pending.Count;
            return _info;
        }

        private bool isWanted(string name)
        {
            // An empty prefix turns the extra-bundle filter off.
            if (!_includeExtraBundles && !string.IsNullOrEmpty(_extraBundleNamePrefix) && name.StartsWith(_extraBundleNamePrefix))
            {
                return false;
            }
            // The variant is the extension: "ui/main.hd" gives "hd", and "ui/main" gives an empty
            // variant, which is always wanted. A null variant list accepts every variant.
            string variant = Path.GetExtension(name).TrimStart('.');
            return variant.Length == 0 || _activeVariants == null || Array.IndexOf(_activeVariants, variant) >= 0;
        }

        private bool isInstalled(BundleEntry entry)
        {
            BundleEntry local;
            // A bundle counts as installed only if its recorded hash matches and its file still
            // exists; forceDownload makes every bundle count as missing.
            return !_forceDownload && _installed.TryGetValue(entry.name, out local) && local.hash == entry.hash && File.Exists(bundlePath(entry.name));
        }

        // The installed bundle of this name: itself, or its first installed active variant.
        private string resolve(string bundleName)
        {
            // An exact name wins over variants, and among variants the order of _activeVariants
            // decides which one is returned.
            if (_installed.ContainsKey(bundleName))
            {
                return bundleName;
            }
            if (_activeVariants != null)
            {
                foreach (string variant in _activeVariants)
                {
                    string name = bundleName + "." + variant;
                    if (_installed.ContainsKey(name))
                    {
                        return name;
                    }
                }
            }
            return null;
        }

        private string bundlePath(string name)
        {
            // Bundle names use '/' whatever the platform's separator is.
            return Path.Combine(_localFolder, name.Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Downloads each pending bundle, retrying it retryCount times. Bundles that still fail
        /// stay pending, and the retry query hands back start to download them again.
        /// </summary>
        private IEnumerator downloadPending()
        {
            List<BundleEntry> failed = new List<BundleEntry>();
            // Iterates a snapshot, because _pending is replaced at the end of the run.
            foreach (BundleEntry entry in _pending.ToArray())
            {
                // Pause is checked only between bundles.
                while (_paused)
                {
                    yield return null;
                }

                string path = bundlePath(entry.name);
                // Downloading to a separate name means an interrupted transfer never leaves a
                // partial file under the bundle's own path, which isInstalled tests with
                // File.Exists.
                string downloadPath = path + AssetUpdaterConst.downloadingExtension;
                Directory.CreateDirectory(Path.GetDirectoryName(path));

                bool completed = false;
                string error = null;
                // With retryCount 2, a bundle gets up to three attempts, and the loop stops at the
                // first one that completes.
                for (int attempt = 0; attempt <= _retryCount && !completed; attempt++)
                {
                    yield return _downloader.downloadToFile(_updateUrl + "/" + entry.name, downloadPath, entry.size, (progress) =>
                    {
                        // Progress is capped at 1. For example, with 400 bytes already done, a
                        // 200-byte bundle at half progress reports 500.
                        _info.totalSizeUpdated = _doneSize + (long)(Math.Min(progress, 1f) * entry.size);
                        if (onOneUpdating != null)
                        {
                            onOneUpdating(_info);
                        }
                    }, (e) => error = e, () => completed = true);
                }

                if (completed)
                {
                    // Overwrites any older copy of the bundle.
                    File.Move(downloadPath, path, true);
                    _installed[entry.name] = entry;
                    // The list is saved after every bundle, so finished downloads are still known
                    // if the run is cut short.
                    saveInstalledList();
                    _doneSize += entry.size;
                    _info.totalSizeUpdated = _doneSize;
                    if (onOneUpdated != null)
                    {
                        onOneUpdated(_info);
                    }
                }
                else
                {
                    failed.Add(entry);
                    _info.totalSizeUpdated = _doneSize;
                    if (onOneFailed != null)
                    {
                        onOneFailed(_info, error);
                    }
                }
            }

            // Only the failed bundles stay pending. The retry handler receives start, and calling
            // it downloads just those bundles.
            _pending = failed;
            _running = null;
            _isUpdating = false;
            if (failed.Count > 0)
            {
                if (onQueryRetry != null)
                {
                    onQueryRetry(start);
                }
                yield break;
            }

            // Bundles become usable only after a run in which nothing failed.
            _ready = true;
            if (onUpdateCompleted != null)
            {
                onUpdateCompleted(_info);
            }
        }

        private void saveInstalledList()
        {
            BundleList list = new BundleList();
            list.bundles.AddRange(_installed.Values);
            // Writes the whole installed list each time, in the server's list format.
            File.WriteAllText(Path.Combine(_localFolder, AssetUpdaterConst.versionFilename), JsonConvert.SerializeObject(list));
        }
    }
}

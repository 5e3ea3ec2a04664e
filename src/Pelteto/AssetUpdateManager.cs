/*
 * Drives the asset-bundle update flow on top of AssetUpdater and reports each stage to a single
 * ICallback. The calls must come in this order: setCallback, then initialize, which configures the
 * updater and subscribes the private handlers to its events, then start or updateExtraBundles.
 * Both of those hand the preparation result to updateNeeded, which either starts downloading at
 * once or asks the callback for consent. Progress, failure and completion events come back through
 * the handlers and are forwarded to the callback, and after a main update the bundles in
 * preloadAssetBundles are loaded.
 */
using System;
using Lnk;
using UnityEngine;

namespace Pelteto
{
    public class AssetUpdateManager : MonoSingleton<AssetUpdateManager>
    {
        /// <summary>
        /// The handlers here call into this receiver without a null check, so it must be set before
        /// initialize or start.
        /// </summary>
        public interface ICallback
        {
            void onUpdateStarted();
            void onUpdateNeeded(UpdateInfo info, Action yesCallback, Action noCallback);
            void onUpdateCompleted(bool byUpdater);
            void onUpdateFailed(string message);
            void onUpdating(UpdateInfo info);
            void onQueryRetry(string message, Action callback);
        }

        private ICallback _callback = null;
        private AssetUpdater _updater = null;

        /// <summary>
        /// Bundle names are set in the Unity inspector. preload loads them after a main update
        /// completes, but not after an extra-bundle update.
        /// </summary>
        [SerializeField]
        private string[] preloadAssetBundles = null;

        private DateTime _startTime;

        /// <summary>
        /// Set by updateExtraBundles. It decides what the decline path in updateNeeded and the
        /// completion path do.
        /// </summary>
        public bool isUpdatingExtraBundles { get; private set; }

        /// <summary>
        /// Keeps the object alive across scene loads, so updater events still reach it during an
        /// update.
        /// </summary>
        public override void Init()
        {
            _updater = AssetUpdater.instance;
            DontDestroyOnLoad(this);
        }

        /// <summary>
        /// The start, success and failure of a single bundle all reach the callback as onUpdating.
        /// The error text from a failure is not passed on.
        /// </summary>
        private void onOneUpdating(UpdateInfo info)
        {
            _callback.onUpdating(info);
        }

        private void onOneUpdated(UpdateInfo info)
        {
            _callback.onUpdating(info);
        }

        private void onAllUpdated(UpdateInfo info)
        {
            var spend = (DateTime.Now - _startTime).TotalMilliseconds;

            Mobile.setScreenDimmingBySettings(); // 에셋 갱신 후에도 screen dimming 비활성화 시 다시 활성화
            updateCompleted();
        }

        private void onOneFailed(UpdateInfo info, string error)
        {
            _callback.onUpdating(info);
        }

        private void onQueryRetry(Action callback)
        {
            string message = L10n.getText("txt_msg_assetupdate_cant_update");
            _callback.onQueryRetry(message, callback);
        }

        private void onVersionFileError(string error)
        {
            Mobile.setScreenDimmingBySettings(); // 에셋 갱신 후에도 screen dimming 비활성화 시 다시 활성화
            string message = L10n.getText("txt_msg_assetupdate_notfound_file");
            _callback.onUpdateFailed(message);
        }

        public void setCallback(ICallback callback)
        {
            _callback = callback;
        }

        /// <summary>
        /// On failure it reports a localized message through the callback. A second successful call
        /// subscribes the handlers again, so each event would then be handled twice.
        /// </summary>
        public void initialize(bool shouldIncludeExtraBundles, string[] activeVariants = null)
        {
            if (!initAssetUpdater(shouldIncludeExtraBundles, activeVariants))
            {
                string message = L10n.getText("txt_msg_assetupdate_error_restart");
                _callback.onUpdateFailed(message);
            }
        }

        public void start(string updateUrl = null)
        {
            _startTime = DateTime.Now;

            _callback.onUpdateStarted();

            var needToCheckVersion = true;

            // Picks the base URL and decides whether a version file is checked. With no URL, the
            // default base URL is used with a check. A URL ending in the version file name is cut
            // back to its folder, so .../assets/ plus that name becomes .../assets, also with a
            // check. Any other URL is used as given, with no check.
            if (string.IsNullOrEmpty(updateUrl))
            {
                updateUrl = Url.getBaseUpdateUrl();
            }
            else
            {
                if (updateUrl.EndsWith(AssetUpdaterConst.versionFilename))
                {
                    int index = updateUrl.LastIndexOf('/');
                    updateUrl = updateUrl.Substring(0, index);
                }
                else
                {
                    needToCheckVersion = false;
                }
            }

            _updater.prepare(updateUrl, needToCheckVersion, (info) => updateNeeded(info));
        }

        public void stop()
        {
            _updater.stop();
        }

        public void pause()
        {
            _updater.pause();
        }

        public void resume()
        {
            _updater.resume();
        }

        public void updateExtraBundles(Action callback)
        {
            // Setting the flag first means a declined update runs callback instead of resetting
            // the app, and completion skips preloading.
            isUpdatingExtraBundles = true;
            _startTime = DateTime.Now;

            _updater.updateExtraBundles((info) => updateNeeded(info, callback));
        }

        // private

        private bool initAssetUpdater(bool shouldIncludeExtraBundles, string[] activeVariants)
        {
            string extraBundleNamePrefix = AppSettings.instance.extraBundleNamePrefix;
            string assetNameSuffix = AppSettings.instance.assetNameSuffix;

            IFileDownloader fileDownloader = new BestFileDownloader();
            if (!_updater.initialize(getConfigFilename(), fileDownloader, extraBundleNamePrefix, assetNameSuffix, shouldIncludeExtraBundles, activeVariants, false))
            {
                return false;
            }

            _updater.onOneUpdated += new AssetUpdater.OneUpdated(onOneUpdated);
            _updater.onUpdateCompleted += new AssetUpdater.AllUpdated(onAllUpdated);
            _updater.onOneUpdating += new AssetUpdater.OneUpdating(onOneUpdating);
            _updater.onOneFailed += new AssetUpdater.OneFailed(onOneFailed);
            _updater.onQueryRetry += new AssetUpdater.OnQueryRetry(onQueryRetry);
            _updater.onVersionFileError += new AssetUpdater.VersionFileNotFound(onVersionFileError);
            return true;
        }

        private void updateNeeded(UpdateInfo info, Action callback = null)
        {
            // When there is nothing to download, the updater starts straight away and the user is
            // not asked.
            if (info.numBundle <= 0)
            {
                _updater.start();
                return;
            }

            // The yes action turns screen dimming off before downloading. The no action returns to
            // the extra-bundle caller, or resets the whole application for a main update.
            _callback.onUpdateNeeded(info, () =>
            {
                Mobile.setScreenDimming(false);
                _updater.start();
            }, () =>
            {
                if (isUpdatingExtraBundles)
                {
                    callback();
                }
                else
                {
                    GameManager.resetApplication();
                }
            });
        }

        private void updateCompleted()
        {
            if (!isUpdatingExtraBundles)
            {
                preload();
            }

            // Always reports byUpdater as true from here.
            _callback.onUpdateCompleted(true);
        }

        private void preload()
        {
            for (int i = 0, length = preloadAssetBundles.Length; i < length; i++)
            {
                string assetBundle = preloadAssetBundles[i];
                AssetUpdater.instance.loadAssetBundle(assetBundle);
            }
        }

        private string getConfigFilename()
        {
            return "AssetUpdaterConfig_taiwan_shipping";
        }
    }
}

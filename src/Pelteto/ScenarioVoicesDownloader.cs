/*
 * Downloads the extra bundles for scenario voices while showing a progress popup, and acts as the
 * callback for AssetUpdateManager. start() closes at once if the downloaded flag is already set.
 * Otherwise it registers this object as the callback and calls updateExtraBundles. The manager
 * then drives the popup through the callback methods: a size prompt, progress updates, retry
 * prompts, failure and completion. Completion sets the downloaded flag in Settings and closes
 * after the user acknowledges it. Pressing close pauses the update, then stops or resumes it
 * depending on the answer.
 */
using Lnk;
using System;
using UnityEngine;

namespace Pelteto
{
	public class ScenarioVoicesDownloader : MonoBehaviour, AssetUpdateManager.ICallback
	{
		private ProgressBox _progressBox;
		/// <summary>
		/// True while the stop confirmation is open, so that completion can dismiss that prompt
		/// first.
		/// </summary>
		private bool _isPromptingToStop;

		private void Awake()
		{
			_progressBox = GetComponent<ProgressBox>();
			_progressBox.setProgress(0f, null);
		}

		public void onUpdateStarted()
		{
		}

		public void onUpdateNeeded(UpdateInfo info, Action yesCallback, Action noCallback)
		{
			// The prompt shows the bundle count and the formatted total size. Yes continues; any
			// other answer takes noCallback.
			string sizeString = Gui.getSizeString(info.totalSize);
			string message = string.Format(L10n.getText("txt_msg_voice_download"), info.numBundle, sizeString);
			MonoSingleton<CommonMessageBox>.instance.showYesNo(message, delegate(MessageBoxAction value)
			{
				if (value == MessageBoxAction.Yes)
				{
					yesCallback();
				}
				else
				{
					noCallback();
				}
			});
		}

		public void onUpdateCompleted(bool byUpdater)
		{
			_progressBox.setProgress(1f, null);
			Settings.setScenarioVoicesDownloaded();
			// If completion arrives while the stop question is still open, that box is hidden so
			// the completion message replaces it.
			if (_isPromptingToStop)
			{
				MonoSingleton<CommonMessageBox>.instance.hide();
			}
			string message = L10n.getText("txt_msg_voice_complete");
			MonoSingleton<CommonMessageBox>.instance.showOk(message, delegate
			{
				close();
			});
		}

		public void onUpdateFailed(string message)
		{
			MonoSingleton<CommonMessageBox>.instance.showOk(message, delegate
			{
				close();
			});
		}

		public void onUpdating(UpdateInfo info)
		{
			// Example: 30 of 120 size units gives 0.25. A value below the current bar is ignored,
			// so the bar never moves backwards.
			float progress = (float)info.totalSizeUpdated / (float)info.totalSize;
			if (progress < _progressBox.getProgress())
			{
				return;
			}
			_progressBox.setProgress(progress, null);
		}

		public void onQueryRetry(string message, Action callback)
		{
			MonoSingleton<CommonMessageBox>.instance.showYesNo(message, delegate(MessageBoxAction action)
			{
				if (action == MessageBoxAction.Yes)
				{
					// Yes hands control back to the manager to retry; No closes the popup.
					callback();
				}
				else
				{
					close();
				}
			});
		}

		private void closeClicked()
		{
			_isPromptingToStop = true;
			// The update is paused before asking, so nothing progresses while the question is
			// open.
			MonoSingleton<AssetUpdateManager>.instance.pause();
			string text = L10n.getText("txt_msg_voice_cancel_download");
			MonoSingleton<CommonMessageBox>.instance.showYesNo(text, delegate(MessageBoxAction action)
			{
				_isPromptingToStop = false;
				if (action == MessageBoxAction.Yes)
				{
					MonoSingleton<AssetUpdateManager>.instance.stop();
					close();
				}
				else
				{
					// A No answer resumes the paused update and keeps the popup open.
					MonoSingleton<AssetUpdateManager>.instance.resume();
				}
			});
		}

		public static void show(UIRoot uiRoot)
		{
			ScenarioVoicesDownloader scenarioVoicesDownloader = loadPrefab(uiRoot);
			scenarioVoicesDownloader.start();
		}

		private static ScenarioVoicesDownloader loadPrefab(UIRoot uiRoot)
		{
			GameObject prefab = MonoSingleton<ResourceManager>.instance.loadGuiPrefab("progress_box");
			GameObject gameObject = NGUITools.AddChild(uiRoot.gameObject, prefab);
			gameObject.SetActive(value: true);
			return gameObject.GetComponent<ScenarioVoicesDownloader>();
		}

		public void start()
		{
			// When the voices are already downloaded the popup is closed at once.
			bool flag = !Settings.wasScenarioVoicesDownloaded();
			if (!flag)
			{
				close();
				return;
			}
			GUIDepthObject gUIDepthObject = base.gameObject.GetComponent<GUIDepthObject>();
			gUIDepthObject.closeEvent = new Action(closeClicked);
			ProgressBox progressBox = GetComponent<ProgressBox>();
			progressBox.eventClose += new ProgressBox.CloseDelegate(closeClicked);
			_progressBox.setTitle(L10n.getText("txt_download_character_voices_title"));
			_progressBox.setMessage(L10n.getText("txt_download_character_voices_msg"));
			_isPromptingToStop = false;
			AssetUpdateManager instance = MonoSingleton<AssetUpdateManager>.instance;
			instance.setCallback(this);
			// The delegate passed here closes the popup.
			instance.updateExtraBundles(delegate
			{
				close();
			});
		}

		private void close()
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}

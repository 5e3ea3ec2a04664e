/*
 * Runs the title screen from startup to the start of play. Init scales the title particles to the
 * screen and checks the network, may run a UDW check through Four33Manager, then starts an asset
 * update with this controller as the AssetUpdateManager callback. The update callbacks drive a
 * progress bar and yes/no prompts. When the update completes, the controller may chain a scenario
 * voice download, then reloads all data tables, unloads unused assets, may show terms, and tries
 * auto-login or shows the login buttons. A successful login stores account data, switches
 * GameManager online and reveals the touch message, whose handler opens character select. Atlas
 * materials and fonts taken in OnEnable are released in OnDisable.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Pelteto;
using Pelteto.Protocol;

namespace Pelteto {

	public class TitleSceneController : MonoSingleton<TitleSceneController>, AssetUpdateManager.ICallback
	{
		[SerializeField]
		UIRoot uiRoot;

		[SerializeField]
		UILabel version;

		[SerializeField]
		GameObject touchMessage;

		[SerializeField]
		GameObject login;

		[SerializeField]
		UIInput id;

		[SerializeField]
		UIInput password;

		[SerializeField]
		UIPopupList langPopupList;

		[SerializeField]
		GUILogInButtonsKorea logInButtons_Korea;

		[SerializeField]
		GUILoginButtonsJapan logInButtons_Japan;
		
		[SerializeField]
		GameObject titleLogo;
		
		[SerializeField]
		TitleSceneController.UpdateInfo updateInfo;
		
		[SerializeField]
		DialogMessageBox messageBox;

		[SerializeField]
		GameObject[] titleParticles;

		/// <summary>
		/// Cleared while Four33 notices or terms are on screen, so that quit() ignores the escape
		/// key until they close.
		/// </summary>
		private bool _canQuitByEscape = true;
		private bool _isOnlineMode = false;
		private HashSet<Material> _atlasMaterials;
		private HashSet<Font> _truetypeFonts;

		/// <summary>
		/// Serialized group of the widgets that show asset-update and data-loading progress; every
		/// progress path writes through setProgress.
		/// </summary>
		[Serializable]
		class UpdateInfo
		{
			public GameObject root;
			public UISlider progressSlider;
			public UILabel progressLabel;
			public UILabel message;
		}

		#region Monobehavior methods

		public override void Init()
		{
			// When the editor is connected to a live server, the title setup and the update chain
			// are skipped entirely.
			if (GameManager.isConnectToLiveOnEditor())
			{
				return;
			}

			// Scale background so that width of the screen will fit into arbitrary aspect ratio.
			float scale = 720.0f / ((float)Screen.height / Screen.width * 1280.0f);
			for (int i = 0, size = titleParticles.Length; i < size; i++)
			{
				titleParticles[i].transform.localScale = scale * Vector.one3;
			}

			initPublic();
		}
		
		void OnEnable()
		{
			_atlasMaterials = ResourceManager.getNguiAtlasMaterials();
			_truetypeFonts = ResourceManager.getTruetypeFonts();

			// Of the two button sets, only the Japanese set is shown, and every later login-button
			// call goes through it.
			this.logInButtons_Korea.setActive(false);
			this.logInButtons_Japan.setActive(true);
		}

		void OnDisable()
		{
			if (MonoSingleton<Four33Manager>.hasInstance())
			{
				Four33Manager dormenia = MonoSingleton<Four33Manager>.instance;
				// Clears the message callback that initPublic registers, so Four33Manager stops
				// calling showMessageBox on this disabled controller.
				dormenia.setMessageCallback(null);
			}

			ResourceManager.unloadNguiAtlasMaterials(_atlasMaterials);
			ResourceManager.unloadTruetypeFonts(_truetypeFonts);
		}

		#endregion

		#region Gui Events

		public void quit()
		{
			if (_canQuitByEscape)
			{
				// When the message box is open, escape acts as its back button instead of starting
				// the quit query.
				if(messageBox.isOpen)
				{
					messageBox.backBtnAction();
				}
				else
				{
					GameManager.queryAndQuitApplication(messageBox);
				}
			}
		}
		public void gevLanguageChanged()
		{
			// Data tables are reloaded only when setLanguage returns true.
			if (Settings.setLanguage(this.langPopupList.value))
			{
				reloadDataTables();
			}
		}

		public void gevLogin()
		{
			connectAndLogin();
		}

		public void gevStandAlone()
		{
			// Does nothing unless the player is logged in. In that case it switches GameManager
			// offline before opening character select.
			bool isInOnline = MonoSingleton<GameManager>.instance.isLoggedIn;

			if (isInOnline)
			{
				// 온라인 => 스탠드 얼론
				MonoSingleton<GameManager>.instance.setOnlineMode(false);
				MonoSingleton<SceneManager>.instance.ChangeScene(SceneType.CharacterSelect, SceneSubType.None, null);
			}
		}

		public void gevLogout()
		{
			MonoSingleton<GameManager>.instance.logout();
		}

		public void gevLnkLogin()
		{
			_isOnlineMode = true;
			setOnlineMode(_isOnlineMode);
		}

		public void gevGooglePlayLogin()
		{
			// Send request to server.
			MonoSingleton<GoogleService>.instance.login();
		}

		public void gevFacebookLogin()
		{
			MonoSingleton<FacebookService>.instance.login();
		}

		public void gevTwitterLogin()
		{

		}

		public void gevGameCenterLogin()
		{

		}

		public void gevGuestLogin()
		{
			MonoSingleton<GuestAccountService>.instance.login();
		}

		public void gevNextScene()
		{
			touchMessage.SetActive(false);

			// GameManager is set online again right before the scene change, and the sales popup
			// flag is raised for the next scene.
			MonoSingleton<GameManager>.instance.setOnlineMode(true);

			MonoSingleton<SceneManager>.instance.ChangeScene(SceneType.CharacterSelect, SceneSubType.None, null);

			Settings.setOpenSalesPopupFlag(true);
		}

		public void gevChangeAccount()
		{
			Debug.Log("<color=#8888ff>Change account!</color>");

			this.logInButtons_Japan.showChangeAccountPopup(true);
		}

		public void gevCloseChangeAccountPopup()
		{
			this.logInButtons_Japan.showChangeAccountPopup(false);
		}

		#endregion
		#region AssetUpdateManager.ICallback methods

		public void onUpdateStarted()
		{
			updateInfo.root.SetActive(true);
			updateInfo.message.text = L10n.getText("txt_ui_assetupdate_check_file");

			setProgress(0f);
		}

		public void onUpdateNeeded(Lnk.UpdateInfo info, Action yesCallback, Action noCallback)
		{
			string sizeString = Gui.getSizeString(info.totalSize);

			string message;
			// The same prompt serves two flows: the optional voice download for extra bundles and
			// the main asset update.
			if (MonoSingleton<AssetUpdateManager>.instance.isUpdatingExtraBundles)
			{
				message = string.Format(L10n.getText("txt_msg_voice_download"), info.numBundle, sizeString);
			}
			else
			{
				message = string.Format(L10n.getText("txt_msg_assetupdate_updatefile"), info.numBundle, sizeString);
			}

			// Exactly one of the two callbacks runs, depending on the button the player picks.
			messageBox.showYesNo(message, delegate(MessageBoxAction value) {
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
			// When byUpdater is false, the progress bar and message are left as they are.
			if (byUpdater)
			{
				setProgress(1f);
				updateInfo.message.text = L10n.getText("txt_ui_assetupdate_complete");
			}

			if (MonoSingleton<AssetUpdateManager>.instance.isUpdatingExtraBundles)
			{
				Settings.setScenarioVoicesDownloaded();
			}
			else
			{
				// If a voice download starts, its own completion delegate reloads the data tables,
				// so returning here avoids a second reload.
				if(downloadScenarioVoices())
					return;
			}

			// Reload DataTables.
			reloadDataTables();
		}

		public void onUpdateFailed(string message)
		{
			messageBox.showOk(message, delegate (MessageBoxAction actionType) {
				GameManager.resetApplication();
			});
		}

		public void onUpdating(Lnk.UpdateInfo info)
		{
			// For example, 30 MB of 120 MB gives 0.25 and shows "25%". If setProgress refuses a
			// value lower than the current one, the text is left unchanged.
			float progress = (float)info.totalSizeUpdated / (float)info.totalSize;
			if (!setProgress(progress))
			{
				return;
			}

			string labelText = string.Format("{0} / {1}", Gui.getSizeString(info.totalSizeUpdated), Gui.getSizeString(info.totalSize));
			updateInfo.message.text = string.Format(L10n.getText("txt_ui_assetupdate_updating"), labelText);
		}

		public void onQueryRetry(string message, Action callback)
		{
			// Yes retries the step. No during the extra-bundle download skips the voices and goes
			// on to load data. Otherwise it quits the application.
			queryMessage(message, delegate (bool yes) {
				if (yes)
					callback();
				else if (MonoSingleton<AssetUpdateManager>.instance.isUpdatingExtraBundles)
					reloadDataTables();
				else
					GameManager.quitApplication(); // In this state, isUpdating is false
			});
		}

		public void showMessage(string msg, Action callback)
		{
			showMessageBox(msg, callback);
		}

		public void queryMessage(string msg, Action<bool> callback, string yesText = null)
		{
			showQueryMessageBox(msg, callback, yesText);
		}

		/// <summary>
		/// Locking hides both the login popup and the change-account popup. Unlocking shows only
		/// the login popup.
		/// </summary>
		public void lockGui(bool on)
		{
			if (on)
				this.hideLoginButton();
			else
				this.showLoginButton();
		}

		#endregion
		#region Methods

		public void loginSucceeded(RS2M_LoginResult result)
		{
			_isOnlineMode = true;	// Login demands online mode.

			// Account identity is stored before GameManager.login runs, and the XignCode and GCM
			// calls also come before it.
			Singleton<Account>.instance.id = result.accountId;
			Singleton<Account>.instance.uuid = result.uuid;
			MonoSingleton<FacebookService>.instance.IsProfileImageToggle = (result.visible == 1);

			MonoSingleton<GameManager>.instance.setOnlineMode(true);
			
			login.SetActive(false);
			logInButtons_Japan.changeAccountBtn.SetActive(true);

			androidLoginSucceeded(result);

			MonoSingleton<GameManager>.instance.login();

			titleLogo.SetActive(true);

			this.hideAllLoginButtons();
			
			PlatFormService.sendAdId();
			
			// With UDW, starting the game waits until the initial notices are closed. Without it,
			// start is enabled at once.
			if(Ftt.shouldUseUdw)
				StartCoroutine(waitAndShow433Popup());
			else
				enableStart();
		}

		public bool isChangeAccountPopupOpen()
		{
			return this.logInButtons_Japan.changeAccountPopup.activeInHierarchy;
		}

		private void enableStart()
		{
		    // In-app purchases are initialized only after login and right before the
		    // touch-to-start message appears.
		    Singleton<InAppPurchaseManager>.instance.initialize();
			touchMessage.SetActive(true);
		}
		
		private IEnumerator waitAndShow433Popup()
		{
			// Waits 1.2 seconds, then blocks escape until the notice callback runs.
			yield return new WaitForSeconds(1.2f);
			
			_canQuitByEscape = false;
			Four33Manager four33Manager = MonoSingleton<Four33Manager>.instance;
			four33Manager.showInitialNotices(this.uiRoot, delegate {
				_canQuitByEscape = true;
				enableStart();
			});
		}

		private void startUpdate(string updateUrl = null)
		{
			bool wasDownloaded = Settings.wasScenarioVoicesDownloaded();
			// With low-resolution textures enabled, both "low" and "normal" qualities are
			// requested; otherwise only "normal" is requested.
			string[] qualities = (Settings.getLowResolutionTextures() ? new string[] { "low", "normal" } : new string[] { "normal" });

			AssetUpdateManager assetUpdate = MonoSingleton<AssetUpdateManager>.instance;
			// The callback is set before initialize and start, so every progress event from this
			// update reaches this controller.
			assetUpdate.setCallback(this);
			assetUpdate.initialize(wasDownloaded, qualities);
			assetUpdate.start(updateUrl);
		}

		private void setOnlineMode(bool isOnline)
		{
			if (isOnline)
			{
				hideLoginButton();

				// The id field is prefilled only when the saved auto-login platform is Lnk; for
				// any other platform it is cleared.
				var platform = Settings.getAutoLoginPlatform();
				switch (platform)
				{
				case Rs2AppInfo.PlatformCode.Lnk:
					id.value = Settings.getAutoLoginPlatformUsn();
					break;
				default:
					id.value = string.Empty;
					break;
				}
			}
			else
			{
				showLoginButton();
			}

			login.SetActive(isOnline);
		}

		private void connectAndLogin()
		{
			// The GUI is locked before the request. The entered id is passed as both of the last
			// two gameLogin arguments.
			lockGui(true);

			string code = this.id.value;
			if (!string.IsNullOrEmpty(code))
				PlatFormService.gameLogin("dev", Rs2AppInfo.PlatformCode.Lnk, code, code);
			else
				messageBox.showOk(L10n.getText("txt_ui_login_accountinfo"), null);
		}

		private void setVersionNumber()
		{
			if (version != null)
				version.text = "v" + CurrentBundleVersion.version;
			
		}
		
		private bool downloadScenarioVoices()
		{
			bool wasLoggedIn = Settings.wasLoggedIn();
			bool wasDownloaded = Settings.wasScenarioVoicesDownloaded();
			// Voices are fetched only on a first run, meaning never logged in and never
			// downloaded. The return value tells the caller whether the download took over the
			// flow.
			bool shouldDownload = !wasLoggedIn && !wasDownloaded;
			if(!shouldDownload)
				return false;
			
			updateInfo.progressSlider.value = 0.0f;
			MonoSingleton<AssetUpdateManager>.instance.updateExtraBundles(delegate {
				reloadDataTables();
			});
			
			return true;
		}
		
		private void reloadDataTables()
		{
			Mobile.setScreenDimming(false);	// Stop screen dimming.

			updateInfo.root.SetActive(true);
			updateInfo.message.text = L10n.getText ("txt_ui_loading_gamedata");
			// Progress restarts from 0 for this phase. Because setProgress always accepts 0, this
			// resets a bar left at 100% by the asset update.
			setProgress(0f);

			StartCoroutine(
				Singleton<DataTableLoader>.instance.reloadAllAsync(this, delegate(float progress) {
				
				setProgress(progress);

			},delegate(bool isSucceeded) {
				
				if (isSucceeded)
				{
					Mobile.setScreenDimmingBySettings();

					// Unused assets are unloaded before resourcesLoaded, so the login flow starts
					// only after the cleanup completes.
					MonoSingleton<ResourceManager>.instance.unloadUnusedAssets(delegate() {
						resourcesLoaded();
					});
				}
				else
				{
					string message = L10n.getText("txt_msg_error_restart");
					// If data loading fails, the only exit is resetting the application after the
					// message.
					showMessageBox(message, delegate() {
						GameManager.resetApplication();
					});
				}
			}));
		}

		private void resourcesLoaded()
		{
			_isOnlineMode = true;
			updateInfo.root.SetActive(false);

			if(Ftt.shouldUseUdw)
			{
				// Escape is blocked while the terms are shown. readyToStart sets it back to true.
				_canQuitByEscape = false;
				
				// UDW 약관 보여줌
				Four33Manager dormenia = MonoSingleton<Four33Manager>.instance;
				dormenia.showTerms(this.uiRoot, readyToStart);
			}
			else
			{
				readyToStart();
			}
		}
		
		private void readyToStart()
		{
			_canQuitByEscape = true;
			
			initLanauges();
			initLoginSequence();
		}

		private void initLanauges()
		{
			Settings.setLanguage(Settings.currentLanguage);
		}

		private void initLoginSequence()
		{
			// Try auto login.
			if (!tryAutoLogin())
			{
				showLoginButton();
			}
		}

		private bool tryAutoLogin()
		{
			// Returns true only when a login request has been sent. Lnk without a saved id, and
			// any other platform, return false so the login buttons appear.
			bool shouldLoginAuto = Settings.shouldLoginAuto();
			Rs2AppInfo.PlatformCode platform = Settings.getAutoLoginPlatform();
			
			if (!shouldLoginAuto)
			{
				return false;
			}
			
			switch (platform)
			{
			case Rs2AppInfo.PlatformCode.Facebook:
				// FB 자동 로그인 
				MonoSingleton<FacebookService>.instance.login();
				return true;
			case Rs2AppInfo.PlatformCode.googlePlus:
				// G+ 자동 로그인 
				MonoSingleton<GoogleService>.instance.login();
				return true;
			case Rs2AppInfo.PlatformCode.Guest:
				// Guest 자동 로그인 
				MonoSingleton<GuestAccountService>.instance.login();
				return true;
			case Rs2AppInfo.PlatformCode.Lnk:
				string id = Settings.getAutoLoginPlatformUsn();
				if (!string.IsNullOrEmpty(id))
				{
					// LNK 자동 로그인 
					this.id.value = id;
					connectAndLogin();
					return true;
				}
				break;
			}
			
			return false;
		}

		private bool setProgress(float progress)
		{
			// A positive value below the slider's current value is rejected, while 0 is always
			// accepted as a reset. With the slider at 0.4, a value of 0.3 returns false, and 0.405
			// is shown as ceil(40.5) = "41%".
			if (progress > 0f && progress < updateInfo.progressSlider.value)
			{
				return false;
			}

			updateInfo.progressSlider.value = progress;
			updateInfo.progressLabel.text = string.Format("{0}%", Mathf.CeilToInt(progress * 100f));
			return true;
		}

		private void showMessageBox(string msg, Action callback)
		{
			// Under UDW, any Four33 notice is hidden before the native popup is shown.
			if(Ftt.shouldUseUdw)
			Four33Notice.hide();

			CommonMessageBox.showNativeOkPoup(msg, callback);
		}

		private void showQueryMessageBox(string msg, Action<bool> callback, string yesText = null)
		{
			if(Ftt.shouldUseUdw)
				Four33Notice.hide();

			CommonMessageBox.showNativeYesNoPoup(msg, delegate (bool action) {
				callback(action);
			}, null, yesText, null);
		}

		#endregion
		#region Helper methods

		private void initPublic()
		{
			touchMessage.SetActive(false);
			langPopupList.gameObject.SetActive(false);	// Not used.

			this.updateInfo.root.SetActive(false);
			this.logInButtons_Japan.standAloneBtn.SetActive(false);
			this.logInButtons_Japan.changeAccountBtn.SetActive(false);

			this.titleLogo.SetActive(false);

			setVersionNumber();

			// Without network access, the player can only acknowledge the message, which resets
			// the application.
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				string message = L10n.getText("txt_msg_check_network");
				showMessageBox(message, delegate() {
					GameManager.resetApplication();
				});
			}
			else
			{
				if(Ftt.shouldUseUdw)
				{
					Four33Manager dormenia = MonoSingleton<Four33Manager>.instance;
					// Four33Manager shows its messages through this controller's native popup. The
					// update URL that checkUDW returns is passed on to startUpdate.
					dormenia.setMessageCallback(showMessageBox);

					dormenia.checkUDW(true, delegate(string updateUrl) {
						startUpdate(updateUrl);
					});
				}
				else
				{
					startUpdate();
				}
			}
		}
		
		private void hideAllLoginButtons()
		{
			logInButtons_Japan.showLoginPopup(false);
			logInButtons_Japan.showChangeAccountPopup(false);
		}
		
		private void hideLoginButton()
		{
			logInButtons_Japan.showLoginPopup(false);
			logInButtons_Japan.showChangeAccountPopup(false);
		}
		
		private void showLoginButton()
		{
			logInButtons_Japan.showLoginPopup(true);
		}

		private void androidLoginSucceeded(RS2M_LoginResult result)
        {
            if (AndroidManager.shouldUseXignCode())
            {
                // 인증 정책상 로그인 후에 설정해줘야 함
                AndroidManager am = MonoSingleton<AndroidManager>.instance;
                // The account id is registered as XignCode user info before the handshake.
                am.xignCodeSetUserInfo(result.accountId.ToString());
                
                am.xignCodeHandshake();
            }

            // The GCM id is sent after every login, whether or not XignCode is used.
            MonoSingleton<GoogleService>.instance.sendGcmId();
        }
        #endregion
	}
}

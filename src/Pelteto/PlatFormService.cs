/*
 * Static bridge between the Google and Facebook sign-in services, the game server and the title
 * scene. gameLogin sends a platform token to the server and ackLogin applies the result to Account
 * and Settings, then either prompts to restore a withdrawn account or hands off to the title
 * scene. linkPlatform asks the server to bind another platform to the current account and branches
 * on success, a link held by another account, or an existing link, logging the platform's service
 * out again when the link does not stay. Messages and queries go to the title scene when it
 * exists, otherwise to CommonMessageBox.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto {
public class PlatFormService {
	/// <summary>
	/// Empty while the mobile request is pending or failed, a fixed literal on other platforms;
	/// sendAdId sends nothing while it is empty.
	/// </summary>
	public static string s_advertisingId;
	public static void initialize()
	{
		MonoSingleton<GoogleService>.instance.init();
		MonoSingleton<FacebookService>.instance.init();

		// Started after both services are initialised; the id arrives asynchronously.
		requestAdvertisingId();
	}

	public static void gameLogin(string type, Rs2AppInfo.PlatformCode platform, string platformUsn, string token, List<KeyValue> keyValues = null)
	{
		MonoSingleton<SessionManager>.instance.login_by_platform(type, token, platform, keyValues, (RequestResultCode requestResultCode, Pelteto.Protocol.RS2M_LoginResult result, Action retryCallback) => {
			ackLogin(requestResultCode, result, platform, platformUsn);
		});
	}

	public static void linkDefaultPlatform(Action callback = null)
	{
		MonoSingleton<GoogleService>.instance.link(()=> {
			// The callback runs only if, after the Google link attempt, the account reports its
			// default platform as linked.
			if(Singleton<Account>.instance.isDefaultPlatformLinked() && callback != null)
				callback();
		});
	}

	public static void linkPlatform(string type, Rs2AppInfo.PlatformCode platform, string platformUsn, string token, Action linkCallback, List<KeyValue> keyValues = null)
	{
		AccountId accountId = Singleton<Account>.instance.id;
		MonoSingleton<SessionManager>.instance.platform_link(accountId, type, token, platform, keyValues, (RequestResultCode requestResultCode, Pelteto.Protocol.RS2M_PlatformLinkResult result, Action retryCallback) => {
			// A request failure shows the error code, runs linkCallback when dismissed and logs
			// the platform's service out.
			if(!SessionManager.isOK(requestResultCode)) {
				MonoSingleton<SessionManager>.instance.logErrorMessage(requestResultCode);
				string msg = string.Format("{0}\n({1})", L10n.getText("txt_msg_platform_fail_linkage"), requestResultCode.errorCode);
				showMessage(msg, linkCallback);
				unlinkPlatform(platform);
				return;
			}

			// A result matching none of the three flags neither reports nor calls linkCallback.
			if(result.isSucceeded) {
				platformLinked(platform, platformUsn);
				linkCallback();
			}
			else if(result.isAnotherAccountLinked) {
				anotherLinkedPlatformLinkTried(platform, platformUsn, result, linkCallback);
			}
			else if(result.isAlreadyLinked) {
				alreadyLinkedPlatformLinkTried(platform, platformUsn, result, linkCallback);
			}
			else {
				// It can't be happened
			}
		});
	}

	public static void logout()
	{
		// Only services that already exist are logged out.
		if(MonoSingleton<GoogleService>.hasInstance())
			MonoSingleton<GoogleService>.instance.logout();
		if(MonoSingleton<FacebookService>.hasInstance())
			MonoSingleton<FacebookService>.instance.logout();
	}

	public static void sendAdId()
	{
        // Only mobile builds send the id, and only once requestAdvertisingId has filled it.
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			if (string.IsNullOrEmpty(s_advertisingId)) {
				return;
			}
			MonoSingleton<SessionManager>.instance.send_ad_id(Singleton<Account>.instance.id, s_advertisingId, (RequestResultCode requestResultCode, Pelteto.Protocol.PublicResult result, Action retryCallback) => {
				if(!SessionManager.isOK(requestResultCode)) {
					MonoSingleton<SessionManager>.instance.logErrorMessage(requestResultCode);
					return;
				}
			});
		}
	}

	public static void showMessage(string msg, Action callback = null)
	{
		// Routed to the title scene when it exists; callback may be null.
		if(MonoSingleton<TitleSceneController>.hasInstance()) {
			MonoSingleton<TitleSceneController>.instance.showMessage(msg, () => {
				if(callback != null)
					callback();
			});
		}
		else {
			MonoSingleton<CommonMessageBox>.instance.showOk(msg, (MessageBoxAction action) => {
				if(callback != null)
					callback();
			});
		}
	}

	public static void queryMessage(string msg, Action<bool> callback, string yesText=null)
	{
		if(MonoSingleton<TitleSceneController>.hasInstance()) {
			MonoSingleton<TitleSceneController>.instance.queryMessage(msg, callback, yesText);
		}
		else {
			// The title scene gets the raw yesText; only the message box fills the default. The
			// callback receives true only for Yes.
			if(yesText == null)
				yesText = L10n.getText("txt_ui_yes");
			string noText = L10n.getText("txt_ui_no");
			MonoSingleton<CommonMessageBox>.instance.showYesNo(msg, yesText, noText, (MessageBoxAction action) => {
				callback(action == MessageBoxAction.Yes);
			});
		}
	}

	public static void lockGui(bool on)
	{
		// Has no effect outside the title scene.
		if(MonoSingleton<TitleSceneController>.hasInstance()) {
			MonoSingleton<TitleSceneController>.instance.lockGui(on);
		}
	}

	static void ackLogin(RequestResultCode requestResultCode, Pelteto.Protocol.RS2M_LoginResult result, Rs2AppInfo.PlatformCode platform, string platformUsn) 
	{
		// Unlocks the GUI before any branch, including failure.
		lockGui(false);
		
		// On failure the error is shown and the game logs out after it is dismissed.
		if(!SessionManager.isOK(requestResultCode)) {
			string errorMessage = MonoSingleton<SessionManager>.instance.getErrorMessage(requestResultCode);
			showMessage(errorMessage, ()=> {
				MonoSingleton<GameManager>.instance.logout();
			});
			return ;
		}
		
		// Guests are identified by account id in decimal, e.g. id 42 becomes "42".
		if(platform == Rs2AppInfo.PlatformCode.Guest)
			platformUsn = ((ulong)result.accountId).ToString();
		
		// Read before setLoginInfo below, so it reflects the state before this login.
		bool wasLoggedIn = Settings.wasLoggedIn();
		Account account = Singleton<Account>.instance;
		account.id = result.accountId;
		account.uuid = result.uuid;
		// The profile image flag is on only when visible equals 1.
		MonoSingleton<FacebookService>.instance.IsProfileImageToggle = result.visible == 1;
		
		account.setLinkedPlatforms(result.linkedPlatforms);
		Settings.setLoginInfo(platform, platformUsn);
		
		// A withdrawn account is stored in Account and Settings but goes to the restore prompt
		// instead of the title scene.
		if(result.wasWithdrawn) {
			restoreAccount(result.accountId);
			return ;
		}
		else {
			// The guest id is kept only for guest logins that return a non-empty one.
			if(platform == Rs2AppInfo.PlatformCode.Guest && !string.IsNullOrEmpty(result.guest_id))
				Settings.setGuestAccountId(result.guest_id); 
			
			loginSucceeded(result, platform, wasLoggedIn);
		}
	}
	
	static void loginSucceeded(Pelteto.Protocol.RS2M_LoginResult result, Rs2AppInfo.PlatformCode platform, bool wasLoggedIn)
	{
		// Outside the title scene a successful login has no further effect here.
		if(!MonoSingleton<TitleSceneController>.hasInstance())
			return ;
		
		MonoSingleton<TitleSceneController>.instance.loginSucceeded(result);
	}

	static void platformLinked(Rs2AppInfo.PlatformCode platform, string platformUsn)
	{
		// Switching platforms logs out the previous auto-login platform's service before the new
		// one is saved.
		Rs2AppInfo.PlatformCode currentPlatform = Settings.getAutoLoginPlatform();
		
		if(currentPlatform != platform)
			unlinkPlatform(currentPlatform);
		
		Settings.setLoginInfo(platform, platformUsn);

		bool isSuccess = Singleton<Account>.instance.isPlatformLinked(platform);
		// The linked message appears only the first time this platform is added to the account.
		if(!isSuccess) 
		{		
			Singleton<Account>.instance.addLinkedPlatform(platform);
			string platformName = getPlatformL10nName(platform);
			string msg = string.Format( L10n.getText("txt_msg_platform_linked_1"), platformName);
			showMessage(msg);
		}
		
		Messenger.Broadcast("settingsUpdate");
	}

	static void anotherLinkedPlatformLinkTried(Rs2AppInfo.PlatformCode platform, string platformUsn, Pelteto.Protocol.RS2M_PlatformLinkResult result, Action callback)
	{
		// Only Facebook, gameCenter and googlePlus offer to load the other account; accepting
		// saves the new login and resets the application without calling callback, declining
		// unlinks and calls it.
		if(platform == Rs2AppInfo.PlatformCode.Facebook || platform == Rs2AppInfo.PlatformCode.gameCenter || platform == Rs2AppInfo.PlatformCode.googlePlus) {
			string platformName = getPlatformL10nName(platform);
			string yesText = L10n.getText("txt_msg_platform_load");
			string msg = string.Format( L10n.getText("txt_msg_platform_gameinfo_2"), platformName, result.nickname);
			queryMessage(msg, (bool yes) => { 
				if(yes){
					Settings.setLoginInfo(platform, platformUsn);
					
					string loadmsg = L10n.getText("txt_msg_platform_load_gameinfo");
					showMessage(loadmsg, () => {
						GameManager.resetApplication();
					}); 
				}
				else {
					unlinkPlatform(platform);
					callback();
				}
			}, yesText);
		}
		else {
			// It can't be happened
			callback();
		}
	}

	static void alreadyLinkedPlatformLinkTried(Rs2AppInfo.PlatformCode platform, string platformUsn, Pelteto.Protocol.RS2M_PlatformLinkResult result, Action callback)
	{
		// For gameCenter and googlePlus the service is logged out after the message; callback runs
		// for every platform.
		if(platform == Rs2AppInfo.PlatformCode.gameCenter || platform == Rs2AppInfo.PlatformCode.googlePlus) {
			string platformName = getPlatformL10nName(platform);
			string message = string.Format( L10n.getText("txt_msg_platform_account_connected_2"), platformName, platformName);
			showMessage(message, ()=> { });
			unlinkPlatform(platform);
		}
		else {
			// It can't be happened
		}
		
		callback();
	}

	/// <summary>
	/// Only Facebook and googlePlus have a service to log out; every other code does nothing.
	/// </summary>
	static void unlinkPlatform(Rs2AppInfo.PlatformCode platform)
	{
		// 원복
		switch(platform) {
			case Rs2AppInfo.PlatformCode.Unknown:
				break;
				
			case Rs2AppInfo.PlatformCode.Lnk:
				break;
				
			case Rs2AppInfo.PlatformCode.Facebook:
				if(MonoSingleton<FacebookService>.hasInstance())
					MonoSingleton<FacebookService>.instance.logout();
				break;
				
			case Rs2AppInfo.PlatformCode.Guest:
				//Not support linking this platform
                break;
				
			case Rs2AppInfo.PlatformCode.gameCenter:
				break;
				
			case Rs2AppInfo.PlatformCode.googlePlus:
				if(MonoSingleton<GoogleService>.hasInstance())
					MonoSingleton<GoogleService>.instance.logout();
				break;
		}
	}

	static void restoreAccount(AccountId accountId)
	{
		// Declining logs out; accepting asks the server to restore the account, then resets the
		// application on success or logs out on failure, both after a native popup.
		string restoreMsg = L10n.getText("txt_msg_platform_account_ dropout");
		queryMessage(restoreMsg, (bool yes) => {
			if(!yes) {
				MonoSingleton<GameManager>.instance.logout();
				return ;
			}
			
			MonoSingleton<SessionManager>.instance.restoreAccount(accountId, (RequestResultCode requestResultCode, Pelteto.Protocol.PublicResult result, Action retryCallback) =>{
				if(!SessionManager.isOK(requestResultCode)) {
					CommonMessageBox.showNativeOkPoup(MonoSingleton<SessionManager>.instance.getErrorMessage(requestResultCode), ()=> { 
						MonoSingleton<GameManager>.instance.logout();
					});
					return ;
				}
				
				string msg = L10n.getText("txt_msg_platform_account_rollback");
				CommonMessageBox.showNativeOkPoup(msg, ()=> { 
					GameManager.resetApplication();
				});
			});
		});
	}

	static void tryToLinkGoogle(Pelteto.Protocol.RS2M_LoginResult result, Rs2AppInfo.PlatformCode platform)
	{
		string linkMsg = null;
		// Only guest and Facebook logins have a prompt text; either answer ends in loginSucceeded,
		// after a Google link when accepted.
		if(platform == Rs2AppInfo.PlatformCode.Guest) {
			linkMsg = L10n.getText("txt_msg_platform_guest_playing_android");
		}
		else if(platform == Rs2AppInfo.PlatformCode.Facebook) {
			linkMsg = L10n.getText("txt_msg_platform_facebook_on_android");
		}
		else {
			// It can't be happened
		}
		
		string yesText = L10n.getText("txt_msg_platform_android_connect");
		queryMessage(linkMsg, (bool yes) => { 
			if(yes){
				MonoSingleton<GoogleService>.instance.link(()=> {
					MonoSingleton<TitleSceneController>.instance.loginSucceeded(result);
				});
			}
			else {
				MonoSingleton<TitleSceneController>.instance.loginSucceeded(result);
			}
		}, yesText);
	}

	static void requestAdvertisingId()
	{
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
			// Cleared before the asynchronous request, so sendAdId skips until a callback without
			// an error fills it.
			s_advertisingId = string.Empty;
			Application.RequestAdvertisingIdentifierAsync( 
			(string advertisingId, bool trackingEnabled, string errorMsg) => 
			{
				if(!string.IsNullOrEmpty(errorMsg)) {
					return ;
				}
				s_advertisingId = advertisingId;
			});
		}
		else {
			s_advertisingId = "1234567890";
		}
	}
	
	static string getPlatformL10nName(Rs2AppInfo.PlatformCode platform) {
		switch(platform) {
			case Rs2AppInfo.PlatformCode.Facebook:
				return L10n.getText("txt_msg_platform_facebook_name");
			case Rs2AppInfo.PlatformCode.gameCenter:
				return L10n.getText("txt_msg_platform_gamecenter_name");
			case Rs2AppInfo.PlatformCode.googlePlus:
				return L10n.getText("txt_msg_platform_android_name");
			case Rs2AppInfo.PlatformCode.Guest:
				return L10n.getText("txt_msg_platform_guest_name");
			default:
				// Platforms without a name key yield an empty string.
				return string.Empty;
		}
	}
}
}

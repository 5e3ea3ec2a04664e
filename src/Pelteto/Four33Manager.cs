/*
 * Persistent singleton that runs the server status check through SessionManager, keeps the game,
 * chat and match server addresses it returns, and gates the terms and notice popups. A successful
 * checkUDW with an ok callback fills isNoticeDisabled and the addresses, so it must run before
 * showInitialNotices or any reader of those properties. Failure outcomes go through the message
 * callback, which Init sets to a CommonMessageBox popup.
 */
using UnityEngine;
using System;
using Pelteto;
using Pelteto.Protocol;

namespace Pelteto {
public class Four33Manager : MonoSingleton<Four33Manager>
{
	public NoticeBoardInfoOutput.FrontData[] frontDatas;
	private int _latestTimestamp;
	private Action<string, Action> _messageCallback;

	public bool isNoticeDisabled { get; private set; }
	public string gameServerUrl { get; private set; }
	public string chatServerAddress { get; private set; }
	public string chatServerPort { get; private set; }
	public string matchServerUrl { get; private set; }

	public override void Init()
	{
		DontDestroyOnLoad(this);

		setMessageCallback(showMessageBox);
	}

	void OnApplicationPause(bool pauseState)
	{
		if(GameManager.isConnectToLiveOnEditor())
			return ;

		// Rechecks on resume only, outside of play, and without the network error popup.
		if(!pauseState && !MonoSingleton<PlayManager>.hasInstance())
			checkUDW(false);
	}
	
	public void nop()
	{}

	public void setMessageCallback(Action<string, Action> messageCallback)
	{
		_messageCallback = messageCallback;
	}

	public void checkUDW(bool shouldDisplayErrorMessage, Action<string> okCallback=null)
	{
		// Falls back to the message box if the callback was set to null.
		Action<string, Action> messageCallback = _messageCallback ?? new Action<string, Action>(showMessageBox);

		MonoSingleton<SessionManager>.instance.request433UDW((RequestResultCode requestResultCode, UDWOutput result, Action retryCallback) => {
			if(SessionManager.isOK(requestResultCode)) {
				if(result.isOk()) {
					// State is updated only when an ok callback is given, so the resume check
					// changes nothing on success.
					if(okCallback != null) {
						isNoticeDisabled = result.isNoticeDisabled();
						parseUdwUrl(result.Url);
						okCallback(result.ext);
					}
				}
				else if(result.isUnderConstruction()) {
					messageCallback(result.Msg, ()=> { GameManager.resetApplication(); });
				}
				else if(result.isAppUpdated()) {
					messageCallback(result.Msg, ()=> { Application.OpenURL(result.Url); });
				}
				else {
					if(string.IsNullOrEmpty(result.Msg))
						result.Msg = L10n.getText("txt_msg_433_checking");
					messageCallback(result.Msg, ()=> { GameManager.resetApplication(); });
				}
			}
			else {
				// Network failures during play are dropped without logging.
				if(MonoSingleton<PlayManager>.hasInstance())
					return ;
				MonoSingleton<SessionManager>.instance.logErrorMessage(requestResultCode);
				if(shouldDisplayErrorMessage) {
					string message = L10n.getText("txt_msg_check_network");
					messageCallback(message, ()=> { GameManager.resetApplication(); });
				}
			}
		});
	}

	public void showTerms(UIRoot uiRoot, Action callback)
	{
		if(!Settings.isTermsAgreed()) {
			Four33Terms.show(uiRoot, callback);
		}
		else {
			callback();
		}
	}

	public void showInitialNotices(UIRoot uiRoot, Action callback)
	{
		if(isNoticeDisabled) {
			callback();
			return ;
		}

		Four33Notice.show(uiRoot, callback);
	}

	void parseUdwUrl(string url)
	{
		// Expects at least three parts and a colon in the second: "a||b:9000||c" gives game "a",
		// chat "b" port "9000", match "c"; fewer parts throw.
		string[] portions = url.Split(new string[] { "||" }, StringSplitOptions.None);

		// 1. game-server
		gameServerUrl = portions[0];

		// 2. chat-server
		string[] chatServerPortions = portions[1].Split(':');
		chatServerAddress = chatServerPortions[0];
		chatServerPort = chatServerPortions[1];

		// 3. match-server
		matchServerUrl = portions[2];
	}

	void showMessageBox(string msg, Action callback)
	{
		MonoSingleton<CommonMessageBox>.instance.showOk(msg, (MessageBoxAction actionType) => {
			callback();
		});
	}
}
}

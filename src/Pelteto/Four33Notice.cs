/*
 * Fetches notices from the server and shows the event banner, the text notice or both in a popup
 * prefab, then calls the caller's callback once the popup closes. The static instance and next
 * fields hold the open popup and its pending callback, so hide can close it and resume the flow
 * from outside.
 */
using UnityEngine;

namespace Pelteto {
public class Four33Notice : MonoBehaviour
{
	[SerializeField]
	private EventNotice eventNotice;
	[SerializeField]
	private GameNotice gameNotice;

	static Four33Notice instance;
	static System.Action next = null;

	void Update()
	{
		// Escape closes the banner first; the text notice only once the banner is gone.
		if(Input.GetKeyUp(KeyCode.Escape)) {
			if(eventNotice.isActiveAndEnabled) {
				eventNotice.gevClose();
			}
			else if(gameNotice.isActiveAndEnabled) {
				gameNotice.gevOk();
			}
		}
	}

	public enum NoticeType { Both, Main, Event }
	public static void show(UIRoot uiRoot, System.Action callback, NoticeType noticeType=NoticeType.Both)
	{
		if (!Ftt.shouldUseUdw)
		{
			callback();
			return;
		}


		if(MonoSingleton<Four33Manager>.instance.isNoticeDisabled) {
			callback();
			return ;
		}

		// Saved for hide; a later show overwrites it.
		next = callback;
		MonoSingleton<SessionManager>.instance.get433Notice((RequestResultCode requestResultCode, Pelteto.Protocol.NoticeOutput result, System.Action retryCallback) => {
			if(!SessionManager.isOK(requestResultCode)) {
				MonoSingleton<SessionManager>.instance.logErrorMessage(requestResultCode);
				doCallback(callback);
				return ;
			}

			// && binds before ||: a single requested kind with no content shows a message and
			// never calls the callback.
			if(noticeType == NoticeType.Event && !result.Banner.hasNotice() || noticeType == NoticeType.Main && !result.Text.hasNotice()) {
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_has_no_notice"), null);
				return ;
			}
		
			if(!result.hasNotice()) {
				doCallback(callback);
				return ;
			}
		
			// Replaces the static instance, so only the newest popup is reachable by hide.
			instance = loadPrefab(uiRoot);
			instance.showNotices(result, noticeType, ()=> { doCallback(callback); });
		}
		);
	}

	public static void hide()
	{
		if(Ftt.shouldUseUdw && instance != null)
			doCallback(next);
	}

	public void close()
	{
		gameObject.SetActive(false);
		Destroy(gameObject);
	}

	static void doCallback(System.Action callback)
	{
		if(instance != null)
			instance.close();

		callback();
	}

	static Four33Notice loadPrefab(UIRoot uiRoot) 
	{
		GameObject resource = MonoSingleton<ResourceManager>.instance.loadGuiPrefab("dormenia_notice");
		GameObject instance = NGUITools.AddChild(uiRoot.gameObject,  resource);
		instance.SetActive(true);

		return instance.GetComponent<Four33Notice>();
	}

	void showNotices(Pelteto.Protocol.NoticeOutput notices, NoticeType noticeType, System.Action callback) 
	{
		if(noticeType == NoticeType.Both) {
			// For Both, closing the banner opens the text notice, whose close finishes the flow.
			eventNotice.show(notices.Banner, () => { gameNotice.show(notices.Text, callback); }, false);
		}
		else if(noticeType == NoticeType.Main) {
			gameNotice.show(notices.Text, callback);
		}
		else if(noticeType == NoticeType.Event) {
			eventNotice.show(notices.Banner, callback, true);
		}
	}
}
}

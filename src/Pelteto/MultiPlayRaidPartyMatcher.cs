/*
 * Shows a progress popup while a raid party is matched, counting up in rounds of 21 seconds.
 * show() hides any open common message box, builds the popup from the shared "progress_box" prefab
 * and starts the rounds. A confirmed cancel calls close(true), which raises eventCancelClicked
 * with false. After three rounds, close(true, true) raises it with true. The owner can call
 * close(false) to remove the popup without raising the event.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Pelteto
{
public class MultiPlayRaidPartyMatcher : MonoBehaviour
{
	private ProgressBox _progressBox;

	public delegate void CancelledDelegate(bool isTimeout);

	public event CancelledDelegate eventCancelClicked;

	void Awake()
	{
		_progressBox = GetComponent<ProgressBox>();
	}

	private void closeClicked()
	{
		// Kept so the answer callback can skip closing if the popup was destroyed while the
		// question was open. A destroyed Unity object compares equal to null.
		MultiPlayRaidPartyMatcher self = this;
		string text = L10n.getText("txt_msg_raid_cancel_partymatch");
		MonoSingleton<CommonMessageBox>.instance.showYesNo(text, delegate(MessageBoxAction action)
		{
			if (action == MessageBoxAction.Yes &&
				self != null)
			{
				close(true);
			}
		});
	}

	public static MultiPlayRaidPartyMatcher show(UIRoot uiRoot)
	{
		if (MonoSingleton<CommonMessageBox>.hasInstance())
		{
			MonoSingleton<CommonMessageBox>.instance.hide();
		}

		MultiPlayRaidPartyMatcher raidPartyMatch = loadPrefab(uiRoot);
		raidPartyMatch.start();
		return raidPartyMatch;
	}

	private static MultiPlayRaidPartyMatcher loadPrefab(UIRoot uiRoot)
	{
		GameObject prefab = MonoSingleton<ResourceManager>.instance.loadGuiPrefab("progress_box");
		GameObject obj = NGUITools.AddChild(uiRoot.gameObject, prefab);
		obj.SetActive(true);
		return obj.GetComponent<MultiPlayRaidPartyMatcher>();
	}

	public void start()
	{
		GUIDepthObject gUIDepthObject = base.gameObject.GetComponent<GUIDepthObject>();
		gUIDepthObject.closeEvent = new Action(closeClicked);

		ProgressBox progressBox = GetComponent<ProgressBox>();
		progressBox.eventClose += new ProgressBox.CloseDelegate(closeClicked);
		string title = L10n.getText("txt_ui_raid_party_match");
		_progressBox.setTitle(title);
		StartCoroutine(doStartProgress());
	}

	public void close(bool shouldFireEvent, bool isTimeout = false)
	{
		if (shouldFireEvent && eventCancelClicked != null)
		{
			// The event fires before destruction, so handlers still see a live object.
			eventCancelClicked(isTimeout);
		}
		GameObject.Destroy(gameObject);
	}

	private IEnumerator doStartProgress()
	{
		int retry = 0;
		while (retry < 3)
		{
			_progressBox.setProgress(0, null);
			string msg = null;
			// The first round shows the matching text; the second and third show the time-over
			// text while waiting goes on.
			if (retry == 0)
			{
				msg = L10n.getText("txt_ui_raid_party_matching");
			}
			else
			{
				msg = L10n.getText("txt_ui_raid_match_timeover");
			}
			_progressBox.setMessage(msg);
			float elapsed = 0f;
			// The loop yields before adding time, so each round lasts a little over 21 seconds.
			// For example, at 10.5 s the bar is at 0.5, and three rounds take about 63 s before
			// the timeout close.
			while (elapsed <= 21f)
			{
				yield return null;
				elapsed += Time.deltaTime;
				float rate = Mathf.Clamp01(elapsed / 21f);
				_progressBox.setProgress(rate, null);
			}
			++retry;
		}

		close(true, true);
	}
}
}

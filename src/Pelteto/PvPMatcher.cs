/*
 * Shows a progress popup while a PvP rival is searched for, counting seconds up to the timeout
 * property. Both outcomes are reported through events: a confirmed cancel raises
 * eventCancelClicked, and reaching the timeout raises eventTimeOut. Neither event closes the
 * popup; the owner decides when to call close().
 */
using UnityEngine;
using System;
using System.Collections;

namespace Pelteto
{
public class PvPMatcher : MonoBehaviour
{
	public delegate void CancelledDelegate();
	public delegate void TimeOutDelegate();

	public event CancelledDelegate eventCancelClicked;
	public event TimeOutDelegate eventTimeOut;

	public float timeout { get; set; }

	private ProgressBox _progressBox;

	void Awake()
	{
		_progressBox = GetComponent<ProgressBox>();
	}

	private void closeClicked()
	{
		MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_pvp_confirm_cancel_matching"), delegate(MessageBoxAction action)
		{
			// Answering No, or having no subscriber, leaves the search running.
			if (action == MessageBoxAction.Yes && eventCancelClicked != null)
			{
				eventCancelClicked();
			}
		});
	}

	public static PvPMatcher show(UIRoot uiRoot)
	{
		PvPMatcher pvpMatch = loadPrefab(uiRoot);
		pvpMatch.start();
		return pvpMatch;
	}
	private static PvPMatcher loadPrefab(UIRoot uiRoot)
	{
		GameObject prefab = MonoSingleton<ResourceManager>.instance.loadGuiPrefab("progress_box");
		GameObject obj = NGUITools.AddChild(uiRoot.gameObject, prefab);
		obj.SetActive(true);
		// Adds a new PvPMatcher component to the instantiated prefab and returns it.
		return obj.AddComponent<PvPMatcher>();
	}
	public void start()
	{
		GUIDepthObject gUIDepthObject = base.gameObject.GetComponent<GUIDepthObject>();
		gUIDepthObject.closeEvent = new Action(closeClicked);

		ProgressBox progressBox = GetComponent<ProgressBox>();
		progressBox.eventClose += new ProgressBox.CloseDelegate(closeClicked);

		_progressBox.setTitle(L10n.getText("txt_ui_enter_to_pvp"));
		_progressBox.setMessage(L10n.getText("txt_msg_pvp_finding_rival"));
		_progressBox.setBottomMessage(L10n.getText("txt_msg_pvp_warning"));

		StartCoroutine(doStartProgress());
	}

	public void close()
	{
		GameObject.Destroy(gameObject);
	}

	private IEnumerator doStartProgress()
	{
		_progressBox.setProgress(0, null);
		float elapsed = 0f;
		// The loop body yields before reading timeout for the division, so a caller that sets
		// timeout right after show() returns still has it applied. Example: at 12.6 s with timeout
		// 30, the bar is at 0.42 and the label shows 12 of 30.
		while (elapsed <= timeout)
		{
			yield return null;
			elapsed += Time.deltaTime;
			float rate = Mathf.Clamp01(elapsed / timeout);
			_progressBox.setProgressSecond(rate, (int)elapsed, (int)timeout);
		}

		if (eventTimeOut != null)
		{
			eventTimeOut();
		}
	}
}
}

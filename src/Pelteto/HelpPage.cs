/*
 * Shows one category's help text across several pages, with one page root visible at a time and a
 * pager showing the current page and the total. initialize fills every label once from consecutive
 * tutorial codes and is ignored on later calls; each later enable resets to the first page. Paging
 * past either end closes the help. Closing then runs category-specific follow-up: notifying a
 * parent pay dialog, advancing a running skill tutorial, or saving an unplayed help-only tutorial.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Pelteto;

namespace Pelteto
{
	public class HelpPage : MonoBehaviour {
		public enum PageNumber_Index { first }

		[SerializeField]
		private List<GUIHelpPageContents> guiLinker;
		[SerializeField]
		private GUIPaging guiPage;

		private bool initialized = false;
		private int displayPage = 0; 
		private Protocol.TutorialCategory currCategory;

		private void OnEnable()
		{
			if (!initialized)
				return;

			displayPage = 0;
			updateContents ();
		}

		public void initialize(Protocol.TutorialCategory category, int startPage)
		{
			if (initialized)
				return;

			currCategory = category;
			displayPage = startPage;

			// Content indexes run on across pages: if page 0 holds 3 entries and page 1 holds 2,
			// page 1 uses indexes 3 and 4.
			int startIndex = 0;
			for (int i = 0; i < guiLinker.Count; ++i) {
				GUIHelpPageContents linker = guiLinker [i];

				linker.updateContent (currCategory, startIndex);

				linker.root.SetActive (startPage == i);

				startIndex += linker.contents.Count;
			}

			updatePages ();
			gameObject.SetActive (true);
			// This is set last so the OnEnable raised by SetActive above returns early and keeps
			// startPage instead of resetting to page 0.
			initialized = true;
		}

		public void setStartPage(int startPage)
		{
			displayPage = startPage;
			updateContents ();
		}

		private void updateContents()
		{
			for (int i = 0; i < guiLinker.Count; ++i) {
				guiLinker [i].root.SetActive (displayPage == i);
			}
			updatePages ();
		}

		private void closeTimeProcess()
		{
			// Only the categories listed below get follow-up; any other category just closes.
			if (currCategory == Protocol.TutorialCategory.bonfire) {
				
				DialogPayBox dialog = GetComponentInParent<DialogPayBox> ();
				if (null != dialog) {
					dialog.closeTimeProcess();
				}
			}
			// recover battle
			else if (currCategory == Protocol.TutorialCategory.normalSkill
				|| currCategory == Protocol.TutorialCategory.transformSkill) {

				if (MonoSingleton<TutorialManager>.hasInstance () 
					&& MonoSingleton<TutorialManager>.instance.isPlaying (currCategory)) 
				{
					MonoSingleton<TutorialManager>.instance.tryNextStep ();
				}
			}
			// tutorial
			else if (currCategory == Protocol.TutorialCategory.tower
				|| currCategory == Protocol.TutorialCategory.arena
				|| currCategory == Protocol.TutorialCategory.expedition
			    || currCategory == Protocol.TutorialCategory.raid
			    || currCategory == Protocol.TutorialCategory.challengeQuest
			    || currCategory == Protocol.TutorialCategory.townQuest) {

				Account account = Singleton<Account>.instance;
				if (!account.isPlayedTutorial (currCategory)) {
					MonoSingleton<TutorialManager>.instance.saveHelpOnlyTutorial (currCategory);
				}
			}
		}

		private void updatePages()
		{
			if (null == guiPage.root) {
				return;
			}

			// The pager is hidden when help control is off or any tutorial is playing. Otherwise
			// displayPage 1 of five pages shows "2/5", prev is disabled on the first page and next
			// on the last.
			if (PropertyTable.enableHelpControl) {
				if (MonoSingleton<TutorialManager>.hasInstance () 
					&& MonoSingleton<TutorialManager>.instance.isPlaying ()) {
					guiPage.root.SetActive (false);
				}
				else {
					guiPage.root.SetActive (true);
					guiPage.pageLabel.text = string.Format ("{0}/{1}", (displayPage + 1), guiLinker.Count);
					guiPage.prevButton.isEnabled = displayPage > 0;
					guiPage.nextButton.isEnabled = displayPage < guiLinker.Count - 1;
				}
			}
			else {
				guiPage.root.SetActive (false);
			}
		}

		public void gevNextPage()
		{
			// The page is moved before the check, so closing leaves displayPage at Count or -1
			// until the next OnEnable resets it to 0.
			if (++displayPage >= guiLinker.Count) {
				gevClose ();
			} else {
				updateContents ();
			}
		}

		public void gevPrevPage()
		{
			if (--displayPage < 0) {
				gevClose ();
			} else {
				updateContents ();
			}
		}

		public void gevClose()
		{
			gameObject.SetActive (false);
			// The object is deactivated before the follow-up, so the follow-up runs with the help
			// already hidden.
			closeTimeProcess ();
		}

		[Serializable]
		private struct GUIHelpPageContents
		{
			public GameObject root;
			public List<GUIHelpContent> contents;

			public void updateContent(Protocol.TutorialCategory category, int startIndex)
			{
				for (int i = 0; i < contents.Count; ++i) {
					int index = startIndex + i;
					// Each label's code combines the help tutorial type, the category and the
					// running index; null title or content labels are skipped.
					DataCode.Value tutorialCode = TutorialCode.makeTutorialCode ((int)Protocol.TutorialType.help, (byte)category, (short)index);
					if (null != contents[i].title) {
						contents [i].title.text = L10n.getDataCodeName (tutorialCode);
					}
					if (null != contents[i].content) {
						contents [i].content.text = L10n.getDataCodeDesc (tutorialCode);
					}
				}
			}
		}

		[Serializable]
		private struct GUIHelpContent
		{
			public UILabel title;
			public UILabel content;
		}

		[Serializable]
		private struct GUIPaging
		{
			public GameObject root;
			public UILabel pageLabel;
			public UIButton prevButton;
			public UIButton nextButton;
		}
	}
}

/*
 * Drives the expedition registration dialog. On activation it clears any selection, lists regions
 * with opened ones first and then by level, and fills the character grid for the current tab.
 * Clicking a card toggles that character in `_selectCharacter` and in the matching selected-list
 * grid, and shows that character's bonuses for the current region. Running expeditions plus
 * selected characters may not pass 10. Sending starts a coroutine that sends one server request
 * per selected character in turn, waits for each success before the next, then closes the dialog
 * and opens the expedition list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
	public class DialogExpeditionRegister : DialogBase
	{
		#region Define
		[System.Serializable]
		public struct GUIExpeditionRegister
		{
			public UILabel expeditionCount;
		}

		[System.Serializable]
		public struct GUIExpeditionRegionInfo
		{
			public UILabel regionName;
			public UILabel regionDesc;
			public UILabel leftInfo;
			public UILabel rightInfo;
			public UITexture regionImage;
			public UISprite sortArrow;
		}

		public enum TabType
		{
			Supporters,
			Avatars
		}
		#endregion

		#region Field
		[SerializeField]
		GUIExpeditionRegister guiExpedition;
		[SerializeField]
		GUISelectAvatarInfo guiSelectInfo;
		[SerializeField]
		GUIExpeditionRegionInfo guiRegionInfo;
		[SerializeField]
		GridController regionGridController;
		[SerializeField]
		UIScrollView regionScrollView;
		[SerializeField]
		GridController characterGridController;
		[SerializeField]
		UIScrollView characterScrollView;
		[SerializeField]
		GridController selectedGridController;
		[SerializeField]
		UIScrollView selectedScrollView;

		[SerializeField]
		GameObject regionInfoPopup;
		[SerializeField]
		GameObject regionSelectAvatarInfo;

		/// <summary>
		/// Kept in the same order as the children of `selectedGridController`, so one index
		/// addresses both; `selectCharacter` removes from both at the same index.
		/// </summary>
		List<AvatarBase> _selectCharacter = new List<AvatarBase>();
		List<ExpeditionRegionItem> _regionList = new List<ExpeditionRegionItem>();
		/// <summary>
		/// Worked out lazily by `isOpenedRegion`; the default value means "not yet computed".
		/// </summary>
		DataCode.Value clearedExpeditionCode;
		ExpeditionTemplate _curSelectRegion;
		TabType _currentTabType;
		bool _isAscending = true;

		/// <summary>
		/// Characters selected here plus expeditions already running; `selectCharacter` checks this
		/// against the cap of 10 and `setExpeditionCount` displays it.
		/// </summary>
		private int expeditionCount
		{
			get
			{
				return _selectCharacter.Count + Singleton<Account>.instance.expeditions.Count;
			}
		}
		#endregion

		#region DialogBase override
		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();

			init(L10n.getText("txt_ui_title_reg_expedition"), gameObject);

			// Runs before `updateContent`, so selection state is cleared before the grids are
			// rebuilt and cards are re-marked from `_selectCharacter`.
			resetExpeditionRegister();

			updateContent();

			setExpeditionCount();
		}
		#endregion

		#region Private
		private void updateContent()
		{
			updateRegion(true);
			updateCharacter();
		}

		/// <summary>
		/// With `isFirstSelect` the first region in sorted order becomes `_curSelectRegion`;
		/// otherwise the item equal to the current `_curSelectRegion` keeps its selected look.
		/// </summary>
		private void updateRegion(bool isFirstSelect = false)
		{
			regionGridController.removeAllItem();
			_regionList.Clear();

			// The arrow is flipped vertically while the list sorts descending.
			if (_isAscending == true)
				guiRegionInfo.sortArrow.flip = UIBasicSprite.Flip.Nothing;
			else
				guiRegionInfo.sortArrow.flip = UIBasicSprite.Flip.Vertically;

			List<ExpeditionTemplate> regionList = new List<ExpeditionTemplate>();
			// Copies the template references into a new list, so sorting does not reorder the
			// table's own collection.
			regionList.AddRange(BaseDataTable<ExpeditionTable, ExpeditionTemplate, DataCode.Value>.instance.templates);
			regionList.Sort(sortRegion);

			bool firstSelect = isFirstSelect;
			for (int i = 0; i < regionList.Count; i++)
			{
				ExpeditionTemplate item = regionList[i];
				var isOpend = isOpenedRegion(item);
				var select = _curSelectRegion == item;

				addRegion(item, isOpend, (firstSelect || select));
				if (firstSelect == true)
				{
					_curSelectRegion = item;
					firstSelect = false;
				}
			}

			regionGridController.reposition();
		}

		private bool isOpenedRegion(ExpeditionTemplate template)
		{
			if (clearedExpeditionCode == default(DataCode.Value))
			{
				clearedExpeditionCode = ExpeditionCode.makeExpeditionCode(Singleton<Account>.instance.clearedRegion);
			}
			// An invalid cleared code means no region counts as opened.
			if (DataCode.isValid(clearedExpeditionCode) == false)
				return false;
			
			var itemCode = template.expeditionCode;
			// A region is open when its code is at or below the cleared code, so this depends on
			// how `DataCode.Value` values compare.
			return itemCode <= clearedExpeditionCode;
		}

		/// <summary>
		/// Opened regions always come before locked ones, whatever the sort direction. For example,
		/// an opened level-30 region precedes a locked level-5 region. Within each group,
		/// `entry.level` is ordered as `_isAscending` says.
		/// </summary>
		private int sortRegion(ExpeditionTemplate lhs, ExpeditionTemplate rhs)
		{
			var lhsIsOpened = isOpenedRegion(lhs);
			var rhsIsOpened = isOpenedRegion(rhs);

			if (lhsIsOpened == true && rhsIsOpened == false)
				return -1;
			if (lhsIsOpened == false && rhsIsOpened == true)
				return 1;

			if (_isAscending == true)
				return ascendingSort(lhs, rhs);
			else
				return descendingSort(lhs, rhs);
		}

		/// <summary>
		/// Equal levels return 0, and `List.Sort` is not stable, so regions with the same level may
		/// appear in any order.
		/// </summary>
		private int ascendingSort(ExpeditionTemplate lhs, ExpeditionTemplate rhs)
		{
			if (lhs.entry.level < rhs.entry.level) return -1;
			if (lhs.entry.level > rhs.entry.level) return 1;
			return 0;
		}

		private int descendingSort(ExpeditionTemplate lhs, ExpeditionTemplate rhs)
		{
			if (lhs.entry.level > rhs.entry.level) return -1;
			if (lhs.entry.level < rhs.entry.level) return 1;
			return 0;
		}

		private void addRegion(ExpeditionTemplate expeditionTemplate, bool isOpened, bool select = false)
		{
			GameObject item = regionGridController.addItem();

			ExpeditionRegionItem regionItem = item.GetComponent<ExpeditionRegionItem>();
			regionItem.set(expeditionTemplate, isOpened, select);
			regionItem.eventSelected += selectRegion;
			regionItem.eventHelpClicked += helpClick;

			_regionList.Add(regionItem);
		}

		private void selectTab(TabType type)
		{
			// Clicking the active tab does not rebuild the grid.
			if (_currentTabType == type)
				return;

			_currentTabType = type;

			updateCharacter();
		}

		private void updateCharacter()
		{
			characterGridController.removeAllItem();

			switch (_currentTabType)
			{
			case TabType.Supporters:
				updateSupporter();
				break;
			// Every tab other than `Supporters`, meaning `Avatars`, lands here.
			default:
				updateAvatar();
				break;
			}
		}

		private void updateAvatar()
		{
			Account account = Singleton<Account>.instance;
			List<Avatar> avatars = account.avatars;

			// Refreshes each avatar's `isInExpedition` flag first, because `sortAvatars` reads
			// that flag rather than checking expeditions itself.
			for (int i = 0, ci = avatars.Count; i < ci; ++i)
				isInExpedition(avatars[i]);

			// Sorts the list returned by `account.avatars` in place.
			avatars.Sort(sortAvatars);

			for (int i = 0; i < avatars.Count; ++i)
				addCharacterItem(avatars[i]);

			characterGridController.reposition();
			characterScrollView.ResetPosition();
		}

		/// <summary>
		/// Characters that are free come first, then higher level, then name. For example, a free
		/// level-10 avatar precedes a busy level-50 one.
		/// </summary>
		private int sortAvatars(Avatar lhs, Avatar rhs)
		{
			if (lhs.isInExpedition == false && rhs.isInExpedition == true) return -1;
			if (lhs.isInExpedition == true && rhs.isInExpedition == false) return 1;

			int lhsLv = lhs.currentLevel;
			int rhsLv = rhs.currentLevel;
			if (lhsLv > rhsLv) return -1;
			if (lhsLv < rhsLv) return 1;

			return lhs.name.CompareTo(rhs.name);
		}

		private void updateSupporter()
		{
			Account account = Singleton<Account>.instance;
			List<Supporter> supporters = account.supporterValues;

			for (int i = 0, ci = supporters.Count; i < ci; ++i)
				isInExpedition(supporters[i]);

			supporters.Sort(sortSupporters);

			for (int i = 0; i < supporters.Count; ++i)
			{
				Supporter supporter = supporters[i];
				addCharacterItem(supporter);
			}

			characterGridController.reposition();
			characterScrollView.ResetPosition();
		}

		private void addCharacterItem(AvatarBase avatarBase)
		{
			GameObject obj = characterGridController.addItem();
			ExpeditionSelectCardGridItem cardItem = obj.GetComponent<ExpeditionSelectCardGridItem>();
			cardItem.setAvatarCard(avatarBase);
			// Characters already on an expedition are shown blocked.
			cardItem.setBlock(isInExpedition(avatarBase));
			cardItem.eventClicked += selectCharacter;

			// Re-marks cards whose data code matches a selected character, so selections survive
			// tab switches and rebuilds.
			for (int i = 0; i < _selectCharacter.Count; ++i)
			{
				if (_selectCharacter[i].dataCode == avatarBase.dataCode)
				{
					cardItem.setSelect(true);
				}
			}
		}

		/// <summary>
		/// Sets `avatarBase.isInExpedition` as a side effect as well as returning it. A character
		/// counts as busy when a running expedition has its nonzero avatar id. It also counts as
		/// busy when a running expedition's valid NPC code is in the same NPC group as its data
		/// code.
		/// </summary>
		private bool isInExpedition(AvatarBase avatarBase)
		{
			List<Pelteto.Protocol.ExpeditionInfo> expeditions = Singleton<Account>.instance.expeditions;
			for (int j = 0, cj = expeditions.Count; j < cj; ++j)
			{
				Pelteto.Protocol.ExpeditionInfo exInfo = expeditions[j];
				if (exInfo.avatarId != 0 && avatarBase.id == exInfo.avatarId)
				{
					avatarBase.isInExpedition = true;
					return true;
				}

				// Matching by group means a supporter with a different data code in the same group
				// is still blocked.
				if (DataCode.isValid(exInfo.npcDataCode) && NpcCode.getNpcGroupCode(avatarBase.dataCode) == NpcCode.getNpcGroupCode(exInfo.npcDataCode))
				{
					avatarBase.isInExpedition = true;
					return true;
				}
			}

			avatarBase.isInExpedition = false;
			return false;
		}

		/// <summary>
		/// Sorted like avatars, then by higher `groupIndex`, then higher monster grade, and only
		/// then by name.
		/// </summary>
		private int sortSupporters(Supporter lhs, Supporter rhs)
		{
			if (lhs.isInExpedition == false && rhs.isInExpedition == true) return -1;
			if (lhs.isInExpedition == true && rhs.isInExpedition == false) return 1;

			int lhsLv = lhs.currentLevel;
			int rhsLv = rhs.currentLevel;
			if (lhsLv > rhsLv) return -1;
			if (lhsLv < rhsLv) return 1;			

			int lhsIndex = lhs.groupIndex;
			int rhsIndex = rhs.groupIndex;
			if (lhsIndex > rhsIndex) return -1;
			if (lhsIndex < rhsIndex) return 1;

			MonsterGrade.Value lhsGrade = lhs.npcTemplate.monsterGrade;
			MonsterGrade.Value rhsGrade = rhs.npcTemplate.monsterGrade;
			if (lhsGrade > rhsGrade) return -1;
			if (lhsGrade < rhsGrade) return 1;
			
			return lhs.name.CompareTo(rhs.name);
		}

		private void addSelectCharacter(AvatarBase avatarBase)
		{
			GameObject obj = selectedGridController.addItem(true);
			ExpeditionSelectListGridItem cardItem = obj.GetComponent<ExpeditionSelectListGridItem>();
			// The success rate uses the current region's level, which is why changing region
			// clears this list.
			ExpeditionEffectStats stats = analyzeExpeditionEffectStats(avatarBase);
			float successRate = getExpeditionSuccessRate(avatarBase.currentLevel, stats.successRate);
			cardItem.setAvatarCard(avatarBase);
			cardItem.setSuccessRate(successRate);
		}

		/// <summary>
		/// Empties `_selectCharacter` and the selected-list grid together, unmarks every card, and
		/// hides the per-character info panel.
		/// </summary>
		private void resetExpeditionRegister()
		{
			_selectCharacter.Clear();

			selectedScrollView.ResetPosition();
			selectedGridController.removeAllItem();

			for (int i = 0; i < characterGridController.getItemCount(); ++i)
			{
				ExpeditionSelectCardGridItem gridItem = characterGridController.getItemObject(i).GetComponent<ExpeditionSelectCardGridItem>();
				if (gridItem != null)
					gridItem.setSelect(false);
			}

			regionSelectAvatarInfo.SetActive(false);
		}

		private void setExpeditionCount()
		{
			// 10 is the same cap that `selectCharacter` enforces.
			guiExpedition.expeditionCount.text = string.Format("{0} / {1}", expeditionCount, 10);
		}

		/// <summary>
		/// Needs a non-null `_curSelectRegion`. Builds five lines (time, success rate, event rate,
		/// exp, gold), each formatted through `getBonusRate`.
		/// </summary>
		private void setExpeditionSelectInfo(AvatarBase avatarBase)
		{
			guiSelectInfo.characterLevel.text = string.Format("Lv{0}", avatarBase.currentLevel);
			guiSelectInfo.characterName.text = avatarBase.name;
			guiSelectInfo.characterCard.setAvatarCard(avatarBase, false, PartyType.None, true);
			guiSelectInfo.characterCard.enableLevelLabel(enable: false);
			guiSelectInfo.expBar.initialize(avatarBase, false);

			ExpeditionEffectStats stats = analyzeExpeditionEffectStats(avatarBase);

			guiSelectInfo.regionName.text = L10n.getDataCodeName(_curSelectRegion.expeditionCode);

			System.Text.StringBuilder sb = new StringBuilder();

			Schemas.expedition_t entry = _curSelectRegion.entry;
			string infoText = string.Empty;
			long expeditionTime = entry.time;
			if (stats.timeDownRate != 0)
			{
				// Example: time 7200 s with `timeDownRate` 0.1 subtracts 720, leaving 6480 s,
				// shown as 1 hour 48 minutes.
				expeditionTime -= Stats.toInteger(entry.time * stats.timeDownRate);
			}
			uint t_hour = (uint)(expeditionTime / 3600);
			// Minutes are rounded to the nearest minute here, whereas `helpClick` truncates them.
			uint t_min = (uint)(Mathf.RoundToInt((float)(expeditionTime % 3600) / 60f));
			infoText = string.Format(L10n.getText("txt_ui_time_type_01"), t_hour, t_min);
			sb.Append(getBonusRate(L10n.getText("txt_ui_expedition_expedition_time"), infoText, stats.timeDownRate, true));
			sb.AppendLine();

			float successRate = getExpeditionSuccessRate(avatarBase.currentLevel, stats.successRate);
			infoText = string.Format("{0:F2}%", successRate);
			sb.Append(getBonusRate(L10n.getText("txt_ui_expedition_success_rate"), infoText, stats.successRate));
			sb.AppendLine();

			// Uses the same level formula as the success rate, fed with the event bonus instead.
			float eventSuccessRate = getExpeditionEventSuccessRate(avatarBase.currentLevel, stats.eventRate);
			infoText = string.Format("{0:F2}%", eventSuccessRate);
			sb.Append(getBonusRate(L10n.getText("txt_ui_expedition_event_rate"), infoText, stats.eventRate));
			sb.AppendLine();

			long exp = entry.clear_exp;
			// Only a positive exp bonus is added; a negative rate leaves the base exp unchanged
			// but still shows a down arrow.
			if (stats.completeExpRate > 0f)
			{
				exp += Stats.toInteger(exp * stats.completeExpRate);
			}
			infoText = string.Format("{0:N0}", L10n.toIntString(exp));
			sb.Append(getBonusRate(L10n.getText("txt_ui_exp_gain"), infoText, stats.completeExpRate));
			sb.AppendLine();

			uint gold = entry.clear_gold;
			// Gold follows the same rule: only a positive rate is added to the base value.
			if (stats.getGoldRate > 0f)
			{
				gold += (uint)Stats.toInteger(gold * stats.getGoldRate);
			}
			infoText = string.Format("{0:N0}", L10n.toIntString(gold));
			sb.Append(getBonusRate(L10n.getText("txt_ui_gold_gain"), infoText, stats.getGoldRate));

			guiSelectInfo.characterBonusInfo.text = sb.ToString();

			regionSelectAvatarInfo.SetActive(true);
		}

		/// <summary>
		/// Only passive skill slots 10 to 14 inclusive contribute; other slots and null skills are
		/// skipped. Each contributing skill's buff effects are accumulated into one stats object.
		/// </summary>
		private ExpeditionEffectStats analyzeExpeditionEffectStats(AvatarBase avatarBase)
		{
			ExpeditionEffectStats stats = new ExpeditionEffectStats();

			Skill[] passiveSkills = avatarBase.passiveSkills;
			for (int i = 0; i < passiveSkills.Length; ++i)
			{
				Skill skill = passiveSkills[i];
				if (i < 10 || 15 <= i || skill == null)
					continue;

				bool isEquipped = true;
				BuffTemplate buffTemplate = skill.passiveSkillTemplate.buffTemplate;

				Singleton<EffectScriptManager>.instance.analyzeBuffEffects(stats, buffTemplate, skill.level, isEquipped, null, null);				
			}

			return stats;
		}

		/// <summary>
		/// Computes `(1 − (regionLevel − avatarLevel) × 0.03 + extraOffset) × 100` and clamps it to
		/// 5–100. For example, region 20, avatar 15 and extra 0.05 give (1 − 0.15 + 0.05) × 100 =
		/// 90. An avatar above the region level raises the rate until it reaches 100.
		/// </summary>
		private float getExpeditionSuccessRate(int avatarLevel, float extraOffset)
		{
			float rate = (1f - (_curSelectRegion.entry.level - avatarLevel) * 0.03f + extraOffset) * 100f;
			if (rate < 5f)
			{
				rate = 5f;
			}
			if (rate > 100f)
			{
				rate = 100f;
			}

			return rate;
		}

		/// <summary>
		/// Same formula and clamp as the success rate; only the bonus passed in differs.
		/// </summary>
		private float getExpeditionEventSuccessRate(int avatarLevel, float extraOffset)
		{
			float rate = (1f - (_curSelectRegion.entry.level - avatarLevel) * 0.03f + extraOffset) * 100f;
			if (rate < 5f)
			{
				rate = 5f;
			}
			if (rate > 100f)
			{
				rate = 100f;
			}

			return rate;
		}

		/// <summary>
		/// With a zero rate this returns just "title : text". Otherwise it appends an arrow and the
		/// absolute percentage, coloured "upper" for a positive rate and "lower" for a negative
		/// one. `decreaseIsBetter` swaps the arrows, so a positive time reduction of 0.1 shows
		/// "▼10%" in the upper colour.
		/// </summary>
		private string getBonusRate(string infoTitle, string infoText, float rate, bool decreaseIsBetter = false)
		{
			if (rate != 0f)
			{
				float intRate = rate * 100f;
				bool isHighRate = (intRate > 0f);
				if (intRate <= 0)
				{
					intRate = -intRate;
				}

				if (isHighRate == true)
				{
					string addSign = (decreaseIsBetter == true) ? "▼" : "▲";
					infoText = Colors.makeColorNGUIText(string.Format("{0} {1}{2}%", infoText, addSign, intRate), Colors.itemUpper);
				}
				else
				{
					string addSign = (decreaseIsBetter == true) ? "▲" : "▼";
					infoText = Colors.makeColorNGUIText(string.Format("{0} {1}{2}%", infoText, addSign, intRate), Colors.itemLower);
				}
			}

			return string.Format("{0} : {1}", infoTitle, infoText);
		}
		#endregion

		#region Event
		private void selectRegion(ExpeditionTemplate expeditionTemplate)
		{
			// Re-selecting the current region keeps the existing character selection.
			if (_curSelectRegion == expeditionTemplate)
				return;

			_curSelectRegion = expeditionTemplate;

			// Clears focus on every region item. The selection is then reset because the success
			// rates already listed were computed for the previous region.
			for (int i = 0; i < _regionList.Count; i++)
				_regionList[i].setFocus(false);

			resetExpeditionRegister();
		}

		private void helpClick(ExpeditionTemplate expeditionTemplate)
		{
			// A null template leaves the popup closed.
			if (expeditionTemplate == null)
				return;

			Schemas.expedition_t entry = expeditionTemplate.entry;

			guiRegionInfo.regionImage.mainTexture = ResourceManager.instance.loadExpeditionTexture(entry.icon);
			guiRegionInfo.regionName.text = L10n.getDataCodeName(expeditionTemplate.expeditionCode);
			guiRegionInfo.regionDesc.text = L10n.getDataCodeDesc(expeditionTemplate.expeditionCode);

			StringBuilder sb = new StringBuilder();

			sb.AppendFormat("{0} : Lv{1}", L10n.getText("txt_ui_title_recommend_level"), entry.level);
			sb.AppendLine();
			sb.AppendFormat("{0} : {1:N0}", L10n.getText("txt_ui_exp"), entry.clear_exp);
			sb.AppendLine();
			sb.AppendFormat("{0} : {1:N0}", L10n.getText("txt_ui_gold"), entry.clear_gold);

			guiRegionInfo.leftInfo.text = sb.ToString();
			sb.Length = 0;

			// Hours and minutes are truncated. For example, 5400 s gives 1 hour and (90 % 60) = 30
			// minutes.
			uint eTime = entry.time / 3600;
			uint mTime = (entry.time / 60) % 60;
			string tmp = string.Format("{0}: {1}", L10n.getText("txt_ui_expedition_expedition_time"), L10n.getText("txt_ui_time_type_01"));
			sb.AppendFormat(tmp, eTime, mTime);
			sb.AppendLine();

			// `event_ratio` is a fraction, so 0.25 is shown as 25%.
			sb.AppendFormat("{0} : {1}%", L10n.getText("txt_ui_expedition_event_rate"), entry.event_ratio * 100);

			guiRegionInfo.rightInfo.text = sb.ToString();

			regionInfoPopup.SetActive(true);
		}

		private void selectCharacter(ExpeditionSelectCardGridItem item)
		{
			// The cap only blocks new selections; deselecting is always allowed even at 10.
			if (expeditionCount >= 10 && item.isSelected == false)
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_ui_expedition_maxregist"), null);
				return;
			}

			item.setSelect(!item.isSelected);

			// Membership is decided by `Contains` on the list, not by the card's toggled state.
			if (_selectCharacter.Contains(item.avatarBase) == true)
			{
				int selectIndex = -1;
				for (int i = 0; i < _selectCharacter.Count; i++)
				{
					if (_selectCharacter[i] == item.avatarBase)
					{
						selectIndex = i;
						break;
					}
				}

				// Removing the same index from the grid and the list keeps the two aligned.
				if (selectIndex >= 0 && selectIndex < _selectCharacter.Count)
				{
					selectedGridController.removeAt(selectIndex);
					_selectCharacter.RemoveAt(selectIndex);
				}
			}
			else
			{
				_selectCharacter.Add(item.avatarBase);
				addSelectCharacter(item.avatarBase);
			}

			setExpeditionCount();
			// The info panel shows the clicked character even when it was just deselected.
			setExpeditionSelectInfo(item.avatarBase);
		}
		#endregion

		#region NGUI Button
		public void gevSupporterTab()
		{
			selectTab(TabType.Supporters);
		}

		public void gevAvatarTab()
		{
			selectTab(TabType.Avatars);
		}

		public void gevSendExpedition()
		{
			// With nothing selected, no request is made.
			if (_selectCharacter.Count > 0)
				StartCoroutine(reqExpedition());
		}

		public void gevRegionSortToggle()
		{
			_isAscending = !_isAscending;
			// Rebuilds without first-select, so the current region stays highlighted.
			updateRegion();
		}

		public void gevHelpTutorial_Expedition()
		{
			base.openHelpPage(TutorialCategory.expedition, 0);
		}
		#endregion

		#region Network
		/// <summary>
		/// Sends the requests one at a time. On failure, `requestErrorAction` receives the retry
		/// callback, and `receive` stays false until a later success sets it, so the loop keeps
		/// waiting.
		/// </summary>
		private IEnumerator reqExpedition()
		{
			Account account = Singleton<Account>.instance;

			string waitingMsg = L10n.getText("txt_msg_waiting_expedition");
			int i = 0;
			while (i < _selectCharacter.Count)
			{
				bool receive = false;
				// `i` is zero-based here, so the first request formats as 0 of the count.
				var msg = string.Format(waitingMsg, i, _selectCharacter.Count);
				// Supporters are sent by data code and other characters by id.
				if (DataCode.getCodeType(_selectCharacter[i].dataCode) == CodeType.SUPPORTER)
				{
					SessionManager.instance.startExpeditionSupporter(account.id, _curSelectRegion.expeditionCode, _selectCharacter[i].dataCode, msg,
						delegate (RequestResultCode requestResultCode, ExpeditionStartInfo value, System.Action retryCallback)
						{
							if (SessionManager.isOK(requestResultCode))
							{
								// 로컬 노티 설정
								setNotification(value, _selectCharacter[i]);

								receive = true;
							}
							else
							{
								// 입장 요청 실패
								SessionManager.instance.requestErrorAction(requestResultCode, retryCallback, null);
							}
						});
				}
				else
				{
					SessionManager.instance.startExpeditionAvatar(account.id, _curSelectRegion.expeditionCode, _selectCharacter[i].id, msg,
						delegate (RequestResultCode requestResultCode, ExpeditionStartInfo value, System.Action retryCallback)
						{
							if (SessionManager.isOK(requestResultCode))
							{
								// 로컬 노티 설정
								setNotification(value, _selectCharacter[i]);

								receive = true;
							}
							else
							{
								// 입장 요청 실패
								SessionManager.instance.requestErrorAction(requestResultCode, retryCallback, null);
							}

						});
				}

				// Polls once per frame until the current request has succeeded.
				while (receive == false)
					yield return null;

				++i;
			}

			// Reached only after every selected character's request has succeeded.
			doRegistComplete();
		}

		/// <summary>
		/// Marks the character as on expedition and hands the region and character to the
		/// notification service. It then schedules a local notification keyed by the new
		/// expedition's key.
		/// </summary>
		private void setNotification(ExpeditionStartInfo value, AvatarBase avatarBase)
		{
			avatarBase.setState(AvatarState.Expedition);

			NotificationService.instance.setExpeditionTemplate(_curSelectRegion);
			NotificationService.instance.setAvatarBase(avatarBase);
			NotificationService.instance.scheduleLocalNotification(NotificationType.Expansion, value.expedition.expeditionKey.ToString());
		}

		private void doRegistComplete()
		{
			MonoSingleton<AudioManager>.instance.playEffectSound("UI_Equip_001");
			// Closes this dialog, then opens the expedition list.
			closeDialogMenu();
			MonoSingleton<DialogMenuManager>.instance.openExpeditionList();
		}
		#endregion
	}
}

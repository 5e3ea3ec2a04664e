/*
 * Builds and keeps a scrollable grid of supporter cards that can be sorted and filtered by role,
 * either for the local account or for another user's supporter list. setSupporterList and
 * setOtherUserSupporterList fill _supporters and call updateSupporters, which restarts the
 * updateSupporterList coroutine. That coroutine sorts, filters, creates one grid item per shown
 * supporter and saves the sort rules back to Settings. In own mode the cards are drag items whose
 * readyToInsert calls go out to every registered team view, and the shown order is also written
 * into the account's sortedPartyMembers. The public gev methods change the sort key, the direction
 * or the role filter and then trigger the same rebuild.
 */
using Pelteto.Protocol;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto {
	
	public class SupporterController : MonoBehaviour {
		
		public delegate void dSupporterControllerAction(DataCode.Value avatarCode);
		
		/// <summary>
		/// Raised by doWhenSupporterSelected with the code of the clicked supporter, so it must be
		/// assigned before the grid can be clicked.
		/// </summary>
		public dSupporterControllerAction openUserInfo;
		
		[SerializeField]
		private UIScrollView scrollView;
		
		[SerializeField]
		private GridController gridController;
		
		[SerializeField]
		private SupporterGUIObejct guiLinker;

		[SerializeField]
		private UIToggle filterSelectAllToggle;

		[SerializeField]
		private UIToggle filterSelectDealer;

		[SerializeField]
		private UIToggle filterSelectTanker;

		[SerializeField]
		private UIToggle filterSelectSupporter;

		/// <summary>
		/// Full unfiltered source list; each rebuild sorts it in place, so its order changes with
		/// the sort settings.
		/// </summary>
		private List<Supporter> _supporters = new List<Supporter>();
		
		/// <summary>
		/// Supporters that got a grid item, in the order they were added; in own mode entry i
		/// matches _supporterItems[i], and updateSupporterStates relies on that.
		/// </summary>
		private List<Supporter> _filteredSupporters = new List<Supporter>();
		
		/// <summary>
		/// Filled only in own mode; other users' cards go to _supporterCardItems instead.
		/// </summary>
		private List<SupporterDragDropItem> _supporterItems = new List<SupporterDragDropItem>();

		private List<SupporterCardItem> _supporterCardItems = new List<SupporterCardItem>();

		/// <summary>
		/// Sort key, role filter and direction are loaded by resetSortType and written back at the
		/// end of every rebuild that runs to completion.
		/// </summary>
		private SortType _sortType;
		
		/// <summary>
		/// RoleType.Value.Boundary means no role filter; any other value keeps only supporters
		/// whose template roleType equals it.
		/// </summary>
		private RoleType.Value _filterRoleType;

		private bool _isAscending;

		/// <summary>
		/// Handle of the running rebuild, kept so that a new rebuild can stop the previous one
		/// first.
		/// </summary>
		private Coroutine _updateSupporterListCoroutine;
		
		/// <summary>
		/// This and the next three fields are independent drop targets; readyToInsert notifies each
		/// one that is set.
		/// </summary>
		private TeamInfoView _teamInfoView;

		private TeamInfoView[] _teamInfoViewArray;
		
		private List<TeamInfoView> _teamInfoViewList;

		private TeamMemberInfo[] _expTeamMemberInfo;

		/// <summary>
		/// True after setSupporterList and false after setOtherUserSupporterList; it chooses drag
		/// items over plain cards and turns on the new-first and evolvable-first ordering.
		/// </summary>
		private bool _isMine;

		/// <summary>
		/// Set by setPressedScale so that items created by later rebuilds also get the custom
		/// scale.
		/// </summary>
		private bool _isCustomPressedScale;

		private float _pressedScale;

		private Account _account;

		/// <summary>
		/// None for other users; when not None, each rebuild rewrites _account.sortedPartyMembers.
		/// </summary>
		private PartyType _currentPartyType;
		
		public void resetSortType() {
			// Loads the saved rules into the three sort fields and syncs the toggles and the
			// arrow; it does not rebuild the list.
			Settings.getSupporterSortRules(out _sortType, out _filterRoleType, out _isAscending);
			setSortTypeUI();
		}

		public void setTeamInfoView(TeamInfoView teamInfo) {
			_teamInfoView = teamInfo;
		}

		public void setTeamInfoView(TeamInfoView[] teamInfoArray) {
			_teamInfoViewArray = teamInfoArray;
		}
		
		public void setTeamInfoView(List<TeamInfoView> teamInfoList) {
			_teamInfoViewList = teamInfoList;
		}

		public void setTeamMemberInfo(TeamMemberInfo[] member) {
			_expTeamMemberInfo = member;
		}

		/// <summary>
		/// Applies the scale to the drag items that exist now; the flag makes updateSupporterList
		/// apply it to items made later.
		/// </summary>
		public void setPressedScale(float scale) {
			_pressedScale = scale;
			_isCustomPressedScale = true;

			var i = 0;
			var count = _supporterItems.Count;
			while (i < count) {
				_supporterItems[i].setCustomPressedScale(_pressedScale);
				++i;
			}
		}

		/// <summary>
		/// Own mode: a request with setSupporters as the callback is made only when the account
		/// holds no supporters yet; otherwise the supporters already held are used at once.
		/// </summary>
		public void setSupporterList(PartyType partyType = PartyType.None) {
			_isMine = true;
			_currentPartyType = partyType;
			_account = Singleton<Account>.instance;

			if (_account.supporterCount <= 0) {
				_account.reqSupporters(true, setSupporters);
			} else {
				setSupporters();
			}
		}

		/// <summary>
		/// Wraps each SupporterInfo in a new Supporter; an empty list results in an empty grid.
		/// </summary>
		public void setOtherUserSupporterList(List<SupporterInfo> supporterInfo) {
			_supporters.Clear();
			var i = 0;
			var count = supporterInfo.Count;
			while (i < count) {
				_supporters.Add(new Supporter(supporterInfo[i]));
				++i;
			}

			_isMine = false;
			_currentPartyType = PartyType.None;

			updateSupporters();
		}

		/// <summary>
		/// Refreshes the cards already on screen in place, without sorting or creating items.
		/// </summary>
		public void updateSupporterStates() {
			
			if (!gameObject.activeInHierarchy) {
				return;
			}

			var i = 0;
			var count = _filteredSupporters.Count;
			while (i < count) {
				var supporter = _filteredSupporters[i];
				var supporterItem = _supporterItems[i];
				supporterItem.setAvatarCard(supporter, _currentPartyType);
				
				// In a total war party view a card is marked when that supporter's own total war
				// party type is a total war party; the guild branch does the same with guild
				// types.
				if (PartyDef.isTotalWarParty(_currentPartyType)) {
					var totalWarPartyType = Singleton<SupporterManager>.instance.getTotalWarPartyType(supporter.dataCode);
					supporterItem.setTotalWarParty(PartyDef.isTotalWarParty(totalWarPartyType));
				} else if (PartyDef.isGuildTotalWarParty(_currentPartyType)) {
					var totalWarPartyType = Singleton<SupporterManager>.instance.getGuildTotalWarPartyType(supporter.dataCode);
					supporterItem.setTotalWarParty(PartyDef.isGuildTotalWarParty(totalWarPartyType));
				}

				++i;
			}
		}
		
		/// <summary>
		/// Highlights every item whose code equals avatarCode and clears the highlight on the rest,
		/// in both the drag item list and the plain card list.
		/// </summary>
		public void focusAvatar(DataCode.Value avatarCode) {
			
			var i = 0;
			var count = _supporterItems.Count;
			while (i < count) {
				_supporterItems[i].focusAvatar(_supporterItems[i].supporterCode == avatarCode);
				++i;
			}

			i = 0;
			count = _supporterCardItems.Count;
			while (i < count) {
				_supporterCardItems[i].focusAvatar(_supporterCardItems[i].supporterCode == avatarCode);
				++i;
			}
		}
				
		private void setSupporters() {
			_supporters.Clear();
			// _account.supporters is walked once through its enumerator, and each entry's Value is
			// the Supporter.
			var enumerator = _account.supporters;
			while (enumerator.MoveNext()) {
				_supporters.Add(enumerator.Current.Value);
			}
			
			updateSupporters();
		}

		private void updateSupporters() {
			// The sort label is updated even while inactive, but the grid is rebuilt only while
			// active, since Unity cannot start a coroutine on an inactive object.
			setSortStandardLabelText();
			
			if (!gameObject.activeInHierarchy) {
				return;
			}
			
			// Stopping the previous rebuild first keeps two coroutines from adding items to the
			// same grid.
			if (_updateSupporterListCoroutine != null) {
				StopCoroutine(_updateSupporterListCoroutine);
				_updateSupporterListCoroutine = null;
			}
			_updateSupporterListCoroutine = StartCoroutine(updateSupporterList());
		}

		private void setSortStandardLabelText() {
			switch (_sortType) {
				case SortType.Grade :
					guiLinker.sortStandard.text = L10n.getText("txt_ui_grade");
					break;
				case SortType.Level :
					guiLinker.sortStandard.text = L10n.getText("txt_ui_level");
					break;
				case SortType.Evolve :
					guiLinker.sortStandard.text = L10n.getText("txt_ui_evolution");
					break;
			}
		}

		private void setSortTypeUI() {
			setSortStandardLabelText();
			// Exactly one toggle ends up on, the one matching _filterRoleType; Boundary selects
			// the all toggle.
			filterSelectAllToggle.Set(_filterRoleType == RoleType.Value.Boundary, true);
			filterSelectDealer.Set(_filterRoleType == RoleType.Value.dealer, true);
			filterSelectTanker.Set(_filterRoleType == RoleType.Value.tanker, true);
			filterSelectSupporter.Set(_filterRoleType == RoleType.Value.supporter, true);

			// The arrow sprite is flipped vertically for ascending and left unflipped for
			// descending.
			if (_isAscending) {
				guiLinker.sortArrow.flip = UIBasicSprite.Flip.Vertically;
			} else {
				guiLinker.sortArrow.flip = UIBasicSprite.Flip.Nothing;
			}
		}

		/// <summary>
		/// Clears all lists and items, sorts _supporters, adds one item for each supporter that
		/// passes the filters, then repositions the grid, updates the count label and saves the
		/// sort rules.
		/// </summary>
		private IEnumerator updateSupporterList() {
			_filteredSupporters.Clear();
			_supporterItems.Clear();
			_supporterCardItems.Clear();
			gridController.removeAllItem();

			// With a party type set, sortedPartyMembers starts with the active avatar, except for
			// total war and guild total war parties, and then receives each shown supporter in
			// grid order.
			if (_currentPartyType != PartyType.None) {
				_account.sortedPartyMembers.Clear();
				if (!PartyDef.isTotalWarParty(_currentPartyType) && !PartyDef.isGuildTotalWarParty(_currentPartyType)) {
					_account.sortedPartyMembers.Add(_account.activeAvatar.dataCode);
				}
			}
			
			// The rest of the rebuild runs on the next frame, after the grid has been cleared.
			yield return null;

			// During the BattleBasic or BattleElite tutorial the list is sorted with sortTutorial,
			// and the sort settings are then forced to grade, all roles and ascending.
			if (MonoSingleton<TutorialManager>.hasInstance() && 
			    (MonoSingleton<TutorialManager>.instance.isPlaying(TutorialCategory.BattleBasic) ||
			     MonoSingleton<TutorialManager>.instance.isPlaying(TutorialCategory.BattleElite))) {
				_supporters.Sort(sortTutorial);
				
				_sortType = SortType.Grade;
				_filterRoleType = RoleType.Value.Boundary;
				_isAscending = true;
				
				setSortTypeUI();
			} else {
				
				// New-first and evolvable-first ordering applies only in own mode and not for
				// TotalWarParty1 or GuildTotalWarParty1; other users get the plain key sort.
				var compareEvolvableFirst = _isMine && _currentPartyType != PartyType.TotalWarParty1 &&
				                            _currentPartyType != PartyType.GuildTotalWarParty1;

				switch (_sortType) {
					case SortType.Grade :
						// The cast gives the conditional operator a common delegate type for the
						// two method groups.
						Comparison<Supporter> comparerGrade = compareEvolvableFirst ? sortNewAfterGrade : (Comparison<Supporter>)sortGrade;
						_supporters.Sort(comparerGrade);
						break;
					case SortType.Level :
						Comparison<Supporter> comparerLevel = compareEvolvableFirst ? sortNewAfterLevel : (Comparison<Supporter>)sortLevel;
						_supporters.Sort(comparerLevel);
						break;
					case SortType.Evolve :
						Comparison<Supporter> comparerSortCardCount = compareEvolvableFirst ? sortNewAfterCardCount : (Comparison<Supporter>)sortCardCount;
						_supporters.Sort(comparerSortCardCount);
						break;
				}
			}

			for (var i = 0; i < _supporters.Count; ++i) {
				var supporter = _supporters[i];
				
				// Supporters with an invalid data code never get an item.
				if (!DataCode.isValid(supporter.dataCode)) {
					continue;
				}
				
				if (_filterRoleType != RoleType.Value.Boundary && _filterRoleType != supporter.npcTemplate.roleType) {
					continue;
				}
				
				// If addItem returns null the supporter is skipped and is not counted.
				var addedItem = gridController.addItem(false);
				
				if (addedItem != null) {
					// Names use the position in the sorted _supporters, not in the shown list; if
					// the third supporter is filtered out, the names jump from SupporterCardItem_2
					// to SupporterCardItem_4.
					addedItem.gameObject.name = $"{"SupporterCardItem_"}{i + 1}";

					// Clicks are not wired during the BattleBasic tutorial, so no user info opens
					// from the grid then.
					if (!MonoSingleton<TutorialManager>.hasInstance() || !MonoSingleton<TutorialManager>.instance.isPlaying(TutorialCategory.BattleBasic)) {
						addedItem.GetComponent<GridItemClick>().eventClicked += doWhenSupporterSelected;
					}
					
					if (_isMine) {
						var card = addedItem.GetComponent<SupporterDragDropItem>();
						if (card != null) {
							card.readyToInsert = readyToInsert;
							card.setAvatarCard(supporter, _currentPartyType);
							// Drag direction follows the scroll view's movement axis.
							card.setDragMovement(scrollView.movement);

							if (PartyDef.isTotalWarParty(_currentPartyType)) {
								var supporterPartyType = Singleton<SupporterManager>.instance.getTotalWarPartyType(supporter.dataCode);
								card.setTotalWarParty(PartyDef.isTotalWarParty(supporterPartyType));
							} else if (PartyDef.isGuildTotalWarParty(_currentPartyType)) {
								var supporterPartyType = Singleton<SupporterManager>.instance.getGuildTotalWarPartyType(supporter.dataCode);
								card.setTotalWarParty(PartyDef.isGuildTotalWarParty(supporterPartyType));
							}
							
							if (_isCustomPressedScale) {
								card.setCustomPressedScale(_pressedScale);
							}
							
							// The item and its supporter are added together so that both lists
							// keep the same index.
							_supporterItems.Add(card);
							_filteredSupporters.Add(supporter);

							if (_currentPartyType != PartyType.None) {
								_account.sortedPartyMembers.Add(supporter.dataCode);
							}
						}
					} else {
						// Other users' cards get their code and experience through
						// setfriendSupporterCard; they are not drag items, so readyToInsert is
						// never wired for them.
						var card = addedItem.GetComponent<SupporterCardItem>();
						if (card != null) {
							card.setfriendSupporterCard(supporter.dataCode, supporter.currentExperience, true);
							_supporterCardItems.Add(card);
							_filteredSupporters.Add(supporter);
						}
					}
				}
			}
			
			gridController.reposition();

			guiLinker.hasCardCount.text = $"{L10n.getText("txt_ui_supporter_count")} : {_filteredSupporters.Count}";
			scrollView.ResetPosition();
			
			// When the content fits and the scroll view cannot move along its axis, each drag item
			// is told through freeMoveWhenScrollviewFits.
			if ((scrollView.movement == UIScrollView.Movement.Vertical && !scrollView.shouldMoveVertically) ||
			    (scrollView.movement == UIScrollView.Movement.Horizontal && !scrollView.shouldMoveHorizontally)) {
				var i = 0;
				var count = _supporterItems.Count;
				while (i < count) {
					_supporterItems[i].freeMoveWhenScrollviewFits();
					++i;
				}
			}

			// Reached only if the coroutine was not stopped first, so an interrupted rebuild saves
			// nothing.
			Settings.setSupporterSortRules(_sortType, _filterRoleType, _isAscending);
		}

		/// <summary>
		/// Passes the code on to the single view, to every non-null entry of the array and the
		/// list, and to every team member info, in that order.
		/// </summary>
		private void readyToInsert(DataCode.Value supporterCode) {
			if (null != _teamInfoView) {
				_teamInfoView.readyToInsert(supporterCode);
			}
			
			if (_teamInfoViewArray != null) {
				var count = _teamInfoViewArray.Length;
				for (var i = 0; i < count; ++i) {
					var teamInfoView = _teamInfoViewArray[i];
					if (null == teamInfoView) {
						continue;
					}
					teamInfoView.readyToInsert(supporterCode);
				}
			}
			
			if (_teamInfoViewList != null) {
				var count = _teamInfoViewList.Count;
				for (var i = 0; i < count; ++i) {
					var teamInfoView = _teamInfoViewList[i];
					if (null == teamInfoView) {
						continue;
					}
					teamInfoView.readyToInsert(supporterCode);
				}
			}

			if (_expTeamMemberInfo != null) {
				var i = 0;
				var count = _expTeamMemberInfo.Length;
				while (i < count) {
					_expTeamMemberInfo[i].readyToInsert(supporterCode);
					++i;
				}
			}
		}

		/// <summary>
		/// Index values at or past the shown count are ignored, and so are supporters with an
		/// invalid code.
		/// </summary>
		private void doWhenSupporterSelected(int index) {
			if (index >= _filteredSupporters.Count) {
				return;
			}
			
			var supporterCode = _filteredSupporters[index].dataCode;
			if (!DataCode.isValid(supporterCode)) {
				return;
			}
			
			openUserInfo(supporterCode);
		}

		/// <summary>
		/// Choosing the filter that is already active returns without a rebuild.
		/// </summary>
		private void setRoleTypeFilter(RoleType.Value role) {
			
			if (_filterRoleType == role) { 
				return;
			}
			
			_filterRoleType = role;
			updateSupporters();
		}

		/// <summary>
		/// Orders new supporters first, then evolvable ones, then by grade; sortNewAfterLevel and
		/// sortNewAfterCardCount follow the same pattern with their own final key.
		/// </summary>
		private int sortNewAfterGrade(Supporter lhs, Supporter rhs) {
			var lhsIsNew = _account.isNewSupporter(lhs.dataCode);
			var rhsIsNew = _account.isNewSupporter(rhs.dataCode);

			if (lhsIsNew && !rhsIsNew) {
				return -1;
			}

			if (!lhsIsNew && rhsIsNew) {
				return 1;
			}

			return compareEvolvableGrade(lhs, rhs);
		}
		
		/// <summary>
		/// Evolvable supporters come before the rest; ties go to sortGrade.
		/// </summary>
		private int compareEvolvableGrade(Supporter lhs, Supporter rhs) {
			var lhsIsEvolvable = lhs.isEvolutionable();
			var rhsIsEvolvable = rhs.isEvolutionable();

			if (lhsIsEvolvable && !rhsIsEvolvable) {
				return -1;
			}

			if (!lhsIsEvolvable && rhsIsEvolvable) {
				return 1;
			}

			return sortGrade(lhs, rhs);
		}
		
		private int sortNewAfterLevel(Supporter lhs, Supporter rhs) {
			var lhsIsNew = _account.isNewSupporter(lhs.dataCode);
			var rhsIsNew = _account.isNewSupporter(rhs.dataCode);

			if (lhsIsNew && !rhsIsNew) {
				return -1;
			}

			if (!lhsIsNew && rhsIsNew) {
				return 1;
			}

			return compareEvolvableGradeLevel(lhs, rhs);
		}
		
		private int compareEvolvableGradeLevel(Supporter lhs, Supporter rhs) {
			var lhsIsEvolvable = lhs.isEvolutionable();
			var rhsIsEvolvable = rhs.isEvolutionable();

			if (lhsIsEvolvable && !rhsIsEvolvable) {
				return -1;
			}

			if (!lhsIsEvolvable && rhsIsEvolvable) {
				return 1;
			}

			return sortLevel(lhs, rhs);
		}

		private int sortNewAfterCardCount(Supporter lhs, Supporter rhs) {
			var lhsIsNew = _account.isNewSupporter(lhs.dataCode);
			var rhsIsNew = _account.isNewSupporter(rhs.dataCode);

			if (lhsIsNew && !rhsIsNew) {
				return -1;
			}

			if (!lhsIsNew && rhsIsNew) {
				return 1;
			}

			return compareEvolvableCardCount(lhs, rhs);
		}
		
		private int compareEvolvableCardCount(Supporter lhs, Supporter rhs) {
			var lhsIsEvolvable = lhs.isEvolutionable();
			var rhsIsEvolvable = rhs.isEvolutionable();

			if (lhsIsEvolvable && !rhsIsEvolvable) {
				return -1;
			}

			if (!lhsIsEvolvable && rhsIsEvolvable) {
				return 1;
			}

			return sortCardCount(lhs, rhs);
		}
		
		private int sortLevel(Supporter lhs, Supporter rhs) {
			// rhs minus lhs puts higher levels first while _isAscending is true: with levels 3 and
			// 7 the result is 4, so lhs goes after rhs. Descending negates the result, and ties
			// fall back to compareGrade.
			var result = rhs.currentLevel - lhs.currentLevel;
			if (result != 0) {
				return _isAscending ? result : -result;
			}

			return compareGrade(lhs, rhs);
		}
		
		private int sortGrade(Supporter lhs, Supporter rhs) {
			// Same scheme on groupIndex: with _isAscending true a larger groupIndex sorts first;
			// ties go to compareLevel.
			var result = rhs.groupIndex - lhs.groupIndex;
			if (result != 0) {
				return _isAscending ? result : -result;
			}

			return compareLevel(lhs, rhs);
		}

		/// <summary>
		/// Evolvable supporters first, then by card need through sortCardCount, using whatever
		/// _isAscending holds when the sort runs.
		/// </summary>
		private int sortTutorial(Supporter lhs, Supporter rhs) {
			var lhsIsEvolvable = lhs.isEvolutionable();
			var rhsIsEvolvable = rhs.isEvolutionable();

			if (lhsIsEvolvable && !rhsIsEvolvable) {
				return -1;
			}


			if (!lhsIsEvolvable && rhsIsEvolvable) {
				return 1;
			}

			return sortCardCount(lhs, rhs);
		}
		
		private int sortCardCount(Supporter lhs, Supporter rhs) {
			// Card need is supporter_up minus the cards held. With needs 3 and 5 the result is -2,
			// so while _isAscending is true the supporter that needs fewer cards comes first.
			var lhsCardNeed = (int)lhs.npcTemplate.entry.supporter_up - lhs.cardCount;
			var rhsCardNeed = (int)rhs.npcTemplate.entry.supporter_up - rhs.cardCount;

			var result = lhsCardNeed - rhsCardNeed;
			if (result != 0) {
				return _isAscending ? result : -result;
			}

			return compareGrade(lhs, rhs);
		}

		private int compareLevel(Supporter lhs, Supporter rhs) {
			var result = rhs.currentLevel - lhs.currentLevel;
			if (result != 0) {
				return _isAscending ? result : -result;
			}

			return compareRole(lhs.npcTemplate, rhs.npcTemplate);
		}
		
		private int compareGrade(Supporter lhs, Supporter rhs) {
			var result = rhs.groupIndex - lhs.groupIndex;
			if (result != 0) {
				return _isAscending ? result : -result;
			}

			return compareRole(lhs.npcTemplate, rhs.npcTemplate);
		}
		
		/// <summary>
		/// Role, subrole and element settle the remaining ties, each putting the higher enum value
		/// first regardless of _isAscending.
		/// </summary>
		private int compareRole(NpcTemplate lhs, NpcTemplate rhs) {
			var result = (int) rhs.roleType - (int) lhs.roleType;
			if (result != 0) {
				return result;
			}

			return compareSubRole(lhs, rhs);
		}
		
		private int compareSubRole(NpcTemplate lhs, NpcTemplate rhs) {
			var result = (int) rhs.subRoleType - (int) lhs.subRoleType;
			if (result != 0) {
				return result;
			}

			return compareElement(lhs, rhs);
		}

		private int compareElement(NpcTemplate lhs, NpcTemplate rhs) {
			// Final key; equal element types compare as 0, which leaves those two in whatever
			// order List.Sort produces, and that sort is not stable.
			return (int) rhs.elementType - (int) lhs.elementType;
		}

		/// <summary>
		/// Flips the direction, updates the arrow at once and rebuilds.
		/// </summary>
		public void gevToggleSortDirection() {
			_isAscending = !_isAscending;
			if (_isAscending) {
				guiLinker.sortArrow.flip = UIBasicSprite.Flip.Vertically;
			} else {
				guiLinker.sortArrow.flip = UIBasicSprite.Flip.Nothing;
			}

			updateSupporters();
		}
		
		/// <summary>
		/// Cycles from Grade to Level to Evolve and back to Grade; any other value is left as it is
		/// before the rebuild.
		/// </summary>
		public void gevToggleSortType() {
			if (_sortType == SortType.Grade) {
				_sortType = SortType.Level;

			} else if (_sortType == SortType.Level) {
				_sortType = SortType.Evolve;

			} else if (_sortType == SortType.Evolve) {
				_sortType = SortType.Grade;
			}

			updateSupporters();
		}

		/// <summary>
		/// The four show methods map to setRoleTypeFilter, with Boundary standing for all roles.
		/// </summary>
		public void gevShowAll() {
			setRoleTypeFilter(RoleType.Value.Boundary);
		}

		public void gevShowTankerType() {
			setRoleTypeFilter(RoleType.Value.tanker);
		}

		public void gevShowDealerType() {
			setRoleTypeFilter(RoleType.Value.dealer);
		}
		
		public void gevShowSupporterType() {
			setRoleTypeFilter(RoleType.Value.supporter);
		}

		public void gevClose() {
			// Only deactivates the object; the lists in this class are kept until the next
			// rebuild.
			gameObject.SetActive(false);
		}
	}

}

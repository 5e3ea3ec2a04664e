/*
 * Runs the skill edit dialog, where pending points are added to the active avatar's skills across
 * three tabs and then sent in one request. open picks the avatar, builds the chosen tab and loads
 * the unspent points. Each tab change builds that tab's buttons from the avatar's skill lists and
 * hands them showSkillTooltip and getRemainPoint as callbacks. Each recount sums the buttons'
 * added points, then updates the remaining points, the add-button locks and the apply button.
 * Active and passive skills share one point pool; transform skills use another.
 */
namespace Pelteto {
	using Protocol;
	using System.Collections.Generic;
	using UnityEngine;

	public class DialogSkillEdit : DialogBase {
		[SerializeField] DialogSkillTooltip	skillTooltip;
		[SerializeField] UIButton	applyBtn;
		/// <summary>
		/// Sprite names swapped onto the apply button by lockApplyBtn for its enabled and disabled
		/// looks.
		/// </summary>
		[SerializeField] string		enableButtonSprite;
		[SerializeField] string		disableButtonSprite;
		[SerializeField] UILabel	applyBtnLabel;

		[SerializeField] GameObject	normalSkillsView;
		[SerializeField] GameObject passiveSkillsView;
		[SerializeField] GameObject	transformedSkillsView;
		[SerializeField] UIScrollView skillsScrollView;
		[SerializeField] Transform	gridTransform;

		[SerializeField] UIToggle[] skillEditTabBtns;
		[SerializeField] GameObject[] skillEditNewIcon;

		[SerializeField] UILabel	normalSkillPointLabel;
		[SerializeField] UILabel	transformedSkillPointLabel;

		/// <summary>
		/// The lengths of these slot parents fix the sizes of every per-slot array built in Awake.
		/// </summary>
		[SerializeField] Transform[] activeSkillsTrans;
		[SerializeField] Transform[] passiveSkillsTrans;
		[SerializeField] Transform[] transformedSkillsTrans;

		/// <summary>
		/// Per-slot button objects and their SkillEditButton components; a tab's entries stay null
		/// until that tab is first opened, which is why every loop over them skips nulls.
		/// </summary>
		GameObject[] _actviveSkills;
		GameObject[] _passiveSkills;
		GameObject[] _transformSkills;

		SkillEditButton[] _activeSkillBtns;
		SkillEditButton[] _passiveSkillBtns;
		SkillEditButton[] _transformSkillBtns;

		[SerializeField] GameObject	helpButton;
		[SerializeField] GameObject[] hideThirdSkillObject;

		Avatar		_avatar;

		/// <summary>
		/// Boundary marks that no tab is built yet, so the next changeTab never returns early.
		/// </summary>
		SkillEditTab _currSkillTab = SkillEditTab.Boundary;

		/// <summary>
		/// Unspent points read from the avatar at the last reset; the remaining values are these
		/// minus the points pending on the buttons.
		/// </summary>
		int	defaultSkillPoints;
		int defaultTransformSkillPoints;

		int remainSkillPoints;
		int remainTransformPoints;

		/// <summary>
		/// Each slot's added points from the last recount, passed back into setSkillButton so
		/// pending edits survive a tab being rebuilt.
		/// </summary>
		int[] _usedActiveSkillPoints;
		int[] _usedPassiveSkillPoints;
		int[] _usedTransformSkillPoints;

		/// <summary>
		/// Skill last shown in the tooltip, read by gevOpenUnitforum.
		/// </summary>
		Skill _currentSkill;

		/// <summary>
		/// These signatures match getRemainPoint and showSkillTooltip, which are handed to each
		/// button.
		/// </summary>
		public delegate int dGetRemainPoint ();
		public delegate void dShowSkillTooltip(Skill skill, int addedPoint);

		/// <summary>
		/// Currency picked in the reset prompt, kept so ackResetSkillPoints can report which price
		/// was spent.
		/// </summary>
		bool _useCash;

		void Awake()
		{
			_actviveSkills = new GameObject[activeSkillsTrans.Length];
			_passiveSkills = new GameObject[passiveSkillsTrans.Length];
			_transformSkills = new GameObject[transformedSkillsTrans.Length];

			_activeSkillBtns = new SkillEditButton[activeSkillsTrans.Length];
			_passiveSkillBtns = new SkillEditButton[passiveSkillsTrans.Length];
			_transformSkillBtns = new SkillEditButton[transformedSkillsTrans.Length];

			_usedActiveSkillPoints = new int[activeSkillsTrans.Length];
			_usedPassiveSkillPoints = new int[passiveSkillsTrans.Length];
			_usedTransformSkillPoints = new int[transformedSkillsTrans.Length];

			// Third-skill objects are shown only when PropertyTable.enableThirdSkill is true.
			if(hideThirdSkillObject != null) {
				for(int i = 0; i < hideThirdSkillObject.Length; i++) {
					hideThirdSkillObject[i].SetActive(PropertyTable.enableThirdSkill);
				}
			}
		}

		public override void onActivateDialogMenu ()
		{
			base.onActivateDialogMenu ();
			init (L10n.getText ("txt_ui_title_skill"), gameObject);
            AudioManager.instance.stopVoices();
            AudioManager.instance.stopAndPlayEffectSound("Voice_Skill");
        }

		public override void onDeactivateDialogMenu ()
		{
			base.onDeactivateDialogMenu ();
			// Back to Boundary so that reopening rebuilds the tab even if it is the same one, and
			// pending points are dropped.
			_currSkillTab = SkillEditTab.Boundary;

			resetPoints (_usedActiveSkillPoints);
			resetPoints (_usedPassiveSkillPoints);
			resetPoints (_usedTransformSkillPoints);
		}

		public void open (SkillEditTab skillEditTab = SkillEditTab.Normal, int focusedButtonIndex = 0)
		{
			_avatar = Account.instance.activeAvatar;

			// The tab is built before the points are reset, so resetSkillButtons finds that tab's
			// new buttons and gives them the avatar's current points.
			changeTab (skillEditTab, focusedButtonIndex);
			resetEditPoint ();
		}

		void resetPoints (int[] skillPoints)
		{
			for (int i = 0, cnt = skillPoints.Length; i < cnt; ++i) {
				skillPoints [i] = 0;
			}
		}

		void resetSkillButtons (SkillEditButton[] skillButtons, int points)
		{
			for (int i = 0, cnt = skillButtons.Length; i < cnt; ++i) {
				// Skips the entries of tabs that have not been opened yet.
				if (skillButtons [i] == null) continue;

				skillButtons[i].resetPoint (points);
			}
		}

		/// <summary>
		/// The remaining values come from calculateUsedPoint, which must run before the labels are
		/// written.
		/// </summary>
		void updatePoint ()
		{
			calculateUsedPoint ();

			normalSkillPointLabel.text = remainSkillPoints.ToString ();
			transformedSkillPointLabel.text = remainTransformPoints.ToString ();
		}

		/// <summary>
		/// These use the same thresholds as the add-button locks: active and transform tabs flag
		/// more than 1 remaining point, and the passive tab flags any point left.
		/// </summary>
		void updateNewFlags ()
		{
			skillEditNewIcon [(int)SkillEditTab.Normal].SetActive (remainSkillPoints > 1);
			skillEditNewIcon [(int)SkillEditTab.Transform].SetActive (remainTransformPoints > 1);
			skillEditNewIcon [(int)SkillEditTab.Passive].SetActive (remainSkillPoints > 0);
		}

		/// <summary>
		/// Reloads the avatar's unspent points and clears every pending edit, both in the arrays
		/// and on the buttons. It then recounts, which also locks the apply button because nothing
		/// is used.
		/// </summary>
		void resetEditPoint ()
		{
			defaultSkillPoints = _avatar.skillPoint;
			defaultTransformSkillPoints = _avatar.transSkillPoint;

			resetPoints (_usedActiveSkillPoints);
			resetPoints (_usedPassiveSkillPoints);
			resetPoints (_usedTransformSkillPoints);

			resetSkillButtons (_activeSkillBtns, defaultSkillPoints);
			resetSkillButtons (_passiveSkillBtns, defaultSkillPoints);
			resetSkillButtons (_transformSkillBtns, defaultTransformSkillPoints);

			updatePoint ();
			updateNewFlags ();
		}

		void updateTabButtons(SkillEditTab selectedTabType)
		{
			skillEditTabBtns [(int)SkillEditTab.Normal].Set (SkillEditTab.Normal == selectedTabType, true);
			skillEditTabBtns [(int)SkillEditTab.Transform].Set (SkillEditTab.Transform == selectedTabType, true);
			skillEditTabBtns [(int)SkillEditTab.Passive].Set (SkillEditTab.Passive == selectedTabType, true);
		}

		/// <summary>
		/// Hides both views and both point labels, then shows only the chosen ones. The passive tab
		/// shows the normal point label because it spends from that pool.
		/// </summary>
		void changeTab (SkillEditTab selectedTab, int focusedButtonIndex)
		{
			// Re-selecting the current tab does nothing, so an open tab is not rebuilt.
			if (_currSkillTab == selectedTab)
				return;

			updateTabButtons (selectedTab);
			normalSkillsView.SetActive (false);
			passiveSkillsView.SetActive (false);
			transformedSkillsView.SetActive (false);
			normalSkillPointLabel.transform.parent.gameObject.SetActive (false);
			transformedSkillPointLabel.transform.parent.gameObject.SetActive (false);

			switch (selectedTab) {
				case SkillEditTab.Normal:
					normalSkillsView.SetActive (true);
					normalSkillPointLabel.transform.parent.gameObject.SetActive(true);

					helpButton.SetActive(true);

					createActiveSkillButtons ();
					setNormalSkills (focusedButtonIndex);
					break;
				case SkillEditTab.Passive:
					passiveSkillsView.SetActive (true);
					normalSkillPointLabel.transform.parent.gameObject.SetActive (true);
					helpButton.SetActive (false);

					createPassiveSkillButtons ();
					setPassiveSkills ();
					break;
				case SkillEditTab.Transform:
					transformedSkillsView.SetActive (true);
					transformedSkillPointLabel.transform.parent.gameObject.SetActive (true);

					helpButton.SetActive (true);

					createTransformSkillButtons ();
					setTransformSkillSlots (focusedButtonIndex);
					break;
			}

			_currSkillTab = selectedTab;

			checkSkillTutorial();
		}

		/// <summary>
		/// Group code 0 means the template has no combo skill, and slot 0 is left as it is.
		/// Otherwise slot 0 shows that group's combo skill at level 1.
		/// </summary>
		void setNormalComboSkillSlot()
		{
			DataCode.Value comboSkillGroupCode = (DataCode.Value)_avatar.playerTemplate.entry.combo_skill_group;
			if (comboSkillGroupCode == 0)
				return;

			SkillGroupTemplate skillGroupTemplate = SkillGroupTable.instance.getTemplate (comboSkillGroupCode);
			Skill comboSkill = new Skill (SkillCategory.Value.Combo, skillGroupTemplate.skillGroupCode, 1);
			if (comboSkill == null)
				return;

			_activeSkillBtns [0].setSkillButton (0, comboSkill, showSkillTooltip, getRemainPoint);
		}

		void setTransformComboSkillSlot()
		{
			DataCode.Value comboSkillGroupCode = (DataCode.Value)_avatar.playerTemplate.entry.transform_combo_skill_group;
			if (comboSkillGroupCode == 0)
				return;

			SkillGroupTemplate skillGroupTemplate = SkillGroupTable.instance.getTemplate (comboSkillGroupCode);
			Skill comboSkill = new Skill (SkillCategory.Value.Combo, skillGroupTemplate.skillGroupCode, 1);
			if (comboSkill == null)
				return;

			_transformSkillBtns [0].setSkillButton (0, comboSkill, showSkillTooltip, getRemainPoint);
		}

		/// <summary>
		/// Fills slots startCount to maxCount-1, taking the j-th index from the list for the j-th
		/// slot. For example, with base indices [4] over slots 1 and 2, slot 1 shows
		/// activeSkills[4] and slot 2 is cleared.
		/// </summary>
		void setActiveSkillSlot(List<int> indices, int startCount, int maxCount)
		{
			for (int i = startCount, j = 0; i < maxCount; ++i, ++j) {
				// Slots beyond the list's length are cleared, so extra slots stay empty.
				if (indices.Count <= j) {
					_activeSkillBtns [i].initSlot ();
					continue;
				}

				Skill skill = _avatar.activeSkills [indices [j]];
				if (skill == null) {
					_activeSkillBtns [i].initSlot ();
				} else {
					_activeSkillBtns [i].setSkillButton (i, skill, showSkillTooltip, getRemainPoint, _usedActiveSkillPoints [i]);
				}
			}
		}

		void setPassiveSkillSlot(List<int> indices, int startCount, int maxCount)
		{
			for (int i = startCount, j = 0; i < maxCount; ++i, ++j) {
				if (indices.Count <= j) {
					_passiveSkillBtns [i].initSlot ();
					continue;
				}

				Skill skill = _avatar.passiveSkills [indices [j]];
				if (skill == null) {
					_passiveSkillBtns [i].initSlot ();
				} else {
					_passiveSkillBtns [i].setSkillButton (i, skill, showSkillTooltip, getRemainPoint, _usedPassiveSkillPoints [i]);
				}

				// Slot 0 is focused only when it holds a skill, but setPassiveSkills then focuses
				// it anyway.
				if(i == 0) {
					_passiveSkillBtns[i].setFocus(skill != null);
				}
			}
		}

		/// <summary>
		/// Slot layout: 0 holds the combo, 1–2 the base job, 3–4 the first job, 5 the second job
		/// and 6 the third job. selectedIndex must be a valid slot.
		/// </summary>
		void setNormalSkills(int selectedIndex)
		{
			setNormalComboSkillSlot ();

			int startCount = 1;
			setActiveSkillSlot (_avatar.baseJobActiveSkillsIndices, startCount, startCount + 2);
			startCount += 2;
			setActiveSkillSlot (_avatar.firstJobActiveSkillsIndices, startCount, startCount + 2);
			startCount += 2;
			setActiveSkillSlot (_avatar.secondJobActiveSkillsIndices, startCount, startCount + 1);
			startCount += 1;
			setActiveSkillSlot (_avatar.thirdJobActiveSkillsIndices, startCount, startCount + 1);
			_activeSkillBtns [selectedIndex].setFocus(true);

			// A non-zero selection is scrolled into view; slot 0 sits at the start, so the scroll
			// just resets.
			if (selectedIndex != 0)
				focusScroll (_activeSkillBtns [selectedIndex].transform);
			else
				skillsScrollView.ResetPosition ();
		}

		/// <summary>
		/// Passive slot layout: 0–5 hold the base job, 6–11 the first job, 12–14 the second job and
		/// 15 the third job, matching the offsets used in trySkillLevelUp.
		/// </summary>
		void setPassiveSkills()
		{
			int startCount = 0;
			setPassiveSkillSlot (_avatar.baseJobPassiveSkillsIndices, startCount, startCount + 6);
			startCount += 6;
			setPassiveSkillSlot (_avatar.firstJobPassiveSkillsIndices, startCount, startCount + 6);
			startCount += 6;
			setPassiveSkillSlot (_avatar.secondJobPassiveSkillsIndices, startCount, startCount + 3);
			startCount += 3;
			setPassiveSkillSlot (_avatar.thirdJobPassiveSkillsIndices, startCount, startCount + 1);

			_passiveSkillBtns [0].setFocus (true);
			skillsScrollView.ResetPosition ();
		}

		public void setTransformSkillSlots(int selectedIndex)
		{
			setTransformComboSkillSlot ();

			Skill[] transformActiveSkills = _avatar.transformActiveSkills;
			// Transform skill i goes into slot i+1 because slot 0 holds the transform combo skill.
			for (int i = 0, j = 1; i < transformActiveSkills.Length; ++i, ++j) {
				Skill skill = transformActiveSkills [i];
				if (skill == null) {
					_transformSkillBtns [j].initSlot ();
					continue;
				}

				_transformSkillBtns[j].setSkillButton(j, skill, showSkillTooltip, getRemainPoint, _usedTransformSkillPoints[j]);
			}

			_transformSkillBtns [selectedIndex].setFocus (true);

			if(selectedIndex != 0)
				focusScroll(_transformSkillBtns[selectedIndex].transform);
			else
				skillsScrollView.ResetPosition ();
		}

		/// <summary>
		/// Gets a SkillEditButton under each active slot parent and unfocuses it, so only the later
		/// setFocus call highlights one.
		/// </summary>
		void createActiveSkillButtons()
		{
			for (int i = 0, cnt = activeSkillsTrans.Length; i < cnt; ++i) {
				_activeSkillBtns [i] = GUIObject.activate<SkillEditButton> (ref _actviveSkills [i], "SkillEditButton", activeSkillsTrans [i]);
				_activeSkillBtns [i].setFocus (false);
			}
		}

		void createPassiveSkillButtons()
		{
			for (int i = 0, cnt = passiveSkillsTrans.Length; i < cnt; ++i) {
				_passiveSkillBtns [i] = GUIObject.activate<SkillEditButton> (ref _passiveSkills [i], "SkillEditButton", passiveSkillsTrans [i]);
				_passiveSkillBtns [i].setFocus (false);
			}
		}

		void createTransformSkillButtons()
		{
			for (int i = 0, cnt = transformedSkillsTrans.Length; i < cnt; ++i) {
				_transformSkillBtns [i] = GUIObject.activate<SkillEditButton> (ref _transformSkills [i], "SkillEditButton", transformedSkillsTrans [i]);
				_transformSkillBtns [i].setFocus (false);
			}
		}

		/// <summary>
		/// Buttons receive this as their tooltip callback. Besides showing the skill with its
		/// pending level and the avatar's level, it recounts points and locks.
		/// </summary>
		void showSkillTooltip(Skill skill, int addedLevel)
		{
			_currentSkill = skill;

			skillTooltip.show (skill.category, skill, addedLevel, _avatar.currentLevel);
			updatePoint ();
		}
		
		void focusScroll(Transform buttonTransform)
		{
			// Takes the button's position in the grid's local space and keeps only its negated
			// height as the scroll offset.
			Vector3 worldPos = gridTransform.InverseTransformPoint(buttonTransform.position);
			worldPos = new Vector3 (0, -worldPos.y, 0);
			
			// Resetting first makes the move relative to the start of the list.
			// RestrictWithinBounds then pulls the view back inside the content if the move went
			// too far.
			skillsScrollView.ResetPosition ();
			skillsScrollView.MoveRelative (worldPos);
			skillsScrollView.RestrictWithinBounds (true);
		}

		/// <summary>
		/// The passive tab falls through to the normal pool, since active and passive skills share
		/// it.
		/// </summary>
		int getRemainPoint()
		{
			return _currSkillTab == SkillEditTab.Transform? remainTransformPoints : remainSkillPoints;
		}

		/// <summary>
		/// Only the current pool's add buttons are locked: transform buttons on the transform tab,
		/// and active and passive buttons otherwise.
		/// </summary>
		void calculateUsedPoint ()
		{
			int usedSkillPoint = getUsedSkillPoints ();
			int usedTransformSkillPoint = getUsedTransformSkillPoints ();

			remainSkillPoints = defaultSkillPoints - usedSkillPoint;
			remainTransformPoints = defaultTransformSkillPoints - usedTransformSkillPoint;

			if (_currSkillTab == SkillEditTab.Transform) {
				lockUseTransformedPoint (remainTransformPoints);
			} else {
				lockUseNormalPoint (remainSkillPoints);
				lockUsePassivePoint (remainSkillPoints);
			}
			
			// The apply button stays locked until at least one point is pending in either pool.
			lockApplyBtn ((usedSkillPoint <= 0 && !(usedTransformSkillPoint > 0)));
		}

		int getUsedSkillPoints()
		{
			int usedPoint = 0;

			for (int i = 0, cnt = _activeSkillBtns.Length; i < cnt; ++i) {
				if (null == _activeSkillBtns [i])
					continue;

				int addedPoint = _activeSkillBtns [i].addedPoint;
				// Records each slot's added points while summing them, so a rebuilt tab can
				// restore them.
				_usedActiveSkillPoints [i] = addedPoint;
				usedPoint += addedPoint;
			}

			for (int i = 0, cnt = _passiveSkillBtns.Length; i < cnt; ++i) {
				if (_passiveSkillBtns [i] == null)
					continue;

				int addedPoint = _passiveSkillBtns [i].addedPoint;
				_usedPassiveSkillPoints [i] = addedPoint;
				usedPoint += addedPoint;
			}

			return usedPoint;
		}

		int getUsedTransformSkillPoints()
		{
			int usedPoint = 0;

			for(int i = 0, cnt = _transformSkillBtns.Length; i < cnt; ++i) {
				if (null == _transformSkillBtns [i])
					continue;

				int addedPoint = _transformSkillBtns [i].addedPoint;
				_usedTransformSkillPoints [i] = addedPoint;
				usedPoint += addedPoint;
			}

			return usedPoint;
		}

		void lockUseNormalPoint (int remainPoint)
		{
			// Active buttons lock when fewer than 2 points remain; with 1 remaining they are
			// locked while passive buttons stay open.
			bool btnLock = remainPoint < 2;

			for (int i = 0, cnt = _activeSkillBtns.Length; i < cnt; ++i) {
				if (_activeSkillBtns [i] == null) continue;

				_activeSkillBtns [i].lockAddPoint (btnLock);
			}
		}

		void lockUsePassivePoint (int remainPoint)
		{
			// Passive buttons lock only when no point remains.
			bool btnLock = remainPoint < 1;

			for (int i = 0, cnt = _passiveSkillBtns.Length; i < cnt; ++i) {
				if (_passiveSkillBtns [i] == null) continue;

				_passiveSkillBtns [i].lockAddPoint (btnLock);
			}
		}

		void lockUseTransformedPoint (int remainPoint)
		{
            // Transform buttons use the same threshold of 2 as active buttons.
            bool btnLock = remainPoint < 2;

			for (int i = 0, cnt = _transformSkillBtns.Length; i < cnt; ++i) {
				if (_transformSkillBtns [i] == null) continue;

				_transformSkillBtns [i].lockAddPoint (btnLock);
			}
		}

		void lockApplyBtn (bool btnLock)
		{
			if (btnLock) {
				applyBtn.normalSprite = disableButtonSprite;
				applyBtnLabel.color = Color.gray;
			} else {
				applyBtn.normalSprite = enableButtonSprite;
				applyBtnLabel.color = Color.white;
			}

			applyBtn.enabled = !btnLock;
			// Turning off the collider as well as the button stops clicks on the locked button.
			applyBtn.gameObject.GetComponent<Collider>().enabled = !btnLock;
		}

		/// <summary>
		/// Gathers every slot with pending points into one list of target levels and sends it in a
		/// single request.
		/// </summary>
		void trySkillLevelUp ()
		{
			List<Protocol.SkillInfo> targetList = new List<Protocol.SkillInfo> ();
			// Starts at 1 so the combo slot is never sent; other slots send their slot index less
			// one.
			for(int i = 1, cnt = _activeSkillBtns.Length; i < cnt; ++i) {
				if(null == _activeSkillBtns[i] || _activeSkillBtns[i].addedPoint <= 0)
					continue;

				targetList.Add(new Protocol.SkillInfo(SkillCategory.Value.Active, _activeSkillBtns[i].slotIndex - 1, _activeSkillBtns[i].destLevel));
			}

			// Passive button i maps to entry i of these concatenated lists; each job list is
			// padded or cut to its 6, 6, 3, 1 slots.
			List<int> indices = new List<int>();
			addPassiveIndices(indices, _avatar.baseJobPassiveSkillsIndices, 6);
			addPassiveIndices(indices, _avatar.firstJobPassiveSkillsIndices, 6);
			addPassiveIndices(indices, _avatar.secondJobPassiveSkillsIndices, 3);
			addPassiveIndices(indices, _avatar.thirdJobPassiveSkillsIndices, 1);

			// Button i's entry in indices is the avatar's passive skill index for that slot, or -1
			// for a padded slot.
			for(int i = 0, cnt = _passiveSkillBtns.Length; i < cnt; ++i) {
				if (null == _passiveSkillBtns [i] || _passiveSkillBtns [i].addedPoint <= 0)
					continue;

				targetList.Add (new Protocol.SkillInfo (SkillCategory.Value.Passive, indices[i], _passiveSkillBtns [i].destLevel));
			}

			// Like the active loop, this skips the transform combo slot 0 and sends slotIndex less
			// one.
			for(int i = 1, cnt = _transformSkillBtns.Length; i < cnt; ++i) {
				if (null == _transformSkillBtns [i] || _transformSkillBtns [i].addedPoint <= 0)
					continue;

				targetList.Add (new Protocol.SkillInfo (SkillCategory.Value.Transform, _transformSkillBtns [i].slotIndex - 1, _transformSkillBtns [i].destLevel));
			}

			reqSkillLevelUp (targetList);
		}

		/// <summary>
		/// For example, source [7, 9] with count 3 adds 7, 9 and -1. A longer source is cut at
		/// count.
		/// </summary>
		void addPassiveIndices(List<int> target, List<int> source, int count)
		{
			for (int j = 0; j < count; ++j) {
				target.Add(j < source.Count ? source[j] : -1);
			}
		}

		/// <summary>
		/// Opens the help page when the tutorial matching the newly built normal or transform tab
		/// is playing. Nothing happens if no tutorial manager exists.
		/// </summary>
		void checkSkillTutorial()
		{
			if(TutorialManager.hasInstance() == false) {
				return;
			}

			if(_currSkillTab == SkillEditTab.Normal && TutorialManager.instance.isPlaying(TutorialCategory.normalSkill)) {
				gevHelpTutorial_Skill();
			} else if(_currSkillTab == SkillEditTab.Transform && TutorialManager.instance.isPlaying(TutorialCategory.transformSkill)) {
				gevHelpTutorial_Skill();
			}
		}

		void reqSkillLevelUp(List<Protocol.SkillInfo> targetList)
		{
			Account account = Account.instance;
			SessionManager.instance.skillLevelUp (account.id, account.activeAvatar.id, targetList, 
				delegate(RequestResultCode requestResultCode, SkillLevelupResult value, System.Action retryCallback) {
					if (SessionManager.isOK (requestResultCode)) {
						// The avatar takes the new levels first; resetEditPoint then reloads its
						// remaining points and clears the pending edits.
						_avatar.updateSkill (value.list);
						resetEditPoint ();
						CommonMessageBox.instance.showOk (L10n.getText ("txt_msg_finish_learn_skill"));
					} else {
						// Failures hand the result code and the retry callback to the session
						// manager.
						SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
					}
				}
			);
		}

		/// <summary>
		/// Offers the reset for sub cash as the first choice and cash as the second. Exit cancels
		/// without a request.
		/// </summary>
		void reqResetSkillPoints ()
		{
			CommonPayBox.instance.multiplePurchaseTextOnly (PaymentMethod.SubCash,  PropertyTable.skillResetSubCashCost, PaymentMethod.Cash, PropertyTable.skillResetCashCost, L10n.getText ("txt_ui_purchase_reset_skill"),
				L10n.getText ("txt_msg_reset_skill"),
				delegate(PaymentMessageBoxAction clicked) {
					if (clicked == PaymentMessageBoxAction.Exit)
						return;
					
					if (clicked == PaymentMessageBoxAction.UsePaymentType1) {
						_useCash = false;
					} else if (clicked == PaymentMessageBoxAction.UsePaymentType2) {
						_useCash = true;
					}

					// If the choice is neither option, _useCash keeps its previous value.
					Account account = Account.instance;
					SessionManager.instance.skillReset (account.id, account.activeAvatar.id, _useCash, ackResetSkillPoints);
				},
				null);
		}

		/// <summary>
		/// On success, resets the avatar's skills and redraws the current tab. Normal and transform
		/// tabs focus slot 1. It then clears pending edits and reports the spent price in the
		/// chosen currency.
		/// </summary>
		void ackResetSkillPoints (RequestResultCode requestResultCode, System.Action retryCallback)
		{
			if (SessionManager.isOK (requestResultCode)) {
				_avatar.resetSkillPoints ();
				_avatar.renewSkills (true);

				if (_currSkillTab == SkillEditTab.Normal) {
					setNormalSkills (1);
				} else if (_currSkillTab == SkillEditTab.Passive) {
					setPassiveSkills ();
				} else if (_currSkillTab == SkillEditTab.Transform) {
					setTransformSkillSlots (1);
				}

				// Runs after the redraw so the rebuilt buttons receive the avatar's reset points.
				resetEditPoint ();

				if (_useCash) {
					ContentManager.instance.pushGameConfigToUse (ConsumableItemType.Value.Cash, PropertyTable.skillResetCashCost);
				} else {
					ContentManager.instance.pushGameConfigToUse (ConsumableItemType.Value.SubCash, PropertyTable.skillResetSubCashCost);
				}

				CommonMessageBox.instance.showOk (L10n.getText ("txt_msg_finish_reset_skill"));
			} else {
				SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
			}
		}

		/// <summary>
		/// changeTab does not recount, so updatePoint follows to apply this tab's pool to the
		/// locks.
		/// </summary>
		public void gevOpenActiveSkills()
		{
			changeTab (SkillEditTab.Normal, 1);
			updatePoint ();
		}

		public void gevOpenPassiveSkills()
		{
			changeTab (SkillEditTab.Passive, 0);
			updatePoint ();
		}

		public void gevOpenTransformSkills()
		{
			changeTab ( SkillEditTab.Transform, 1);
			updatePoint ();
		}

		/// <summary>
		/// Both server actions are refused while offline, with a message instead.
		/// </summary>
		public void gevResetSkillPoint ()
		{
			if (Pelteto.GameManager.instance.isOnline == false) {
				CommonMessageBox.instance.showOk(L10n.getText("txt_msg_offline_available_feature"));
				return;
			}

			reqResetSkillPoints ();
		}

		public void gevLearnSkill()
		{
            if (Pelteto.GameManager.instance.isOnline == false)
            {
                CommonMessageBox.instance.showOk(L10n.getText("txt_msg_offline_available_feature"));
                return;
            }

            trySkillLevelUp();
		}

		/// <summary>
		/// The passive tab has no help page; its help button is hidden in changeTab.
		/// </summary>
		public void gevHelpTutorial_Skill ()
		{
			if (_currSkillTab == SkillEditTab.Normal) {
				openHelpPage (TutorialCategory.normalSkill);
			} else if (_currSkillTab == SkillEditTab.Transform) {
				openHelpPage (TutorialCategory.transformSkill);
			}
		}

		/// <summary>
		/// Uses the skill from the last tooltip. Passive skills take their code from the passive
		/// template, and every other category uses the skill template.
		/// </summary>
		public void gevOpenUnitforum()
		{
			DataCode.Value skillCode;
			UnitforumType unitforumType;
			if (_currentSkill.category == SkillCategory.Value.Passive) {
				skillCode = _currentSkill.passiveSkillTemplate.skillCode;
				unitforumType = UnitforumType.PassiveSkill;
			} else {
				skillCode = _currentSkill.skillTemplate.skillCode;
				unitforumType = UnitforumType.ActiveSkill;
			}

			Four33UnitForum.instance.open (skillCode, unitforumType);
		}
	}
}

/*
 * Shows the result of a single supporter summon. update loads the rolled NPC, fills in its name,
 * grade, skill names and card progress, picks a card back and adds the supporter to the account.
 * Animation events call showFX, which lights the effect for the grade, and then showResult, which
 * reveals the result and accepts touches after 0.3 s. _popupMenuTarget decides whether closing
 * hides the dialog, calls the result callback or opens an expedition popup. update resets it to
 * Default, so setResultReward or setExpeditionRewardPopup must be called after update.
 */
using System.Collections;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// 용병(서포터) 소환
	/// </summary>
	public class DialogSummonSupporter : MonoBehaviour
	{
		public delegate void CallbackEventEnded();
		public delegate void CallbackEventCheckMileage(bool isPremium);
		/// <summary>
		/// roletype carries _roleTypeGatcha, so the next summon keeps the same card-back mode.
		/// </summary>
		public delegate void CallbackEventBuyCoupon(DataCode.Value datacode, PaymentMethod payment, uint cost, bool roletype);

        [SerializeField]
        private Transform   cubeAnimTransform = null;

        [SerializeField]
        private UIButton    button = null;
		[SerializeField]
		private GUISummonSupporter  guiLinker = null;

		[SerializeField]
		private ShowWindowAvatar showWindowAvatar = null;
		[SerializeField]
		private GuiAnimationEventHandler animationEvent = null;
		[SerializeField]
		private Camera			entityCamera = null;

		[SerializeField]
		private GameObject      resultUI = null;
		[SerializeField]
		private GameObject		summonEffect = null;
		[SerializeField]
		private UILabel         nameLabel = null;
		[SerializeField]
		private UILabel         cardGradeLabel = null;

		[SerializeField]
		private GameObject      fxNormal = null;
		[SerializeField]
		private GameObject      fxPremium = null;
		[SerializeField]
		private GameObject      fxSuperPremium = null;
		[SerializeField]
		private GameObject      fxMythic = null;
		[SerializeField]
		private Transform		avatarCardStand = null;
		private GameObject		_avatarCardObject;
		private AvatarCard		_avatarCard;

		[SerializeField]  
		private GameObject      avatarInfo = null;
		[SerializeField]
		private GameObject      bgTexture = null;

		[SerializeField]
		private GameObject consecutionSummon = null;
		[SerializeField]
		private UILabel cashLabel = null;
		[SerializeField]
		private UILabel subcashLabel = null;
		[SerializeField]
		private GameObject consecutionExit = null;

		[SerializeField]
		private UIWidget anchorBase = null;
		[SerializeField]
		private UICamera uiSummonCamera = null;

		private CallbackEventEnded				eventEnded;
		private CallbackEventCheckMileage		eventCheckMileage;
		private CallbackEventBuyCoupon          eventBuyCoupon;

		private PopupMenuTarget _popupMenuTarget;
		/// <summary>
		/// Set through setPremium and passed to the gacha cube and to the mileage check.
		/// </summary>
		private bool			_isPremium;
		private ItemGrade.Value _grade;
		/// <summary>
		/// Stays true from update until waitAndTouchable runs. While it is true, gevClose and
		/// gevConsecutionSummon ignore input.
		/// </summary>
		private bool			_isPlayingSummonEffect;
		/// <summary>
		/// Set through setShopcode and mapped to the follow-up shop code. It must be set before
		/// update is called with consecution true.
		/// </summary>
		private DataCode.Value	_curShopCode;

		private bool	_roleTypeGatcha;
		/// <summary>
		/// The discounted follow-up prices computed in update. gevConsecutionSummon charges _cash.
		/// </summary>
		private uint	_cash;
		private uint	_subCash;
		private bool	_consecutionSummon;

		private Coroutine	_waitAndTouchableCoroutine;
		private Coroutine	_waitAndShowClearRankCoroutine;
		private Coroutine	_showExpeditionRewardCoroutine;
		private System.Action _showExpeditionPopup;

        private SupporterGacha _supporterGacha = null;
        private GameObject _supporterGachaObject;

        private bool _isShopItem;

        void Awake()
		{
            // Scales the cube against a 1280x720 reference. A 1280x720 screen gives
            // 720/1280*1280/720 = 1.0. A 2400x1080 screen gives 0.45*1.778 = 0.8, which shrinks
            // both position and scale. Awake runs once, so the multiplication does not compound.
            float whRatio = (float)Screen.height / (float)Screen.width * 1280.0f / 720.0f;
            cubeAnimTransform.localPosition *= whRatio;
            cubeAnimTransform.localScale *= whRatio;
            
            avatarInfo.SetActive(false);

			GUIDepthObject guiDepth = base.gameObject.GetComponent<GUIDepthObject>();
			// The depth object's close event goes through gevClose, so it obeys the same touch
			// guard and target branches.
			guiDepth.closeEvent = () => gevClose();

            // Matches the anchor height to the screen aspect. A width of 720 on a 1080x2400 screen
            // gives ceil(720*2400/1080) = 1600.
            anchorBase.height = Mathf.CeilToInt( anchorBase.width * ((float)Screen.height / (float)Screen.width) );
        }

		public void update(DataCode.Value itemCode, bool roleTypeGatcha, bool consecution = false, bool isSummonShopItem = false)
		{
            // Shop summons use the long clip together with the gacha cube; other summons use the
            // short clip.
            if(isSummonShopItem)
            {
                animationEvent.setSkippableClipName("SummonSuporter");
                showSupporterGacha();
            }
            else
            {
                animationEvent.setSkippableClipName("SummonSuporter_Short");
            }
			
			avatarInfo.SetActive(false);
			bgTexture.SetActive(true);

			_isPlayingSummonEffect = true;
			animationEvent.enableSkipBtn();

			// Resets the target to Default on every update, which discards any earlier
			// setResultReward or setExpeditionRewardPopup choice.
			_popupMenuTarget	= PopupMenuTarget.Default;
            _grade = NpcCode.getNpcGrade(itemCode);
			summonEffect.SetActive(true);

			_roleTypeGatcha = roleTypeGatcha;
			_consecutionSummon = consecution;

            // With NONE, the name, the avatar load and the account registration are skipped, but
            // setSupporterInfo still runs with the code.
            if (itemCode != DataCode.NONE)
            {
                nameLabel.text = string.Format("{0} {1}", L10n.getDataCodeSubDesc(itemCode), L10n.getDataCodeName(itemCode));
                cardGradeLabel.text = NpcCode.getCardGradeText(itemCode);

                showWindowAvatar.loadNpc(itemCode);
                // The supporter is added before setSupporterInfo looks up the account's supporter
                // of the same NPC group.
                Singleton<Account>.instance.addSupporter(itemCode);
            }
            
			// In a role gacha the card back comes from the NPC's role type; otherwise it comes
			// from the grade.
			if (roleTypeGatcha)
			{
				NpcTemplate	npcTemplate = NpcTable.instance.getTemplate(itemCode);

				guiLinker.cardBack.spriteName = NpcCode.getCardNameRole(npcTemplate.roleType);
			}
			else
			{
				guiLinker.cardBack.spriteName = NpcCode.getCardNameGrade(_grade);
			}

			setSupporterInfo(itemCode);

			// The first animation event and a skip both call showFX. showFX then points
			// animationEvent at showResult, so the next event reveals the result.
			animationEvent.animationEvent = showFX;
			animationEvent.doWhenSkip = showFX;
			
            if (consecution)
			{
                DataCode.Value consecutionsummoncode = ContentHelper.ConsecutionSummon.getConsecutionSummonCode(_curShopCode);
                ShopItemTemplate shopitem = ShopItemTable.instance.getTemplate(consecutionsummoncode);
				if (shopitem != null)
				{
					// The follow-up price is only computed when the follow-up shop item exists.
					getSummonCost(consecutionsummoncode, out _cash, out _subCash);

					cashLabel.text = _cash.ToString();
					subcashLabel.text = _subCash.ToString();

					// Clearing onClick stops the main button from closing the dialog in
					// consecutive mode.
					button.onClick.Clear();
				}
			}
			else
			{
				// The count check keeps repeated updates from adding gevClose more than once.
				if (button.onClick.Count == 0)
				{
					button.onClick.Add(new EventDelegate(this.gevClose));
				}
			}

			// Both stay hidden until waitAndTouchable shows them, and only in consecutive mode.
			consecutionSummon.SetActive(false);
			consecutionExit.SetActive(false);
		}

		public void setShopcode(DataCode.Value shopcode)
		{
			_curShopCode = shopcode;
		}

		public void setPremium(bool isPremium)
		{
			_isPremium = isPremium;
		}

		/// <summary>
		/// Each skill label is cleared first and filled only when the code is valid and a template
		/// is found. When the account holds no supporter of the same group, the method returns
		/// before the card and progress bar are touched.
		/// </summary>
		void setSupporterInfo(DataCode.Value itemCode)
		{
			NpcTemplate	npcTemplate = NpcTable.instance.getTemplate(itemCode);

			SkillGroupTemplate activeSkill = null;
			guiLinker.activeSkillName.text = string.Empty;

			if (DataCode.isValid(npcTemplate.getSupportersActiveSkill()))
			{
				activeSkill = SkillGroupTable.instance.getTemplate(npcTemplate.getSupportersActiveSkill());

                if (activeSkill != null)
                {
                    guiLinker.activeSkillName.text = L10n.getDataCodeName(activeSkill.skillGroupCode);
                }
			}

			SkillGroupTemplate passiveSkill = null;
			guiLinker.passiveSkillName.text = string.Empty;

			if (DataCode.isValid(npcTemplate.getSupportersPassiveSkill()))
			{
				passiveSkill = SkillGroupTable.instance.getTemplate(npcTemplate.getSupportersPassiveSkill());

                if (passiveSkill != null)
                {
                    guiLinker.passiveSkillName.text = L10n.getDataCodeName(passiveSkill.skillGroupCode);
                }
			}

			Supporter	supporter = Singleton<Account>.instance.findSupporterOfSameNpcGroup(itemCode);
            if (supporter == null)
            {
                return;
            }

            openCard(supporter);

			// With cardCount 3 and supporter_up 10, this shows "3 / 10" and the bar fills to 0.3.
			guiLinker.supporterCardAmount.text = string.Format("{0} / {1}", supporter.cardCount.ToString(), supporter.npcTemplate.entry.supporter_up);
			guiLinker.supporterCardRatio.fillAmount = (float)supporter.cardCount / (float)supporter.npcTemplate.entry.supporter_up;
		}

		private void openCard(AvatarBase avatarBase)
		{
			// Passes _avatarCardObject by ref so the card object can be kept between summons.
			_avatarCard	= GUIObject.activate<AvatarCard>(ref _avatarCardObject, "AvatarCardMini", avatarCardStand);
			_avatarCard.setAvatarCard(avatarBase);
		}

		public void setResultReward(CallbackEventEnded func)
		{
			eventEnded = func;
			_popupMenuTarget = PopupMenuTarget.ResultMenu;
		}

		public void setExpeditionRewardPopup(System.Action showExpeditionPopup)
		{
			_showExpeditionPopup = showExpeditionPopup;
			_popupMenuTarget = PopupMenuTarget.ExpeditionReward;
		}

		public void setCheckMileageFunc(CallbackEventCheckMileage checkMileage)
		{
			eventCheckMileage = checkMileage;
		}

        public void setBuyCoupon(CallbackEventBuyCoupon buycoupon)
        {
            eventBuyCoupon = buycoupon;
        }
		
		private void showFX()
		{
			// Mythic, Legend and Artifact each get their own effect. Every other grade falls
			// through to fxNormal.
			if (_grade == ItemGrade.Value.Mythic)
			{
				fxMythic.SetActive(true);
			}
			else if (_grade == ItemGrade.Value.Legend)
			{
				fxSuperPremium.SetActive(true);
			}
			else if (_grade == ItemGrade.Value.Artifact)
			{
				fxPremium.SetActive(true);
			}
			else
			{
				fxNormal.SetActive(true);
			}

			animationEvent.animationEvent = showResult;
		}

		private void showResult()
		{
			entityCamera.enabled = true;
			resultUI.SetActive(true);
			_waitAndTouchableCoroutine = StartCoroutine(waitAndTouchable());
			// Only the ResultMenu target disables the dialog's UICamera.
			if (_popupMenuTarget == PopupMenuTarget.ResultMenu)
			{
				uiSummonCamera.enabled = false;
			}
			else
			{
				uiSummonCamera.enabled = true;
			}
			avatarInfo.SetActive(true);
			// All grade effects are switched off once the result is shown.
			fxMythic.SetActive(false);
			fxSuperPremium.SetActive(false);
			fxPremium.SetActive(false);
			fxNormal.SetActive(false);
		}

		private IEnumerator waitAndTouchable()
		{
			yield return new WaitForSeconds(0.3f);

			button.enabled = true;
			_isPlayingSummonEffect = false;

			// After touches are enabled, ResultMenu continues by itself after 3 s and
			// ExpeditionReward closes by itself after 3 s. A tap on gevClose stops these
			// coroutines first.
			if (_popupMenuTarget == PopupMenuTarget.ResultMenu)
			{
				_waitAndShowClearRankCoroutine = StartCoroutine(waitAndShowClearRank());
			}
			else if (_popupMenuTarget == PopupMenuTarget.ExpeditionReward)
			{
				_showExpeditionRewardCoroutine = StartCoroutine(showExpeditionReward());
			}

			if (_consecutionSummon)
			{
				consecutionSummon.SetActive(true);
				consecutionExit.SetActive(true);
			}

			if (eventCheckMileage != null)
			{
				eventCheckMileage(_isPremium);
			}
		}

		private IEnumerator waitAndShowClearRank()
		{
			yield return new WaitForSeconds(3f);

			resultUI.SetActive(false);
			summonEffect.SetActive(false);
			bgTexture.SetActive(false);

			eventEnded();
		}

		private IEnumerator showExpeditionReward()
		{
			yield return new WaitForSeconds(3f);

			// Only closes when a popup callback exists, because gevClose invokes it in this
			// branch.
			if (_showExpeditionPopup != null)
			{
				gevClose();
			}
		}

		void getSummonCost(DataCode.Value shopcode, out uint cash, out uint subcash)
		{
			ShopItemTemplate shopitem = ShopItemTable.instance.getTemplate(shopcode);

			List<ShopItemInfo> supporterlist = Singleton<Account>.instance.supporterList;

			// Starts from the listed costs. Each matching supporter-list entry that is on discount
			// at server time applies its discount to the current value.
			cash = shopitem.itemCost;
			subcash = shopitem.itemCost2;

			if (supporterlist == null)
			{
				return;
			}

			for (int i = 0; i < supporterlist.Count; ++i)
			{
				if (supporterlist[i].shopItemDataCode == shopcode)
				{
					if (supporterlist[i].isOnDiscount(TimeManager.serverTimeUTC))
					{
						cash = (uint)getDiscountedPrice(cash, supporterlist[i].discount);
						subcash = (uint)getDiscountedPrice(subcash, supporterlist[i].discount);
					}
				}
			}
		}

        int getDiscountedPrice(uint originalCost, float discountRatio)
        {
            // The discount is a percentage. For a cost of 300 and a discount of 10:
            // 300*100*90/10000 = 270. For a discount of 33.3: 30000*66.7/10000 = 200.1, which
            // floors to 200.
            return Mathf.FloorToInt((float)(originalCost * 100) * (100.0f - discountRatio) / 10000.0f);
        }

        void showSupporterGacha()
        {
            // Parents the gacha object to the scaled cube transform and plays it with the premium
            // flag.
            _supporterGacha = GUIObject.activate<SupporterGacha>(ref _supporterGachaObject, "SupporterGacha", cubeAnimTransform);
            _supporterGacha.play(_isPremium);
        }

        public void gevClose()
		{
			// Taps are ignored until waitAndTouchable has cleared the flag.
			if (_isPlayingSummonEffect)
			{
				return;
			}

			// The Default and ExpeditionReward targets hide the dialog. ResultMenu leaves the
			// dialog active and hands control to eventEnded.
			if (_popupMenuTarget == PopupMenuTarget.Default)
			{
				if (_waitAndTouchableCoroutine != null)
				{
					StopCoroutine(_waitAndTouchableCoroutine);
					_waitAndTouchableCoroutine = null;
				}

				entityCamera.enabled = false;

				base.gameObject.SetActive(false);
				button.enabled = false;
			}
			else if (_popupMenuTarget == PopupMenuTarget.ResultMenu)
			{
				if (_waitAndShowClearRankCoroutine != null)
				{
					StopCoroutine(_waitAndShowClearRankCoroutine);
					_waitAndShowClearRankCoroutine = null;
				}

				summonEffect.SetActive(false);
				bgTexture.SetActive(false);

				eventEnded();
			}
			else if (_popupMenuTarget == PopupMenuTarget.ExpeditionReward)
			{
				if (_showExpeditionRewardCoroutine != null)
				{
					StopCoroutine(_showExpeditionRewardCoroutine);
					_showExpeditionRewardCoroutine = null;
				}

				entityCamera.enabled = false;

				base.gameObject.SetActive(false);
				button.enabled = false;

				_showExpeditionPopup();
			}

			// Runs for all three targets once the touch guard has passed.
			resultUI.SetActive(false);
		}

		public void gevConsecutionSummon()
		{
			if (_isPlayingSummonEffect)
			{
				return;
			}

			DataCode.Value shopcode = ContentHelper.ConsecutionSummon.getConsecutionSummonCode(_curShopCode);
			ShopItemTemplate shopitem = ShopItemTable.instance.getTemplate(shopcode);

			if (shopitem == null)
			{
				return;
			}

			string name = L10n.getDataCodeName(shopcode);
			string desc = L10n.getDataCodeDesc(shopcode);

			CommonPayBox msgBox = MonoSingleton<CommonPayBox>.instance;
			// Charges _cash from the last update. A confirmed payment hides the result and passes
			// the follow-up shop code to the buy-coupon callback. Any other answer does nothing.
			msgBox.purchaseItem(shopitem.targetItemCode, PaymentMethod.Cash, _cash, name, desc, (PaymentMessageBoxAction payment) =>
			{
				if (payment == PaymentMessageBoxAction.YesPayment)
				{
					summonEffect.SetActive(false);
					entityCamera.enabled = false;
					resultUI.SetActive(false);
					eventBuyCoupon(shopcode, PaymentMethod.Cash, _cash, _roleTypeGatcha);
				}
			}, (MessageBoxAction message) =>
			{
			});
			msgBox.showMileageMenu(PropertyTable.premiumMileageReward, true);
		}

        public void gevSkip()
        {
            animationEvent.gevSkip();
            // The gacha is only created for shop summons, so it can be null here.
            if(_supporterGacha != null)
            {
                _supporterGacha.skip();
            }
        }
	}
}

/*
 * Dialog for choosing how many cards of one supporter go into compose, changed by plus, minus or
 * slider. It shows remaining cards, stack, essence and gold by adding this supporter's selection
 * to the totals the caller passed in. Registering hands the supporter and amount back through
 * regist. Reverting evolution charges gold, asks the server to reset the supporter's grade,
 * applies the returned cards to the account and reports through revertEvolved. open must run first
 * because every event reads _currentSupporter.
 */
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
	public class ComposeRegisterPopup : MonoBehaviour 
	{
		[System.Serializable]
		public struct GUIComposeRegisterPopup
		{
			public UIProgressBar cardProgress;
			public UILabel cardAmount;
			public UIProgressBar selectCardProgress;
			public UILabel selectCardAmount;
			public UILabel supporterName;
			
			public UIProgressBar stackProgress;
			public UILabel stackCount;
			
			public UILabel essenceName;
			public UISprite essenceSprite;
			public UILabel essenceAmount;
			
			public UILabel goldAmount;
			public Transform avatarCardStand;
		}
		
		private const int MaterialItemType = 5;
		
		[SerializeField] GUIComposeRegisterPopup guiLinker;
		
		public System.Action<Supporter, int> regist;
		public System.Action<Supporter> revertEvolved;
		
		private GameObject _avatarCardObject;
		private AvatarCard _avatarCard;
		
		private Supporter _currentSupporter = null;
		private int _composeStack = 0;
		private int _selectCardAmount = 0;
		private int _essence = 0;
		private int _gold = 0;
		
		/// <summary>
		/// Cards of this supporter not yet chosen, e.g. 10 owned with 4 chosen gives 6.
		/// </summary>
		private int remainAmount
		{
			get { return _currentSupporter.cardCount - _selectCardAmount; }
		}
		
		/// <summary>
		/// Stack as it would be with this selection, since _composeStack arrives with this
		/// supporter's earlier selection already removed.
		/// </summary>
		private int virtualStack
		{
			get { return _composeStack + _selectCardAmount; }
		}

		/// <summary>
		/// The selected amount is stored before the lookup; if the code is not on the account the
		/// popup closes and keeps its previous supporter.
		/// </summary>
		public void open(DataCode.Value supporterCode, int compseStack, int essenceAmount, int gold, int selectAmount)
		{
			_selectCardAmount = selectAmount;
				
			gameObject.SetActive(true);
			
			Supporter supporter = Account.instance.getSupporter(supporterCode);
			if (supporter == null)
			{
				gevClose();
				return;
			}
			
			_currentSupporter = supporter;
			_composeStack = compseStack;
			_essence = essenceAmount;
			_gold = gold;

			updateSupporter();
		}
		
		private void updateSupporter()
		{
			// The avatar card is created once under its stand and reused on later opens.
			if (_avatarCardObject == null)
				_avatarCard = GUIObject.activate<AvatarCard>(ref _avatarCardObject, "AvatarCardMini", guiLinker.avatarCardStand);
			
			_avatarCard.updateSupporterContents(_currentSupporter.npcTemplate, _currentSupporter, false, true);
			_avatarCard.enableLevelLabel(false);
		
			float cardPercent = 0f;
			// The bar shows the remaining share, e.g. 6 of 10 gives 0.6, and stays at zero when
			// nothing remains.
			if ((_currentSupporter.cardCount > 0) && (remainAmount > 0))
				cardPercent = (float)remainAmount / (float)_currentSupporter.cardCount;
				
			guiLinker.cardProgress.value = cardPercent;
			guiLinker.cardAmount.text = string.Format("{0}/{1}", remainAmount, _currentSupporter.cardCount);
			guiLinker.supporterName.text = L10n.getDataCodeName(_currentSupporter.dataCode);
					
			guiLinker.selectCardAmount.text = _selectCardAmount.ToString();
			
			float selectCardPercent = 0f;
			if (_selectCardAmount > 0)
				selectCardPercent = (float)_selectCardAmount / (float)_currentSupporter.cardCount;
			guiLinker.selectCardProgress.value = selectCardPercent;
			
			ItemGrade.Value grade = _currentSupporter.npcTemplate.npcOriginGrade;
			int maxStackCount = ContentHelper.Compose.getGradeMaxStack(grade);
			guiLinker.stackCount.text = string.Format("{0}/{1}", virtualStack, maxStackCount);
			
			float stackPercent = 0f;
			if (virtualStack > 0)
				stackPercent = (float)virtualStack / (float)maxStackCount;
			guiLinker.stackProgress.value = stackPercent;
			
			DataCode.Value dataCode = ConsumableItemCode.getDataCode(MaterialItemType, (int)_currentSupporter.npcTemplate.elementType);
			guiLinker.essenceName.text = L10n.getDataCodeName(dataCode);
			guiLinker.essenceSprite.spriteName = ContentHelper.Essence.getEssenceIconName(_currentSupporter.npcTemplate.elementType);
			
			SupporterComposeTemplate composeTemp = SupporterComposeTable.instance.getTemplate(_currentSupporter.npcTemplate.npcOriginGrade); 
			
			// Essence and gold add this supporter's cost to the other selections' totals, e.g. 30
			// passed in plus 2 cards at 10 each shows 50.
			int essenceAmount = _essence + _selectCardAmount * composeTemp.needEssence;
			int totalEssence = Account.instance.inventory.getConsumeItemAmount(dataCode);
			
			guiLinker.essenceAmount.text = string.Format("{0}/{1}", L10n.toIntString(essenceAmount), L10n.toIntString(totalEssence));
			
			int gold = composeTemp.needGold * _selectCardAmount + _gold;
			guiLinker.goldAmount.text = L10n.toIntString(gold);
		}
		
		private void reqInitializeSupporterGrade()
		{
			MonoSingleton<SessionManager>.instance.initializeSupporterGrade(Account.instance.id, (uint)_currentSupporter.dataCode, ackInitializeSupporterGrade);
		}
		
		/// <summary>
		/// On success the revert is applied locally; otherwise the session manager handles the
		/// error and is given the retry callback.
		/// </summary>
		private void ackInitializeSupporterGrade(RequestResultCode result, SupporterGradeInitializationdResult value, System.Action retryCallback)
		{
			if (SessionManager.isOK(result))
				revertToDefaultNpc(value);
			else
				MonoSingleton<SessionManager>.instance.requestErrorAction(result, retryCallback, null);
		}
		
		/// <summary>
		/// Rebuilds the supporter at its base code with the returned cards added to its count,
		/// keeping its active skill level or 1 when it has none, stores it on the account, then
		/// applies the gold cost and refreshes.
		/// </summary>
		private void revertToDefaultNpc(SupporterGradeInitializationdResult result)
		{
			DataCode.Value baseCode = _currentSupporter.getBaseNpcCode();
			DataCode.Value currentCode = _currentSupporter.dataCode;
			
			SupporterInfo supporterInfo = new SupporterInfo(_currentSupporter, (uint)baseCode, 
				(ushort)(_currentSupporter.cardCount + result.card), 
				(ushort)(_currentSupporter.activeSkill != null ? _currentSupporter.activeSkill.level : 1) );
			
			Account.instance.evolveSupporter(baseCode, currentCode);
			Account.instance.updateSupporter(supporterInfo);
			
			MonoSingleton<ContentManager>.instance.pushGameConfigToUse(ConsumableItemType.Value.Gold, (uint)result.cost);
			updateSupporter();
			
			if(revertEvolved != null)
				revertEvolved(_currentSupporter);
		}
		
		void updateSelectProgressbar()
		{
			if (_selectCardAmount > 0)
				guiLinker.selectCardProgress.value = (float)_selectCardAmount / (float)_currentSupporter.cardCount;
			else
				guiLinker.selectCardProgress.value = 0;
		}
		
		#region Event
		public void gevClose() 
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Adding stops once the virtual stack reaches the grade's cap, and the amount never
		/// exceeds the cards owned.
		/// </summary>
		public void gevPlus() 
		{ 
			ItemGrade.Value grade = _currentSupporter.npcTemplate.npcOriginGrade;
			if (virtualStack >= ContentHelper.Compose.getGradeMaxStack(grade))
				return;

			++_selectCardAmount;
			_selectCardAmount = Mathf.Min(_selectCardAmount, _currentSupporter.cardCount);
			
			updateSelectProgressbar();
			updateSupporter();
		}

		public void gevMinus() 
		{ 
			if (_selectCardAmount <= 0) 
				return;
			
			--_selectCardAmount;
			_selectCardAmount = Mathf.Max(0, _selectCardAmount);
			
			updateSelectProgressbar();
			updateSupporter();
		}
		
		/// <summary>
		/// Converts the slider fraction to a count, e.g. 0.42 of 10 cards gives 4. At or above the
		/// cap the amount is set to the cap minus the stack from other selections, e.g. cap 20 with
		/// 15 gives 5.
		/// </summary>
		public void gevScrollMove() 
		{ 
			float percent = guiLinker.selectCardProgress.value;
			_selectCardAmount = Mathf.RoundToInt(percent * _currentSupporter.cardCount);

			ItemGrade.Value grade = _currentSupporter.npcTemplate.npcOriginGrade;
			
			if (virtualStack >= ContentHelper.Compose.getGradeMaxStack(grade))
				_selectCardAmount = ContentHelper.Compose.getGradeMaxStack(grade) - _composeStack;
			updateSupporter();
		}
		
		/// <summary>
		/// The popup closes only when a regist handler is set, so without one the selection stays
		/// open.
		/// </summary>
		public void gevRegist() 
		{ 
			if(regist != null)
			{
				regist(_currentSupporter, _selectCardAmount);
				gevClose();
			}
		}
		
		/// <summary>
		/// Warns and stops when no cards would come back; otherwise it asks the player to pay a
		/// grade-based gold cost and sends the reset request only on Ok.
		/// </summary>
		public void gevRevertEvolvedCards()
		{
			int cardCount = _currentSupporter.getExpectCountEvolvedCardsRevert();
			
			if (0 >= cardCount)
			{
				CommonMessageBox.instance.showOk(L10n.getText("txt_warning_supporter_not_evolved"), null);
				return;
			}
			
			uint revertCost = (uint)ContentHelper.Supporter.getRevertCostSupporterEvolve(NpcCode.getNpcGrade(_currentSupporter.npcTemplate.npcCode));
			
			MonoSingleton<CommonPayBox>.instance.purchaseTextOnly(PaymentMethod.Gold, revertCost, 
				L10n.getText("txt_supporter_evolve_revert_cards"),
				string.Format(L10n.getText("txt_supporter_evolve_revert_cards_desc"), 
				L10n.getDataCodeName(_currentSupporter.dataCode), 
				NpcCode.getGradeText(NpcCode.getNpcGroupIndex(_currentSupporter.dataCode)), 
				NpcCode.getGradeText(NpcCode.getNpcGroupIndex(_currentSupporter.getBaseNpcCode())),
				cardCount
				),
				delegate(PaymentMessageBoxAction actionType)
				{
					if (PaymentMessageBoxAction.Ok == actionType)
						reqInitializeSupporterGrade();
				}, null);
		}
		#endregion
	}
}

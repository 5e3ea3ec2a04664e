/*
 * Previews and then animates one of two experience changes between two supporters: exchange swaps
 * their levels and progress, and movement pools their experience. open stores the pair and calls
 * changeTab, which shows one layout and fills its avatarinfo slots (2 and 3 for exchange, 0 and 1
 * for movement). changeTab also stores each side's level gap and final ratio in the _left/_right
 * fields. A payment button opens ExpChangePayBox with resultEffect as its callback, which starts
 * two coroutines that read those fields. _enableButton stays false until the left coroutine
 * finishes; it then calls _resetSupporter and closes the popup, which runs _callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Pelteto
{
	
	public class ExpChangePopup : MonoBehaviour
	{
		/// <summary>
		/// Chooses both the layout and the rule for computing results; kept in _currentChangeType,
		/// it decides which avatarinfo slots are read and written.
		/// </summary>
		public enum ExpChangeType { Movement = 0, ExChange  }

		[System.Serializable]
		public struct GUIExpProgressbar  
		{
			public UIProgressBar avatarCurrentExp;		//리소스에 있는 현재 경험치
			public UIProgressBar avatarMinusExp;		//리소스에 있는 주는 경험치
			public UIProgressBar avatarPlusExp;			//리소스에 있는 받는 경험치
			public UILabel avatarlevel;					
			public UILabel avatarExpLabel;
		}

		[System.Serializable]
		public struct GUIExpChange
		{
			public AvatarCard avatarCard;
			public UILabel avatarName;
			public GUIExpProgressbar progressbar;
		}

		/// <summary>
		/// Caps how many full-bar wraps the first animation phase plays, so a gap of 25 levels
		/// still wraps only 10 times.
		/// </summary>
		private const int maxLoopCount = 10;
		/// <summary>
		/// Length in seconds of the first animation phase, the level-by-level wraps.
		/// </summary>
		private const float firstTime = 1.5f;

		[SerializeField] private UILabel title;

		[SerializeField] private UILabel			exchangeCashCost;
		[SerializeField] private UILabel			exchangePotionCost;
		[SerializeField] private UILabel			movementCashCost;
		[SerializeField] private UILabel			movementPotionCost;

		/// <summary>
		/// Slots 0 and 1 are the movement layout's left and right avatars, and 2 and 3 the exchange
		/// layout's, so the array needs at least four entries.
		/// </summary>
		[SerializeField] private GUIExpChange[] avatarinfo;

		[SerializeField] private GameObject _expExchange;
		[SerializeField] private GameObject _expMovement;

		[SerializeField] private GameObject		_movementResult;
		[SerializeField] private GameObject		_exchangeResult;

		[SerializeField] private Animation _movementResultEffect;
		[SerializeField] private Animation _exchangeResultEffect;

		private Action _callback;
		private Action _resetSupporter;
		private DataCode.Value _leftAvatar;
		private DataCode.Value _rightAvatar;

		private ExpChangeType		_currentChangeType = ExpChangeType.ExChange;
		private GameObject			_expChagnePayBoxObject;
		private ExpChangePayBox		_expChangePaybox;
		private Coroutine			_resultEffectCoroutine;

		//결과값 적용
		private int			_leftGapLevel;
		/// <summary>
		/// Result level minus current level, negative when the avatar drops; set by
		/// expExchangeLevel or expMovementLevel and read by the coroutines.
		/// </summary>
		private int			_rightGapLevel;
		/// <summary>
		/// Fraction within the result level on which each bar settles at the end of the animation.
		/// </summary>
		private float		_leftResultExp;
		private float		_rightResultExp;
		/// <summary>
		/// False while the result animation runs; every gev handler returns early until the left
		/// coroutine sets it back.
		/// </summary>
		private bool _enableButton;

		private HelpPage	helpPageExchange;
		public GUIHelpPage  guiHelpPageExchange;
		private HelpPage	helpPageMovement;
		public GUIHelpPage  guiHelpPageMovement;

		/// <summary>
		/// Fills the chosen tab's title and cost labels only, and hides both result panels left
		/// over from an earlier run.
		/// </summary>
		public void open( DataCode.Value left, DataCode.Value right, ExpChangeType type)
		{
			_leftAvatar = left;
			_rightAvatar = right;
			_enableButton = true;

			changeTab( type );

			if( type == ExpChangeType.ExChange ) 
			{
				title.text = L10n.getText ("txt_msg_expchange_exchange");
				exchangeCashCost.text = PropertyTable.costExpchangeExchange.ToString();
				exchangePotionCost.text = "1";
			}
			else
			{
				title.text = L10n.getText ("txt_msg_expchange_movement");
				movementCashCost.text = PropertyTable.costExpchangeMovement.ToString();
				movementPotionCost.text = "1";
			}
			
			_movementResult.SetActive( false );
			_exchangeResult.SetActive( false );
		}

		/// <summary>
		/// _resetSupporter runs once the result animation ends, just before the close; _callback
		/// runs after the popup is hidden by gevClose.
		/// </summary>
		public void setCallback(Action callback, Action resetSupporter )
		{
			_callback = callback;
			_resetSupporter = resetSupporter;
		}

		//# UI 변경(이전 탭/다음 탭)
		private void changeTab( ExpChangeType type )
		{
			// Recording the type first matters because getCurrentProgressbarValue,
			// setCurrentProgressbarValue, resultEffect and gevPaymentPotion all branch on it.
			_currentChangeType = type;

			switch( type ) {
				case ExpChangeType.ExChange: updateExchangeUI(); break;
				case ExpChangeType.Movement: updateMovementUI(); break;
			}
		}

		#region # update GUI
		//# 아바타별 UI
		private void updateAvatarUI(int lIndex, int rIndex)
		{
			// Both supporters are looked up from the account on every call, so a swap shows their
			// current data.
			Supporter avatarLeft = Singleton<Account>.instance.getSupporter(_leftAvatar);
			Supporter avatarRight = Singleton<Account>.instance.getSupporter(_rightAvatar);

			avatarinfo[lIndex].avatarCard.setAvatarCard(avatarLeft, true, PartyType.None, true);
			avatarinfo[rIndex].avatarCard.setAvatarCard(avatarRight, true, PartyType.None, true);

			avatarinfo[lIndex].avatarName.text = L10n.getDataCodeName(_leftAvatar);
			avatarinfo[rIndex].avatarName.text = L10n.getDataCodeName(_rightAvatar);
		}

		//# UI 업데이트(경험치 - 경험치 이동)
		private void updateExchangeUI()
		{
			_expExchange.SetActive( true );
			_expMovement.SetActive( false );

			updateAvatarUI( 2, 3);
			expExchangeLevel( 2, 3);
		}

		//# UI 업데이트(경험치 - 경험치 이전)
		private void updateMovementUI()
		{
			_expExchange.SetActive( false );
			_expMovement.SetActive( true );

			updateAvatarUI( 0, 1 );
			expMovementLevel( 0, 1 );
		}

		//# UI - 아바타 레벨(경험치 - 경험치 이동)
		private void expExchangeLevel(int lIndex, int rIndex)
		{
			// Exchange swaps progress: each side's result level and ratio are the other side's
			// current ones.
			Supporter avatarLeft = Singleton<Account>.instance.getSupporter(_leftAvatar);
			Supporter avatarRight = Singleton<Account>.instance.getSupporter(_rightAvatar);

			// Each label shows the current level and the result level coloured by
			// getLevelColorText; e.g. left 5 and right 8 give the left "5" with a green 8 and the
			// right "8" with a red 5.
			avatarinfo[lIndex].progressbar.avatarlevel.text =  string.Format(L10n.getText("txt_msg_expchange_expinfo"), avatarLeft.currentLevel, getLevelColorText(avatarLeft.currentLevel, avatarRight.currentLevel));
			avatarinfo[rIndex].progressbar.avatarlevel.text = string.Format(L10n.getText("txt_msg_expchange_expinfo"), avatarRight.currentLevel, getLevelColorText(avatarRight.currentLevel, avatarLeft.currentLevel));

			//레벨 차 확인
			_leftGapLevel = avatarRight.currentLevel - avatarLeft.currentLevel;
			_rightGapLevel = avatarLeft.currentLevel - avatarRight.currentLevel;

			//경험치 Ratio
			_leftResultExp = avatarRight.currentExpRatio;
			_rightResultExp = avatarLeft.currentExpRatio;

			// Each label shows the percent it will end with, so the left label reads the right
			// avatar's experience.
			avatarinfo[lIndex].progressbar.avatarExpLabel.text = getLevelPercent(avatarRight.currentExperience);
			avatarinfo[rIndex].progressbar.avatarExpLabel.text = getLevelPercent(avatarLeft.currentExperience);

			//왼쪽 아바타(결과가 증가하는 아바타 or 같은아바타)
			if (avatarLeft.currentLevel < avatarRight.currentLevel)
			{
				// Left gains levels: its bar empties and the plus bar previews the right's ratio
				// as its target.
				avatarinfo[lIndex].progressbar.avatarCurrentExp.value = 0f;
				avatarinfo[lIndex].progressbar.avatarPlusExp.value = avatarRight.currentExpRatio;
				avatarinfo[lIndex].progressbar.avatarMinusExp.value = 0f;
			}
			else if (avatarLeft.currentLevel > avatarRight.currentLevel)
			{
				// Left loses levels: minus fills the bar and current shows the target ratio
				// beneath it.
				avatarinfo[lIndex].progressbar.avatarCurrentExp.value = avatarRight.currentExpRatio;
				avatarinfo[lIndex].progressbar.avatarMinusExp.value = 1f;	
				avatarinfo[lIndex].progressbar.avatarPlusExp.value = 0f;
			}
			else if (avatarLeft.currentExpRatio < avatarRight.currentExpRatio)
			{
				// Same level with the left behind: current keeps its own ratio and plus previews
				// the higher one.
				avatarinfo[lIndex].progressbar.avatarCurrentExp.value = avatarLeft.currentExpRatio;
				avatarinfo[lIndex].progressbar.avatarMinusExp.value = 0f;
				avatarinfo[lIndex].progressbar.avatarPlusExp.value = avatarRight.currentExpRatio;
			}
			else
			{
				// Same level with the left ahead or equal: current shows the lower target and
				// minus the ratio given up; equal ratios make both bars coincide.
				avatarinfo[lIndex].progressbar.avatarCurrentExp.value = avatarRight.currentExpRatio;
				avatarinfo[lIndex].progressbar.avatarMinusExp.value = avatarLeft.currentExpRatio;
				avatarinfo[lIndex].progressbar.avatarPlusExp.value = 0f;
			}

			//오른쪽 아바타(결과가 감소히는 아바타 or 같은 아바타)
			if (avatarLeft.currentLevel > avatarRight.currentLevel)
			{
				// Mirror of the left-hand cases with the roles reversed, so both slots describe
				// the same swap.
				avatarinfo[rIndex].progressbar.avatarCurrentExp.value = 0f;
				avatarinfo[rIndex].progressbar.avatarPlusExp.value = avatarLeft.currentExpRatio;
				avatarinfo[rIndex].progressbar.avatarMinusExp.value = 0f;
			}
			else if (avatarLeft.currentLevel < avatarRight.currentLevel)
			{
				avatarinfo[rIndex].progressbar.avatarCurrentExp.value = avatarLeft.currentExpRatio;
				avatarinfo[rIndex].progressbar.avatarMinusExp.value = 1f;
				avatarinfo[rIndex].progressbar.avatarPlusExp.value = 0f;
			}
			else if(avatarLeft.currentExpRatio > avatarRight.currentExpRatio )
			{
				avatarinfo[rIndex].progressbar.avatarCurrentExp.value = avatarRight.currentExpRatio;
				avatarinfo[rIndex].progressbar.avatarMinusExp.value = 0f;
				avatarinfo[rIndex].progressbar.avatarPlusExp.value = avatarLeft.currentExpRatio;
			}
			else
			{
				avatarinfo[rIndex].progressbar.avatarCurrentExp.value = avatarLeft.currentExpRatio;
				avatarinfo[rIndex].progressbar.avatarPlusExp.value = 0f;
				avatarinfo[rIndex].progressbar.avatarMinusExp.value = avatarRight.currentExpRatio;
			}
		}

		//# UI - 경험치 프로그래스바(경험치 - 경험치 이동)
		private void expExchangeProgressbar(int lIndex, int rIndex )
		{
			// Restores each slot's current bar to its own avatar's ratio and leaves the minus and
			// plus bars as they are.
			Supporter avatarLeft = Singleton<Account>.instance.getSupporter(_leftAvatar);
			Supporter avatarRight = Singleton<Account>.instance.getSupporter(_rightAvatar);

			avatarinfo[lIndex].progressbar.avatarCurrentExp.value = avatarLeft.currentExpRatio;
			avatarinfo[rIndex].progressbar.avatarCurrentExp.value = avatarRight.currentExpRatio;
		}

		//# UI - 아바타 레벨(경험치 - 경험치 전이)
		private void expMovementLevel(int lIndex, int rIndex)
		{
			Supporter avatarLeft = Singleton<Account>.instance.getSupporter(_leftAvatar);
			Supporter avatarRight = Singleton<Account>.instance.getSupporter(_rightAvatar);

			// Movement pools experience: the right's result is looked up from the whole sum, and
			// the left keeps only what exceeds the table's maximum, otherwise 0.
			ulong expTotal = avatarLeft.currentExperience + avatarRight.currentExperience;
			ulong leftExpResult = 0;

			// E.g. with a maximum of 1000 and amounts 300 and 900, the sum is 1200, the left
			// result is 200 and the right result is the level for 1200; with 300 and 400 the left
			// result is 0.
			if (expTotal > BaseDataTable<ExpTable, ExpTemplate, int>.instance.getMaxExp())
			{
				leftExpResult = expTotal - BaseDataTable<ExpTable, ExpTemplate, int>.instance.getMaxExp();
			}

			int leftLevelResult = BaseDataTable<ExpTable, ExpTemplate, int>.instance.getTemplateByExp(leftExpResult).level;
			int rightLevelResult = BaseDataTable<ExpTable, ExpTemplate, int>.instance.getTemplateByExp(expTotal).level;

			avatarinfo[lIndex].progressbar.avatarlevel.text =	string.Format(L10n.getText("txt_msg_expchange_expinfo"), avatarLeft.currentLevel, getLevelColorText( avatarLeft.currentLevel, leftLevelResult));
			avatarinfo[rIndex].progressbar.avatarlevel.text =	string.Format(L10n.getText("txt_msg_expchange_expinfo"), avatarRight.currentLevel, getLevelColorText(avatarRight.currentLevel, rightLevelResult));

			// Here each gap compares an avatar with its own result, not with the other avatar as
			// exchange does.
			_leftGapLevel = leftLevelResult -  avatarLeft.currentLevel;
			_rightGapLevel = rightLevelResult - avatarRight.currentLevel;
			
			_leftResultExp = expGetChangeExpRatio( leftExpResult );
			_rightResultExp = expGetChangeExpRatio( expTotal );

			avatarinfo[lIndex].progressbar.avatarExpLabel.text = getLevelPercent(leftExpResult);
			avatarinfo[rIndex].progressbar.avatarExpLabel.text = getLevelPercent(expTotal);

			// The left shows its result as current under a minus bar of its old ratio, or a full
			// one if it drops a level; the right keeps its old ratio, or 0 after levelling, under
			// a plus bar at its result ratio.
			avatarinfo[lIndex].progressbar.avatarCurrentExp.value = expGetChangeExpRatio(leftExpResult);
			if (avatarLeft.currentLevel == leftLevelResult)
			{
				avatarinfo[lIndex].progressbar.avatarMinusExp.value = avatarLeft.currentExpRatio;
			}
			else
			{
				avatarinfo[lIndex].progressbar.avatarMinusExp.value = 1f;
			}

			if( avatarRight.currentLevel == rightLevelResult )
			{
				avatarinfo[rIndex].progressbar.avatarCurrentExp.value = avatarRight.currentExpRatio;
			}
			else
			{
				avatarinfo[rIndex].progressbar.avatarCurrentExp.value = 0f;
			}
			avatarinfo[rIndex].progressbar.avatarPlusExp.value = expGetChangeExpRatio(expTotal);
		}

		#endregion

		//결과 UI
		private float expGetChangeExpRatio(ulong exp)
		{
			// Fraction of the way through the level containing exp, e.g. a level spanning 1000 to
			// 1500 gives 0.5 for 1250; max level and zero-width levels give 0.
			ExpTemplate curTemplate = BaseDataTable<ExpTable, ExpTemplate, int>.instance.getTemplateByExp(exp);
			if (curTemplate.level == PropertyTable.maxAvatarLevel)
			{
				return 0f;
			}
			if (curTemplate.maxExp - curTemplate.minExp <= 0) 
			{ 
				return 0f; 
			}

			return (float)( exp - curTemplate.minExp ) / (curTemplate.maxExp - curTemplate.minExp);
		}

		private string getLevelColorText( int curLevel, int changeLevel)
		{
			// Green marks a rise and red a drop, e.g. (5, 8) gives a green 8 and (8, 5) a red 5;
			// an unchanged level is plain text.
			if (curLevel < changeLevel) return Colors.makeColorNGUIText(changeLevel.ToString(), Color.green);
			if (curLevel > changeLevel) return Colors.makeColorNGUIText(changeLevel.ToString(), Color.red);
			return changeLevel.ToString();
		}

		private string getLevelPercent( ulong experience)
		{
			ExpTemplate curTemplate = BaseDataTable<ExpTable, ExpTemplate, int>.instance.getTemplateByExp( experience );
			if (curTemplate.level == PropertyTable.maxAvatarLevel)
			{
				return "MAX";
			}

			float expRatio = expGetChangeExpRatio( experience );
			// Clamping keeps rounding from printing 100.00%: 0.99996 would become 99.996 and N2
			// would show 100.00, so 99.99 is shown instead.
			if (expRatio >= 0.9999f) expRatio = 99.99f;
			else			expRatio *= 100f;

			return string.Format("{0}%", expRatio.ToString("N2"));
		}


		//# 경험치 이전
		private void resultEffect()
		{
			// Input is disabled first so that no close, swap or payment can break into the
			// coroutines; leftProgressbarEffect enables it again.
			_enableButton = false;

			if (_currentChangeType == ExpChangeType.ExChange)
			{
				_exchangeResultEffect.Play();
			}
			else
			{
				_movementResultEffect.Play();
			}

			// Only the current bars animate, so the preview overlays are zeroed and don't stay
			// over the moving value.
			hideVirtualProgressbar();

			//대상, 타게의 경험치
			StartCoroutine(leftProgressbarEffect());
			// Both coroutines run side by side, but only the left one closes the popup.
			StartCoroutine(rightProgressbarEffect());
		}

		private IEnumerator leftProgressbarEffect()
		{
			
			// Phase one raises a value from 0 to the loop count over firstTime seconds, and
			// setCurrentProgressbarValue drops its integer part, so the bar wraps once per level;
			// phase two moves it to _leftResultExp.
			float leftAddValue = 0f;
			float leftTime = 0f;
			int leftLoopCount = Mathf.Min(Mathf.Abs(_leftGapLevel), maxLoopCount);

			// Offsetting the start begins the wraps at the bar's current fill: gap 3 and fill 0.4
			// give 0.2 s, so the first value is 0.2/1.5*3 = 0.4 and the remaining 2.6 wraps take
			// 1.3 s. With no gap the loop is skipped and leftTime is reset below.
			leftTime = firstTime / leftLoopCount * getCurrentProgressbarValue(true);

			while (leftLoopCount > 0)
			{
				leftAddValue = leftTime / firstTime * leftLoopCount;

				if (leftAddValue >= leftLoopCount)
				{
					leftAddValue = 0.0f;
					break;
				}

				//레벨이 줄어드는 아바타는 감소
				if (_leftGapLevel < 0)
				{
					// Counting down from the loop count makes a dropping avatar's bar drain rather
					// than fill.
					leftAddValue = leftLoopCount - leftAddValue;
				}

				setCurrentProgressbarValue(true, leftAddValue);
				leftTime += Time.deltaTime;
				yield return null;
			}

			leftTime = 0f;
			// Without wraps the final fill gets 2 s of its own; after wraps it takes 0.5 s.
			float  secondTime = leftLoopCount == 0 ? 2f : 0.5f;

			while (true)
			{
				float leftresultexp = _leftResultExp;
				//레벨이 줄어드는 아바타는 현재경험치 % 를 +해주면 됨.
				if (_leftGapLevel < 0)
				{
					leftresultexp = (1f - leftresultexp);
				}

				// Rises linearly from 0 to the target over secondTime; for a dropping avatar the
				// target is the distance from a full bar, and 1 minus it below sweeps the bar down
				// to the result.
				leftAddValue = leftTime / secondTime * (leftresultexp);

				//타이밍 보정
				if (leftAddValue >= leftresultexp)
				{
					// Setting the exact result keeps the bar from ending on an overshot frame
					// value.
					setCurrentProgressbarValue( true, _leftResultExp );
					break;
				}

				//레벨이 줄어드는 아바타는 프로그래스바에 마이너스 반영
				if (_leftGapLevel < 0)
				{
					leftAddValue = 1f - leftAddValue;
				}

				setCurrentProgressbarValue( true, leftAddValue );
				leftTime += Time.deltaTime;
				yield return null;
			}

			// _enableButton has to be true before gevClose, which otherwise returns without
			// closing.
			yield return new WaitForSeconds(3f);
			_enableButton = true;
			if( _resetSupporter != null ) _resetSupporter();
			gevClose();
		}

		private IEnumerator rightProgressbarEffect()
		{
			// Same two phases as leftProgressbarEffect for the right slot, with _rightGapLevel and
			// _rightResultExp, but it ends without waiting or closing.
			float rightAddValue = 0f;
			float rightTime = 0f;
			int rightLoopCount = Mathf.Min(Mathf.Abs(_rightGapLevel), maxLoopCount);

			rightTime = firstTime / rightLoopCount * getCurrentProgressbarValue(false);
			while (rightLoopCount > 0)
			{
				rightAddValue = rightTime / firstTime * rightLoopCount;
				if (rightAddValue >= rightLoopCount)
				{
					rightAddValue = 0.0f;
					break;
				}

				//레벨이 줄어드는 아바타는 감소
				if (_rightGapLevel < 0)
				{
					rightAddValue = rightLoopCount - rightAddValue;
				}

				setCurrentProgressbarValue(false, rightAddValue);
				rightTime += Time.deltaTime;
				yield return null;
			}

			rightTime = 0f;
			float secondTime = rightLoopCount == 0 ? 2f : 0.5f;

			while (true)
			{
				float rightresultexp = _rightResultExp;
				//레벨이 줄어드는 아바타는 현재경험치 % 를 +해주면 됨. 
				if(_rightGapLevel < 0)  rightresultexp =( 1f - rightresultexp);

				rightAddValue = rightTime / secondTime * rightresultexp;

				//타이밍 보정
				if (rightAddValue >= rightresultexp)
				{
					setCurrentProgressbarValue(false, _rightResultExp);
					break;
				}

				//레벨이 줄어드는 아바타는 프로그래스바에 마이너스 반영
				if (_rightGapLevel < 0) 
				{
					rightAddValue = 1f - rightAddValue;
				}

				setCurrentProgressbarValue(false, rightAddValue);	
				rightTime += Time.deltaTime;
				yield return null;
			}
		}

		private void hideVirtualProgressbar( )
		{
			// Clears the overlays in all slots, those of the hidden layout too.
			for (int index = 0; index < avatarinfo.Length; ++index) 
			{
				avatarinfo[index].progressbar.avatarMinusExp.value = 0f;
				avatarinfo[index].progressbar.avatarPlusExp.value = 0f;
			}
		}

		private float getCurrentProgressbarValue(bool left)
		{
			// Maps left and right to slots 2 and 3 in exchange and 0 and 1 in movement, matching
			// updateExchangeUI and updateMovementUI.
			if( _currentChangeType == ExpChangeType.ExChange )
			{
				if( left ) return avatarinfo[2].progressbar.avatarCurrentExp.value;
				return avatarinfo[3].progressbar.avatarCurrentExp.value;
			}
	
			if( left ) return avatarinfo[0].progressbar.avatarCurrentExp.value;
			return avatarinfo[1].progressbar.avatarCurrentExp.value;
		}

		private void setCurrentProgressbarValue(bool left, float value)
		{
			//100%가 되면 체력이 0이 되는 문제가 있기때문에 정수 없앰.
			value -= (int)value;

			// Dropping the integer part lets the coroutines pass values above 1: 2.35 shows as
			// 0.35 and "35.00%". The label is written here directly, not through getLevelPercent,
			// so during the animation it never reads MAX.
			if (_currentChangeType == ExpChangeType.ExChange)
			{
				if (left)
				{
					avatarinfo[2].progressbar.avatarCurrentExp.value = value;
					avatarinfo[2].progressbar.avatarExpLabel.text = string.Format("{0}%", (value * 100f).ToString("N2"));
				}
				else
				{
					avatarinfo[3].progressbar.avatarCurrentExp.value = value;
					avatarinfo[3].progressbar.avatarExpLabel.text = string.Format("{0}%", (value * 100f).ToString("N2"));
				}
			}
			else
			{
				if (left) 
				{ 
					avatarinfo[0].progressbar.avatarCurrentExp.value = value;
					avatarinfo[0].progressbar.avatarExpLabel.text = string.Format("{0}%", (value * 100f).ToString("N2"));
				}
				else
				{
					avatarinfo[1].progressbar.avatarCurrentExp.value = value;
					avatarinfo[1].progressbar.avatarExpLabel.text = string.Format("{0}%", (value * 100f).ToString("N2"));
				}
			}
		}
		
		//# 이벤트
		private void openPayBox( PaymentMethod paymentMethod )
		{
			// Ignored while the animation runs; the pay box gets the current pair, tab and payment
			// method, and resultEffect as the callback that starts the animation.
			if (!_enableButton) return;

			_expChangePaybox = GUIObject.activate<ExpChangePayBox>(ref _expChagnePayBoxObject, "EXP_Transfer_PayBox", this.transform);
			_expChangePaybox.open( _leftAvatar, _rightAvatar, _currentChangeType, paymentMethod );
			_expChangePaybox.ExpChangeResult( resultEffect );
		}


		public void gevExchangeHelpPage()
		{
			if (!_enableButton) return;
			// The page is created on first use under guiHelpPageExchange.addRoot, and later calls
			// show it again from page 0; if creation returns null the field stays null and the
			// next call tries again.
			if (helpPageExchange == null)
			{
				GameObject prefab = MonoSingleton<ResourceManager>.instance.loadTutorialPrefab(guiHelpPageExchange.prefabName);
				GameObject resources = NGUITools.AddChild(guiHelpPageExchange.addRoot, prefab);

				if (null != resources)
				{
					helpPageExchange = resources.GetComponent<HelpPage>();
					helpPageExchange.initialize(Pelteto.Protocol.TutorialCategory.supporterExpExChange, 0);
				}
			}
			else
			{
				helpPageExchange.setStartPage(0);
				helpPageExchange.gameObject.SetActive(true);
			}
		}

		public void gevMovementHelpPage()
		{
			if (!_enableButton) return;
			// Same pattern as gevExchangeHelpPage for the movement help page.
			if (helpPageMovement == null)
			{
				GameObject prefab = MonoSingleton<ResourceManager>.instance.loadTutorialPrefab(guiHelpPageMovement.prefabName);
				GameObject resources = NGUITools.AddChild(guiHelpPageMovement.addRoot, prefab);

				if (null != resources)
				{
					helpPageMovement = resources.GetComponent<HelpPage>();
					helpPageMovement.initialize(Pelteto.Protocol.TutorialCategory.supporterExpMovement, 0);
				}
			}
			else
			{
				helpPageMovement.setStartPage(0);
				helpPageMovement.gameObject.SetActive(true);
			}
		}

		public void gevClose()
		{
			// Blocked during the animation; the popup is hidden before _callback runs.
			if (!_enableButton) return;
			gameObject.SetActive(false);
			if( _callback != null )
				_callback();
		}
		public void gevSwapAvatarPostion()
		{
			if (!_enableButton) return;
			DataCode.Value tempAvatar;

			tempAvatar = _leftAvatar;
			_leftAvatar = _rightAvatar;
			_rightAvatar = tempAvatar;

			// Redrawing through changeTab recomputes the gaps and result ratios, so a payment
			// after a swap animates the swapped roles.
			changeTab(_currentChangeType);
		}

		public void gevPaymentCash()
		{
			openPayBox(PaymentMethod.Cash);
		}

		public void gevPaymentPotion()
		{
			// The potion type follows the open tab, while cash is the same method for both.
			if( _currentChangeType == ExpChangeType.ExChange )
			{
				openPayBox( PaymentMethod.ExpExchangePotion );
			}
			else
			{
				openPayBox( PaymentMethod.ExpMovementPotion );
			}
		}
		
	}
}

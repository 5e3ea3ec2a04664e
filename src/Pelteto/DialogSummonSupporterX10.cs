/*
 * Runs a ten-card supporter summon. update starts the gacha cube and a coroutine that waits for
 * Awake, fills the card slots from the list, plays the move-in clip and closes the cards.
 * Animation events then go through positioningEnd, which enables touch, and showResult, which
 * flips one card per event and, when every slot is flipped, waits 2 s before allowing close or a
 * consecutive summon. Tapping calls gevOpencard to play the reveal clip. Closing stops pending
 * coroutines and closes every card.
 */
using System.Collections;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// 용병(서포터) 10회 소환
	/// </summary>
	public class DialogSummonSupporterX10 : MonoBehaviour
	{
		public delegate void CallbackEventCheckMileage(bool isPremium);
		public delegate void CallbackEventBuyCoupon(DataCode.Value datacode, PaymentMethod payment, uint cost);

		/// <summary>
		/// The fixed shop code that is priced and bought for a consecutive summon.
		/// </summary>
		private const DataCode.Value consecutionSommonCode = (DataCode.Value)1175126023;

        [SerializeField]
        private Transform   cubeAnimTransform = null;

        [SerializeField]
        private UIButton    button = null;
		[SerializeField]
		private GUISummonSupporterX10  guiLinker = null;

		[SerializeField]
		private GuiAnimationEventHandler animationEvent = null;
		[SerializeField]
		private Animation      animation = null;

		[SerializeField]
		private GameObject      touchMessage = null;
		[SerializeField]
		private GameObject	    prefabCard = null;

		[SerializeField]
		private GameObject consecutionSummon = null;
		[SerializeField]
		private UILabel cashLabel = null;
		[SerializeField]
		private GameObject consecutionExit = null;

		private CallbackEventCheckMileage			eventCheckMileage;
		private CallbackEventBuyCoupon      eventBuyCoupon;

		private SummonCard[] summonCards;
		/// <summary>
		/// The next card slot that showResult flips; update resets it to 0.
		/// </summary>
		private int index;
		private bool allCardsOpened;
		private bool _isPlayingSummonEffect;
		private Coroutine _waitAndTouchableCoroutine;

		/// <summary>
		/// Lets update run before Awake, because the card coroutine waits on this flag.
		/// </summary>
		private bool	_isAwaken = false;
		private Coroutine	_waitAndCreateCardCoroutine;
		private uint	_cash;
		private bool	_consecutionSommon;

        private SupporterGacha _supporterGacha = null;
        private GameObject _supporterGachaObject;

        void Awake()
		{
            float whRatio = (float)Screen.height / (float)Screen.width * 1280.0f / 720.0f;
            cubeAnimTransform.localPosition *= whRatio;
            cubeAnimTransform.localScale *= whRatio;

            animationEvent.setSkippableClipName("SummonSuporter_MoveIn");

			GUIDepthObject guiDepth = base.gameObject.GetComponent<GUIDepthObject>();
			// The depth object's close event goes through closeCards, so it obeys the touch guard.
			guiDepth.closeEvent = () => closeCards();

			_isAwaken = true;
		}
		
		public void update(List<ItemInfo> cards, bool consecution = false)
		{
            showSupporterGacha();

			_isPlayingSummonEffect = true;
			animationEvent.enableSkipBtn();

			index = 0;
			if (consecution)
			{
				getSummonCost(consecutionSommonCode, out _cash);
				cashLabel.text = _cash.ToString();
			}

			// Restarting the coroutine keeps repeated updates from building the cards twice.
			if (_waitAndCreateCardCoroutine != null)
			{
				StopCoroutine(_waitAndCreateCardCoroutine);
				_waitAndCreateCardCoroutine = null;
			}
			_waitAndCreateCardCoroutine = StartCoroutine(waitAndCreateCard(cards));

			allCardsOpened = false;
			button.enabled = false;

			_consecutionSommon = consecution;

			consecutionSummon.SetActive(false);
			consecutionExit.SetActive(false);
		}
		
		public void setCheckMileageFunc(CallbackEventCheckMileage checkMileage)
		{
			eventCheckMileage = checkMileage;
		}

        public void setBuyCoupon(CallbackEventBuyCoupon buycoupon)
        {
            eventBuyCoupon = buycoupon;
        }

		private IEnumerator waitAndCreateCard(List<ItemInfo> cards)
		{
			while (!_isAwaken)
			{
				yield return null;
			}

			createCard(cards);
			animationEvent.animationEvent = positioningEnd;
			animation.Play("SummonSuporter_MoveIn");

            // The loop count of ten must not exceed cardsPos.Length.
            for (int i = 0; i < 10; ++i)
			{
				summonCards[i].closeCard();
			}
		}

		private void createCard(List<ItemInfo> cards)
		{
			int length = guiLinker.cardsPos.Length;

			// The card instances are created on the first call and reused by later summons.
			if (summonCards == null)
			{
				summonCards = new SummonCard[length];

				for (int i = 0; i < length; ++i)
				{
					Transform	parent = guiLinker.cardsPos[i];
					GameObject instance = Unity.instantiate(prefabCard, parent);

					summonCards[i] = instance.GetComponent<SummonCard>();
				}
			}

			for (int i = 0; i < length; ++i)
			{
				// cards must hold at least cardsPos.Length entries; the slot at index i shows
				// cards[i].
				summonCards[i].update((DataCode.Value)(int)cards[i].itemCode);

				// Only the final slot is marked as the last card.
				if (i == length - 1)
				{
					summonCards[i].setLastCard();
				}
			}
		}

		private void positioningEnd()
		{
			button.enabled = true;
			animationEvent.animationEvent = showResult;
			touchMessage.SetActive(true);
		}

		private void showResult()
		{
			// With 10 slots, events 1 to 10 flip cards 0 to 9 and the 11th event starts
			// waitAndTouchable.
			if (index < guiLinker.cardsPos.Length)
			{
				summonCards[index].flip();
				index++;
			}
			else
			{
				_waitAndTouchableCoroutine = StartCoroutine(waitAndTouchable());
			}
		}

		private void openCards()
		{
			animation.Play("SummonSuporter_ShowResult");
			// Disabling the button and hiding the prompt keep the reveal from being requested
			// twice.
			button.enabled = false;
			touchMessage.SetActive(false);
		}

		private void closeCards()
		{
			// Ignored until waitAndTouchable has cleared the flag.
			if (_isPlayingSummonEffect)
			{
				return;
			}

			if (_waitAndTouchableCoroutine != null)
			{
				StopCoroutine(_waitAndTouchableCoroutine);
				_waitAndTouchableCoroutine = null;
			}

			if (_waitAndCreateCardCoroutine != null)
			{
				StopCoroutine(_waitAndCreateCardCoroutine);
				_waitAndCreateCardCoroutine = null;
			}

			for (int i = 0; i < 10; ++i)
			{
				summonCards[i].closeCard();
			}

			base.gameObject.SetActive(false);
			allCardsOpened = false;
			button.enabled = false;
		}

		private IEnumerator waitAndTouchable()
		{
			// Waits 2 s after the final flip before accepting touches.
			yield return new WaitForSeconds(2f);

			// Setting allCardsOpened makes further gevOpencard calls do nothing and unlocks
			// gevConsecutionSummon.
			allCardsOpened = true;
			button.enabled = true;
			_isPlayingSummonEffect = false;

			if (_consecutionSommon)
			{
				consecutionSummon.SetActive(true);
				consecutionExit.SetActive(true);
			}

			if (eventCheckMileage != null)
			{
				// The mileage check always runs as premium for the ten-card summon.
				eventCheckMileage(true);
			}
		}

		void getSummonCost(DataCode.Value shopcode, out uint cash)
		{
			ShopItemTemplate shopitem = ShopItemTable.instance.getTemplate(shopcode);

			List<ShopItemInfo> supporterlist = Singleton<Account>.instance.supporterList;

			// Only the primary cost is used. Each matching entry on discount reduces it with the
			// same formula as the single-summon dialog.
			cash = shopitem.itemCost;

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
					}
				}
			}
		}

        int getDiscountedPrice(uint originalCost, float discountRatio)
        {
            // For a cost of 1000 and a discount of 20: 1000*100*80/10000 = 800.
            return Mathf.FloorToInt((float)(originalCost * 100) * (100.0f - discountRatio) / 10000.0f);
        }

        void showSupporterGacha()
        {
            _supporterGacha = GUIObject.activate<SupporterGacha>(ref _supporterGachaObject, "SupporterGacha", cubeAnimTransform);
            _supporterGacha.play(true);
        }

        public void gevOpencard()
		{
			// Only plays the reveal clip while the cards are not yet all opened.
			if (allCardsOpened == false)
			{
				openCards();
			}
		}
	
		public void gevConsecutionSummon()
		{
			// Requires every card to be flipped and the touch delay to be over.
			if (allCardsOpened == false || _isPlayingSummonEffect == true)
			{
				return;
			}

			ShopItemTemplate shopitem = ShopItemTable.instance.getTemplate(consecutionSommonCode);

			if (shopitem == null)
			{
				return;
			}

			string name = L10n.getDataCodeName(consecutionSommonCode);
			string desc = L10n.getDataCodeDesc(consecutionSommonCode);

			CommonPayBox msgBox = MonoSingleton<CommonPayBox>.instance;
			msgBox.purchaseItem(shopitem.targetItemCode, PaymentMethod.Cash, _cash, name, desc, (PaymentMessageBoxAction payment) =>
			{
				if (payment == PaymentMessageBoxAction.YesPayment)
				{
					// A confirmed payment passes the fixed code and _cash to the buy-coupon
					// callback. A declined payment does nothing.
					eventBuyCoupon(consecutionSommonCode, PaymentMethod.Cash, _cash);
				}
			}, null);
			msgBox.showMileageMenu(PropertyTable.premiumMileageReward, true);
		}
        
		public void gevClose()
		{
			closeCards();
		}

        public void gevSkip()
        {
            animationEvent.gevSkip();
            _supporterGacha.skip();
        }
	}
}

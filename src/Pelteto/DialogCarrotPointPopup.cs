/*
 * Shows a daily track of cash-point thresholds from SubcashRewardTable, claimed one at a time in
 * order for SubCash. updateContents rebuilds the list and draws each slot and the progress bar
 * from an effective total: the account's cash points plus an hour-based bonus, capped at
 * PropertyTable.countMaxCashPoint. While the dialog is active, a coroutine counts down to the
 * midnight after the last update and, once that update is no longer today, resets the points and
 * redraws. A slot button claims its reward through the server when online or grants it locally
 * when offline, then shows the exchange popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelteto;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
    /// <summary>
    /// Widgets of one reward slot; initialize picks between the not-reached, claimable and claimed
    /// looks.
    /// </summary>
    [System.Serializable]
    public class GUICarrotPoint
    {
		[SerializeField]
		public UILabel targetAmount;

		[SerializeField]
		public GameObject defaultObject;
		[SerializeField]
		public UILabel defaultAmount;

		[SerializeField]
		public GameObject canRecieveObject;
		[SerializeField]
		public UILabel canReciveAmount;

		[SerializeField]
		public GameObject lightingEffect;
		[SerializeField]
		public TweenPosition tpEffect;
		[SerializeField]
		public UITexture carrotStateTex;

        [SerializeField]
        public GameObject fxCompleteHarvest;

        /// <summary>
        /// carrotTexs needs at least two textures: the last two are for reached slots, and the rest
        /// are fill steps for unreached ones. received means the slot is already claimed, and
        /// receivedLeft means it is the next claim in order.
        /// </summary>
        public void initialize(int order, int prevTargetCount, int targetPoint, int totalPoint, int rewardAmount, bool received, Texture2D[] carrotTexs, bool receivedLeft)
        {
            defaultAmount.text = string.Format("x{0}", rewardAmount);
			canReciveAmount.text = string.Format("x{0}", rewardAmount);
			targetAmount.text = targetPoint.ToString();

			// The default object is active when the threshold is not reached, the receive object
			// when it is reached but not claimed, and neither once it is claimed.
			defaultObject.SetActive(targetPoint > totalPoint);
			canRecieveObject.SetActive(targetPoint <= totalPoint && received == false);

            // Cleared first so that only claimed slots show the harvest effect.
            fxCompleteHarvest.SetActive(false);

			if (targetPoint <= totalPoint) // 이미 포인트 획득에 성공했다면
			{
				if (received)
				{
					carrotStateTex.mainTexture = carrotTexs[carrotTexs.Length - 1]; // 꽉찬 당근
                    fxCompleteHarvest.SetActive(true);
				}
                else
                {
                    carrotStateTex.enabled = true;
                    carrotStateTex.mainTexture = carrotTexs[carrotTexs.Length - 2]; // 꽉찬less 당근
                    // Only the slot that is the next claim gets the highlight and the tween.
                    this.lightingEffect.SetActive(receivedLeft);
                    this.tpEffect.enabled = receivedLeft;
                }
			}
			else
			{
                carrotStateTex.enabled = true;
                // None of this slot's range is filled yet, so the first, empty texture is used.
                if (totalPoint <= prevTargetCount)
                {
                    carrotStateTex.mainTexture = carrotTexs[0]; // 텅빈 최초 당근
                }
                else
				{
                    // 몇번째 인덱스의 당근 UI인가
                    totalPoint -= prevTargetCount;
                    targetPoint -= prevTargetCount;
                    // Progress within this slot's own range is split into Length-2 steps. For
                    // example, with 6 textures, a previous threshold of 10, a target of 30 and a
                    // total of 25, this is 15 / (20 / 4) = 3, which picks texture 3. Because the
                    // total stays below the target in this branch, the index stays below Length-2
                    // and never reaches the two reached-state textures.
                    float within = (float)totalPoint / ((float)targetPoint / (float)(carrotTexs.Length - 2));
                    int result = Mathf.FloorToInt(within);
                    if (0 >= result)
                        result = 0;

                    carrotStateTex.mainTexture = carrotTexs[result];
				}
			}
        }
    }

    /// <summary>
    /// This is a value type, so a change to an element taken from the list must be written back, as
    /// pressedPointButton does.
    /// </summary>
    public struct CashPointData
    {
        public int targetPoint;
        public int rewardCount;
        /// <summary>
        /// updateContents rebuilds the list with false on each refresh, so each slot's claimed look
        /// comes from account.cashPointUsedCount instead.
        /// </summary>
        public bool isReceived;

        public CashPointData(int point, int count, bool received)
        {
            targetPoint = point;
            rewardCount = count;
            isReceived  = received;
        }
    }

    [System.Serializable]
    public class GUICarrotPointDialog
    {
        public GUICarrotPoint[] carrotPoints;

		[SerializeField]
		public UIProgressBar progressBar;
		[SerializeField]
		public UILabel progressLabel;

		[SerializeField]
		public UILabel restRefreshTime;

        /// <summary>
        /// Index 0 is the empty look, the last two are the reached and claimed looks, and the
        /// textures in between are fill steps.
        /// </summary>
        [SerializeField]
        public Texture2D[] carrotTextures;
    }

    public class DialogCarrotPointPopup : DialogBase
    {
		[SerializeField]
		private GUICarrotPointDialog guiLinker;

        [SerializeField]
        private GameObject exchangeResultPopupPrefab;

		/// <summary>
		/// Start of the day after the last cash-point update; this is the countdown target.
		/// </summary>
		DateTime midNight;

        List<CashPointData> cashPointItems = new List<CashPointData>();

        private GameObject exchangeResultPopupObject;
        private ExchangeResultPopup exchangeResultPopup;
        /// <summary>
        /// The handle is kept so that onDeactivateDialogMenu can stop the countdown.
        /// </summary>
        private Coroutine _updateSubCashRefreshTimeCoroutine;


        public override void onActivateDialogMenu()
        {
            base.onActivateDialogMenu();

            // Each activation starts a new countdown, and deactivation stops it, so only one runs
            // at a time.
            _updateSubCashRefreshTimeCoroutine = StartCoroutine(updateSubCashRefreshTime());
            updateContents();

            MonoSingleton<AudioManager>.instance.stopVoices();
            MonoSingleton<AudioManager>.instance.stopAndPlayEffectSound("Voice_Carrot");
        }

        public override void onDeactivateDialogMenu()
        {
            if (null != _updateSubCashRefreshTimeCoroutine)
            {
                StopCoroutine(_updateSubCashRefreshTimeCoroutine);
                _updateSubCashRefreshTimeCoroutine = null;
            }

            base.onDeactivateDialogMenu();
        }

        private void updateContents()
        {
            cashPointItems.Clear();
            foreach (var tPoint in BaseDataTable<SubcashRewardTable, SubcashRewardTemplate, DataCode.Value>.instance.templates)
            {
                cashPointItems.Add(new CashPointData(tPoint.targetAmount, tPoint.rewardAmount, false));
            }

			// While offline, each refresh adds 128 points to the account.
			if (!MonoSingleton<GameManager>.instance.isOnline)
			{
                Singleton<Account>.instance.increaseCashPoint(128);
			}

            var account = Singleton<Account>.instance;
			// For example, 40 stored points at server hour 13 give 40 + (13 + 1) * 2 = 68.
			// pressedPointButton uses the same sum without the cap.
			var totalCashPoint = (int)account.cashPoint + ((TimeManager.serverTime.Hour + 1) * 2);
            if (totalCashPoint > PropertyTable.countMaxCashPoint)
                totalCashPoint = (int)PropertyTable.countMaxCashPoint;

            var points = guiLinker.carrotPoints;
            var prevPoint = 0;
            // Slots beyond the number of table entries are left unchanged.
            for (int i = 0; i < points.Length; ++i)
			{
				if(i >= cashPointItems.Count)
					continue;

                var cTemp = cashPointItems[i];
                // Slots before cashPointUsedCount are drawn as claimed, and only the slot at that
                // index is drawn as the next claim.
                points[i].initialize(i, prevPoint,  cTemp.targetPoint, totalCashPoint, cTemp.rewardCount, (i < account.cashPointUsedCount), guiLinker.carrotTextures, ( i == account.cashPointUsedCount ) );
                // Each slot's fill is measured from the previous threshold.
                prevPoint = cTemp.targetPoint;
			}
			

			// The bar's full scale is the last threshold; the table must hold at least one entry,
			// or this lookup throws.
			var cashPointItemLastIndex = cashPointItems.Count - 1;
			var lastTargetPoint = cashPointItems[cashPointItemLastIndex].targetPoint;

			// For example, 68 points against a last threshold of 100 give 0.68.
			var cashPointProgress = (float)totalCashPoint / (float)(lastTargetPoint);

			guiLinker.progressBar.value = cashPointProgress;

            guiLinker.progressLabel.text = string.Format("{0} / {1}",  totalCashPoint, lastTargetPoint);
        }

        // 잘못된 시간을 알 때까지 미드나잇까지 초를 센다.
		IEnumerator updateSubCashRefreshTime()
		{
			// One wait object is reused on every tick, about four updates a second.
			var waitASec = new WaitForSeconds(0.25f);

            DateTime lastUpdateTime = TimeManager.toServerLocalTime(Singleton<Account>.instance.cashPointUpdateTime);

			// Any update time on one day gives 00:00 of the next day.
			midNight = new DateTime(lastUpdateTime.Year, lastUpdateTime.Month, lastUpdateTime.Day, 0, 0, 0).AddDays(1f);
			while (true)
			{
				TimeSpan ts = midNight - TimeManager.serverTime;
				// Only hours, minutes and seconds are shown, so whole days in the span do not
				// appear.
				guiLinker.restRefreshTime.text = string.Format(L10n.getText("txt_ui_time_type_03"), ts.Hours, ts.Minutes, ts.Seconds);
                // When lastUpdateTime is not today, the points are reset, the slots are redrawn
                // and the target moves to the midnight after the new update time.
                if (!DateTimeUtil.isToDay(lastUpdateTime))
                {
                    // 리셋
                    Singleton<Account>.instance.resetCashPoint();
                    updateContents();

                    lastUpdateTime = TimeManager.toServerLocalTime(Singleton<Account>.instance.cashPointUpdateTime);
                    midNight = new DateTime(lastUpdateTime.Year, lastUpdateTime.Month, lastUpdateTime.Day, 0, 0, 0).AddDays(1f);
                }

				yield return waitASec;
			}
		}

		// 각각의 포인트 버튼에 할당된 클릭 이벤트 인덱스대로 들어와야 한다.
		void pressedPointButton(int index)
		{
			// Guards the list index; the five buttons map to slots 0 to 4 in order.
			if (index >= cashPointItems.Count)
				return;

			var account = Singleton<Account>.instance;

			if (index != account.cashPointUsedCount) // 받을려는 포인트의 인덱스가 현재보상차례아님
				return;

			var tPoint = cashPointItems[index];
			if (tPoint.isReceived == true) // 이미 받음
				return;

            // Same effective total as in updateContents, but without the cap.
            if (tPoint.targetPoint > (long)Singleton<Account>.instance.cashPoint + ((TimeManager.serverTime.Hour + 1) * 2))
				return;

            //보상획득시 비용 포인트 산출.
            var costPoints = 0;
            // For example, with thresholds 10 and 30, slot 1 costs 20 and slot 0 costs 10. This
            // value is only shown in the result popup.
            if (1 <= index)
                costPoints = cashPointItems[index].targetPoint - cashPointItems[index - 1].targetPoint;
            else
                costPoints = cashPointItems[index].targetPoint;
                

			if (MonoSingleton<GameManager>.instance.isOnline)
			{
                MonoSingleton<SessionManager> .instance.recvCashPoint( Singleton<Account>.instance.id, delegate(RequestResultCode requestResultCode, CashPointExchangeResult value, System.Action retryCallback )
					{
						if (SessionManager.isOK(requestResultCode))
						{
                            MonoSingleton<ContentManager>.instance.pushGameConfig(ConsumableItemType.SubCash, value.count);//보상대비, 꼭 10의 배수일 필요없음.
							// The server's step becomes the used count, which moves the next
							// claimable slot forward.
							account.setCashPointUsedCount((byte)value.step);
							tPoint.isReceived = true;
							// tPoint is a copy of the struct, so it is written back into the list.
							cashPointItems[index] = tPoint;
							updateContents();

                            // Shows the cost in points against the SubCash count actually granted.
                            showResult(costPoints, (int)value.count);
						}
						else
						{
							MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
						}
				});
			}
			else
			{
                // Offline claims grant a fixed 5 SubCash. In an episode scene the used count is
                // not advanced, so the same slot stays claimable.
                MonoSingleton<ContentManager>.instance.pushGameConfig(ConsumableItemType.SubCash, 5);
				if (false == MonoSingleton<GameManager>.instance.isEpisodeScene)
				{
					account.setCashPointUsedCount((byte)(index+1));
					tPoint.isReceived = true;
					cashPointItems[index] = tPoint;
					updateContents();
				}

                showResult(costPoints, 5);
			}
		}

        void showResult(int input, int output)
        {
            // The popup is created on first use and reused afterwards.
            if (null == exchangeResultPopup)
                exchangeResultPopup = activate<ExchangeResultPopup>(ref exchangeResultPopupObject, exchangeResultPopupPrefab, transform);

            exchangeResultPopup.setExchanges( 
                L10n.getText ( "txt_ui_complete_harvest" ), 
                PropertyTable.cashPointCode,
                PropertyTable.subCashCode,
                input,
                output,
                L10n.getText("txt_ui_ok"),
                L10n.getText("txt_ui_completion_of_harvest_!"),
                string.Empty);
        }

        public void gevClose()
        {
            closeDialogMenu();
        }

		//////////////////////////////
		// 5개의 캐쉬포인트 교환 버튼.
		//////////////////////////////

		public void gevPressedPointButton_1()
		{
			pressedPointButton(0);
		}

		public void gevPressedPointButton_2()
		{
			pressedPointButton(1);
		}

		public void gevPressedPointButton_3()
		{
			pressedPointButton(2);
		}

		public void gevPressedPointButton_4()
		{
			pressedPointButton(3);
		}

		public void gevPressedPointButton_5()
		{
			pressedPointButton(4);
		}

        public void gevHelpTutorial()
        {
            openHelpPage(TutorialCategory.subCashPoint, 0);
        }
    }
}

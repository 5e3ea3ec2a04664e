/*
 * Drives the resource header shown over game dialogs: fatigue, gold, cash and sub-cash counters,
 * the candy popup, and the new-mail and new-whisper badges. Three coroutines, one handle each,
 * keep time-based values live. The fatigue text is rewritten every half second, the sub-cash bar
 * every second, and gold changes count up or down toward the account total. Gain and use
 * notifications from other code are routed by item type to a sound, a text refresh and either a
 * scale pop or the gold count. The close button either raises doExit or hides this object and its
 * identity object.
 */
using System;
using System.Collections;

using Ionic.Zlib;

using Newtonsoft.Json;

using UnityEngine;

namespace Pelteto {
	public class DialogGameInfoUI : MonoBehaviour {
		[SerializeField]
		private GUIGameInfo guiLinker;
		[SerializeField]
		private GUIGameInfoButtons guiButtons;
		[SerializeField]
		private GameObject arrowBtn;
		[SerializeField]
		private GameObject postNew;
		[SerializeField]
		private GameObject chatNew;

		/// <summary>
		/// Hidden together with this dialog by gevClose, but only when no doExit handler is
		/// attached.
		/// </summary>
		private GameObject _identityObject;

		/// <summary>
		/// When any handler is attached, gevClose invokes it instead of deactivating anything
		/// itself.
		/// </summary>
		public event Action doExit;

		/// <summary>
		/// Each coroutine handle is stopped before it is restarted, so enabling the dialog again
		/// never leaves two loops writing to the same label.
		/// </summary>
		private void OnEnable()
		{
			guiLinker.candyPopup.SetActive(false);

			// 피로도는 시간에 따르는 UI 갱신이 필요하므로 코루틴으로 갱신한다.
			if (_updateFatigueCoroutine != null) {
				StopCoroutine(_updateFatigueCoroutine);
				_updateFatigueCoroutine = null;
			}
			_updateFatigueCoroutine = StartCoroutine(updateFatigue());

			// 매일 리셋되는 캐시 충전량 갱신.
			if (_updateSubCashCoroutine != null) {
				StopCoroutine(_updateSubCashCoroutine);
				_updateSubCashCoroutine = null;
			}
			_updateSubCashCoroutine = StartCoroutine(updateSubCashTime());

			if (ChatManager.instance.wasChatWindowOpened) {
				ChatDialogManager.instance.gevOpenChatDialog();
			}

			updatePostNewFlag();
			updateChatNewFlag();
		}

		public void updatePost()
		{
			Account.instance.reqUpdateMailList(updatePostNewFlag); // 전체 메일 목록 다시 가져오기
		}

		public void updateChat()
		{
			updateChatNewFlag();
		}

		public void setTitle(string titleName)
		{
			if (guiLinker.titleText != null)
				guiLinker.titleText.text = titleName;
		}

		public void setIdentity(GameObject identityObject)
		{
			_identityObject = identityObject;
		}

		public void activate(bool enable)
		{
			gameObject.SetActive(enable);
		}

		public void isLobbyMenu(bool isLobby)
		{
			ChatDialogManager.instance.setIsLobbyMenu(isLobby);
		}

		public void setChatLobbyMessage (ChatLobbyMessage msg)
		{
			ChatDialogManager.instance.setChatLobbyMessage(msg);
		}

		public void showButtons(bool show)
		{
			guiButtons.fatigueButton.SetActive(show);
			guiButtons.goldButton.SetActive(show);
			guiButtons.cashButton.SetActive(show);
			guiButtons.subCashButton.SetActive(show);
		}

		public void updateContent()
		{
			// The gold text is set directly below, so a running count is stopped first; otherwise
			// its next frame would overwrite the fresh value.
			if (_goldCountingCoroutine != null) {
				StopCoroutine(_goldCountingCoroutine);
				_goldCountingCoroutine = null;
			}

			guiLinker.cashText.text = L10n.toIntString(Account.instance.cash);
			guiLinker.goldText.text = L10n.toIntString(Account.instance.gold);
			guiLinker.subCashText.text = L10n.toIntString(Account.instance.subCash);
			// 보유 피로도는 상점 메뉴등에서 갱신 요청은 하는데
			// Update문에서 처리가 아니고 갱신 조건이 되면 한번만 갱신하므로 여기서 갱신 요청한다.
			updateFatigueText();

			updatePostNewFlag();
		}

		/// <summary>
		/// Only acts when isHide is true; passing false leaves the arrow and title where they are.
		/// </summary>
		public void hideBackButton(bool isHide)
		{
			if (null == arrowBtn)
				return;

			if (isHide) {
				// The arrow's first child is reparented under the title at x -30, so it stays
				// visible after the button itself is hidden.
				Transform arrowSprite = arrowBtn.transform.GetChild(0);
				arrowSprite.parent = guiLinker.titleText.transform;
				arrowSprite.localPosition = new Vector3(-30f, 0f,0f);

                UISprite uiSprite = arrowBtn.GetComponent<UISprite>();
                float width = uiSprite.width;
                // The title moves to the button's x minus 20% of its sprite width; for a width of
                // 100 it sits 20 units left of the button.
                guiLinker.titleText.transform.localPosition = new Vector3(arrowBtn.transform.localPosition.x - width * 0.2f, guiLinker.titleText.transform.localPosition.y, 0f);

				arrowBtn.SetActive(false);

			}
		}

		/// <summary>
		/// The amount is used only for Gold; for the other types the new values are read from
		/// Account. Cash and SubCash get the same effect here and in useUIUpdate.
		/// </summary>
		public void gainUIUpdate(ConsumableItemType.Value type, uint amount)
		{
			switch (type) {
			case ConsumableItemType.Value.Shoes:
				addFatigue();
				break;
			case ConsumableItemType.Value.Gold:
				addGold(amount);
				break;
			case ConsumableItemType.Value.Cash:
				cashEffect();
				break;
			case ConsumableItemType.Value.SubCash:
				subCashEffect();
				break;
			}
		}

		public void useUIUpdate(ConsumableItemType.Value type, uint amount)
		{
			switch (type) {
			case ConsumableItemType.Value.Shoes:
				useFatigue();
				break;
			case ConsumableItemType.Value.Gold:
				useGold(amount);
				break;
			case ConsumableItemType.Value.Cash:
				cashEffect();
				break;
			case ConsumableItemType.Value.SubCash:
				subCashEffect();
				break;
			}
		}

		public void updateCandyCount()
		{
			int candyCount = Account.instance.inventory.getItemAmount(PropertyTable.fatigueCode);
			guiLinker.candyAmount.text = string.Format(L10n.getText("txt_ui_candy_amout"), candyCount);
		}

		/// <summary>
		/// Restarts the count from the current account gold, so a second gain during a running
		/// count still ends on the newest total.
		/// </summary>
		private void addGold(uint amount)
		{
			MonoSingleton<AudioManager>.instance.playEffectSound("UI_Sell_001");

			if (_goldCountingCoroutine != null) {
				StopCoroutine(_goldCountingCoroutine);
				_goldCountingCoroutine = null;
			}
			_goldCountingCoroutine = StartCoroutine(goldCounting(amount, true));
		}

		private void useGold(uint amount)
		{
			MonoSingleton<AudioManager>.instance.playEffectSound("UI_Sell_001");

			if (_goldCountingCoroutine != null) {
				StopCoroutine(_goldCountingCoroutine);
				_goldCountingCoroutine = null;
			}
			_goldCountingCoroutine = StartCoroutine(goldCounting(amount, false));
		}

		private void addFatigue()
		{
			MonoSingleton<AudioManager>.instance.playEffectSound("UI_Take Off_001");

			updateFatigueText();

			gainEffect(guiLinker.fatigueText.gameObject);
		}

		private void useFatigue()
		{
			MonoSingleton<AudioManager>.instance.playEffectSound("UI_Sell_001");

			updateFatigueText();
		}

		/// <summary>
		/// With no argument it reads the active avatar; when there is no avatar the label is
		/// cleared.
		/// </summary>
		private void updateFatigueText(Avatar avatar = null)
		{
			if (avatar == null)
				avatar = Account.instance.activeAvatar;

			if (avatar != null) {
				guiLinker.fatigueText.text = string.Format("[b]{0} / {1}[/b] [sup]{2}[/sup]",
				avatar.fatigue,
				avatar.getMaxFatigueLimit(),
				MonoSingleton<GameManager>.instance.updateFatigue());

			} else {
				guiLinker.fatigueText.text = string.Empty;
			}
		}

		private void cashEffect()
		{
			MonoSingleton<AudioManager>.instance.playEffectSound("UI_Sell_001");
			guiLinker.cashText.text = L10n.toIntString(Account.instance.cash);

			gainEffect(guiLinker.cashText.gameObject);
		}
		private void subCashEffect()
		{
			MonoSingleton<AudioManager>.instance.playEffectSound("UI_Sell_001");
			guiLinker.subCashText.text = L10n.toIntString(Account.instance.subCash);

			gainEffect(guiLinker.subCashText.gameObject);
		}

		/// <summary>
		/// Reuses an existing TweenScale or adds one. ResetToBeginning before PlayForward makes a
		/// repeated call restart the pop from 1.5 times the current scale over 0.3 seconds.
		/// </summary>
		private void gainEffect(GameObject target)
		{
			TweenScale tween = target.GetComponent<TweenScale>();
			if (tween == null)
				tween = target.AddComponent<TweenScale>();
			tween.duration = 0.3f;
			tween.from = target.transform.localScale * 1.5f;
			tween.ignoreTimeScale = false;
			tween.animationCurve = new AnimationCurve(
				new Keyframe(0f, 0f),
				new Keyframe(0.4069866f, 1.094346f),
				new Keyframe(0.7382281f, 0.8008013f),
				new Keyframe(1f, 1f)
				);
			tween.ResetToBeginning();
			tween.PlayForward();
		}

		/// <summary>
		/// Account.gold already holds the new total, so the start value is rebuilt by undoing the
		/// change. For a gain of 200 to a total of 1000 the count starts at 800 and shows 900 after
		/// half a second. The loop stops at the total or after one second, and the last frame
		/// always writes the exact total.
		/// </summary>
		private IEnumerator goldCounting(uint amount, bool isGain)
		{
			uint totalGold = Account.instance.gold;
			uint initialGold = 0;
			if (isGain)
				initialGold = totalGold - amount;
			else
				initialGold = totalGold + amount;
			uint currentGold = 0;
			if (!isGain)
				currentGold = initialGold;
			
			float t = 0f;
			while (true) {
				t += Time.deltaTime;
				if (isGain)
					currentGold = initialGold + (uint)((float)amount * t);
				else
					currentGold = initialGold - (uint)((float)amount * t);


				// The value that meets the stop condition is never displayed; the line after the
				// loop writes totalGold instead.
				if (isGain) {
					if (currentGold >= totalGold || t >= 1f)
						break;
				} else {
					if (currentGold <= totalGold || t >= 1f)
						break;
				}
				guiLinker.goldText.text = L10n.toIntString(currentGold);
				yield return null;
			}

			currentGold = totalGold;
			guiLinker.goldText.text = L10n.toIntString(currentGold);
		}

		/// <summary>
		/// The avatar is captured once, so a later avatar switch is not seen until the next
		/// OnEnable. Without an avatar the loop ends at once.
		/// </summary>
		private IEnumerator updateFatigue()
		{
			Avatar avatar = Account.instance.activeAvatar;
			if (avatar == null)
				yield break;

			WaitForSeconds waiting = new WaitForSeconds(0.5f);
			while (true) {
				updateFatigueText(avatar);
				yield return waiting;
			}
		}

		/// <summary>
		/// Adds two points per started server hour to the stored points: at 09:xx the hour is 9,
		/// giving 20. The sum is capped at countMaxCashPoint before it becomes the bar fraction.
		/// </summary>
		private void updateCashPoint()
		{
			Account account = Account.instance;
			float cashPoint = (float)account.cashPoint;
			DateTime now = TimeManager.serverTime;
			cashPoint += (float)(now.Hour + 1) * 2;

			if (cashPoint > PropertyTable.countMaxCashPoint) {
				cashPoint = (float)PropertyTable.countMaxCashPoint;
			}

			guiLinker.subCashProgressBar.value = cashPoint / (float)PropertyTable.countMaxCashPoint;
		}

		/// <summary>
		/// Checks once a second whether the last update time still falls on today; once it does
		/// not, the points are reset locally without a server request and the bar is redrawn.
		/// </summary>
		private IEnumerator updateSubCashTime()
		{
			WaitForSeconds waitASec = new WaitForSeconds(1f);

			DateTime lastUpdateTime = Account.instance.cashPointUpdateTime;
			while (true) {
				updateCashPoint();
				// 자정이 넘어서면 캐시 포인트를 리셋시킨다. 서버에 리셋 요청하지말고 그냥 리셋해줘.
				if (!DateTimeUtil.isToDay(lastUpdateTime)) {
					Account.instance.resetCashPoint();
					updateCashPoint();
					lastUpdateTime = Account.instance.cashPointUpdateTime;
				}
				yield return waitASec;
			}
		}

		/// <summary>
		/// Relies on the enum order: every scene type from Lobby through AvatarCreator returns
		/// false, so the badge updates skip those scenes.
		/// </summary>
		private bool isCheckableSceneType()
		{
			// heart, candy, gold가 상시 노출되는 경우.
			SceneType type = SceneManager.instance.currentSceneType;
			if (SceneType.Lobby <= type && type <= SceneType.AvatarCreator) {
				return false;
			}

			return true;
		}

		private void updatePostNewFlag()
		{
			// Unity reports a destroyed component as equal to null, which matters here because
			// this runs as the mail-list callback and can fire after the dialog is gone.
			if (null == this) {
				return;
			}

			if (!isCheckableSceneType()) {
				return;
			}

			postNew.SetActive(Account.instance.hasNewPosts());
		}

		private void updateChatNewFlag()
		{
			if (null == this) {
				return;
			}

			if (!isCheckableSceneType()) {
				return;
			}

			chatNew.SetActive(ChatManager.instance.hasNewWhisper);
		}

		/// <summary>
		/// Asks for a fatigue recharge, then flips the candy popup.
		/// </summary>
		public void gevBuyFatigue()
		{
			MonoSingleton<ContentManager>.instance.tryRechargeFatigue();
			gevCandy();
		}

		/// <summary>
		/// gevCandy flips the popup before the checks. Use needs at least one candy and fatigue
		/// below its limit, then a Yes confirmation.
		/// </summary>
		public void gevUseCandy()
		{
			// short cut of Account.instance.inventory.getItemAmount(PropertyTable.fatigueCode);
			Account account = Account.instance;
			Avatar avatar = Account.instance.activeAvatar;

			gevCandy();
			int candyCount =account.inventory.getItemAmount(PropertyTable.fatigueCode);
			if (candyCount <= 0) {
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_nothing_candy"));
				return;
			}

			if (avatar.fatigue >= avatar.getMaxFatigueLimit()) {
				MonoSingleton<CommonMessageBox>.instance.showOk(
					string.Format(L10n.getText("txt_msg_cant_charge_fatigue_full"), L10n.getText("txt_ui_fatigue"))
					);
				return;
			}

			MonoSingleton<CommonMessageBox>.instance.showYesNo(string.Format(L10n.getText("txt_msg_chargecandy"), candyCount), (MessageBoxAction action) => {
				if (action == MessageBoxAction.Yes) {
					InventoryItem item = account.inventory.getItem(PropertyTable.fatigueCode);
					// Inventory and fatigue change locally only after the server accepts the use;
					// on success one candy is removed and fatigue rises by the full limit. Errors
					// go to the session manager's handler together with the retry callback.
					MonoSingleton<SessionManager>.instance.useItem(account.id, item.itemId, (RequestResultCode requestResultCode, Action retryCallback) => {
						if (SessionManager.isOK(requestResultCode)) {
							account.inventory.decreaseAmount(item.itemCode, 1);
							account.gain(ConsumableItemType.Value.Shoes, avatar.getMaxFatigueLimit());
							candyCount = Account.instance.inventory.getItemAmount(PropertyTable.fatigueCode);
							guiLinker.candyAmount.text = string.Format(L10n.getText("txt_ui_candy_amout"), candyCount);
						} else {
							MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
						}
					});
				}
			});
		}

		/// <summary>
		/// Toggles the popup and refreshes the count only when it becomes visible.
		/// </summary>
		public void gevCandy()
		{
			bool isOn = !guiLinker.candyPopup.activeSelf;
			guiLinker.candyPopup.SetActive(isOn);
			if (isOn) {
				updateCandyCount();
			}
		}

		public void gevBuyGold()
		{
			MonoSingleton<DialogMenuManager>.instance.openShopMenu(ShopCategory.Gold);
		}

		public void gevBuyCash()
		{
			MonoSingleton<DialogMenuManager>.instance.openShopMenu(ShopCategory.Cash);
		}

		public void gevPost()
		{
			MonoSingleton<DialogMenuManager>.instance.openPost();
		}

		public void gevOpenChatDialog()
		{
			ChatManager.instance.toggleChatDialog();
		}

		public void gevOpenCarrotPointDialog()
		{
			MonoSingleton<DialogMenuManager>.instance.openCarrotPoint();
		}

		public void gevOpenSettingsPopup()
		{
			MonoSingleton<DialogMenuManager>.instance.openSettingsPopup(false);
		}

		public void gevClose()
		{
			if (doExit != null) {
				doExit();
			} else {
				gameObject.SetActive(false);
				if (_identityObject != null) {
					_identityObject.SetActive(false);
				}
			}
		}

		#region cached property
		private Coroutine _updateFatigueCoroutine;
		private Coroutine _updateSubCashCoroutine;
		private Coroutine _goldCountingCoroutine;
		#endregion
	}
}

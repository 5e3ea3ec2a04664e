/*
 * Drives the lobby's top bar: currency counters, the fatigue readout with its candy popup, the
 * avatar's nickname, level, experience and portrait, and the cash-point progress bar.
 * enableUIUpdate fills the avatar panel and restarts two polling coroutines: one refreshes fatigue
 * and the shop bonus flag every half second, the other refreshes the cash-point bar every second.
 * gainUIUpdate and useUIUpdate route a changed item type to a sound and a label refresh. Gold is
 * counted up or down by a tracked coroutine, so only one count runs at a time. Chat, carrot-point,
 * shop and settings actions are forwarded elsewhere, and the Facebook profile-image toggle is
 * followed from Start until OnDestroy.
 */
using System.Collections;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    public class DialogGameInfoLobby : MonoBehaviour
    {
        // GUI
        [SerializeField]
        private GUIGameInfo guiLinker;

        // 말풍선 다이얼로그
        [SerializeField]
        private DialogGameInfoUI dialogGameInfoUI;

        // 아바타 정보창
        [SerializeField]
        private GUICurrentAvatar guiAvatarInfo;

        public delegate void dCheckNewIconInLobby(bool check);
        /// <summary>
        /// Optional callback that updateFatigue calls every half second with whether the shop bonus
        /// cooldown has ended; when it is null the check is skipped.
        /// </summary>
        public dCheckNewIconInLobby shopCheck = null;

        /// <summary>
        /// Each handle is stopped before its coroutine is started again, so repeated calls never
        /// leave two copies updating the same label.
        /// </summary>
        private Coroutine _updateFatigueCoroutine;
        private Coroutine _updateSubCashCoroutine;
        private Coroutine _goldCountingCoroutine;
        
        private void Start()
        {
            // Applies the current toggle once, because the subscription below only reports later
            // changes.
            this.OnChangeEventFacebookProfileImage(MonoSingleton<FacebookService>.instance.IsProfileImageToggle);
            FacebookService.OnChangeProfileImage += this.OnChangeEventFacebookProfileImage;
        }

        private void OnDestroy()
        {
            // Unsubscribing is needed because the event is static and would otherwise keep calling
            // into this destroyed component.
            FacebookService.OnChangeProfileImage -= this.OnChangeEventFacebookProfileImage;
        }

        public void enableUIUpdate()
        {
            this.guiLinker.candyPopup.SetActive(false);

            if (this._updateFatigueCoroutine != null)
            {
                this.StopCoroutine(_updateFatigueCoroutine);
                this._updateFatigueCoroutine = null;
            }
            
            this._updateFatigueCoroutine = this.StartCoroutine(this.updateFatigue());

            if (this._updateSubCashCoroutine != null)
            {
                this.StopCoroutine(_updateSubCashCoroutine);
                this._updateSubCashCoroutine = null;
            }

            this._updateSubCashCoroutine = this.StartCoroutine(this.updateSubCashTime());

            Avatar avatar = Account.instance.activeAvatar;

            // 닉네임
            this.guiAvatarInfo.accountNick.text = Account.instance.accountNick;

            // 레벨
            this.guiAvatarInfo.avatarLevel.text = "Lv" + avatar.currentLevel;

            // 경험치
            this.guiAvatarInfo.expGauge.value = avatar.currentExpRatio;

            // At the level cap the percentage is replaced by MAX.
            if (avatar.currentLevel == PropertyTable.maxAvatarLevel)
            {
                this.guiAvatarInfo.expPercent.text = "MAX";
            }
            else
            {
                float expPercent = 0f;

                // N2 rounds to two decimals, so a ratio of 0.99996 would print as 100.00% below
                // the cap. Clamping to 99.99 keeps 100% from appearing until the level actually
                // rises.
                if (avatar.currentExpRatio >= 0.9999f)
                {
                    expPercent = 99.99f;
                }
                else
                {
                    expPercent = avatar.currentExpRatio * 100f;
                }

                this.guiAvatarInfo.expPercent.text = string.Format("{0:N2}%", expPercent);
            }

            this.guiAvatarInfo.avatarPortraitFB.avatarPortrait.spriteName = Account.instance.activeAvatar.portaitName;
        }

        public void isLobbyMenu(bool isLobby)
        {
            this.dialogGameInfoUI.isLobbyMenu(isLobby);
        }

        public void setChatLobbyMessage(ChatLobbyMessage msg)
        {
            this.dialogGameInfoUI.setChatLobbyMessage(msg);
        }

        public void updateContent()
        {
            // Stops any running gold count so that its next frame cannot overwrite the exact
            // amount written below.
            if (this._goldCountingCoroutine != null)
            {
                StopCoroutine(_goldCountingCoroutine);
                this._goldCountingCoroutine = null;
            }

            Account account = Account.instance;

            this.guiLinker.cashText.text = L10n.toIntString<uint>(account.cash);
            this.guiLinker.goldText.text = L10n.toIntString<uint>(account.gold);
            this.guiLinker.subCashText.text = L10n.toIntString<uint>(account.subCash);

            this.updateFatigueText();
        }

        public void gainUIUpdate(ConsumableItemType.Value type, uint amount)
        {
            // The amount is used only for gold. Shoes refresh the fatigue text, cash and sub-cash
            // re-read their totals from Account, and any other item type changes nothing.
            switch (type)
            {
                case ConsumableItemType.Value.Shoes: this.addShoes(); break;
                case ConsumableItemType.Value.Gold: this.addGold(amount); break;
                case ConsumableItemType.Value.Cash: this.cashEffect(); break;
                case ConsumableItemType.Value.SubCash:
                    this.subCashEffect();
                    break;
            }
        }

        public void useUIUpdate(ConsumableItemType.Value type, uint amount)
        {
            switch (type)
            {
                // Spending cash or sub-cash reuses the gain effect, scale bounce included;
                // spending shoes refreshes the text without the bounce.
                case ConsumableItemType.Value.Shoes: this.useShoes(); break;
                case ConsumableItemType.Value.Gold: this.useGold(amount); break;
                case ConsumableItemType.Value.Cash: this.cashEffect(); break;
                case ConsumableItemType.Value.SubCash:
                    this.subCashEffect();
                    break;
            }
        }

        public void updateCandyCount()
        {
            int fatigueItemCount = Account.instance.inventory.getItemAmount(PropertyTable.fatigueCode);
            this.guiLinker.candyAmount.text = string.Format(L10n.getText("txt_ui_candy_amout"), fatigueItemCount);
        }

        private void addGold(uint amount)
        {
            MonoSingleton<AudioManager>.instance.playEffectSound("UI_Sell_001");

            if (this._goldCountingCoroutine != null)
            {
                StopCoroutine(_goldCountingCoroutine);
                this._goldCountingCoroutine = null;
            }
            
            // Restarts the count from the new total so an earlier count cannot finish on a stale
            // value.
            this._goldCountingCoroutine = this.StartCoroutine(this.goldCounting(amount, true));
        }

        private void useGold(uint amount)
        {
            MonoSingleton<AudioManager>.instance.playEffectSound("UI_Sell_001");

            if(this._goldCountingCoroutine != null)
            {
                StopCoroutine(_goldCountingCoroutine);
                this._goldCountingCoroutine = null;
            }
            
            this._goldCountingCoroutine = this.StartCoroutine(this.goldCounting(amount, false));
        }

        private void addShoes()
        {
            MonoSingleton<AudioManager>.instance.playEffectSound("UI_Take Off_001");

            this.updateFatigueText();
            this.gainEffect(this.guiLinker.fatigueText.gameObject);
        }

        private void useShoes()
        {
            MonoSingleton<AudioManager>.instance.playEffectSound("UI_Sell_001");

            this.updateFatigueText();
        }

        private void updateFatigueText()
        {
            Avatar avatar = Account.instance.activeAvatar;
            ushort fatigue = 0;
            uint currentMaxLimit = 0;
            if (avatar != null)
            {
                fatigue = avatar.fatigue;
                currentMaxLimit = avatar.getMaxFatigueLimit();
            }

            // With no active avatar both numbers show 0. The superscript is whatever
            // GameManager.updateFatigue returns at each refresh, wrapped in bold and superscript
            // markup tags.
            this.guiLinker.fatigueText.text = string.Format("[b]{0} / {1}[/b] [sup]{2}[/sup]", fatigue, currentMaxLimit, MonoSingleton<GameManager>.instance.updateFatigue());
        }

        private void cashEffect()
        {
            MonoSingleton<AudioManager>.instance.playEffectSound("UI_Sell_001");
            
            this.guiLinker.cashText.text = L10n.toIntString<uint>(Account.instance.cash);
            this.gainEffect(this.guiLinker.cashText.gameObject);
        }

        private void subCashEffect()
        {
            MonoSingleton<AudioManager>.instance.playEffectSound("UI_Sell_001");
            
            this.guiLinker.subCashText.text = L10n.toIntString<uint>(Account.instance.subCash);
            this.gainEffect(this.guiLinker.subCashText.gameObject);
        }

        private void gainEffect(GameObject target)
        {
            // The TweenScale is reused if present, so repeated gains restart one tween instead of
            // stacking components.
            TweenScale twenn = target.GetComponent<TweenScale>();
            if (twenn == null)
            {
                twenn = target.AddComponent<TweenScale>();
            }

            twenn.duration = 0.3f;

            // Only the start scale is set here, to 1.5 times the current scale; the end scale
            // stays whatever the component already has.
            twenn.from = target.transform.localScale * 1.5f;
            twenn.ignoreTimeScale = false;

            // The curve overshoots the end value near 0.41, dips below it near 0.74 and settles on
            // it at 1, which gives a bounce as the label shrinks back.
            twenn.animationCurve = new AnimationCurve(
                new Keyframe(0.0f, 0.0f),
                new Keyframe(0.4069866f, 1.094346f),
                new Keyframe(0.7382281f, 0.8008013f),
                new Keyframe(1.0f, 1.0f)
                );

            // Resetting first makes every call replay from the enlarged start, even if a previous
            // tween is still running.
            twenn.ResetToBeginning();
            twenn.PlayForward();
        }

        #region Coroutine

        private IEnumerator goldCounting(uint amount, bool isGain)
        {
            // Account.gold already holds the new total, so the starting value is rebuilt from it.
            // For example, with 5,000 gold after gaining 1,000, the count runs from 4,000 up to
            // 5,000.
            uint totalGold = Account.instance.gold;
            uint initialGold = 0;
            
            if (isGain == true)
            {
                initialGold = totalGold - amount;
            }
            else
            {
                initialGold = totalGold + amount;
            }

            uint currentGold = 0;

            // 보유 량을 차감하는 경우 즉시 변경
            // 상기 이유는 빠르게 구매하여, 보유량 180000에서 억단위로 2번 구매할 시 === 음수 + 875600 으로 -로 구매하기 전 값 연산이 잘못됨 문제 해결
            if (isGain == false)
            {
                currentGold = initialGold;
            }

            float t = 0.0f;
            while (true)
            {
                // Progress is measured in scaled seconds, so a count takes about one second. For
                // example, after 0.25 s with an amount of 1,000, the label shows the start value
                // plus 250.
                t += Time.deltaTime;
                
                if (isGain == true)
                {
                    currentGold = initialGold + (uint)(amount * t);
                }
                else
                {
                    currentGold = initialGold - (uint)(amount * t);
                }
                
                if (isGain == true)
                {
                    // The loop ends once the running value reaches the total or a full second has
                    // passed. The exact total is then written, so truncation in the uint cast
                    // leaves no visible gap.
                    if (currentGold >= totalGold || t >= 1.0f)
                    {
                        this.guiLinker.goldText.text = L10n.toIntString<uint>(totalGold);
                        break;
                    }
                }
                else
                {
                    if (currentGold <= totalGold || t >= 1.0f)
                    {
                        this.guiLinker.goldText.text = L10n.toIntString<uint>(totalGold);
                        break;
                    }
                }
                
                this.guiLinker.goldText.text = L10n.toIntString<uint>(currentGold);
                yield return null;
            }

            currentGold = totalGold;
            this.guiLinker.goldText.text = L10n.toIntString<uint>(currentGold);
        }

        private IEnumerator updateFatigue()
        {
            Account account = Account.instance;

            WaitForSeconds waiting = new WaitForSeconds(0.5f);

            while (true)
            {
                this.updateFatigueText();
                if (this.shopCheck != null)
                {
                    // Reports whether the shop bonus cooldown is over, judged against the server's
                    // UTC time.
                    this.shopCheck(account.isShopBonusCooltimeOver(TimeManager.serverTimeUTC));
                }
                yield return waiting;
            }
        }

        //캐쉬포인트 시간을 갱신
        private void updateCashPoint()
        {
            Account account = Account.instance;

            //캐쉬포인트
            ulong cp = account.cashPoint;
            // For example, with 10 stored points at server hour 3, the count is 10 + (3 + 1) × 2 =
            // 18 before clamping to countMaxCashPoint. The bar value is that count divided by the
            // maximum, so 18 of 48 gives 0.375.
            float cashPoint =  (long)cp + (TimeManager.serverTime.Hour+1)*2;
            if( cashPoint > (float)PropertyTable.countMaxCashPoint)
            {
                cashPoint = (float)PropertyTable.countMaxCashPoint;
            }

            // 프로그래스바에 보이기 위한 부분 
            this.guiLinker.subCashProgressBar.value =  cashPoint / (float)PropertyTable.countMaxCashPoint; 
        }
        private IEnumerator updateSubCashTime()
        {
            var waitASec = new WaitForSeconds(1.0f);
            // The update timestamp is captured once and checked every second; a new day is
            // detected when DateTimeUtil.isToDay returns false.
            var lastUpdateTime = Account.instance.cashPointUpdateTime;

            while (true)
            {
                this.updateCashPoint();

                if (DateTimeUtil.isToDay(lastUpdateTime) == false) // reset
                {
                    // After the reset the bar is redrawn and the timestamp re-read, so later
                    // checks compare against the value Account holds after the reset.
                    Account.instance.resetCashPoint();
                    this.updateCashPoint();
                    lastUpdateTime = Account.instance.cashPointUpdateTime;
                }

                yield return waitASec;
            }
        }

        #endregion

        #region Listener

        private void OnChangeEventFacebookProfileImage(bool isOn)
        {
            MonoSingleton<FacebookService>.instance.OnChangeFacebookProfileImage(this.guiAvatarInfo.avatarPortraitFB, isOn);
        }

        #endregion

        #region GUI Events

        // 캔디 충전하기
        public void gevBuyFatigue()
        {
            // Tries the recharge, then toggles the candy popup: it opens when closed and closes
            // when open.
            MonoSingleton<ContentManager>.instance.tryRechargeFatigue();
            this.gevCandy();
        }

        // 캔디 사용하기
        public void gevUseCandy()
        {
            Account account = Account.instance;
            Avatar avatar = Account.instance.activeAvatar;

            // 캔디 보유량 팝업 토클
            this.gevCandy();
            
            // The popup was toggled above before any check, so it changes state even when the use
            // is refused below. The count read here is also reused in the confirmation text.
            int amount = account.inventory.getItemAmount(PropertyTable.fatigueCode);
            if (amount <= 0)
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_nothing_candy"), null);

                return;
            }

            // Refused when fatigue is already at or above the avatar's limit, so no candy is spent
            // while fatigue is full.
            if (avatar.fatigue >= avatar.getMaxFatigueLimit() )
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(
                    string.Format(L10n.getText("txt_msg_cant_charge_fatigue_full"), L10n.getText("txt_ui_fatigue")), null);
                
                return;
            }

            MonoSingleton<CommonMessageBox>.instance.showYesNo(string.Format(L10n.getText("txt_msg_chargecandy"), amount),

                // callback
                (MessageBoxAction action) =>
                {
                    if (action == MessageBoxAction.Yes)
                    {
                        InventoryItem item = account.inventory.getItem(PropertyTable.fatigueCode);

                        MonoSingleton<SessionManager>.instance.useItem(account.id, item.itemId, (requestResultCode, retryCallback) =>
                        {
                            if (SessionManager.isOK(requestResultCode))
                            {
                                // Only after the server accepts the use does the local inventory
                                // lose one candy and fatigue gain the full limit amount through
                                // account.gain.
                                account.inventory.decreaseAmount(item.itemCode, 1);
                                account.gain(ConsumableItemType.Value.Shoes, avatar.getMaxFatigueLimit());

                                // 업데이트
                                amount = Account.instance.inventory.getItemAmount(PropertyTable.fatigueCode);
                                // The count is read again from the inventory, not decremented by
                                // hand, before the popup label is rewritten.
                                this.guiLinker.candyAmount.text = string.Format(L10n.getText("txt_ui_candy_amout"), amount);
                            }
                            else
                            {
                                MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                            }
                        });
                    }
                });
        }

        // 캔디 충전 및 초콜릿 사용하기
        public void gevCandy()
        {
            // Toggles the popup and refreshes the count only when opening, so a closing popup is
            // not redrawn.
            bool isOpen = this.guiLinker.candyPopup.activeSelf == false;
            this.guiLinker.candyPopup.SetActive(isOpen);

            if (isOpen == true)
            {
                this.updateCandyCount();
            }
        }
        
        // 골드 구매하기
        public void gevBuyGold()
        {
            MonoSingleton<DialogMenuManager>.instance.openShopMenu(ShopCategory.Gold);
        }

        // 캐쉬 구매하기
        public void gevBuyCash()
        {
            MonoSingleton<DialogMenuManager>.instance.openShopMenu(ShopCategory.Cash);
        }

        // 채팅창 보기
        public void gevOpenChatDialog()
        {
            this.dialogGameInfoUI.gevOpenChatDialog();
        }

        // 아바타 변경
        public void gevChangePlayAvatar()
        {
            MonoSingleton<SceneManager>.instance.ChangeScene(SceneType.CharacterSelect, SceneSubType.None, null, true);
        }

        // 당근 포인트 클릭 했을 때
        public void gevOpenCarrotPointDialog()
        {
            this.dialogGameInfoUI.gevOpenCarrotPointDialog();
        }

        public void gevOpenSettingsPopup()
        {
            MonoSingleton<DialogMenuManager>.instance.openSettingsPopup(false);
        }
        #endregion
    }
}

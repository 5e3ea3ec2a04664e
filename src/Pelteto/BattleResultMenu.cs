/*
 * Shows the exp gained after a battle for the player and for up to supporterSlots.Length
 * supporters. setPlayerInfo and setSupportersInfo bind the avatars and reset their bars. After
 * that, gainExp animates every bar through coroutines, or gainExpImmediate jumps them all to the
 * end. Every coroutine started here is kept in _running, so gainExpImmediate can cancel the
 * animation, including the fillAll driver and its onFinished callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Exp panel of the battle result: the player and the party's supporters, each with an exp
    /// bar that fills up to the exp gained.
    /// </summary>
    public class BattleResultMenu : MonoBehaviour
    {
        [SerializeField] private UILabel playerName;
        [SerializeField] private UILabel playerExp;
        [SerializeField] private AvatarExpProgressBar playerBar;
        [SerializeField] private GameObject[] supporterSlots;
        [SerializeField] private UILabel[] supporterNames;
        [SerializeField] private AvatarExpProgressBar[] supporterBars;

        private Avatar _player;
        private List<Supporter> _supporters = new List<Supporter>();
        /// <summary>
        /// Holds fillAll and each bar fill it started; only stopFilling empties it.
        /// </summary>
        private List<Coroutine> _running = new List<Coroutine>();

        public void setPlayerInfo(Avatar avatar)
        {
            _player = avatar;
            playerName.text = avatar.name;
            // The exp label stays empty until gainExp or gainExpImmediate writes the gained
            // amount.
            playerExp.text = string.Empty;
            playerBar.initialize(avatar, true);
        }

        /// <summary>
        /// Fills the supporter slots in order; slots past the list, or all with null, are hidden.
        /// </summary>
        public void setSupportersInfo(List<Supporter> supporters)
        {
            _supporters.Clear();
            if (supporters != null)
            {
                // The references are copied, so later changes to the caller's list don't change
                // which supporters are shown.
                _supporters.AddRange(supporters);
            }

            // Supporters beyond the slot count are not shown; supporterNames and supporterBars
            // need at least as many entries as supporterSlots.
            for (int i = 0; i < supporterSlots.Length; ++i)
            {
                bool used = i < _supporters.Count;
                supporterSlots[i].SetActive(used);
                if (used)
                {
                    supporterNames[i].text = _supporters[i].name;
                    supporterBars[i].initialize(_supporters[i], true);
                }
            }
        }

        public void gainExpImmediate(ulong addExp)
        {
            // Stopping first keeps a running fill from moving a bar after it was set to its end
            // value.
            stopFilling();
            playerExp.text = L10n.toIntString(addExp);
            playerBar.setImmediate(_player);
            // Bounded by both lists, so extra supporters or extra bars are skipped.
            for (int i = 0; i < _supporters.Count && i < supporterBars.Length; ++i)
            {
                supporterBars[i].setImmediate(_supporters[i]);
            }
        }

        public void gainExp(ulong addExp, Action onFinished)
        {
            playerExp.text = L10n.toIntString(addExp);
            _running.Add(StartCoroutine(fillAll(onFinished)));
        }

        IEnumerator fillAll(Action onFinished)
        {
            for (int i = 0; i < _supporters.Count && i < supporterBars.Length; ++i)
            {
                _running.Add(StartCoroutine(supporterBars[i].gainExpProgressBar(_supporters[i], null)));
            }
            // Supporter bars fill in parallel and only the player's fill is awaited, so onFinished
            // can fire while a supporter bar is still filling.
            Coroutine playerFill = StartCoroutine(playerBar.gainExpProgressBar(_player, null));
            _running.Add(playerFill);
            yield return playerFill;

            if (onFinished != null)
            {
                onFinished();
            }
        }

        void stopFilling()
        {
            for (int i = 0; i < _running.Count; ++i)
            {
                StopCoroutine(_running[i]);
            }
            _running.Clear();
        }
    }
}

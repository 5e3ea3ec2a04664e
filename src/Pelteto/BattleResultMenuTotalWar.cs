/*
 * Shows the exp gained in a total war for the supporters that fought, with one shared exp label.
 * setAvatarsInfo resolves each result entry to an account supporter, writes its new exp and fills
 * the slots. gainExp then fills the bars one after another, while gainExpImmediate cancels
 * everything in _running and sets all bars at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
    /// <summary>
    /// Exp panel of the total war result: the supporters that fought, each with an exp bar.
    /// </summary>
    public class BattleResultMenuTotalWar : MonoBehaviour
    {
        [SerializeField] private UILabel expLabel;
        [SerializeField] private GameObject[] supporterSlots;
        [SerializeField] private UILabel[] supporterNames;
        [SerializeField] private AvatarExpProgressBar[] supporterBars;

        private List<Supporter> _supporters = new List<Supporter>();
        private List<Coroutine> _running = new List<Coroutine>();

        /// <summary>
        /// Each supporter of the result is looked up on the account and its new exp set, so the
        /// bars run from the old exp to the new one.
        /// </summary>
        public void setAvatarsInfo(List<SupporterExpInfo> supporterExps)
        {
            _supporters.Clear();
            Account account = Singleton<Account>.instance;
            // supporterExps must not be null here.
            for (int i = 0; i < supporterExps.Count; ++i)
            {
                // The account's supporters are searched linearly for each entry, and ids not on
                // the account are skipped, so after a skip slot i no longer matches entry i.
                Supporter supporter = account.supporterValues.Find(s => s.supporterId == supporterExps[i].supporterId);
                if (supporter == null)
                {
                    continue;
                }
                // The exp is set on the account's own Supporter object, not on a copy.
                supporter.setExp((ulong)supporterExps[i].exp);
                _supporters.Add(supporter);
            }

            // Supporters past supporterSlots.Length get no slot; the name and bar arrays need at
            // least as many entries as there are slots.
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
            stopFilling();
            expLabel.text = L10n.toIntString(addExp);
            for (int i = 0; i < _supporters.Count && i < supporterBars.Length; ++i)
            {
                supporterBars[i].setImmediate(_supporters[i]);
            }
        }

        public void gainExp(ulong addExp, Action onFinished)
        {
            expLabel.text = L10n.toIntString(addExp);
            _running.Add(StartCoroutine(fillAll(onFinished)));
        }

        IEnumerator fillAll(Action onFinished)
        {
            for (int i = 0; i < _supporters.Count && i < supporterBars.Length; ++i)
            {
                Coroutine fill = StartCoroutine(supporterBars[i].gainExpProgressBar(_supporters[i], null));
                _running.Add(fill);
                // Each bar waits for the previous one. Three supporters whose fills take one
                // second each finish after about three seconds, and then onFinished runs.
                yield return fill;
            }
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

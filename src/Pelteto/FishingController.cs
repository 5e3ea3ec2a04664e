using System;
using System.Collections;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The lobby's fishing: a cast (the server says when the fish bites), the catch at that time
    /// taken into the account's fish bowl, another cast while the day's bait lasts, and leaving it.
    /// </summary>
    public class FishingController : MonoSingleton<FishingController>
    {
        public bool isFishing { get; private set; }

        private DialogFishing _dialog;
        private Coroutine _waitBite;

        /// <summary>
        /// The fishing spot's button: the fish bowl first, so the dialog shows the counts held.
        /// </summary>
        public void startFishing()
        {
            if (isFishing)
            {
                return;
            }

            Singleton<Account>.instance.reqFishBowl(cast);
        }

        private void cast()
        {
            Account account = Singleton<Account>.instance;
            SessionManager.instance.startFishing(account.id, (result, value, retryCallback) =>
            {
                if (!SessionManager.isOK(result))
                {
                    SessionManager.instance.requestErrorAction(result, retryCallback);
                    closeFishing();
                    return;
                }

                isFishing = true;
                account.setBait((uint)(value.maxCount - value.count));
                if (_dialog == null || !_dialog.gameObject.activeInHierarchy)
                {
                    _dialog = DialogMenuManager.instance.openFishingMenu();
                }
                _dialog.chanceEffectEnable(true);
                _dialog.startFishing(value.fishUpTime, value.count, value.maxCount);
                _waitBite = StartCoroutine(waitBite(value.fishUpTime));
            });
        }

        private IEnumerator waitBite(DateTime fishUpTime)
        {
            while (TimeManager.serverTime < fishUpTime)
            {
                yield return null;
            }
            _waitBite = null;
            reqCatch();
        }

        /// <summary>
        /// The chance button pressed while waiting asks for a better fish. With auto bait on, the
        /// line goes out again while bait is left.
        /// </summary>
        private void reqCatch()
        {
            Account account = Singleton<Account>.instance;
            SessionManager.instance.catchFish(account.id, _dialog.successChance, (result, fish, retryCallback) =>
            {
                if (!SessionManager.isOK(result))
                {
                    SessionManager.instance.requestErrorAction(result, retryCallback);
                    return;
                }

                _dialog.chanceEffectEnable(false);
                _dialog.setFish(fish);
                isFishing = false;
                if (_dialog.isAutoByeBalt && account.bait > 0)
                {
                    cast();
                }
            });
        }

        /// <summary>
        /// Stops fishing and closes the fishing dialog if it is open.
        /// </summary>
        public void closeFishing()
        {
            isFishing = false;
            if (_waitBite != null)
            {
                StopCoroutine(_waitBite);
                _waitBite = null;
            }

            var dialog = FindObjectOfType<DialogFishing>();
            if (dialog != null)
            {
                dialog.endFishing();
                dialog.closeFishing();
            }
        }
    }
}

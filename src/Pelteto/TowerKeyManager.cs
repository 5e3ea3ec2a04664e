using System;
using Pelteto.Protocol;

namespace Pelteto
{
    /// <summary>
    /// Free five-tower keys: one comes back every rechargeTerm seconds after the last update, up
    /// to the maximum. Counts are kept on the account.
    /// </summary>
    public class TowerKeyManager : Singleton<TowerKeyManager>
    {
        public uint rechargeTerm
        {
            get { return PropertyTable.getUint32("term.tower.key.recharge"); }
        }

        public bool isFullFreeTowerKey
        {
            get
            {
                var account = Account.instance;
                return account.towerFreeKeyCount >= account.towerMaxFreeKeyCount;
            }
        }

        public void updateKeys(TowerKey keyInfo)
        {
            var account = Account.instance;
            account.setTowerFreeKeyCount(keyInfo.redKey);
            account.setTowerMaxFreeKeyCount(keyInfo.maxRedKey);
            account.setTowerChargedKeyCount(keyInfo.blueKey);
            account.setTowerFreeKeyUpdateTime(keyInfo.redKeyUpdateTimeUTC);
        }

        /// <summary>
        /// Time until the next free key; zero when keys are full or one is due.
        /// </summary>
        public TimeSpan getRestTimeToUpdate()
        {
            if (isFullFreeTowerKey)
            {
                return TimeSpan.Zero;
            }

            var next = Account.instance.towerFreeKeyUpdateTimeUTC.AddSeconds(rechargeTerm);
            var rest = next - TimeManager.serverTimeUTC;
            return rest < TimeSpan.Zero ? TimeSpan.Zero : rest;
        }

        /// <summary>
        /// Adds the free keys recharged since the last update and moves the update time on by the
        /// terms used; force also restarts the term when keys are full.
        /// </summary>
        public void reqUpdateTowerKeyCounts(Action callback, bool force)
        {
            var account = Account.instance;
            var term = rechargeTerm;
            var now = TimeManager.serverTimeUTC;

            if (isFullFreeTowerKey)
            {
                if (force)
                {
                    account.setTowerFreeKeyUpdateTime(now);
                }
            }
            else if (term > 0)
            {
                long passed = (long)((now - account.towerFreeKeyUpdateTimeUTC).TotalSeconds / term);
                if (passed > 0)
                {
                    long count = Math.Min(account.towerFreeKeyCount + passed, account.towerMaxFreeKeyCount);
                    account.setTowerFreeKeyCount((short)count);
                    account.setTowerFreeKeyUpdateTime(account.towerFreeKeyUpdateTimeUTC.AddSeconds(passed * term));
                }
            }

            if (callback != null)
            {
                callback();
            }
        }
    }
}

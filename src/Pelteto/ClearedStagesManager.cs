/*
 * Keeps the cleared-stage list with each stage's rank. reqClearStateList fetches it from the
 * server, and setClearedStageList replaces the list and saves the furthest cleared scene code to
 * the Account. addClearedStage updates the list locally and keeps the best rank. Lookups match
 * either an exact scene code or only its nation, region and stage index.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Pelteto;
using Pelteto.Protocol;

namespace Pelteto {
    public class ClearedStagesManager {
        private List<ClearedStageInfo> _stageClearList;

        public List<ClearedStageInfo> stageClearList {
            // The lazy getter means lookups never see null, even before the server reply or after
            // null is assigned.
            get {
                if (_stageClearList == null) {
                    _stageClearList = new List<ClearedStageInfo>();
                }
                return _stageClearList;
            }
            private set {
                if (_stageClearList == null) {
                    _stageClearList = new List<ClearedStageInfo>();
                }
                _stageClearList = value;
            }
        }

        public void setClearedStageList(List<ClearedStageInfo> clearList) {
            stageClearList = clearList;
            // A null or empty list saves nothing to the Account.
            if (stageClearList != null && stageClearList.Count > 0) {
                DataCode.Value sceneCode = getLargestStageCleared();
                Singleton<Account>.instance.saveClearStageSceneCode(sceneCode);
            }
        }
        
        public bool isClearedStageBySceneCode(DataCode.Value value) {
            // Find returns the first entry with this exact scene code, or null if there is none.
            ClearedStageInfo info = stageClearList.Find((ClearedStageInfo sceneCode) => {
                if(sceneCode.sceneCode == value) {
                    return true;
                }
                return false;
            } );
            return (info != null);
        }

        public bool isAnyDifficultyCleared(DataCode.Value sceneCode) {
            // Only nation, region and index are compared, so any entry for the same stage matches
            // whatever the rest of its scene code holds.
            var nation = SceneCode.getNation(sceneCode);
            var region = SceneCode.getRegion(sceneCode);
            var stage = SceneCode.getIndex(sceneCode);

            for (int i = 0; i < stageClearList.Count; ++i) {
                var clearedStageInfo = stageClearList[i];
                if (nation == clearedStageInfo.getNation() &&
                    region == clearedStageInfo.getRegion() &&
                    stage == clearedStageInfo.getStage()) {
                        return true;
                }
            }

            return false;
        }

        public void addClearedStage(DataCode.Value sceneCode, ClearRank clearRank) {
            // Invalid scene codes are ignored.
            if (DataCode.isValid(sceneCode) == false)
                return;


                for (int i = 0; i < stageClearList.Count; ++i) {
                    if (stageClearList[i].sceneCode == sceneCode) {
                        // Keeps the higher rank: an existing rank 2 with a new rank 1 stays at 2.
                        stageClearList[i].clearRank = (byte)Mathf.Max((byte)clearRank, stageClearList[i].clearRank);
                        return;
                    }
                }

                var item = new ClearedStageInfo();
                item.sceneCode = sceneCode;
                item.clearRank = (byte)clearRank;

                stageClearList.Add(item);
        }

        public void reqClearStateList() {
			Account account = Singleton<Account>.instance;
			// The request uses the account id and the active avatar id. On success the list is
			// replaced; on failure the error handler gets the retry callback.
			MonoSingleton<SessionManager>.instance.getStageClearList(account.id,
                account.activeAvatar.id, delegate(RequestResultCode requestResultCode
                , StageClearListFromServer value
                , Action retryCallback)
                {
					if (SessionManager.isOK(requestResultCode) == true) {
                        setClearedStageList(value.list);
                    } else {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode,
                            retryCallback, null);
                    }
                });
        }

        /// <summary>
        /// Orders entries by nation, then region, then stage index. For a tied stage index the
        /// later entry wins because of &lt;=. For example, with the saved code at region 2 stage 5
        /// in the same nation, an entry at region 2 stage 7 replaces it, and one at region 1 is
        /// skipped.
        /// </summary>
        private DataCode.Value getLargestStageCleared() {
            DataCode.Value commonSceneCode = DataCode.Value.Invalid;
            for (int i = 0, count = stageClearList.Count; i < count; ++i) {
                ClearedStageInfo info = stageClearList[i];

                StageNation savedNation = SceneCode.getNation(commonSceneCode);
                byte savedRegion = SceneCode.getRegion(commonSceneCode);
                byte savedStage = SceneCode.getIndex(commonSceneCode);

                StageNation currentNation = info.getNation();

                if (savedNation < currentNation) {
                    commonSceneCode = info.sceneCode;
                    continue;
                } else if (savedNation == currentNation) {
                    byte currentRegion = info.getRegion();
                    if (savedRegion < currentRegion) {
                        commonSceneCode = info.sceneCode;
                    } else if (savedRegion == currentRegion) {
                        if (savedStage <= info.getStage())
                            commonSceneCode = info.sceneCode;
                        else
                            continue;
                    } else {
                        continue;
                    }
                } else {
                    continue;
                }
            }
            return commonSceneCode;
        }
    }
}

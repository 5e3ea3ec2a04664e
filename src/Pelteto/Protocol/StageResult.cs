/*
 * Stage, hidden stage and tower payloads: cleared stage lists, start and clear results with
 * experience breakdowns, supporter experience, hidden stage expiry, tower keys and floor progress.
 * StageClearResult extends BaseClearResult with level, recycle and hidden stage data, and
 * StageClearResultEx pairs it with supporter experience. Timestamps are serialized as UTC fields
 * and read in local time through paired properties.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class ClearedStageInfo {
		public DataCode.Value sceneCode;
		public byte clearRank;
		/// <summary>
		/// SceneCode decodes the nation, region, stage index and difficulty from sceneCode, so only
		/// sceneCode and clearRank are stored.
		/// </summary>
		public StageNation getNation() { return SceneCode.getNation(sceneCode); }
		public byte getRegion() { return SceneCode.getRegion(sceneCode); }
		public byte getStage() { return SceneCode.getIndex(sceneCode); }
		public StageDifficulty getDifficulty() { return SceneCode.getDifficulty(sceneCode); }
	}

	[Serializable]
	public class StageClearListFromServer {
		public List<ClearedStageInfo> list;
	}

	[Serializable]
	public class StageStartResult {
		public DataCode.Value sceneCode;
		public List<PetInfo> pet;
		public DateTime lastUseTime {
			get { return lastUseTimeUTC.ToLocalTime (); }
			set { lastUseTimeUTC = value.ToUniversalTime (); }
		}
		public DateTime lastUseTimeUTC = DateTime.MinValue;
	}

	[Serializable]
	public class BaseClearResult {
		public ulong stage_exp;
		public ulong combo_exp;
		public ulong overkill_exp;
		public ulong etc_exp;
		public ulong add_exp;
		public ulong total_exp;
		public uint gold;
		public ItemInfo item;
		/// <summary>
		/// Reads the code from item, so item must be set before this is used or a
		/// NullReferenceException follows.
		/// </summary>
		public DataCode.Value itemDataCode {
			get { return item.itemDataCode; }
		}
		public float rewardRate {
			// Share of add_exp that does not come from stage_exp: add_exp 150 and stage_exp 100
			// give 50 / 150, about 0.33.
			get { return (float)(add_exp - stage_exp) / (float)add_exp; }
		}
	}

	[Serializable]
	public class StageClearResult : BaseClearResult {
		public ushort level;
		public bool isRecycled;
		public byte hiddenStage;
		public int originItemCode = 33686504;
		/// <summary>
		/// Casts originItemCode both ways, so the default code shows through until either member is
		/// assigned.
		/// </summary>
		public DataCode.Value originItemDataCode {
			get { return (DataCode.Value)originItemCode; }
			set { originItemCode = (int)value; }
		}
		public DateTime hiddenStageExpireTime {
			get { return hiddenStageExpireTimeUTC.ToLocalTime (); }
			set { hiddenStageExpireTimeUTC = value.ToUniversalTime (); }
		}
		public DateTime hiddenStageExpireTimeUTC = DateTime.MinValue;
	}

	[Serializable]
	public class SupporterExpInfo {
		public int supporterId;
		public long exp;
	}

	[Serializable]
	public class StageClearResultEx {
		public StageClearResult reward;
		public List<SupporterExpInfo> supporter;
	}

	[Serializable]
	public class HiddenStageInfo {
		public DataCode.Value fromSceneCode;
		public byte hiddenType;
		public DateTime expireTime {
			get { return expireTimeUTC.ToLocalTime (); }
			set { expireTimeUTC = value.ToUniversalTime (); }
		}
		public DateTime expireTimeUTC;
	}

	[Serializable]
	public class HiddenStageList {
		public List<HiddenStageInfo> list;
	}

	[Serializable]
	public class TowerKey {
		public byte redKey;
		public byte maxRedKey;
		public int blueKey;
		public DateTime redKeyUpdateTime {
			get { return redKeyUpdateTimeUTC.ToLocalTime (); }
			set { redKeyUpdateTimeUTC = value.ToUniversalTime (); }
		}
		public DateTime redKeyUpdateTimeUTC;
	}

	[Serializable]
	public class StartTowerResult {
		public TowerKey keyInfo;
		public List<PetInfo> pet;
		public DateTime lastUseTime {
			get { return lastUseTimeUTC.ToLocalTime (); }
			set { lastUseTimeUTC = value.ToUniversalTime (); }
		}
		public DateTime lastUseTimeUTC = DateTime.MinValue;
	}

	[Serializable]
	public class AvatarTowerClearList {
		/// <summary>
		/// Five separate floor bytes, towerFloor1 to towerFloor5, share the single reset time
		/// below.
		/// </summary>
		public byte towerFloor1;
		public byte towerFloor2;
		public byte towerFloor3;
		public byte towerFloor4;
		public byte towerFloor5;
		public DateTime resetTowerTime {
			get { return reset_tower_timeUTC.ToLocalTime (); }
			set { reset_tower_timeUTC = value.ToUniversalTime (); }
		}
		public DateTime reset_tower_timeUTC = DateTime.MinValue;
	}

	[Serializable]
	public class TowerClearResult {
		public int towerCode;
		public int sceneCode;
		/// <summary>
		/// Casts towerCode to and from DataCode.Value; sceneCode stays a plain int.
		/// </summary>
		public DataCode.Value towerDataCode {
			get { return (DataCode.Value)towerCode; }
			set { towerCode = (int)value; }
		}
	}

	[Serializable]
	public class DialogClearResult {
		public uint sceneCode;
		public List<ItemInfo> rewards;
	}
}

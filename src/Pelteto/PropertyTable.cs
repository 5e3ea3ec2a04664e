/*
 * Keeps every property row as key and text in one static dictionary, then parses the text on each
 * read into the type a getter needs. load must run before the named getters give real values.
 * Until then, or after reset, every read gives null or 0. No parsed value is cached, so a later
 * load takes effect on the next read.
 */
using Beebyte.Obfuscator;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Pelteto
{
	/// <summary>
	/// Game constants read from the property table as text by key; a missing key reads as null,
	/// or 0 for numbers.
	/// </summary>
	[Skip]
	static public class PropertyTable
	{
		/// <summary>
		/// A fixed constant, not read from the property table.
		/// </summary>
		public const string IsoCurrencyCodeKRW = "KRW";

		/// <summary>
		/// Starts empty, so reads made before load find no key instead of throwing.
		/// </summary>
		static Dictionary<string, string> _values = new Dictionary<string, string>();

		static public void load(Schemas.property_table table)
		{
			// A new dictionary replaces the old one, so keys from an earlier load do not survive.
			// It is assigned before it is filled.
			_values = new Dictionary<string, string>(table.property_template.Length);
			for (int i = 0; i < table.property_template.Length; ++i)
			{
				Schemas.property_t entry = table.property_template[i];
				// Rows are stored by indexer, so with a duplicate key the later row wins instead
				// of throwing.
				_values[entry.key] = entry.value;
			}
		}

		static public void reset()
		{
			// Drops all loaded values. Every getter then reads as if the key were missing.
			_values = new Dictionary<string, string>();
		}

		static public string getValue(string key)
		{
			string value = null;
			// TryGetValue leaves value null when the key is absent, and that null is what the
			// number getters turn into 0.
			_values.TryGetValue(key, out value);
			return value;
		}

		static public uint getUint32(string key)
		{
			// Invariant culture keeps parsing the same on every device locale. Text that is not a
			// whole number throws FormatException, and a negative or too-large number throws
			// OverflowException.
			return Convert.ToUInt32(getValue(key), CultureInfo.InvariantCulture);
		}

		static public float getFloat(string key)
		{
			// Invariant culture always reads '.' as the decimal point, so "1.5" gives 1.5 whatever
			// the device's language settings.
			return Convert.ToSingle(getValue(key), CultureInfo.InvariantCulture);
		}

		static public DataCode.Value getDataCode(string key)
		{
			// A plain cast of the parsed number, so a missing key gives code 0.
			return (DataCode.Value)getUint32(key);
		}

		/// <summary>
		/// Light stones a pet of the grade needs to evolve.
		/// </summary>
		static public uint getRequiredLightStone(ItemGrade.Value grade)
		{
			// The grade's numeric value ends the key. For example, a grade whose value is 3 reads
			// "count.pet.evolution.lightstone.3".
			return getUint32("count.pet.evolution.lightstone." + (int)grade);
		}

		/// <summary>
		/// Each getter below reads and parses its key again on every access, so values in hot paths
		/// are better read once into a local.
		/// </summary>
		static public uint autoSkillCost { get { return getUint32("cost.auto.skill"); } }
		/// <summary>
		/// Each avatar creation slot number has its own key, and each paid slot has separate cash
		/// and subcash prices, read on their own.
		/// </summary>
		static public uint avatarCreate1Gold { get { return getUint32("cost.avatar.create1.gold"); } }
		static public uint avatarCreate2Cash { get { return getUint32("cost.avatar.create2.cash"); } }
		static public uint avatarCreate2SubCash { get { return getUint32("cost.avatar.create2.subcash"); } }
		static public uint avatarCreate3Cash { get { return getUint32("cost.avatar.create3.cash"); } }
		static public uint avatarCreate3SubCash { get { return getUint32("cost.avatar.create3.subcash"); } }
		static public uint avatarCreate4Cash { get { return getUint32("cost.avatar.create4.cash"); } }
		static public uint avatarCreate4SubCash { get { return getUint32("cost.avatar.create4.subcash"); } }
		static public uint avatarCreate5Cash { get { return getUint32("cost.avatar.create5.cash"); } }
		static public uint avatarCreate5SubCash { get { return getUint32("cost.avatar.create5.subcash"); } }
		static public uint avatarCreate6Cash { get { return getUint32("cost.avatar.create6.cash"); } }
		static public uint avatarCreate6SubCash { get { return getUint32("cost.avatar.create6.subcash"); } }
		/// <summary>
		/// The equip and prefix expansion ratios are separate keys, so changing one leaves the
		/// other as it is.
		/// </summary>
		static public uint costEquipExpandRatio { get { return getUint32("cost.equip.expand.ratio"); } }
		static public uint costPrefixExpandRatio { get { return getUint32("cost.prefix.expand.ratio"); } }
		static public uint costExpchangeExchange { get { return getUint32("cost.expchange.exchange"); } }
		static public uint costExpchangeMovement { get { return getUint32("cost.expchange.movement"); } }
		/// <summary>
		/// Retry cost comes as a cash and subcash pair, like the PvP, skill reset and tower
		/// admission costs below.
		/// </summary>
		static public uint costGuildTotalWarRetryCash { get { return getUint32("cost.guild.totalwar.retry.cash"); } }
		static public uint costGuildTotalWarRetrySubcash { get { return getUint32("cost.guild.totalwar.retry.subcash"); } }
		/// <summary>
		/// One promotion cost key per grade name. A grade without its own row here has no getter.
		/// </summary>
		static public uint costNpcPromotionMasterpiece { get { return getUint32("cost.npc.promotion.masterpiece"); } }
		static public uint costNpcPromotionRelic { get { return getUint32("cost.npc.promotion.relic"); } }
		static public uint costNpcPromotionLegend { get { return getUint32("cost.npc.promotion.legend"); } }
		static public uint costNpcPromotionMythic { get { return getUint32("cost.npc.promotion.mythic"); } }
		static public uint pvpCashCost { get { return getUint32("cost.pvp.cash"); } }
		static public uint pvpSubCashCost { get { return getUint32("cost.pvp.subcash"); } }
		static public uint skillResetCashCost { get { return getUint32("cost.skill.reset.cash"); } }
		static public uint skillResetSubCashCost { get { return getUint32("cost.skill.reset.subcash"); } }
		static public uint towerAdmissionFeeCash { get { return getUint32("cost.tower.admission.cash"); } }
		static public uint towerAdmissionFeeSubCash { get { return getUint32("cost.tower.admission.subcash"); } }
		/// <summary>
		/// The int getters cast the parsed uint to int.
		/// </summary>
		static public int totalWarMatchingRefreshCost { get { return (int)getUint32("cost.totalwar.matching.refresh"); } }
		/// <summary>
		/// The count.max keys give one cap per currency or resource, each read independently.
		/// </summary>
		static public uint countMaxGold { get { return getUint32("count.max.gold"); } }
		static public uint countMaxCash { get { return getUint32("count.max.cash"); } }
		static public uint countMaxSubcash { get { return getUint32("count.max.subcash"); } }
		static public uint countMaxCashPoint { get { return getUint32("count.max.cashpoint"); } }
		static public uint countMaxAdventureCoin { get { return getUint32("count.max.adventure.coin"); } }
		static public uint countMaxGuildCoin { get { return getUint32("count.max.guild.coin"); } }
		static public uint countMaxGuildPoint { get { return getUint32("count.max.guild.point"); } }
		static public uint countMaxGuildTotalWarTicket { get { return getUint32("count.max.guild.totalwar.ticket"); } }
		static public uint countMaxRaidTicket { get { return getUint32("count.max.raid.ticket"); } }
		static public uint countMaxReflectingShard { get { return getUint32("count.max.reflecting.shard"); } }
		static public int totalWarMaxRefreshCount { get { return (int)getUint32("count.max.totalwar.refresh"); } }
		/// <summary>
		/// maxAvatarCount stays uint, while maxAvatarLevel is cast to int.
		/// </summary>
		static public uint maxAvatarCount { get { return getUint32("count.max.avatar"); } }
		static public int maxAvatarLevel { get { return (int)getUint32("count.max.avatar.level"); } }
		static public uint maxConsumableAmount { get { return getUint32("count.max.consumable.amount"); } }
		static public int maxDialogEventRewardCount { get { return (int)getUint32("count.max.dialog.event.reward"); } }
		static public int maxExpPotionAmount { get { return (int)getUint32("count.max.exp.potion"); } }
		static public int maxNationCount { get { return (int)getUint32("count.max.nation"); } }
		static public uint maxSalesPopup { get { return getUint32("count.max.sales.popup"); } }
		static public int supporterGradeMax { get { return (int)getUint32("count.max.supporter.grade"); } }
		/// <summary>
		/// The equip expansion cap and per-expansion amount are read separately from the base
		/// inventory count.
		/// </summary>
		static public uint equiExpandMaxCount { get { return getUint32("count.max.equip.expand"); } }
		static public uint equipExpandAmount { get { return getUint32("amount.equip.expand"); } }
		static public uint petExpandAmount { get { return getUint32("amount.pet.expand"); } }
		/// <summary>
		/// PrefixInventory.getPossiblePrefixAmount multiplies this by the account's expansion count
		/// and adds inventoryPrefixMaxCount.
		/// </summary>
		static public uint prefixExpandAmount { get { return getUint32("amount.prefix.expand"); } }
		static public uint inventoryEquipMaxCount { get { return getUint32("count.inventory.equip"); } }
		static public uint inventoryPetMaxCount { get { return getUint32("count.inventory.pet"); } }
		static public uint inventoryPrefixMaxCount { get { return getUint32("count.inventory.prefix"); } }
		/// <summary>
		/// The code getters are plain casts through getDataCode, so a missing row gives code 0.
		/// </summary>
		static public DataCode.Value accessoryShardCode { get { return getDataCode("code.accessory.shard"); } }
		static public DataCode.Value armorShardCode { get { return getDataCode("code.armor.shard"); } }
		static public DataCode.Value weaponShardCode { get { return getDataCode("code.weapon.shard"); } }
		static public DataCode.Value cashCode { get { return getDataCode("code.cash"); } }
		static public DataCode.Value subCashCode { get { return getDataCode("code.subcash"); } }
		static public DataCode.Value cashPointCode { get { return getDataCode("code.cashpoint"); } }
		static public DataCode.Value goldCode { get { return getDataCode("code.gold"); } }
		static public DataCode.Value fatigueCode { get { return getDataCode("code.fatigue"); } }
		static public DataCode.Value raidTicketCode { get { return getDataCode("code.raid.ticket"); } }
		static public DataCode.Value hpPotionCode { get { return getDataCode("code.hp.potion"); } }
		static public DataCode.Value cpPotionCode { get { return getDataCode("code.cp.potion"); } }
		/// <summary>
		/// Unlike the getters around it, this returns the raw uint instead of a DataCode.Value.
		/// </summary>
		static public uint lightStoneCode { get { return getUint32("code.lightstone"); } }
		static public DataCode.Value tutorialSceneCode { get { return getDataCode("code.tutorial.scene"); } }
		static public DataCode.Value supporterMaxRewardCode { get { return getDataCode("code.supporter.max.reward"); } }
		static public DataCode.Value freeNormalSupporterSummon { get { return getDataCode("code.free.normal.supporter.summon"); } }
		static public DataCode.Value freePremiumSupporterSummon { get { return getDataCode("code.free.premium.supporter.summon"); } }
		static public DataCode.Value normalMileageReward { get { return getDataCode("code.normal.mileage.reward"); } }
		static public DataCode.Value premiumMileageReward { get { return getDataCode("code.premium.mileage.reward"); } }
		static public DataCode.Value adventurePackage { get { return getDataCode("code.adventure.package"); } }
		static public DataCode.Value levelupPackage { get { return getDataCode("code.levelup.package"); } }
		/// <summary>
		/// Shop, group and error codes are read as numbers and used as they are, with no DataCode
		/// cast.
		/// </summary>
		static public int expandMaxFatigueShopcode { get { return (int)getUint32("code.expand.max.fatigue.shop"); } }
		static public uint codeGroupReturner { get { return getUint32("code.group.returner"); } }
		static public int alreadyReceivedAttendanceReward { get { return (int)getUint32("code.error.already.received.attendance.reward"); } }
		static public int thereisNoEventAttendance { get { return (int)getUint32("code.error.no.event.attendance"); } }
		static public uint rouletteTimeError { get { return getUint32("code.error.roulette.time"); } }
		/// <summary>
		/// The parsed uint is cast to short for this value.
		/// </summary>
		static public short limitContentPvPNewVersion { get { return (short)getUint32("limit.content.pvp.new.version"); } }
		static public uint limitContentsRefreshTerm { get { return getUint32("limit.contents.refresh.term"); } }
		static public uint limitLevelDailyDungeon { get { return getUint32("limit.level.daily.dungeon"); } }
		/// <summary>
		/// Time values are read as raw unsigned numbers. The sec key names its unit, while the
		/// charge term key does not.
		/// </summary>
		static public uint petActivePointChargeTerm { get { return getUint32("time.pet.active.point.charge.term"); } }
		static public uint towerFloorResetTermSec { get { return getUint32("time.tower.floor.reset.term.sec"); } }
		/// <summary>
		/// Rate caps are floats parsed with invariant culture, as are the follow camera values
		/// below.
		/// </summary>
		static public float rateAvatarStatMaxBlock { get { return getFloat("rate.avatar.stat.max.block"); } }
		static public float rateAvatarStatMaxBlow { get { return getFloat("rate.avatar.stat.max.blow"); } }
		static public float rateAvatarStatMaxCoolTime { get { return getFloat("rate.avatar.stat.max.cooltime"); } }
		static public float rateAvatarStatMaxCritical { get { return getFloat("rate.avatar.stat.max.critical"); } }
		static public float rateAvatarStatMaxCriticalResist { get { return getFloat("rate.avatar.stat.max.critical.resist"); } }
		static public float rateAvatarStatMaxDodge { get { return getFloat("rate.avatar.stat.max.dodge"); } }
		static public float rateAvatarStatMaxMezResitst { get { return getFloat("rate.avatar.stat.max.mez.resist"); } }
		static public float valueFollowCameraSpeed { get { return getFloat("value.follow.camera.speed"); } }
		static public float valueFollowCameraThreshold { get { return getFloat("value.follow.camera.threshold"); } }
		/// <summary>
		/// Flags are on for any nonzero value and off for 0 or a missing key. Text that is not a
		/// number throws.
		/// </summary>
		static public bool enableExpChange { get { return getUint32("enable.exp.change") != 0; } }
		static public bool enableHelpControl { get { return getUint32("enable.help.control") != 0; } }
		static public bool enableInitTower { get { return getUint32("enable.init.tower") != 0; } }
		static public bool enableMythContent { get { return getUint32("enable.myth.content") != 0; } }
		static public bool enablePetContent { get { return getUint32("enable.pet.content") != 0; } }
		static public bool enableThirdSkill { get { return getUint32("enable.third.skill") != 0; } }
		/// <summary>
		/// Returns the raw text, or null when the key is missing.
		/// </summary>
		static public string assetGuildhallManagerSpriteName { get { return getValue("asset.guildhall.manager.sprite"); } }
	}
}

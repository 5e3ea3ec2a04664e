/*
 * Builds one loader and one resetter for every data table in the constructor, and runs them in the
 * order they were added. Each loader reads a text asset from ResourceManager, deserializes its XML
 * into a schema class, and passes the result to the table's constructor or static load method.
 * Each resetter drops that table again. loadAll runs the loaders once behind the _isLoaded flag,
 * and unloadAll runs every resetter. reloadAllAsync is a coroutine that resets everything, then
 * loads one table per frame and reports its progress.
 */
using Schemas;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// Reads every data table from its XML asset and builds the table objects. Tables that others
	/// resolve into are loaded first: effect scripts, then buffs, then the rest.
	/// </summary>
	public class DataTableLoader : Singleton<DataTableLoader>
	{
		/// <summary>
		/// Every registration adds exactly one entry to each list, so both lists always have the
		/// same count. The loaders list also gives the load order and the denominator of the reload
		/// progress.
		/// </summary>
		List<Action> _loaders = new List<Action>();
		List<Action> _resetters = new List<Action>();

		/// <summary>
		/// Set only after every loader has returned without an exception. If a loader throws, the
		/// flag stays false and the next loadAll starts again from the first table.
		/// </summary>
		bool _isLoaded;

		public DataTableLoader()
		{
			// The loader keeps no reference to the object it constructs; the matching reset call
			// is the only way this class undoes it.
			add<effect_script_table>("effect_script_table", delegate(effect_script_table t) { new EffectScriptTable(t); }, EffectScriptTable.reset);
			add<buff_table>("buff_table", delegate(buff_table t) { new BuffTable(t); }, BuffTable.reset);
			// This table loads through a static method rather than a constructor, so its method
			// group is passed in directly.
			add<property_table>("property_table", PropertyTable.load, PropertyTable.reset);
			// The l10n and prohibited-word tables use their own ResourceManager lookups instead of
			// getTableAsset. Each one is registered by hand with a loader and a resetter so that
			// the two lists keep matching counts.
			_loaders.Add(loadL10nTable);
			_resetters.Add(L10nTable.reset);
			_loaders.Add(delegate {
				ProhibitedWordTable.load(read<prohibited_word_table>(ResourceManager.getProhibitedTableAsset("prohibited_word_table")));
			});
			_resetters.Add(ProhibitedWordTable.reset);

			// Every table added from here on depends only on the ones above, so new entries can be
			// appended anywhere below this point.
			add<achievement_table>("achievement_table", delegate(achievement_table t) { new AchievementTable(t); }, AchievementTable.reset);
			add<asset_table>("asset_table", delegate(asset_table t) { new AssetTable(t); }, AssetTable.reset);
			add<attendance_reward_table>("attendance_reward_table", delegate(attendance_reward_table t) { new AttendanceRewardTable(t); }, AttendanceRewardTable.reset);
			add<attendance_reward_group_table>("attendance_reward_group_table", delegate(attendance_reward_group_table t) { new AttendanceRewardGroupTable(t); }, AttendanceRewardGroupTable.reset);
			add<avatar_battlepower_table>("avatar_battlepower_table", delegate(avatar_battlepower_table t) { new AvatarBattlepowerTable(t); }, AvatarBattlepowerTable.reset);
			add<breakable_entity_table>("breakable_entity_table", delegate(breakable_entity_table t) { new BreakableEntityTable(t); }, BreakableEntityTable.reset);
			add<consumable_item_table>("consumable_item_table", delegate(consumable_item_table t) { new ConsumableItemTable(t); }, ConsumableItemTable.reset);
			add<costume_table>("costume_table", delegate(costume_table t) { new CostumeTable(t); }, CostumeTable.reset);
			add<daily_dungeon_table>("daily_dungeon_table", delegate(daily_dungeon_table t) { new DailyDungeonTable(t); }, DailyDungeonTable.reset);
			add<dialog_event_reward_table>("dialog_event_reward_table", delegate(dialog_event_reward_table t) { new DialogEventRewardTable(t); }, DialogEventRewardTable.reset);
			add<dialog_group_table>("dialog_group_table", delegate(dialog_group_table t) { new DialogGroupTable(t); }, DialogGroupTable.reset);
			add<drone_table>("drone_table", delegate(drone_table t) { new DroneTable(t); }, DroneTable.reset);
			add<drop_item_table>("drop_item_table", delegate(drop_item_table t) { new DropItemTable(t); }, DropItemTable.reset);
			add<equip_enhance_table>("equip_enhance_table", delegate(equip_enhance_table t) { new EquipEnhanceTable(t); }, EquipEnhanceTable.reset);
			add<equip_option_table>("equip_option_table", delegate(equip_option_table t) { new EquipOptionTable(t); }, EquipOptionTable.reset);
			add<equip_selection_table>("equip_selection_table", delegate(equip_selection_table t) { new EquipSelectionTable(t); }, EquipSelectionTable.reset);
			add<equipshop_price_table>("equipshop_price_table", delegate(equipshop_price_table t) { new EquipShopPriceTable(t); }, EquipShopPriceTable.reset);
			add<equip_table>("equip_table", delegate(equip_table t) { new EquipTable(t); }, EquipTable.reset);
			add<event_payment_group_table>("event_payment_group_table", delegate(event_payment_group_table t) { new EventPaymentTable(t); }, EventPaymentTable.reset);
			add<event_shop_table>("event_shop_table", delegate(event_shop_table t) { new EventShopTable(t); }, EventShopTable.reset);
			add<exp_table>("exp_table", delegate(exp_table t) { new ExpTable(t); }, ExpTable.reset);
			add<expedition_table>("expedition_table", delegate(expedition_table t) { new ExpeditionTable(t); }, ExpeditionTable.reset);
			add<fish_table>("fish_table", delegate(fish_table t) { new FishTable(t); }, FishTable.reset);
			add<guildhall_table>("guildhall_table", delegate(guildhall_table t) { new GuildHallTable(t); }, GuildHallTable.reset);
			add<guild_shop_table>("guild_shop_table", delegate(guild_shop_table t) { new GuildShopTable(t); }, GuildShopTable.reset);
			add<guild_totalwar_table>("guild_totalwar_table", delegate(guild_totalwar_table t) { new GuildTotalWarTable(t); }, GuildTotalWarTable.reset);
			add<guild_totalwar_compete_reward_table>("guild_totalwar_compete_reward_table", delegate(guild_totalwar_compete_reward_table t) { new GuildTotalWarCompeteRewardTable(t); }, GuildTotalWarCompeteRewardTable.reset);
			add<guild_totalwar_coop_reward_table>("guild_totalwar_coop_reward_table", delegate(guild_totalwar_coop_reward_table t) { new GuildTotalWarCoopRewardTable(t); }, GuildTotalWarCoopRewardTable.reset);
			add<hidden_stage_table>("hidden_stage_table", delegate(hidden_stage_table t) { new HiddenStageTable(t); }, HiddenStageTable.reset);
			add<iap_table>("iap_table", delegate(iap_table t) { new IapTable(t); }, IapTable.reset);
			add<loadingtip_table>("loadingtip_table", delegate(loadingtip_table t) { new LoadingTipTable(t); }, LoadingTipTable.reset);
			add<myth_option_enhance_table>("myth_option_enhance_table", delegate(myth_option_enhance_table t) { new MythOptionEnhanceTable(t); }, MythOptionEnhanceTable.reset);
			add<item_myth_option_table>("item_myth_option_table", delegate(item_myth_option_table t) { new MythOptionTable(t); }, MythOptionTable.reset);
			add<npc_table>("npc_table", delegate(npc_table t) { new NpcTable(t); }, NpcTable.reset);
			add<relationship_table>("relationship_table", delegate(relationship_table t) { new RelationshipTable(t); }, RelationshipTable.reset);
			add<package_table>("package_table", delegate(package_table t) { new PackageTable(t); }, PackageTable.reset);
			add<passive_skill_table>("passive_skill_table", delegate(passive_skill_table t) { new PassiveSkillTable(t); }, PassiveSkillTable.reset);
			add<pet_table>("pet_table", delegate(pet_table t) { new PetTable(t); }, PetTable.reset);
			add<pet_movement_table>("pet_movement_table", delegate(pet_movement_table t) { new PetMovementTable(t); }, PetMovementTable.reset);
			add<pet_skill_combine_table>("pet_skill_combine_table", delegate(pet_skill_combine_table t) { new PetSkillCombineTable(t); }, PetSkillCombineTable.reset);
			add<platform_achievement_table>("platform_achievement_table", delegate(platform_achievement_table t) { new PlatformAchievementTable(t); }, PlatformAchievementTable.reset);
			add<platform_leaderboard_table>("platform_leaderboard_table", delegate(platform_leaderboard_table t) { new PlatformLeaderboardTable(t); }, PlatformLeaderboardTable.reset);
			add<player_table>("player_table", delegate(player_table t) { new PlayerTable(t); }, PlayerTable.reset);
			add<prefix_table>("prefix_table", delegate(prefix_table t) { new PrefixTable(t); }, PrefixTable.reset);
			add<pvp_reward_table>("pvp_reward_table", delegate(pvp_reward_table t) { new PvPRewardTable(t); }, PvPRewardTable.reset);
			add<quest_table>("quest_table", delegate(quest_table t) { new QuestTable(t); }, QuestTable.reset);
			add<raid_table>("raid_table", delegate(raid_table t) { new RaidTable(t); }, RaidTable.reset);
			add<raid_rank_reward_table>("raid_rank_reward_table", delegate(raid_rank_reward_table t) { new RaidRankRewardTable(t); }, RaidRankRewardTable.reset);
			add<sales_popup_table>("sales_popup_table", delegate(sales_popup_table t) { new SalesPopupTable(t); }, SalesPopupTable.reset);
			add<scene_table>("scene_table", delegate(scene_table t) { new SceneTable(t); }, SceneTable.reset);
			add<selection_table>("selection_table", delegate(selection_table t) { new SelectionTable(t); }, SelectionTable.reset);
			add<shop_item_table>("shop_item_table", delegate(shop_item_table t) { new ShopItemTable(t); }, ShopItemTable.reset);
			add<skill_group_table>("skill_group_table", delegate(skill_group_table t) { new SkillGroupTable(t); }, SkillGroupTable.reset);
			add<skill_table>("skill_table", delegate(skill_table t) { new SkillTable(t); }, SkillTable.reset);
			add<skill_step_table>("skill_step_table", delegate(skill_step_table t) { new SkillStepTable(t); }, SkillStepTable.reset);
			add<subcash_reward_table>("subcash_reward_table", delegate(subcash_reward_table t) { new SubcashRewardTable(t); }, SubcashRewardTable.reset);
			add<supporter_compose_table>("supporter_compose_table", delegate(supporter_compose_table t) { new SupporterComposeTable(t); }, SupporterComposeTable.reset);
			add<supporter_skill_table>("supporter_skill_table", delegate(supporter_skill_table t) { new SupporterSkillTable(t); }, SupporterSkillTable.reset);
			add<totalwar_bot_group_table>("totalwar_bot_group_table", delegate(totalwar_bot_group_table t) { new TotalWarBotGroupTable(t); }, TotalWarBotGroupTable.reset);
			add<totalwar_target_table>("totalwar_target_table", delegate(totalwar_target_table t) { new TotalWarTargetTable(t); }, TotalWarTargetTable.reset);
			add<totalwar_shop_table>("totalwar_shop_table", delegate(totalwar_shop_table t) { new TotalwarShopTable(t); }, TotalwarShopTable.reset);
			add<tower_table>("tower_table", delegate(tower_table t) { new TowerTable(t); }, TowerTable.reset);
			add<tutorial_table>("tutorial_table", delegate(tutorial_table t) { new TutorialTable(t); }, TutorialTable.reset);
			add<world_reward_table>("world_reward_table", delegate(world_reward_table t) { new WorldRewardTable(t); }, WorldRewardTable.reset);
		}

		/// <summary>
		/// Loads every table at once; does nothing when they are already loaded.
		/// </summary>
		public void loadAll()
		{
			// A second call is a no-op, even if the assets have changed since; use reloadAllAsync
			// to pick up new data.
			if (_isLoaded)
			{
				return;
			}
			// If a loader throws, the exception propagates and the later loaders never run. Tables
			// loaded before it stay loaded, but the flag stays false.
			for (int i = 0; i < _loaders.Count; ++i)
			{
				_loaders[i]();
			}
			_isLoaded = true;
		}

		/// <summary>
		/// Drops every table so that nothing reads stale data.
		/// </summary>
		public void unloadAll()
		{
			// Runs every resetter even when nothing was loaded, so callers may call this at any
			// time.
			for (int i = 0; i < _resetters.Count; ++i)
			{
				_resetters[i]();
			}
			_isLoaded = false;
		}

		/// <summary>
		/// Drops the tables and loads them again from the current assets, one table a frame,
		/// reporting the share done; stops early when owner is destroyed, and reports false when a
		/// table fails to load.
		/// </summary>
		public IEnumerator reloadAllAsync(MonoBehaviour owner, Action<float> onProgress, Action<bool> onFinished)
		{
			// This also clears _isLoaded, which stays false until the last loader of this pass
			// succeeds.
			unloadAll();
			for (int i = 0; i < _loaders.Count; ++i)
			{
				// Only the loader call sits inside the try, because C# does not allow a yield
				// return inside a try block that has a catch clause.
				try
				{
					_loaders[i]();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					// Every table is reset, including those this pass already loaded, so a failed
					// reload never leaves a half-filled set. The coroutine then ends after
					// reporting false.
					unloadAll();
					onFinished(false);
					yield break;
				}
				// The numerator is cast to float so the division is not done in integers. With 4
				// loaders the reports are 0.25, 0.5, 0.75 and 1.0; integer division would give 0,
				// 0, 0 and 1.
				onProgress((float)(i + 1) / _loaders.Count);
				// Waits one frame per table so that the progress report can be drawn between
				// loads.
				yield return null;
				// Unity's overloaded equality makes a destroyed MonoBehaviour compare equal to
				// null. In that case the coroutine stops without calling onFinished and leaves
				// _isLoaded false, while the tables already loaded stay in place.
				if (owner == null)
				{
					yield break;
				}
			}
			_isLoaded = true;
			onFinished(true);
		}

		/// <summary>
		/// The l10n table of the current language; L10n reads it too while no table is loaded yet (the title's update check).
		/// </summary>
		public static void loadL10nTable()
		{
			// This is public and static so it can run without the loader instance. It replaces
			// L10nTable.instance directly instead of going through a constructor side effect.
			L10nTable table = new L10nTable(read<l10n_table>(ResourceManager.getL10nTableAsset("l10n_table")));
			L10nTable.instance = table;
		}

		/// <summary>
		/// The closure captures fileName and create, so reading the asset is deferred until the
		/// loader runs. Nothing is read while the constructor registers the tables.
		/// </summary>
		void add<T>(string fileName, Action<T> create, Action reset) where T : class
		{
			_loaders.Add(delegate {
				create(read<T>(ResourceManager.getTableAsset(fileName)));
			});
			_resetters.Add(reset);
		}

		/// <summary>
		/// Deserializes the whole text of the asset as T, then walks the public fields and
		/// properties declared on T itself. Any array member still null is replaced with an empty
		/// array of its declared element type.
		/// </summary>
		static T read<T>(TextAsset asset) where T : class
		{
			T table;
			using (StringReader reader = new StringReader(asset.text))
			{
				// A new XmlSerializer is built for every table type. A malformed asset throws
				// here, which reaches loadAll or the catch in reloadAllAsync.
				table = (T)new XmlSerializer(typeof(T)).Deserialize(reader);
			}
			// A table file without rows leaves its row array null; the tables read its Length.
			foreach (System.Reflection.FieldInfo field in typeof(T).GetFields())
			{
				// Only top-level members of T are patched; arrays inside the row objects keep
				// whatever the deserializer produced.
				if (field.FieldType.IsArray && field.GetValue(table) == null)
				{
					// Array.CreateInstance with the field's element type gives a zero-length array
					// of exactly the declared type, so SetValue accepts it.
					field.SetValue(table, Array.CreateInstance(field.FieldType.GetElementType(), 0));
				}
			}
			foreach (System.Reflection.PropertyInfo property in typeof(T).GetProperties())
			{
				// Read-only array properties are skipped, because SetValue would throw on them.
				if (property.PropertyType.IsArray && property.CanWrite && property.GetValue(table, null) == null)
				{
					property.SetValue(table, Array.CreateInstance(property.PropertyType.GetElementType(), 0), null);
				}
			}
			return table;
		}
	}
}

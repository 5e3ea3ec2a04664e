/*
 * Describes cooperative guild total war reward tiers, each reached by a cumulative damage
 * threshold. Codes convert to and from zero-based tier indexes. For a damage total, the table
 * reports the last tier reached and a 0-to-1 gauge fill. Each tier shows its reward amounts raised
 * by the guild's WeaponHolder buff, as the competitive rewards do.
 */
using Beebyte.Obfuscator;
using Pelteto.Protocol;
using Schemas;

namespace Pelteto
{
	public static class GuildTotalWarCoopRewardCode
	{
		public static int getIndex(DataCode.Value value)
		{
			// Keeps the low 24 bits of the code as the tier index. getRatio relies on
			// makeCode(getIndex(c)) giving back c, which holds when the category's minimum code
			// has those bits clear.
			return (int)value & 0xFFFFFF;
		}
		
		public static DataCode.Value makeCode(int index)
		{
			return (DataCode.Value)((int) DataCode.getMinDataCode(CodeType.Value.GuildTotalWarCoopReward) + index);
		}
	}
	
	public class GuildTotalWarCoopRewardTemplate : BaseDataTemplate<guild_totalwar_coop_reward_t>
	{
		public GuildTotalWarCoopRewardTemplate(guild_totalwar_coop_reward_t entry) : base(entry)
		{
		}
		
		public DataCode.Value rewardCode { get { return (DataCode.Value) entry.reward_code; } }
		public ulong totalDamage { get { return entry.total_damage; } }
		public DataCode.Value rewrd1Type { get { return (DataCode.Value) entry.reward1_type; } }
		public string reward1Amount
		{
			get
			{
				return buffAmount(entry.reward1_amount);
			}
		}
		public DataCode.Value rewrd2Type { get { return (DataCode.Value) entry.reward2_type; } }
		public string reward2Amount
		{
			get
			{
				return buffAmount(entry.reward2_amount);
			}
		}
		public DataCode.Value rewrd3Type { get { return (DataCode.Value) entry.reward3_type; } }
		public string reward3Amount
		{
			get
			{
				return buffAmount(entry.reward3_amount);
			}
		}
		public string idleIconName { get { return entry.idle_icon_name; } }
		public string receivedIconName { get { return entry.received_icon_name; } }

		/// <summary>
		/// Same calculation as the competitive rewards: buff1Value is a percent of baseAmount, and
		/// a non-zero bonus is appended in colour after the total.
		/// </summary>
		string buffAmount(uint baseAmount)
		{
			GuildObjectInfo info = Account.instance.guild.guildInfo.guildObjectInfo[GuildHallItemType.WeaponHolder];
			DataCode.Value code = GuildHallCode.makeCode(info.itemType, info.lv, 0);
			GuildHallTemplate template = GuildHallTable.instance.getTemplate((DataCode.Value)code);
			
			float rate = (float)template.buff1Value * 0.01f;
			uint add = (uint) Stats.toInteger(rate * baseAmount);
			string total = L10n.toIntString(baseAmount+add);
			
			if(add != 0)
			{
				string addStr = Colors.makeColorNGUIText(L10n.getUpperArrowNumber(add),Colors.itemUpper);
				return string.Format("{0} ({1})", total, addStr);
			}
			return total;
		}
	}
	
	[Skip]
	public class GuildTotalWarCoopRewardTable : DataTableByDataCode<GuildTotalWarCoopRewardTable, GuildTotalWarCoopRewardTemplate>
	{
		public GuildTotalWarCoopRewardTable(guild_totalwar_coop_reward_table table) : base(table.guild_totalwar_coop_reward_template.Length)
		{
			for(int i = 0;i < table.guild_totalwar_coop_reward_template.Length;++i)
			{
				var entry = new GuildTotalWarCoopRewardTemplate(table.guild_totalwar_coop_reward_template[i]);
				add(table.guild_totalwar_coop_reward_template[i].reward_code, entry);
			}
		}


		/// <summary>
		/// Returns the index just before the first tier whose threshold exceeds totalDamage, or
		/// Count - 1 if none does. With thresholds 100, 200, 300 at indexes 0 to 2 in ascending
		/// enumeration order, 250 gives 1, 50 gives -1 and 400 gives 2.
		/// </summary>
		public int getRewardMaxIndex(ulong totalDamage)
		{
			GuildTotalWarCoopRewardTemplate template;
			foreach(var pair in _map)
			{
				template = (GuildTotalWarCoopRewardTemplate) pair.Value;
				
				if (template.totalDamage > totalDamage)
				{
					return GuildTotalWarCoopRewardCode.getIndex(template.rewardCode) - 1;
				}
			}
			return _map.Count - 1;
		}
		/// <summary>
		/// Each of the count tiers takes an equal slice of the gauge, and the tier codes must run
		/// from index 0 to count - 1. Thresholds 100, 200, 300, 400 make the slice 0.25: 50 gives
		/// 0.125, 250 gives 0.625, and 400 or more gives 1.
		/// </summary>
		public float getRatio(ulong totalDamage)
		{
			int count = _map.Count;
			float oneGauge = 1.0f / count;
			DataCode.Value beginCode = GuildTotalWarCoopRewardCode.makeCode(0);
			DataCode.Value finishCode = GuildTotalWarCoopRewardCode.makeCode(count -1);
			
			if (totalDamage < _map[beginCode].totalDamage)
			{
				return (totalDamage / (float) _map[beginCode].totalDamage) * oneGauge;
			}
			if (totalDamage >= _map[finishCode].totalDamage)
			{
				return 1.0f;
			}
			
			foreach(var pair in _map)
			{
				GuildTotalWarCoopRewardTemplate template = (GuildTotalWarCoopRewardTemplate) pair.Value;
				
				if (template.totalDamage > totalDamage)
				{
					int maxIndex = GuildTotalWarCoopRewardCode.getIndex(template.rewardCode);
					DataCode.Value minCode = GuildTotalWarCoopRewardCode.makeCode(maxIndex - 1);
					GuildTotalWarCoopRewardTemplate template2 = _map[minCode];
					
					// Interpolates between the previous tier's threshold and this one, then adds
					// one slice per tier below, so 250 adds 0.125 to 2 × 0.25.
					float gap = ((totalDamage - template2.totalDamage) / (float) (template.totalDamage - template2.totalDamage)) * oneGauge;
					
					float ratio = gap + (oneGauge * maxIndex);

					return ratio;
				}
			}
			return 0;
		}
	}
}

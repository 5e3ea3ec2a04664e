/*
 * Maps guild total war ranks to reward rows: the table finds the row whose rank range holds a
 * given rank. Each row reports its three reward amounts as display text, raised by the guild's
 * WeaponHolder buff.
 */
using Beebyte.Obfuscator;
using Pelteto.Protocol;
using Schemas;

namespace Pelteto
{
	public static class GuildTotalWarCompeteRewardCode
	{
		public static DataCode.Value makeCode(int index)
		{
			// Reward codes are the category's lowest data code plus a zero-based index, so index 2
			// yields that minimum plus 2.
			return (DataCode.Value)((int) DataCode.getMinDataCode(CodeType.Value.GuildTotalWarCompeteReward) + index);
		}
	}

	public class GuildTotalWarCompeteRewardTemplate : BaseDataTemplate<guild_totalwar_compete_reward_t>
	{
		public GuildTotalWarCompeteRewardTemplate(guild_totalwar_compete_reward_t entry) : base(entry)
		{
		}
		
		public DataCode.Value rewardCode { get { return (DataCode.Value) entry.reward_code; } }
		public uint rankMin { get { return entry.rank_min; } }
		/// <summary>
		/// A stored rank_max of 0 means the range has no upper end.
		/// </summary>
		public uint rankMax { get { return entry.rank_max == 0 ? uint.MaxValue : entry.rank_max; } }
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

		/// <summary>
		/// Needs the account's guild info to hold a WeaponHolder entry and a guild hall template
		/// for its level. buff1Value is a percent: with 15 and a base of 1000, rate is 0.15 and add
		/// becomes 150 after Stats.toInteger. The text is then 1150 followed by the coloured 150 in
		/// parentheses; with add 0, only the total is shown.
		/// </summary>
		string buffAmount(uint baseAmount)
		{
			GuildObjectInfo info = Account.instance.guild.guildInfo.guildObjectInfo[GuildHallItemType.WeaponHolder];
			DataCode.Value code = GuildHallCode.makeCode(info.itemType, info.lv, 0);
			GuildHallTemplate template = GuildHallTable.instance.getTemplate(code);
			
			float rate = (float)template.buff1Value * 0.01f;
			uint add = (uint) Stats.toInteger(rate * baseAmount);
			string total = L10n.toIntString(baseAmount+add);
			
			if(add != 0)
			{
				string addStr = Colors.makeColorNGUIText(L10n.getUpperArrowNumber(add), Colors.itemUpper);
				return string.Format("{0} ({1})", total, addStr);
			}
			return total;
		}
	}
	
	[Skip]
	public class GuildTotalWarCompeteRewardTable : DataTableByDataCode<GuildTotalWarCompeteRewardTable, GuildTotalWarCompeteRewardTemplate>
	{
		public GuildTotalWarCompeteRewardTable(guild_totalwar_compete_reward_table table) : base(table.guild_totalwar_compete_reward_template.Length)
		{
				for(int i = 0;i < table.guild_totalwar_compete_reward_template.Length;++i)
				{
					var entry = new GuildTotalWarCompeteRewardTemplate(table.guild_totalwar_compete_reward_template[i]);
					add(table.guild_totalwar_compete_reward_template[i].reward_code, entry);
				}
		}

		/// <summary>
		/// Returns the first row in _map's enumeration order whose inclusive range holds rank, or
		/// null. Int and uint compare as long, so a negative rank never matches.
		/// </summary>
		public GuildTotalWarCompeteRewardTemplate getRewardTemplate(int rank)
		{
			foreach(var template in _map)
			{
				if(rank >= template.Value.rankMin && 
				   rank <= template.Value.rankMax)
				{
					return (GuildTotalWarCompeteRewardTemplate)template.Value;
				}
			}
			return null;
		}
	}
}

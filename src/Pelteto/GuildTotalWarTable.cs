/*
 * Keys guild total war entries by data code. makeCode builds that code from a day number as an
 * offset from the category's minimum, so day 3 maps to that minimum plus 3.
 */
using Beebyte.Obfuscator;
using Pelteto.Protocol;
using Schemas;

namespace Pelteto
{
	public static class GuildTotalWarCode
	{
		public static DataCode.Value makeCode(int dayOfWeek)
		{
			return (DataCode.Value) (int)(DataCode.getMinDataCode(CodeType.Value.GuildTotalWar) + dayOfWeek);
		}
	}
	
	/// <summary>
	/// Each entry names a scene, a day type and two rewards. Their amounts are returned as stored,
	/// with no guild buff applied, unlike the reward tables.
	/// </summary>
	public class GuildTotalWarTemplate : BaseDataTemplate<guild_totalwar_t>
	{
		public GuildTotalWarTemplate(guild_totalwar_t entry) : base(entry)
		{
		}

		public DataCode.Value guildTotalWarCode { get { return (DataCode.Value) entry.guild_totalwar_code; } }
		public DataCode.Value sceneCode { get { return (DataCode.Value) entry.scene_code; } }
		public ushort dayType { get { return entry.day_type; } }
		public DataCode.Value rewrd1Type { get { return (DataCode.Value) entry.reward1_type; } }
		public uint reward1Amount { get { return entry.reward1_amount; } }
		public DataCode.Value rewrd2Type { get { return (DataCode.Value) entry.reward2_type; } }
		public uint reward2Amount { get { return entry.reward2_amount; } }
	}
	
	[Skip]
	public class GuildTotalWarTable : DataTableByDataCode<GuildTotalWarTable, GuildTotalWarTemplate>
	{
		public GuildTotalWarTable(guild_totalwar_table table) : base(table.guild_totalwar_template.Length)
		{
			for(int i = 0;i < table.guild_totalwar_template.Length;++i)
			{
				var entry = new GuildTotalWarTemplate(table.guild_totalwar_template[i]);
				add(table.guild_totalwar_template[i].guild_totalwar_code, entry);
			}
		}
	}
}

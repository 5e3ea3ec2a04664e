/*
 * Wraps each guild shop row in a template that exposes its price, amount, slot, sell count and
 * guild level, and stores the templates in a table keyed by the row's guild_shopitem_code.
 */
using Beebyte.Obfuscator;
using Schemas;
using Pelteto.Protocol;

namespace Pelteto
{
	public class GuildShopTemplate : BaseDataTemplate<guild_shop_t>
	{
		public GuildShopTemplate(guild_shop_t entry) : base(entry)
		{
		}

		public BaseStats baseStats { get; private set; }
		/// <summary>
		/// The shop item code and target code are stored as raw numbers in the row and are cast to
		/// DataCode.Value on each read.
		/// </summary>
		public DataCode.Value guildShopCode { get { return(DataCode.Value)entry.guild_shopitem_code; } }
		public DataCode.Value targetItemCode { get { return(DataCode.Value)entry.shopitem_target_index; }}
		public uint shopItemPrice { get { return entry.shopitem_price; }}
		public uint shopItemAmount { get { return entry.shopitem_amount; }}
		public uint shopItemSlot { get { return entry.shopitem_slot; } }
		public uint shopItemSellCount { get { return entry.shopitem_sell_count; } }
		public uint shopItemGuildLevel { get { return entry.shopitem_guild_level; } }

	}

	[Skip]
	public class GuildShopTable : DataTableByDataCode<GuildShopTable, GuildShopTemplate>
	{
		public GuildShopTable(guild_shop_table table) : base(table.guild_shop_template.Length)
		{
			for(int i = 0;i < table.guild_shop_template.Length;++i)
			{
				guild_shop_t entry = table.guild_shop_template[i];
				add(entry.guild_shopitem_code, new GuildShopTemplate(entry));
			}
		}
	}

}

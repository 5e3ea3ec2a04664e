/*
 * Wraps one equipment shop price row, exposing each price as a read-only uint from the schema
 * entry.
 */
namespace Pelteto
{
	/// <summary>
	/// Equipment shop and compose prices of one item level.
	/// </summary>
	public class EquipShopPriceTemplate : BaseDataTemplate<Schemas.equipshop_price_t>
	{
		public EquipShopPriceTemplate(Schemas.equipshop_price_t entry) : base(entry)
		{
		}

		/// <summary>
		/// Gold prices for a weapon, sub weapon, gear and accessory. The shard and raid coin groups
		/// below follow the same order.
		/// </summary>
		public uint goldWeapon { get { return entry.gold_weapon; } }
		public uint goldSubweapon { get { return entry.gold_subweapon; } }
		public uint goldGear { get { return entry.gold_gear; } }
		public uint goldAccessary { get { return entry.gold_accessary; } }
		public uint shardWeapon { get { return entry.shard_weapon; } }
		public uint shardSubweapon { get { return entry.shard_subweapon; } }
		public uint shardGear { get { return entry.shard_gear; } }
		public uint shardAccessary { get { return entry.shard_accessary; } }
		public uint raidWeapon { get { return entry.raidcoin_weapon; } }
		public uint raidSubweapon { get { return entry.raidcoin_subweapon; } }
		public uint raidGear { get { return entry.raidcoin_gear; } }
		public uint raidAccessary { get { return entry.raidcoin_accessary; } }
		/// <summary>
		/// Compose costs: a shard amount for each of legend, relic and master, then a price for
		/// each in the same order.
		/// </summary>
		public uint shardLegendCompose { get { return entry.shard_legend_compose; } }
		public uint shardRelicCompose { get { return entry.shard_relic_compose; } }
		public uint shardMasterCompose { get { return entry.shard_master_compose; } }
		public uint priceLegendCompose { get { return entry.price_legend_compose; } }
		public uint priceRelicCompose { get { return entry.price_relic_compose; } }
		public uint priceMasterCompose { get { return entry.price_master_compose; } }
	}
}

/*
 * Wraps a consumable item row and resolves it at construction. For item types with effect scripts,
 * it turns the effect codes into buff templates and effect script names. For other types, it
 * parses the first effect code as a group index instead.
 */
using System.Collections.Generic;

namespace Pelteto
{
	public class ConsumableItemTemplate : BaseDataTemplate<Schemas.consumable_item_t>
		{
		List<string> _effectScripts = new List<string>(3);
		List<BuffTemplate> _buffs = new List<BuffTemplate>(3);
		/// <summary>
		/// Stays 0 when the type has effect scripts. It is also 0 when effect_code_1 is not an
		/// integer, since TryParse writes 0 on failure.
		/// </summary>
		public	int groupIndex;

		public	ConsumableItemTemplate(Schemas.consumable_item_t entry) : base(entry)
			{
			initialize();
			}
		public DataCode.Value	consumableItemCode	{	get { return (DataCode.Value)entry.consumable_item_code;	}	}
		public ConsumableItemType.Value	 itemType
			{
			get {
				return ConsumableItemCode.getType(consumableItemCode);
				}
			}
		public	List<string> effectScripts{	get { return _effectScripts; }}
		
		public	List<BuffTemplate> buffs{	get { return _buffs; }}
		public	string atlasName	{	get { return entry.atlas_name;	}}

		/// <summary>
		/// Compares against the two potion codes held by PropertyTable.
		/// </summary>
		public	bool	isPotion	{	get	{ return consumableItemCode == PropertyTable.hpPotionCode || consumableItemCode == PropertyTable.cpPotionCode;	}}

		void initialize()
			{
			ConsumableItemType.Value type	= ConsumableItemCode.getType((DataCode.Value)entry.consumable_item_code);
			// For types with effect scripts, codes 1 and 3 are always resolved and code 2 only
			// when the type requires it. Empty codes add nothing.
			if (ConsumableItemType.haveNoEffectScript(type) == false)
				{
				DataTableUtil.initEffect(entry.effect_code_1, _buffs, _effectScripts);
				if (ConsumableItemType.needInitSecondeffectScript(type))
					{
					DataTableUtil.initEffect(entry.effect_code_2, _buffs, _effectScripts);
					}
				DataTableUtil.initEffect(entry.effect_code_3, _buffs, _effectScripts);
				}
                else
                {
                    // Only this branch fills groupIndex.
                    int.TryParse(entry.effect_code_1, out groupIndex);
                }
			checkInvariant();
			}
		public	void	checkInvariant()
			{
            }
        }
}

/*
 * Wraps a drop item row. It derives the item's type from its code and answers coin and
 * instant-item checks from that type.
 */
namespace Pelteto
{
	public class DropItemTemplate : BaseDataTemplate<Schemas.drop_item_t>
		{
		public	DropItemTemplate(Schemas.drop_item_t entry) : base(entry)
			{
			}

		public DataCode.Value 	dropItemCode		{ get { return (DataCode.Value)entry.drop_item_code;	} }
		/// <summary>
		/// Recomputed from the code on every read rather than stored.
		/// </summary>
		public	DropItemType.Value dropItemType
			{
			get {
				DropItemType.Value type = DropItemCode.getDropItemType(dropItemCode);
				return type;
				}
			}
		public	bool	isCoin { get { return DropItemType.isCoin(dropItemType); }}
		public	bool	isInstantItem { get { return DropItemType.isInstantItem(dropItemType); }}
		/// <summary>
		/// Returns the row's reward item code cast to DataCode, without checking that it exists in
		/// any table.
		/// </summary>
		public	DataCode.Value getRewardItemCode()
			{
			return (DataCode.Value)entry.reward_item_code;
			}
		}
}

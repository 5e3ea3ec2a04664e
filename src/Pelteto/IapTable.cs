/*
 * Keeps in-app purchase templates in a table keyed by the product_id string. Each template exposes
 * the IOS_Id and AOS_Id strings plus the item code and item count tied to that product.
 */
using Beebyte.Obfuscator;
using Schemas;

namespace Pelteto
{
	public class IapTemplate : BaseDataTemplate<iap_t>
	{
		public IapTemplate(iap_t entry) : base(entry)
		{
		}
		public string productId
		{
			get
			{
				return entry.product_id;
			}
		}
		public string IOS_Id
		{
			get
			{
				return entry.IOS_id;
			}
		}
		public string AOS_Id
		{
			get
			{
				return entry.AOS_id;
			}
		}
		public DataCode.Value itemCode
		{
			get
			{
				return (DataCode.Value)entry.item_code;
			}
		}
		public uint itemCount
		{
			get
			{
				return entry.item_count;
			}
		}
	}

	[Skip]
	public class IapTable : DataTableByString<IapTable, IapTemplate>
	{
		public IapTable(iap_table table) : base(table.iap_template.Length)
		{
			for(int i = 0;i < table.iap_template.Length;++i)
			{
				iap_t entry = table.iap_template[i];
				add(entry.product_id, new IapTemplate(entry));
			}
		}
	}
}

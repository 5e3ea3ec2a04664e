/*
 * Wraps one package row, giving its group as an int and its item count unchanged.
 */
namespace Pelteto
{
	public class PackageTemplate : BaseDataTemplate<Schemas.package_t>
	{
		public PackageTemplate(Schemas.package_t entry) : base(entry)
		{
		}

		public int group { get { return (int)entry.package_group; } }
		public uint packageItemCount { get { return entry.package_item_count; } }
	}
}

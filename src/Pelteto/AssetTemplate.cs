/*
 * Wraps one asset row, giving its name and its type number cast unchecked to AssetType.
 */
namespace Pelteto
{
	public class AssetTemplate : BaseDataTemplate<Schemas.asset_t>
	{
		public AssetTemplate(Schemas.asset_t entry) : base(entry)
		{
		}

		public string assetName { get { return entry.asset_name; } }
		public AssetType assetType { get { return (AssetType)entry.asset_type; } }
	}
}

/*
 * Wraps one fish row, exposing its data code, its grade and the atlas and icon names of its small
 * picture.
 */
namespace Pelteto
{
	public class FishTemplate : BaseDataTemplate<Schemas.fish_t>
	{
		public FishTemplate(Schemas.fish_t entry) : base(entry)
		{
		}

		public DataCode.Value fishCode { get { return (DataCode.Value)entry.fish_code; } }
		public uint grade { get { return entry.grade; } }
		public string atlasNameSmall { get { return entry.atlas_name_small; } }
		public string iconNameSmall { get { return entry.icon_name_small; } }
	}
}

using Schemas;

namespace Pelteto
{
	/// <summary>
	/// One level of a guild hall object; buff1Value is read as a percent or, for the hall itself,
	/// as the member cap.
	/// </summary>
	public class GuildHallTemplate : BaseDataTemplate<guildhall_t>
	{
		public GuildHallTemplate(guildhall_t entry) : base(entry)
		{
		}

		public GuildHallItemType objectType { get { return (GuildHallItemType)entry.object_type; } }
		public byte level { get { return entry.object_level; } }
		public uint buff1Value { get { return entry.guildhall_buff1_value; } }
	}
}

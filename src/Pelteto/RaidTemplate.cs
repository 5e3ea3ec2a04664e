/*
 * Wraps a raid row and parses its slash-separated scene codes once, in the constructor, into
 * sceneCodeList.
 */
using System;
using System.Collections.Generic;

namespace Pelteto
{
	/// <summary>
	/// A raid; scene_code lists its scenes as "code/code/...".
	/// </summary>
	public class RaidTemplate : BaseDataTemplate<Schemas.raid_t>
	{
		List<DataCode.Value> _sceneCodeList = new List<DataCode.Value>();

		public RaidTemplate(Schemas.raid_t entry) : base(entry)
		{
			// A null or empty scene_code leaves the list empty.
			if (!string.IsNullOrEmpty(entry.scene_code))
			{
				string[] codes = entry.scene_code.Split('/');
				for (int i = 0; i < codes.Length; ++i)
				{
					// For example, "101/102" gives the two codes 101 and 102, in that order; a
					// non-numeric segment, such as the empty one after a trailing slash, makes
					// Convert.ToUInt32 throw from the constructor.
					_sceneCodeList.Add((DataCode.Value)Convert.ToUInt32(codes[i]));
				}
			}
		}

		public DataCode.Value raidCode { get { return (DataCode.Value)entry.raid_code; } }
		public List<DataCode.Value> sceneCodeList { get { return _sceneCodeList; } }
		public uint ticketCount { get { return entry.ticket_count; } }
		public uint level_min { get { return entry.level_min; } }
		public uint level_recommand { get { return entry.level_reommand; } }
		public string bg_texture { get { return entry.bg_texture; } }
	}
}

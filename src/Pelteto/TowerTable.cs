/*
 * Builds, from the schema rows, a lookup of floor templates by tower code plus two summaries per
 * tower, both computed in the one constructor pass: the highest floor number, and the template of
 * the lowest floor. The lowest-floor picks are gathered in a local dictionary, then copied into a
 * list sorted by tower id. getTowersFirstFloors hands out that list itself rather than a copy.
 */
using Beebyte.Obfuscator;
using System.Collections.Generic;

namespace Pelteto
{
	/// <summary>
	/// Tower floors keyed by tower code.
	/// </summary>
	[Skip]
	public class TowerTable : DataTableByDataCode<TowerTable, TowerTemplate>
	{
		Dictionary<int, int> _maxFloors = new Dictionary<int, int>();
		List<TowerTemplate> _firstFloors = new List<TowerTemplate>();

		public TowerTable(Schemas.tower_table table) : base(table.tower_template.Length)
		{
			Dictionary<int, TowerTemplate> firstFloors = new Dictionary<int, TowerTemplate>();
			for (int i = 0; i < table.tower_template.Length; ++i)
			{
				Schemas.tower_t entry = table.tower_template[i];
				TowerTemplate template = new TowerTemplate(entry);
				add(entry.tower_code, template);

				int maxFloor = 0;
				// Keeps the larger floor: with rows for floors 3, 1 and 5 of tower 2 in that
				// order, the entry becomes 3, stays 3, then becomes 5.
				if (!_maxFloors.TryGetValue(template.towerID, out maxFloor) || maxFloor < template.floor)
				{
					_maxFloors[template.towerID] = template.floor;
				}
				TowerTemplate first = null;
				if (!firstFloors.TryGetValue(template.towerID, out first) || first.floor > template.floor)
				{
					firstFloors[template.towerID] = template;
				}
			}
			_firstFloors.AddRange(firstFloors.Values);
			_firstFloors.Sort(delegate(TowerTemplate lhs, TowerTemplate rhs) { return lhs.towerID.CompareTo(rhs.towerID); });
		}

		/// <summary>
		/// Top floor of the tower, 0 for an unknown tower.
		/// </summary>
		public int getMaxFloor(int towerId)
		{
			int maxFloor = 0;
			_maxFloors.TryGetValue(towerId, out maxFloor);
			return maxFloor;
		}

		/// <summary>
		/// The lowest floor of every tower, by tower id.
		/// </summary>
		public List<TowerTemplate> getTowersFirstFloors()
		{
			return _firstFloors;
		}
	}
}

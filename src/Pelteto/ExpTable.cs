using Beebyte.Obfuscator;
using System.Collections.Generic;

namespace Pelteto
{
	/// <summary>
	/// Levels keyed by level number.
	/// </summary>
	[Skip]
	public class ExpTable : BaseDataTable<ExpTable, ExpTemplate, int>
	{
		List<ExpTemplate> _byLevel;

		public ExpTable(Schemas.exp_table table) : base(table.exp_template.Length)
		{
			_byLevel = new List<ExpTemplate>(table.exp_template.Length);
			for (int i = 0; i < table.exp_template.Length; ++i)
			{
				ExpTemplate template = new ExpTemplate(table.exp_template[i]);
				_map.Add(template.level, template);
				_byLevel.Add(template);
			}
			_byLevel.Sort(delegate(ExpTemplate lhs, ExpTemplate rhs) { return lhs.level.CompareTo(rhs.level); });
		}

		public ExpTemplate getTemplateByLevel(int level)
		{
			return getTemplate(level);
		}

		/// <summary>
		/// The highest level whose min exp is reached, so experience past the top stays at the top
		/// level; null when exp is below the first level.
		/// </summary>
		public ExpTemplate getTemplateByExp(ulong exp)
		{
			ExpTemplate found = null;
			for (int i = 0; i < _byLevel.Count; ++i)
			{
				if (_byLevel[i].minExp > exp)
				{
					break;
				}
				found = _byLevel[i];
			}
			return found;
		}

		/// <summary>
		/// The largest max exp of any level, 0 for an empty table.
		/// </summary>
		public ulong getMaxExp()
		{
			ulong maxExp = 0;
			for (int i = 0; i < _byLevel.Count; ++i)
			{
				if (_byLevel[i].maxExp > maxExp)
				{
					maxExp = _byLevel[i].maxExp;
				}
			}
			return maxExp;
		}
	}
}

using Beebyte.Obfuscator;
using System.Collections.Generic;

namespace Pelteto
{
	/// <summary>
	/// Tutorial steps keyed by code and grouped by order and category.
	/// </summary>
	[Skip]
	public class TutorialTable : DataTableByDataCode<TutorialTable, TutorialTemplate>
	{
		Dictionary<int, List<TutorialTemplate>> _groups = new Dictionary<int, List<TutorialTemplate>>();

		public TutorialTable(Schemas.tutorial_table table) : base(table.tutorial_template.Length)
		{
			for (int i = 0; i < table.tutorial_template.Length; ++i)
			{
				Schemas.tutorial_t entry = table.tutorial_template[i];
				TutorialTemplate template = new TutorialTemplate(entry);
				add(entry.tutorial_code, template);

				int key = makeKey(template.order, template.category);
				List<TutorialTemplate> list = null;
				if (!_groups.TryGetValue(key, out list))
				{
					list = new List<TutorialTemplate>();
					_groups.Add(key, list);
				}
				list.Add(template);
			}
			foreach (List<TutorialTemplate> list in _groups.Values)
			{
				list.Sort(delegate(TutorialTemplate lhs, TutorialTemplate rhs) { return lhs.index.CompareTo(rhs.index); });
			}
		}

		/// <summary>
		/// Steps of the order and category by step index, or null when there are none.
		/// </summary>
		public List<TutorialTemplate> getTutorialTemplates(int order, int category)
		{
			List<TutorialTemplate> list = null;
			_groups.TryGetValue(makeKey(order, category), out list);
			return list;
		}

		static int makeKey(int order, int category)
		{
			return (order << 8) + category;
		}
	}
}

using Beebyte.Obfuscator;

namespace Pelteto
{
	/// <summary>
	/// The rows carry no grade: they are read in grade order from Normal, so the first row is
	/// keyed by Normal, the second by Masterpiece and so on.
	/// </summary>
	[Skip]
	public class SupporterComposeTable : BaseDataTable<SupporterComposeTable, SupporterComposeTemplate, ItemGrade.Value>
	{
		public SupporterComposeTable(Schemas.supporter_compose_table table) : base(table.supporter_compose_template.Length)
		{
			for (int i = 0; i < table.supporter_compose_template.Length; ++i)
			{
				_map.Add(ItemGrade.Value.Normal + i, new SupporterComposeTemplate(table.supporter_compose_template[i]));
			}
		}
	}
}

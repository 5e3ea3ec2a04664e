/*
 * Builds the package lookup from the schema rows, keyed by package code. It also keeps the same
 * template objects in a list that preserves the rows' order.
 */
using Beebyte.Obfuscator;
using System.Collections.Generic;

namespace Pelteto
{
	[Skip]
	public class PackageTable : DataTableByDataCode<PackageTable, PackageTemplate>
	{
		/// <summary>
		/// This list is filled once in the constructor. getAll hands out this same list, so a
		/// caller that changes it changes what every later caller sees.
		/// </summary>
		List<PackageTemplate> _all;

		public PackageTable(Schemas.package_table table) : base(table.package_template.Length)
		{
			_all = new List<PackageTemplate>(table.package_template.Length);
			for (int i = 0; i < table.package_template.Length; ++i)
			{
				Schemas.package_t entry = table.package_template[i];
				PackageTemplate template = new PackageTemplate(entry);
				add(entry.package_code, template);
				_all.Add(template);
			}
		}

		/// <summary>
		/// Every row in table order.
		/// </summary>
		public List<PackageTemplate> getAll()
		{
			return _all;
		}
	}
}

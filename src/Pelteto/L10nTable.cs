/*
 * Loads localized names and descriptions into a table keyed by data code. Descriptions can be
 * overwritten at runtime, and each overwrite is recorded in a flag.
 */
using Beebyte.Obfuscator;
using Schemas;

namespace Pelteto
{
	public class L10nTemplate : BaseDataTemplate<l10n_t>
	{
		public L10nTemplate(l10n_t entry) : base(entry)
		{
		}

		public DataCode.Value dataCode { get { return (DataCode.Value)entry.data_code; } }
		public string name { get { return entry.name; } }
		public string desc { 
			get { 
				return entry.desc;
			}	
			set {
				entry.desc = value;
				isDescDirty = true;
			}
		}
		public string subDesc { 
			get { 
				return entry.sub_desc;
			}	
			set {
				entry.sub_desc = value;
				isSubDescDirty = true;
			}
		}

		/// <summary>
		/// Only the desc and subDesc setters change these, always to true, so a flag stays set for
		/// the template's lifetime.
		/// </summary>
		public bool isDescDirty { get; private set; }
		public bool isSubDescDirty { get; private set; }
	}

	[Skip]
	public class L10nTable : DataTableByDataCode<L10nTable, L10nTemplate>
	{
		public L10nTable(l10n_table table) : base(table.l10n_template.Length)
		{
			instance = null;
			
			for(int i = 0;i < table.l10n_template.Length;++i)
			{
				l10n_t entry = table.l10n_template[i];
				add(entry.data_code, new L10nTemplate(entry));
			}
		}
	}

}

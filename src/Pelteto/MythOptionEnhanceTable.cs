/*
 * Loads myth option enhancement rows into a table keyed by the row's info_id. Each row gives an
 * enhancement level with its added rate and enhance rate.
 */
using Beebyte.Obfuscator;
using Schemas;

namespace Pelteto
{
    public class MythOptionEnhanceTemplate : BaseDataTemplate<myth_option_enhance_t>
    {
        public MythOptionEnhanceTemplate(myth_option_enhance_t entry) : base(entry)
        {
        }

        public uint enhanceLv
        {
            get { return entry.info_enhance_lv; }
        }

        public uint enhanceAddRate
        {
            get { return entry.info_added_rate; }
        }

        public uint enhanceRate
        {
            get { return entry.info_enhance_rate; }
        }
    }

    [Skip]
    public class MythOptionEnhanceTable : DataTableByDataCode<MythOptionEnhanceTable, MythOptionEnhanceTemplate>
    {
        public MythOptionEnhanceTable(myth_option_enhance_table table)
            : base(table.myth_option_enhance_template.Length)
        {
            for (int i = 0, count = table.myth_option_enhance_template.Length; i < count; ++i)
            {
                myth_option_enhance_t entry = table.myth_option_enhance_template[i];
                // Inserts straight into _map rather than through add, casting info_id to the code
                // used as the key.
                _map.Add((DataCode.Value) entry.info_id, new MythOptionEnhanceTemplate(entry));
            }
        }
    }
}

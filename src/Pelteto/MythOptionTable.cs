/*
 * Loads myth equipment options keyed by option code. Each has a group id, equip category, addition
 * rate, two materials with amounts and a gold cost. Options sharing a group id form a sequence,
 * and getNextTemplateGroup builds it with getTemplateGroup to return the member after a given
 * code.
 */
using System.Collections.Generic;
using Beebyte.Obfuscator;
using Schemas;

namespace Pelteto
{
    public class MythOptionTemplate : BaseDataTemplate<item_myth_option_t>
    {
        public MythOptionTemplate(item_myth_option_t entry) : base(entry)
        {
        }

        public uint equipCategory
        {
            get { return entry.equip_category; }
        }

        public uint groupId
        {
            get { return entry.group_id; }
        }

        public uint optionCode
        {
            get { return entry.info_equip_option_code; }
        }

        public uint additionRate
        {
            get { return entry.addition_rate; }
        }

        public uint additionMaterial1
        {
            get { return entry.addition_material1; }
        }

        public uint additionMaterial2
        {
            get { return entry.addition_material2; }
        }

        public uint materialAmount1
        {
            get { return entry.material_amount1; }
        }

        public uint materialAmount2
        {
            get { return entry.material_amount2; }
        }

        public uint goldCost
        {
            get { return entry.gold_cost; }
        }
    }

    [Skip]
    public class MythOptionTable : DataTableByDataCode<MythOptionTable, MythOptionTemplate>
    {
        public MythOptionTable(item_myth_option_table table) : base(table.item_myth_option_template.Length)
        {
            for (int i = 0, count = table.item_myth_option_template.Length; i < count; ++i)
            {
                item_myth_option_t entry = table.item_myth_option_template[i];
                _map.Add((DataCode.Value) entry.info_equip_option_code, new MythOptionTemplate(entry));
            }
        }

        /// <summary>
        /// Returns null for an unknown code. Otherwise returns every option with the same groupId,
        /// the given one included, in _map's enumeration order.
        /// </summary>
        public List<MythOptionTemplate> getTemplateGroup(DataCode.Value optioncode)
        {
            List<MythOptionTemplate> result = new List<MythOptionTemplate>();
            MythOptionTemplate template = getTemplate(optioncode);
            if (template == null)
            {
                return null;
            }
            foreach (var pair in _map)
            {
                MythOptionTemplate matchingTemplate = (MythOptionTemplate) pair.Value;
                if (matchingTemplate.groupId == template.groupId)
                {
                    result.Add(matchingTemplate);
                }
            }
            return result;
        }

        /// <summary>
        /// With a group listed as A, B, C, code B returns C, while C or an unknown code returns
        /// null. The order is whatever getTemplateGroup produced.
        /// </summary>
        public MythOptionTemplate getNextTemplateGroup(DataCode.Value optioncode)
        {
            MythOptionTemplate template = getTemplate(optioncode);
            if(template == null)
            {
                return null;
            }

            List<MythOptionTemplate> templateGroups = getTemplateGroup(optioncode);
            for (int i = 0; i < templateGroups.Count; i++)
            {
                // The second test keeps i + 1 in range, so the last member of a group has no
                // successor.
                if (templateGroups[i].optionCode == (uint)optioncode && i + 1 < templateGroups.Count)
                {
                    return templateGroups[i + 1];
                }
            }
            return null;
        }
    }
}

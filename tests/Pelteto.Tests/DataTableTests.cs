/*
 * Builds a MythOptionTable from a small XML document deserialized into the item_myth_option_table
 * schema type, then checks lookups by option code, the step to the next row of the same group, and
 * the rejection of a repeated code. Each test deserializes the constant afresh, so one test's
 * edits to the rows never reach another.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Pelteto;
using Schemas;
using Xunit;

namespace Pelteto.Tests
{
    public class DataTableTests
    {
        /// <summary>
        /// Three rows: two in group 7 with consecutive codes and one in group 8, so the group
        /// boundary falls between the second and third rows.
        /// </summary>
        const string Xml =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<item_myth_option_table>\n" +
            "  <item_myth_option_template index=\"1\" group_id=\"7\" info_equip_option_code=\"469762049\" gold_cost=\"500\" />\n" +
            "  <item_myth_option_template index=\"2\" group_id=\"7\" info_equip_option_code=\"469762050\" gold_cost=\"900\" />\n" +
            "  <item_myth_option_template index=\"3\" group_id=\"8\" info_equip_option_code=\"469762051\" gold_cost=\"100\" />\n" +
            "</item_myth_option_table>";

        /// <summary>
        /// Works for any type XmlSerializer can map; the reader is disposed whether Deserialize
        /// returns or throws.
        /// </summary>
        static T read<T>(string xml)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        static MythOptionTable load()
        {
            return new MythOptionTable(read<item_myth_option_table>(Xml));
        }

        [Fact]
        public void table_from_xml_is_the_instance_and_finds_rows_by_code()
        {
            MythOptionTable table = load();

            // Building a table is expected to publish it as the static MythOptionTable.instance,
            // so the latest one built is the one other code sees.
            Assert.Same(table, MythOptionTable.instance);
            Assert.Equal(3, table.templateCount);
            Assert.Equal(900u, table.getTemplate((DataCode.Value)469762050).goldCost);
            // A code absent from the XML yields null rather than an exception.
            Assert.Null(table.getTemplate((DataCode.Value)469762099));
        }

        [Fact]
        public void next_template_stays_within_the_group()
        {
            MythOptionTable table = load();

            Assert.Equal(469762050u, table.getNextTemplateGroup((DataCode.Value)469762049).optionCode);
            // 469762050 is the last row of group 7; the row after it, 469762051, is in group 8, so
            // no next template is returned.
            Assert.Null(table.getNextTemplateGroup((DataCode.Value)469762050));
            Assert.Null(table.getNextTemplateGroup((DataCode.Value)469762099));
        }

        [Fact]
        public void a_repeated_code_throws()
        {
            item_myth_option_table rows = read<item_myth_option_table>(Xml);
            // The third row takes the first row's code, so two rows now share 469762049 and
            // construction must fail.
            rows.item_myth_option_template[2].info_equip_option_code = 469762049;

            Assert.Throws<ArgumentException>(() => new MythOptionTable(rows));
        }
    }
}

/*
 * Builds the event payment table from the group schema, adding one template per row. The table's
 * capacity is the row count.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	/// <summary>
	/// Keyed by event shop group code.
	/// </summary>
	[Skip]
	public class EventPaymentTable : DataTableByDataCode<EventPaymentTable, EventPaymentTemplate>
	{
		public EventPaymentTable(Schemas.event_payment_group_table table) : base(table.event_payment_group_template.Length)
		{
			for (int i = 0; i < table.event_payment_group_template.Length; ++i)
			{
				Schemas.event_payment_group_t entry = table.event_payment_group_template[i];
				add(entry.event_group_code, new EventPaymentTemplate(entry));
			}
		}
	}
}

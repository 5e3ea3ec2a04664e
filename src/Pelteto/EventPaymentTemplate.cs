using System.Collections.Generic;

namespace Pelteto
{
	/// <summary>
	/// Currencies an event shop group is paid with.
	/// </summary>
	public class EventPaymentTemplate : BaseDataTemplate<Schemas.event_payment_group_t>
	{
		List<DataCode.Value> _paymentCodes = new List<DataCode.Value>(5);

		public EventPaymentTemplate(Schemas.event_payment_group_t entry) : base(entry)
		{
			addPaymentCode(entry.event_payment_code1);
			addPaymentCode(entry.event_payment_code2);
			addPaymentCode(entry.event_payment_code3);
			addPaymentCode(entry.event_payment_code4);
			addPaymentCode(entry.event_payment_code5);
		}


		/// <summary>
		/// The valid payment codes in slot order.
		/// </summary>
		public List<DataCode.Value> getPaymentCode()
		{
			return _paymentCodes;
		}

		void addPaymentCode(uint code)
		{
			if (DataCode.isValid((DataCode.Value)code))
			{
				_paymentCodes.Add((DataCode.Value)code);
			}
		}
	}
}

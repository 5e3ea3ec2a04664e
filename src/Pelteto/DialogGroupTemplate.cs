/*
 * Exposes a dialog group row's event group code as a DataCode value.
 */
namespace Pelteto
{
	public class DialogGroupTemplate : BaseDataTemplate<Schemas.dialog_group_t>
		{
		public	DialogGroupTemplate(Schemas.dialog_group_t entry) : base(entry)
			{
			}
		public	DataCode.Value eventGroupCode { get { return (DataCode.Value)entry.event_group_code; } }
		}
}

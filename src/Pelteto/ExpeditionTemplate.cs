/*
 * Wraps one expedition row and exposes only its expedition code.
 */
namespace Pelteto
{
	public class ExpeditionTemplate : BaseDataTemplate<Schemas.expedition_t>
	{
		public ExpeditionTemplate(Schemas.expedition_t entry) : base(entry)
		{
		}

		public DataCode.Value expeditionCode { get { return (DataCode.Value)entry.expedition_code; } }
	}
}

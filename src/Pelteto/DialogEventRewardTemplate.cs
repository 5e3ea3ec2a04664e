/*
 * Holds one reward row; the table reads its group, order, job_type and job_sub fields directly.
 */
namespace Pelteto
{
	public class DialogEventRewardTemplate : BaseDataTemplate<Schemas.dialog_event_reward_t>
		{
		public	DialogEventRewardTemplate(Schemas.dialog_event_reward_t entry) : base(entry)
			{
			}
		}
}

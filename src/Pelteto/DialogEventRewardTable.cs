/*
 * Loads dialog event reward rows keyed by code. It selects rewards for an avatar by group, job and
 * job step.
 */
using Beebyte.Obfuscator;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Pelteto
{
	[Skip]
	public class DialogEventRewardTable : DataTableByDataCode<DialogEventRewardTable, DialogEventRewardTemplate>
	{
		public	DialogEventRewardTable(Schemas.dialog_event_reward_table table):base(table.dialog_event_reward_template.Length)
			{
			for(int i = 0, imax = table.dialog_event_reward_template.Length  ; i < imax; i++)
				{
				Schemas.dialog_event_reward_t entry = table.dialog_event_reward_template[i];
			    add(entry.dialog_event_reward_code, new DialogEventRewardTemplate(entry));
				}
			}
		/// <summary>
		/// Collects templates whose group equals targetGroup in map enumeration order. The loop
		/// stops at the first entry with a larger group, so matching entries enumerated after that
		/// one are not returned.
		/// </summary>
		public	List<DialogEventRewardTemplate>	getGroupList(int targetGroup)
			{
			List<DialogEventRewardTemplate>	list	= new List<DialogEventRewardTemplate>();
			foreach (KeyValuePair<DataCode.Value, DialogEventRewardTemplate> entry in _map)
				{
				if (targetGroup == entry.Value.entry.group)
					{
					list.Add(entry.Value);
					}
				else if (targetGroup < entry.Value.entry.group)
					{
					break;
					}
				}
			return list;
			}
		public	List<DialogEventRewardTemplate> getRewardList(int group, DataCode.Value avatarDataCode)
			{
				List<DialogEventRewardTemplate>	list	= new List<DialogEventRewardTemplate>();
				
				// An Invalid avatar, or a group with no templates, yields an empty list.
				if(avatarDataCode == DataCode.Value.Invalid) return list;
				
				List<DialogEventRewardTemplate> rewardList = getGroupList(group);
				if(0 >= rewardList.Count) return list;
				JobType.Value jobType = PlayerCode.getJobType(avatarDataCode);
				JobStepType.Value stepType = PlayerCode.getJobStepType(avatarDataCode);
				int stepId = 0;
				// stepId is 1 for A steps, 2 for B steps and 0 for any other step.
				if(JobStepType.isA(stepType)) stepId = 1;
				else if(JobStepType.isB(stepType)) stepId = 2;
				
				// Each pass j adds at most one template: the first in group order whose order is
				// at least j+1, whose job_type is 0 or matches the avatar, and whose job_sub
				// equals a non-zero stepId or is 0. A template can win several passes. For
				// example, a lone template with order 3 and no job filter is added in passes 0, 1
				// and 2.
				for(int j = 0; j < PropertyTable.maxDialogEventRewardCount; j++)
				{
					for(int i = 0; i < rewardList.Count; i++)
					{
						if(j +1 > rewardList[i].entry.order) continue;
						
						if(rewardList[i].entry.job_type == 0 || (byte)jobType == rewardList[i].entry.job_type)
						{
							// A step-specific row needs a non-zero stepId. Rows with job_sub 0
							// match any step, and whichever qualifying row comes first wins.
							if(stepId !=0 && stepId == rewardList[i].entry.job_sub)
							{
								list.Add(rewardList[i]);
								break;
							}
							else if(rewardList[i].entry.job_sub == 0)
							{
								list.Add(rewardList[i]);
								break;
							}			
						}
					}
				}
				return list;
			}
		}

}

/*
 * Holds each job's starting stats (attack, defence and complexity levels plus a localized
 * description) in a static dictionary, and resolves job descriptions and portrait sprite names.
 * preSet fills the dictionary; getInitializeStateInfo only reads it, so preSet must run first or
 * every lookup returns a default state. Descriptions come from fixed localization keys for seven
 * jobs and otherwise from the data-code description built by getPlayerDataCodeByJob. getSpriteName
 * builds a code the same way through PlayerCode.make to find a player template.
 */
using System.Collections.Generic;
using Pelteto;

namespace Pelteto
{
    public static class AvatarJob
    {
        /// <summary>
        /// Keyed through JobTypeComparer; written only by preSet and shared by every caller of this
        /// class.
        /// </summary>
        private static Dictionary<JobType.Value, JobInitializeState> jobSummary = new Dictionary<JobType.Value, JobInitializeState>(new JobTypeComparer());

        public static void preSet()
        {
            // Once filled, later calls return at once, so entries are added only once and Add
            // never meets a duplicate key. Descriptions are stored as strings at fill time, so a
            // later language change does not reach them.
            if (jobSummary.Count > 0)
            {
                return;
            }
            // info is a struct reused for every job; Add stores a copy, so reassigning its fields
            // for the next job leaves earlier entries unchanged.
            JobInitializeState info;
            info.attackLevel = 3;
            info.defenceLevel = 4;
            info.complexityLevel = 1;
            info.description = getDescription(JobType.Value.Swordsman);
            jobSummary.Add(JobType.Value.Swordsman, info);
            info.attackLevel = 3;
            info.defenceLevel = 4;
            info.complexityLevel = 2;
            info.description = getDescription(JobType.Value.Mercenary);
            jobSummary.Add(JobType.Value.Mercenary, info);
            info.attackLevel = 2;
            info.defenceLevel = 5;
            info.complexityLevel = 4;
            info.description = getDescription(JobType.Value.Priest);
            jobSummary.Add(JobType.Value.Priest, info);
            info.attackLevel = 5;
            info.defenceLevel = 2;
            info.complexityLevel = 2;
            info.description = getDescription(JobType.Value.Magician);
            jobSummary.Add(JobType.Value.Magician, info);
            info.attackLevel = 4;
            info.defenceLevel = 2;
            info.complexityLevel = 2;
            info.description = getDescription(JobType.Value.Archer);
            jobSummary.Add(JobType.Value.Archer, info);
            info.attackLevel = 4;
            info.defenceLevel = 3;
            info.complexityLevel = 3;
            info.description = getDescription(JobType.Value.Fighter);
            jobSummary.Add(JobType.Value.Fighter, info);
            info.attackLevel = 3;
            info.defenceLevel = 4;
            info.complexityLevel = 3;
            info.description = getDescription(JobType.Value.Bard);
            jobSummary.Add(JobType.Value.Bard, info);
        }

        public static string getDescription(JobType.Value job)
        {
            switch (job)
            {
                case JobType.Value.Swordsman:
                    return L10n.getText("txt_job_desc_SM");
                case JobType.Value.Mercenary:
                    return L10n.getText("txt_job_desc_MC");
                case JobType.Value.Archer:
                    return L10n.getText("txt_job_desc_AC");
                case JobType.Value.Fighter:
                    return L10n.getText("txt_job_desc_FT");
                case JobType.Value.Magician:
                    return L10n.getText("txt_job_desc_MN");
                case JobType.Value.Priest:
                    return L10n.getText("txt_job_desc_PT");
                case JobType.Value.Bard:
                    return L10n.getText("txt_job_desc_BD");
            }
            // Reached for any job outside the seven cases above, using that job's code with step
            // None.
            return L10n.getDataCodeDesc(getPlayerDataCodeByJob(job));
        }

        public static DataCode.Value getPlayerDataCodeByJob(JobType.Value job)
        {
            return PlayerCode.make(job, JobStepType.Value.None);
        }

        public static JobInitializeState getInitializeStateInfo(JobType.Value job)
        {
            JobInitializeState info;
            // For a job not in the dictionary, including any lookup before preSet, TryGetValue
            // leaves info at its default: all levels zero and a null description.
            jobSummary.TryGetValue(job, out info);
            return info;
        }

        public static string getSpriteName(JobType.Value job, JobStepType.Value step = 0)
        {
            DataCode.Value code = PlayerCode.make(job, step);
            // Template is fetched from the shared PlayerTable instance by the job-and-step code
            // built above.
            PlayerTemplate template = BaseDataTable<PlayerTable, PlayerTemplate, DataCode.Value>.instance.getTemplate(code);
            return template.portraitName;
        }
    }
}

/*
 * Defines the job and job-step enums and packs them into player data codes. The job goes in bits
 * 16–23 and the step in the low bits, both added to the player type's minimum code. getJobType and
 * getJobStepType reverse make for type-1 codes and return Invalid or None for any other type. Job
 * steps come in A/B pairs across three tiers, and the helpers classify a step by tier or by
 * branch.
 */
namespace Pelteto
{
    public static class JobType
    {
        public enum Value : byte
        {
            Invalid = 0,
            Swordsman = 1,
            Mercenary = 2,
            Magician = 3,
            Priest = 4,
            Archer = 5,
            Fighter = 6,
            Bard = 7,
            Boundary = 8,

            /// <summary>
            /// none is an alias of Invalid, not a separate job.
            /// </summary>
            none = Invalid,
        }

        public static bool isValid(Value value)
        {
            return Value.Invalid < value && value < Value.Boundary;
        }
        
        public static string getCostumeByJobName(Value value) 
        {
            switch(value)
            {
                case Value.Swordsman:  return L10n.getText("txt_costume_job_Swordsman");
                case Value.Mercenary:  return L10n.getText("txt_costume_job_Mercenary");
                case Value.Magician:   return L10n.getText("txt_costume_job_Magician");
                case Value.Priest:     return L10n.getText("txt_costume_job_Priest");
                case Value.Archer:     return L10n.getText("txt_costume_job_Archer");
                case Value.Fighter:    return L10n.getText("txt_costume_job_Fighter");
                case Value.Bard:       return L10n.getText("txt_costume_job_Bard");
                // Boundary and any unnamed value give an empty string, so only the seven named
                // jobs have costume text.
                case Value.Boundary:
                default:                return string.Empty;
            }
        }
    }

    public static class JobStepType
    {
        public enum Value : byte
        {
            None = 0,
            FirstA = 1,
            FirstB = 2,
            SecondA = 3,
            SecondB = 4,
            ThirdA = 5,
            ThirdB = 6,
            Boundary = 7,

            /// <summary>
            /// These aliases share values with None, FirstB and SecondB, so a switch over Value
            /// cannot list both names of a pair as case labels.
            /// </summary>
            Starting = None, Script1 = FirstB, Script2 = SecondB,
        }

        public static bool isValid(Value value)
        {
            // None counts as valid here, unlike JobType.isValid, which rejects Invalid.
            return Value.None <= value && value < Value.Boundary;
        }

        public static bool isNone(Value value) => Value.None == value;
        public static bool isFirst(Value value) => Value.FirstA == value || Value.FirstB == value;
        public static bool isSecond(Value value) => Value.SecondA == value || Value.SecondB == value;
        public static bool isThird(Value value) => Value.ThirdA == value || Value.ThirdB == value;
        public static bool isA(Value value) => Value.FirstA == value || Value.SecondA == value || Value.ThirdA == value;
        public static bool isB(Value value) => Value.FirstB == value || Value.SecondB == value || Value.ThirdB == value;
    }

    public static class PlayerCode
    {
        public static JobType.Value getJobType(DataCode.Value value)
        {
            if((sbyte)DataCode.getCodeType(value) != 1)
                return JobType.Value.Invalid;
            return (JobType.Value)((byte)(((int)value & 16711680) >> 16));
        }

        public static JobStepType.Value getJobStepType(DataCode.Value value)
        {
            if ((sbyte)DataCode.getCodeType(value) != 1)
                return JobStepType.Value.None;
            // The mask keeps 16 bits, but the byte cast then keeps only the low 8.
            return (JobStepType.Value)((byte)((int)value & 65535));
        }

        public static DataCode.Value make(JobType.Value job, JobStepType.Value step = JobStepType.Value.None)
        {
            DataCode.Value minDataCode = DataCode.getMinDataCode(CodeType.Value.Player);
            // Example: Archer (5) with SecondA (3) adds 5 × 65536 + 3 = 327683 to the minimum
            // code.
            minDataCode += ((int)job << 16);
            minDataCode += (int)step;
            return minDataCode;
        }
    }
}

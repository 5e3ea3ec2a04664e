/*
 * Equality comparer for JobType.Value that compares by value and hashes with the enum's own
 * GetHashCode, for use as a dictionary or set comparer.
 */
using System.Collections.Generic;

namespace Pelteto
{
    public class JobTypeComparer : IEqualityComparer<JobType.Value>
    {
        public bool Equals(JobType.Value x, JobType.Value y)
        {
            return x == y;
        }

        public int GetHashCode(JobType.Value obj)
        {
            return obj.GetHashCode();
        }
    }
}

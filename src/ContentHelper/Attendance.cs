/*
 * Shows the attendance menu only when the account's attendance flag is set and the stageEnter_2
 * tutorial has already been played.
 */
using UnityEngine;

using Pelteto;
using Pelteto.Protocol;

namespace ContentHelper
{
    public static class Attendance
    {
        public static bool shouldDisplayAttendance()
        {
            if (Singleton<Account>.instance.shouldShowAttendanceMenu)
            {
                return Singleton<Account>.instance.isPlayedTutorial(TutorialCategory.stageEnter_2);
            }

            return false;
        }
    }
}

/*
 * Shows a chat record's date as a day-separator label and can ask the parent UITable to lay out
 * its rows again.
 */
using UnityEngine;

namespace Pelteto
{
    public class ChatDaySeparator : MonoBehaviour
    {
        #region -- Variables

        [SerializeField]
        UILabel date;

        #endregion

        #region -- Functions

        public void updateMessage(ChatRecord chatRecord, bool reposiotionTable)
        {
			// The "D" format string gives the long date pattern of the current culture.
			date.text = chatRecord.at.ToString("D");

            if (reposiotionTable)
            {
                this.transform.parent.GetComponent<UITable>().repositionNow = true;
            }
		}
		#endregion
	}
}

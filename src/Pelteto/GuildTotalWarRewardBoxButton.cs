/*
 * Forwards its UI event to openRewardPopup, which must be assigned before the event fires.
 */
using System;

namespace Pelteto
{
	public class GuildTotalWarRewardBoxButton : UnityEngine.MonoBehaviour
	{
		public Action openRewardPopup;
		public void gevOpenRewardPopup()
		{
			openRewardPopup();
		}
	}
}

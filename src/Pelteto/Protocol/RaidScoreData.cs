/*
 * Holds one player's raid score, battle count and update time, keyed by nickname.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class RaidScoreData
	{
		public string nickname;
		public int score;
		public int battleCount;
		public DateTime updateTime;
	}
}

/*
 * Holds seventeen integer counters for an account's achievements and moves them to or from a
 * binary stream through the IStreamable serialize method. One method handles both directions: it
 * asks the stream whether it is input, then either reads every field or writes every field in one
 * fixed order. The read side takes each value as a 32-bit integer, so a record is those values
 * laid out back to back.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using sne;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class AccountAchievementRecord : IStreamable
	{
		public int stage;
		public int minion;
		public int boss;
		public int raid;
		public int guildRaid;
		public int guildJoin;
		public int expedition;
		public int allStat;
		public int strength;
		public int dexterity;
		public int constitution;
		public int intelligence;
		public int wisdom;
		public int charisma;
		public int lucky;
		public int maxHp;
		public int maxCp;

		public virtual void serialize(ByteStream stream)
		{
			// The read and write branches must list the fields in the same order, because nothing
			// in the stream marks which value is which. Adding, removing or reordering a field on
			// one side only would shift every later value.
			if (stream.isInput())
			{
				InputStream s = stream as InputStream;
				this.stage = s.readInt32();
				this.minion = s.readInt32();
				this.boss = s.readInt32();
				this.raid = s.readInt32();
				this.guildRaid = s.readInt32();
				this.guildJoin = s.readInt32();
				this.expedition = s.readInt32();
				this.allStat = s.readInt32();
				this.strength = s.readInt32();
				this.dexterity = s.readInt32();
				this.constitution = s.readInt32();
				this.intelligence = s.readInt32();
				this.wisdom = s.readInt32();
				this.charisma = s.readInt32();
				this.lucky = s.readInt32();
				this.maxHp = s.readInt32();
				this.maxCp = s.readInt32();
			}
			else
			{
				OutputStream s = stream as OutputStream;
				s.write(this.stage);
				s.write(this.minion);
				s.write(this.boss);
				s.write(this.raid);
				s.write(this.guildRaid);
				s.write(this.guildJoin);
				s.write(this.expedition);
				s.write(this.allStat);
				s.write(this.strength);
				s.write(this.dexterity);
				s.write(this.constitution);
				s.write(this.intelligence);
				s.write(this.wisdom);
				s.write(this.charisma);
				s.write(this.lucky);
				s.write(this.maxHp);
				s.write(this.maxCp);
			}
		}
	}
}

namespace Pelteto
{
	/// <summary>
	/// How much a buff's act rate grows per skill level above 1.
	/// </summary>
	public class BuffLevelRate
		{
		public	BuffLevelRate(BuffTemplate buff)
			{
			actLevelRate	= buff.entry.act_level_rate;
			}
		public	float	actLevelRate	{	get;	private set;	}
		}
}

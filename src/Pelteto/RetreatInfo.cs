/*
 * Parses five slash-separated floats in invariant culture into the detect and retreat settings, so
 * "1.5/0.3/4/2/1.2" fills all five.
 */
using Beebyte.Obfuscator;
using Pelteto.Protocol;
using Schemas;

namespace Pelteto
{
	public class RetreatInfo
	{
		public RetreatInfo(string v)
		{
			string[] splittedData = v.Split('/');
			
			// Parse errors and missing parts are swallowed. Fields read before the failure keep
			// their values and the rest stay 0, so "1/2" sets only the first two. v must not be
			// null, as Split runs outside this block.
			try
			{
				detectInterval = System.Convert.ToSingle(splittedData[0], System.Globalization.CultureInfo.InvariantCulture);

				detectRate = System.Convert.ToSingle(splittedData[1], System.Globalization.CultureInfo.InvariantCulture);
				
				detectDistance = System.Convert.ToSingle(splittedData[2], System.Globalization.CultureInfo.InvariantCulture);
				
				retreatDistance = System.Convert.ToSingle(splittedData[3], System.Globalization.CultureInfo.InvariantCulture);
				
				retreatSpeedRate = System.Convert.ToSingle(splittedData[4], System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (System.Exception)
			{
				
			}
		}

		public float detectInterval { get; private set; }
		public float detectRate { get; private set; }
		public float detectDistance { get; private set; }
		public float retreatDistance { get; private set; }
		public float retreatSpeedRate { get; private set; }
	}
}

/*
 * Holds a compose point total together with a grade that defaults to 1.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class ComposePoint
	{
		public int point;
		public int grade = 1;
	}
}

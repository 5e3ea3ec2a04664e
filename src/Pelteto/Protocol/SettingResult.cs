/*
 * Carries a settings reply as a single string of values.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class SettingResult
	{
		public string values;
	}
}

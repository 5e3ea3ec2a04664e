/*
 * Carries one integer result returned by a generic request.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class PublicResult
	{
		public int result;
	}
}

/*
 * Carries a single status message string in a reply.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class StatusMessageResult
	{
		public string status_message;
	}
}

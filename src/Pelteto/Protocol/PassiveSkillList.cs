/*
 * Wraps a list of passive skill entries sent as one message.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class PassiveSkillList
	{
		public List<SkillInfo> list;
	}
}

/*
 * Carries a server error code; any nonzero value marks failure and can be read as a data code.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class ErrorResult
	{
		public int errorCode;

		public DataCode.Value asErrorDataCode => (DataCode.Value)errorCode;
		public bool isFailed => errorCode != 0;
	}
}

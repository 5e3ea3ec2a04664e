/*
 * Serializable version-check and terms payloads. UDWOutput reads its string Code: "0" is OK, "1"
 * under construction, "2" app updated.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class UDWOutput
	{
		public string Code;
		public string Url;
		public string Msg;
		public string ext;

		public Data data;

		[Serializable]
		public class Data
		{
			public string versionStatus;
		}

		public bool isOk()                  { return Code == "0"; }
		public bool isUnderConstruction()   { return Code == "1"; }
		public bool isAppUpdated()          { return Code == "2"; }
		public bool isNoticeDisabled()
		{
			// Requires data to be present and versionStatus to be "5"; a missing data block gives
			// false.
			return null != data && data.versionStatus == "5";
		}
	}

	[Serializable]
	public class TermsOutput
	{
		public string Terms;
		public string Privacy;
		public string Cancel;
	}
}

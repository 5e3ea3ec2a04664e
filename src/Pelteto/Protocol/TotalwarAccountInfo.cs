/*
 * Wraps a list of AccountIdWrap entries and pairs a numeric account id with a nickname.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol{
	[Serializable]
	public class AccountIdList{
		public List<AccountIdWrap> list;
	}
	
	[Serializable]
	public class TotalwarAccountInfo{
		public int accountId;
		public string nickname;
	}
}

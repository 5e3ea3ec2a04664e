/*
 * A scene code with a typed sceneDataCode view, plus a list of PetInfo.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class RaidStartInfo
	{
		public int sceneCode;
		public List<PetInfo> pet;

		public DataCode.Value sceneDataCode { get { return (DataCode.Value)sceneCode; } }
	}
}

/*
 * Carries the single item granted as a catalog reward.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class CatalogReward
	{
		public ItemInfo item;
	}
}

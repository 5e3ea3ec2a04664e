/*
 * A serializable class with no members, so an instance holds only its type.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class CarrotFarmPurchase
	{
	}
}

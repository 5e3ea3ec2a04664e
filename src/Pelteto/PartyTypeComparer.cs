/*
 * Compares PartyType values for hashed collections by delegating equality to the == operator and
 * hashing to each value's own GetHashCode.
 */
using System.Collections.Generic;
using System.Diagnostics;
using CielaSpike;
using Pelteto.Protocol;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Pelteto
{
	public class PartyTypeComparer : IEqualityComparer<PartyType>
	{
		public virtual bool Equals(PartyType x, PartyType y)
		{
			return x == y;
		}

		public virtual int GetHashCode(PartyType obj)
		{
			return obj.GetHashCode();
		}
	}
}

/*
 * Describes a time-limited content by type number and version. Its open and close times are stored
 * as local time and exposed as UTC through properties.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class LimitedContents
	{
		public byte contentType;
		public short version = 1;
		/// <summary>
		/// Both times start at MinValue until they are filled in.
		/// </summary>
		public DateTime openTime = DateTime.MinValue;
		public DateTime closeTime = DateTime.MinValue;

		public LimitedContentsType getType => (LimitedContentsType)contentType;
		public DateTime openTimeUTC { get => openTime.ToUniversalTime(); set => openTime = value.ToLocalTime(); }
		public DateTime closeTimeUTC { get => closeTime.ToUniversalTime(); set => closeTime = value.ToLocalTime(); }
	}
}

/*
 * Stores seven ObscuredFloat rates indexed by Ability. Reset, copy, add and subtract run over all
 * seven, so rate sets can be summed and later taken back off.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Pelteto
{
	[System.Serializable]
	public class AbilityRates
	{
		private ObscuredFloat[] _values = new ObscuredFloat[ 7 ];

		public ObscuredFloat this[ Ability slot ]
		{
			get { return _values[ ( int )slot ]; }
			set { _values[ ( int )slot ] = value; }
		}

		public virtual void reset()
		{
			for ( int i = 0; i < 7; ++i )
				_values[ i ] = 0.0f;
		}

		public void copyFromAbilityRates( AbilityRates other )
		{
			for ( int i = 0; i < 7; ++i )
				_values[ i ] = other._values[ i ];
		}

		public void apply( AbilityRates other )
		{
			for ( int i = 0; i < 7; ++i )
				_values[ i ] += other._values[ i ];
		}

		/// <summary>
		/// This is the exact inverse of apply only if other has not changed between the two calls;
		/// otherwise the difference stays in these values.
		/// </summary>
		public void unapply( AbilityRates other )
		{
			for ( int i = 0; i < 7; ++i )
				_values[ i ] -= other._values[ i ];
		}
	}
}

/*
 * Stores seven ObscuredFloat values indexed by Ability. Reset, copy, add and subtract run over all
 * seven, so one set can be stacked onto another and later removed.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Pelteto
{
	[System.Serializable]
	public class Abilities
	{
		private ObscuredFloat[] _values = new ObscuredFloat[ 7 ];

		/// <summary>
		/// Casts the enum straight to an array index, so an Ability whose value is outside 0 to 6
		/// throws IndexOutOfRangeException.
		/// </summary>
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

		public void copyFromAbilities( Abilities other )
		{
			for ( int i = 0; i < 7; ++i )
				_values[ i ] = other._values[ i ];
		}

		public void apply( Abilities other )
		{
			for ( int i = 0; i < 7; ++i )
				_values[ i ] += other._values[ i ];
		}

		public void unapply( Abilities other )
		{
			for ( int i = 0; i < 7; ++i )
				_values[ i ] -= other._values[ i ];
		}
	}
}

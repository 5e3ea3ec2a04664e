/*
 * Counts consecutive combo hits and shows the number through the inherited show. The number is
 * hidden once resetTimeout seconds pass with no new hit, and the highest count reached is kept in
 * maxComboCount.
 */
namespace Pelteto
{
	using UnityEngine;

	public class ComboCounter : DigitCounter
	{
		/// <summary>
		/// Set in Awake, so it refers to the counter that awoke most recently.
		/// </summary>
		public static ComboCounter instance;

		private int _currentCount;
		private float _lastComboTime;
		
		public float resetTimeout = 3f;

		public int maxComboCount { get; private set; }

		protected override void Awake()
		{
			base.Awake();
			instance = this;
		}

		void Update()
		{
			// Check if timeout expired
			if (_currentCount > 0 && Time.timeSinceLevelLoad - _lastComboTime >= resetTimeout)
				resetCount();
		}
		
		public void resetCount()
		{
			_currentCount = 0;
			this.hide();
		}
		
		public void increase()
		{
			_currentCount++;

			// don't allow more than 999 as a combo count.
			if (999 < _currentCount)
				_currentCount = 1;

			_lastComboTime = Time.timeSinceLevelLoad;
			show(_currentCount);

			// Because of the wrap above, where the 1000th hit shows 1, maxComboCount never exceeds
			// 999.
			if (_currentCount > maxComboCount)
				maxComboCount = _currentCount;
		}
	}
}

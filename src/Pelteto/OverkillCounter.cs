/*
 * Counts overkills on a DigitCounter and briefly shows the running total, exposing itself through
 * a static instance set in Awake and cleared in OnDestroy.
 */
using System.Collections;
using UnityEngine;

namespace Pelteto
{
	public class OverkillCounter : DigitCounter
	{
		public static OverkillCounter instance;

		public int	overkillCount	{ get; private set; }

		private Coroutine _hideCoroutine;

		protected override void Awake()
		{
			base.Awake();

			instance = this;
		}

		void OnDestroy()
		{
			instance = null;
		}

		public void increase()
		{
			++overkillCount;

			// In duals the count still rises but nothing is shown.
			if (MonoSingleton<SceneManager>.instance.isDuals == true)
			{
				return;
			}

			show(overkillCount);

			if (_hideCoroutine != null)
			{
				StopCoroutine(_hideCoroutine);
			}

			// Each call restarts the one-second hide timer; an inactive object schedules no hide.
			if (this.gameObject.activeInHierarchy == true)
			{
				_hideCoroutine = StartCoroutine(hideLater());
            }
		}

		IEnumerator hideLater()
		{
			yield return new WaitForSeconds(1.0f);
			hide();
			_hideCoroutine = null;
		}
	}
}

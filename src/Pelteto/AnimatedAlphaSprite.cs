/*
 * Each frame, including in edit mode, pushes the alpha field onto this object's UIWidget and
 * UIPanel.
 */
using UnityEngine;

namespace Pelteto
{
	[ExecuteInEditMode]
	public class AnimatedAlphaSprite : MonoBehaviour
	{
		[Range(0f, 1f)]
		public float alpha = 1f;

		private UIWidget mWidget;
		private UIPanel mPanel;

		private void Awake()
		{
			mWidget = GetComponent<UIWidget>();
			mPanel = GetComponent<UIPanel>();
		}

		private void Update()
		{
			// Either component may be absent, and a null reference just skips it.
			if (mWidget != null)
			{
				mWidget.alpha = alpha;
			}

			if (mPanel != null)
			{
				mPanel.alpha = alpha;
			}
		}
	}
}

/*
 * Holds the pieces of a drag-attack display (an effect, a drag line, targeting markers and a
 * skill-name balloon) and lets other code show or hide them, recolour the line on lock-on, and set
 * widths and positions. It also exposes the serialized ray radius, ray range, line direction and
 * skill display time as read-only values. setRightSide mirrors the layout once for a right-side
 * display.
 */
namespace Pelteto
{
	using System;

	using UnityEngine;

	[Serializable]
	public class DragAttackGUI : MonoBehaviour
	{
		[SerializeField]
		private GameObject fx;
		[SerializeField]
		private GameObject dragLine;
		[SerializeField]
		private UISprite spriteDragLine;

		[SerializeField]
		private GameObject targetting;
		[SerializeField]
		private GameObject targetOn;

		[SerializeField]
		private GameObject skillBalloonRoot;
		[SerializeField]
		private UILabel skillName;
		[SerializeField]
		private UISprite skillBalloonSpr;
		
		/// <summary>
		/// Serialized direction exposed through dragLineDir; nothing in this class changes it.
		/// </summary>
		[SerializeField]
		private Vector3 _dragLineDir = Vector.zero3;
		public Transform dragLineTransform { get { return dragLine.transform; } }
		public Vector3 dragLineDir { get { return _dragLineDir; } }

		[SerializeField]
		private Color defaultLineColor = Color.white;

		[SerializeField]
		private Color lockOnLineColor = Color.red;

		[SerializeField]
		private float _rayRadius = 0.2f;
		[SerializeField]
		private float _rayMaxDist = 1000.0f;

		public float rayRadius
		{
			get { return _rayRadius; }
		}		
		public float rayMaxDist
		{
			get { return _rayMaxDist; }
		}

		[SerializeField]
		private float _skillDisplayTime = 2.0f;
		public int skillNameWidth
		{
			get { return skillName.width; }
		}

		public float skillDisplayTime		
		{
			get { return _skillDisplayTime; }
		}

		public int spriteDragLineWidth
		{
			set { spriteDragLine.width = value; }
		}
		public Vector3 targetOnLocalPosition
		{
			set { targetOn.transform.localPosition = value; }
		}
		public int balloonSpriteWidth
		{
			get { return skillBalloonSpr.width; }
			set { skillBalloonSpr.width = value; }
		}
		
		[SerializeField]
		private GameObject[] rightSideRotateObjects;

		[SerializeField]
		private Vector3 rightSideRootOffset;

		protected bool applyedRightSide = false;

		/// <summary>
		/// Does nothing when no effect is assigned; setShowBalloon tolerates a missing balloon in
		/// the same way, while the other toggles expect their objects to be set.
		/// </summary>
		public void setShowFX(bool active)
		{
			if (null == fx)
			{
				return;
			}
			fx.SetActive(active);
		}

		public void setShowTargetting(bool show)
		{
			targetting.SetActive(show);
		}
		public void setShowDragLine(bool show)
		{
			dragLine.SetActive(show);
		}
		public void setShowTargetOn(bool show)
		{
			targetOn.SetActive(show);
		}

		/// <summary>
		/// A locked target shows the line in lockOnLineColor; otherwise it uses defaultLineColor.
		/// </summary>
		public void setLock(bool locked)
		{
			if (locked == true)
			{
				spriteDragLine.color = lockOnLineColor;
			}
			else
			{
				spriteDragLine.color = defaultLineColor;
			}
		}

		public void setShowBalloon(bool active)
		{
			if (null != skillBalloonRoot)
			{
				skillBalloonRoot.SetActive(active);
			}
		}

		public void setSkillName(string name)
		{
			skillName.text = name;
		}

		/// <summary>
		/// Guarded by applyedRightSide because each call rotates the objects by 180 degrees, so a
		/// second call would turn them back.
		/// </summary>
		public void setRightSide()
		{

			if (applyedRightSide)
			{
				return;
			}

			// 우측면으로 표시할 시 180도 회전합니다.
			for (int i = 0; i < rightSideRotateObjects.Length; ++i)
			{
				Transform trans = rightSideRotateObjects[i].transform;

				// The rotation is about the forward (z) axis, which flips the object within the
				// screen plane.
				trans.Rotate(Vector.forward3, 180.0f);

				// 0. 조이드래그 회전축 이동 (Pivot 변경이 안되니 강제로 옮겨줌)
				if (i == 0)
				{
					// Only the first entry is shifted, with rightSideRootOffset added to its local
					// position.
					Vector3 pos = trans.localPosition;
					pos += rightSideRootOffset;
					trans.localPosition = pos;
				}
			}

			applyedRightSide = true;
		}
	} // class DragAttackGUI
} // namespace Pelteto

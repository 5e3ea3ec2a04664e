/*
 * Holds the level's waypoints in config order and points every player at them one at a time.
 * initialize reloads the list from the waypoints config root and resets the position to before the
 * first waypoint. Each setNextWayPoint advances one step and hands the new waypoint's transform to
 * every player's movement. enableGateEffects switches the effects of the Gate on each active
 * waypoint.
 */
using System.Collections.Generic;

using UnityEngine;
using Pelteto.Protocol;


namespace Pelteto
{
	public class WayPointManager: MonoSingleton<WayPointManager>
	{
		public WayPoint currentWaypoint { get; private set; }

		private List<WayPoint> _wayPoints = new List<WayPoint>();

		static int _checkCount = -1;
		int _currentIndex = -1;
		
		public void initialize()
		{
			_wayPoints.Clear();
			// -1 means no waypoint is selected yet, so the first setNextWayPoint selects index 0.
			_currentIndex = -1;
			
			var wayPointsRoot = LevelConfigManager.instance.getConfigRoot(ConfigList.WayPoints);
			for (int i = 0, count = wayPointsRoot.childCount; i < count; ++i) {
				Transform wayPointTransform = wayPointsRoot.GetChild(i);

				_wayPoints.Add(wayPointTransform.GetComponent<WayPoint>());
			}

			_checkCount = _wayPoints.Count;
		}

		public void setNextWayPoint()
		{
			// Once the last waypoint is selected, further calls do nothing. With an empty list the
			// last index is -1, so nothing is ever selected.
			if (_currentIndex < getLastIndex()) {
				++_currentIndex;

				selectWayPoint(_currentIndex);
			}
		}

		public void enableGateEffects(bool on)
		{
			for (int i = 0, count = _wayPoints.Count; i < count; ++i) {
				WayPoint wayPoint = _wayPoints[i];

				if (!wayPoint.gameObject.activeSelf) {
					continue;
				}

				var gate = wayPoint.GetComponent<Gate>();
				
				if (gate != null) {
					gate.enableEffect(on);
				}
			}
		}

		void selectWayPoint(int index)
		{
			currentWaypoint = _wayPoints[index];

			var iter = PlayManager.instance.players.GetEnumerator();
			while (iter.MoveNext()) {
				Player player = iter.Current.Value;

				player.cachedPlayerMovement.setWayPoint(currentWaypoint.transform);
			}
		}

		bool isReady()
		{
			return (_checkCount == _wayPoints.Count);
		}

		int getLastIndex()
		{
			return _wayPoints.Count - 1;
		}
	}
}

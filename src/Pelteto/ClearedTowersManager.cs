/*
 * Tracks the highest cleared floor per tower id, plus the tower reset time. setTowerClearList
 * replaces the contents with towers 1 to 5 from the server, and addClearFloor raises a tower's
 * floor locally. A floor counts as cleared when the stored maximum for its tower is at least that
 * floor.
 */
using UnityEngine;

using Pelteto;

namespace Pelteto {
	public class ClearedTowersManager {
		private System.DateTime _resetTowerTime;
		private System.Collections.Generic.Dictionary<int, int> _towerClearList = new System.Collections.Generic.Dictionary<int, int>();

		public System.DateTime resetTowerTime
		{
			get
			{
				return _resetTowerTime;
			}

            set
            {
                _resetTowerTime = value;
            }
        }

        public bool isClearedFloor(TowerTemplate floorTemplate)
		{
			// With a stored value of 7, floor 7 is cleared and floor 8 is not; a tower with no
			// entry has nothing cleared.
			if (_towerClearList.ContainsKey(floorTemplate.towerID) == false || _towerClearList[floorTemplate.towerID] < floorTemplate.floor)
			{
				return false;
			}
			
			return true;
		}
		
		public int getMaxClearedFloor(TowerTemplate floorTemplate)
		{
			if (_towerClearList.ContainsKey(floorTemplate.towerID) == false)
			{
				return 0;
			}
			
			return _towerClearList[floorTemplate.towerID];
		}
		
		public void addClearFloor(DataCode.Value floorCode)
		{
			var towerId = TowerCode.getTowerId(floorCode);
			var floor = TowerCode.getFloor(floorCode);

			// The stored floor is only ever raised here, never lowered.
			if (_towerClearList.ContainsKey(towerId) == true && _towerClearList[towerId] >= floor)
			{
				return;
			}
			
			_towerClearList[towerId] = floor;
		}
		
		public void setTowerClearList(Pelteto.Protocol.AvatarTowerClearList clearList)
		{
			if(_towerClearList == null)
			{
				_towerClearList = new System.Collections.Generic.Dictionary<int, int>();
			}
			
			// Clear is needed before Add, because Add throws on a key that already exists.
			_towerClearList.Clear();
			_towerClearList.Add(1, (int)clearList.towerFloor1);
			_towerClearList.Add(2, (int)clearList.towerFloor2);
			_towerClearList.Add(3, (int)clearList.towerFloor3);
			_towerClearList.Add(4, (int)clearList.towerFloor4);
			_towerClearList.Add(5, (int)clearList.towerFloor5);
			
			_resetTowerTime = clearList.resetTowerTime;
		}
		
		public int getMaxClearedFloor()
		{
			// Returns the largest floor across all towers, or 0 if there are none.
			System.Collections.Generic.Dictionary<int, int>.Enumerator e = _towerClearList.GetEnumerator();
			int maxFloor = 0;
			
			while (e.MoveNext())
			{
				maxFloor = Mathf.Max(maxFloor, e.Current.Value);
			}
			
			return maxFloor;
		}
		
		public System.Collections.Generic.Dictionary<int, int> getClearedList()
		{
			// Returns the internal dictionary itself, so changes made by callers change this
			// manager's state.
			return _towerClearList;
		}
		
		public void resetMaxClearedFloor()
		{
			System.Collections.Generic.Dictionary<int, int>.Enumerator e = _towerClearList.GetEnumerator();
			int checkIndex = -1;
			// Only the first tower, in enumeration order, whose floor reaches the table's max
			// floor is set to 0. At most one tower is reset per call, and resetTowerTime is left
			// unchanged.
			while (e.MoveNext())
			{
				if (e.Current.Value >= TowerTable.instance.getMaxFloor(e.Current.Key))
				{
					checkIndex = e.Current.Key;
					break;
				}
			}
			
			if (checkIndex != -1)
			{
				_towerClearList[checkIndex] = 0;
			}
		}

		public void resetClearedFloor(int towerId)
		{
			// An unknown tower id is ignored. Otherwise the tower's floor is zeroed and the reset
			// time is set to the current server time.
			if (_towerClearList.ContainsKey(towerId) == false)
			{
				return;
			}
			
			_towerClearList[towerId] = 0;
			resetTowerTime = TimeManager.serverTime;
		}
	}
}

/*
 * Rolls drop contents, spawns pooled drop items keyed by GameObject name and removes them when
 * picked up. spawnDropItem registers each item with doTake as its pickup callback. doTake credits
 * the player, then despawns the item back to the pool for its drop code.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Pelteto {
	public class DropItemManager : MonoSingleton<DropItemManager>
	{
		Dictionary<string, DropItem> _spawnedDropItems = new Dictionary<string, DropItem>();

		public void spawnDropItem(DropItem dropItem, DropItemInfo dropItemInfo, BaseEntity owner) {

			dropItem.dropped( dropItemInfo, owner, doTake );
			// Dictionary.Add throws if this name is already registered, so a live item's name must
			// be unique.
			_spawnedDropItems.Add(dropItem.name, dropItem);
		}

		public DropItemInfo getDropItemInfo(BreakableEntityDropInfo dropInfo) {

			// Returns null when the rate roll misses.
			if(!RandomUtil.isHit(dropInfo.rate)) {
				return null;
			}

			// Whole seconds since the level loaded, so 12.7 becomes 12.
			int now = (int)Time.timeSinceLevelLoad;
			var dropItemInfo = new DropItemInfo(dropInfo.dropItemCode, dropInfo.getRandomItemCount(), now );
			return dropItemInfo;
		}

		public List<DropItemInfo> getDropItemInfos(BreakableEntityDropInfo dropInfo) {
			var list = new List<DropItemInfo>();

			// There is no rate roll here. A count of zero or less gives an empty list, and every
			// entry shares one timestamp.
			int random = dropInfo.getRandomDropCount();
			int now = (int)Time.timeSinceLevelLoad;
			for(int i = 0; i < random; ++i) {
				list.Add( new DropItemInfo(dropInfo.dropItemCode, dropInfo.getRandomItemCount(), now) );
			}
			return list;
		}

		public DropItem acquireDropItem(DropItemInfo dropItemInfo) {
			ObjectPool pool = ObjectPoolManager.getPool( dropItemInfo.dropItemCode );
			return pool.acquire<DropItem>();
		}

		void despawnDropItem(DropItem dropItem) {

			_spawnedDropItems.Remove( dropItem.name );
			ObjectPool pool = ObjectPoolManager.getPool( dropItem.dropItemInfo.dropItemCode );
			pool.release(dropItem.gameObject);
		}

		DropItem getDropItem(string itemName) {
			if(!_spawnedDropItems.ContainsKey( itemName ) ) {
				return null;
			}
			return _spawnedDropItems[itemName];
		}

		private string generateGuid() {
			return Guid.NewGuid().ToString();
		}

		/// <summary>
		/// Order matters: the item is marked taken and the player credited before despawn releases
		/// the object to the pool.
		/// </summary>
		void doTake(DropItem dropItem, Player player) {
			if(null == dropItem || null == player) {
				return;
			}

			dropItem.taken();
			player.dropItemTaken(dropItem.dropItemInfo, dropItem.dropItemTemplate);
			despawnDropItem(dropItem);
		}

	}	
}

/*
 * Defers activation of breakable objects until the local player gets close. After the level config
 * loads, every BreakableEntity under the BreakableObject root is deactivated and held in a set. A
 * second coroutine then polls every 0.5 seconds and activates at most one held entity within its
 * XZ sensing range. Activation loads its template, subscribes doBreak, and registers it with
 * PlayManager. When an entity breaks, its drops are computed and it is despawned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Pelteto {
public class BreakableEntityManager : MonoSingleton<BreakableEntityManager> {
		/// <summary>
		/// Entities still waiting to be activated. Each one is removed on activation, so it is
		/// initialized and subscribed only once.
		/// </summary>
		private HashSet<BreakableEntity> _deactiveEntities = new HashSet<BreakableEntity>();

        void Start()
        {
				StartCoroutine(doWaitAndInit());
        }

		private void doBreak(BreakableEntity entity, BaseEntity breaker)
		{
				// Break events from entities that report canBreak() false are ignored.
				if (entity.canBreak() == false)
						return;
						
				var dropItemInfos = MonoSingleton<DropItemManager>.instance.getDropItemInfos(entity.dropItemInfo);
				entity.breakNow(dropItemInfos, breaker);

				MonoSingleton<PlayManager>.instance.despawn(entity);
		}
		
		private void initializeEntity(BreakableEntity breakableEntity)
		{
				breakableEntity.gameObject.SetActive(true);
		
				var code = (DataCode.Value)breakableEntity.breakableEntityCode;
				var template = BreakableEntityTable.instance.getTemplate(code);

				breakableEntity.initialize(template);			
				breakableEntity.eventBreak += doBreak;		
				MonoSingleton<PlayManager>.instance.addNamedEntity(breakableEntity);
		}

		private IEnumerator doWaitAndInit()
		{
				while (MonoSingleton<LevelConfigManager>.instance.isLevelConfigLoaded == false)
				{
						yield return null;
				}
		
				var breakableObjectRoot = MonoSingleton<LevelConfigManager>.instance.getConfigRoot(ConfigList.BreakableObject);

				for (int i = 0, count = breakableObjectRoot.childCount; i < count; ++i)
				{
						var breakableObject = breakableObjectRoot.GetChild(i);
						var breakableEntity = breakableObject.GetComponent<BreakableEntity>();

						if (breakableEntity == null)
								continue;

						_deactiveEntities.Add(breakableEntity);
						breakableEntity.gameObject.SetActive(false);
				}
				
				StartCoroutine(doWatchLocalPlayer());
		}
		
		private IEnumerator doWatchLocalPlayer()
		{
				var waiting = new WaitForSeconds(0.5f);
		
				var playManager = MonoSingleton<PlayManager>.instance;
				while (playManager.localPlayer == null)
						yield return waiting;

				var localPlayerT = playManager.localPlayer.cachedTransform; 
		
				while (_deactiveEntities.Count > 0)
				{
						// Ends the loop if the player's transform has been destroyed; entities not
						// yet activated then stay inactive.
						if (localPlayerT == null)
								break;
						
						var entities = _deactiveEntities.GetEnumerator();
						while (entities.MoveNext())
						{
								var entity = entities.Current;

								var distSq = Vector.getSqrDistanceXZ(entity.cachedTransform, localPlayerT);
								// Squared distances avoid a square root. For example, with
								// sensingDistance 10 the limit is 100, and an XZ offset of (6, 8)
								// gives 100, so the entity activates.
								var sensingDistanceSq = entity.sensingDistance * entity.sensingDistance;
								if (distSq <= sensingDistanceSq)
								{
										initializeEntity(entity);
										_deactiveEntities.Remove(entity);
										// Leaving the loop is required because removing from the
										// HashSet invalidates the enumerator. It also limits
										// activation to one entity per 0.5 second tick.
										break;
								}
						}
				
						yield return waiting;
				}
		}
}
}

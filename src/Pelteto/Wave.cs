/*
 * Spawns pooled Npc entities at the wave's child transforms and tracks them to tell when the wave
 * is finished. initialize resets the wave. When launchOnInitialize is set, it also starts a
 * coroutine that waits, frame by frame, until every SpawnInfo has a pool and then calls launch.
 * launch goes through launched first, which registers the wave with WaveManager and notifies the
 * callback, and only then spawns.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A group of monsters of a stage. When launched it spawns each SpawnInfo's entities at its
    /// child points in turn; it is completed once every one of them is dead.
    /// </summary>
    public class Wave : MonoBehaviour
    {
        /// <summary>
        /// Told once, when the wave is first marked launched, before any of its entities spawn.
        /// </summary>
        public interface ICallback
        {
            void waveLaunched(Wave wave);
        }

        public List<SpawnInfo> spawnInfos = new List<SpawnInfo>();
        public bool isLastWave;
        public bool launchOnInitialize;

        ICallback _callback;
        List<BaseEntity> _spawnedEntities = new List<BaseEntity>();
        int _spawnPointIndex;

        public int groupIndex { get; set; }
        public bool isLaunched { get; private set; }

        public bool isCompleted
        {
            get
            {
                // An unlaunched wave is never complete, even when nothing has been spawned yet.
                if (!isLaunched)
                {
                    return false;
                }
                for (int i = 0, count = _spawnedEntities.Count; i < count; ++i)
                {
                    BaseEntity entity = _spawnedEntities[i];
                    // Null entries, entities no longer spawned and dead ones all count as
                    // finished. If every spawn found no pool, the list is empty and the wave is
                    // complete as soon as it launches.
                    if (entity != null && entity.isSpawned() && !entity.isDead())
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void setCallback(ICallback callback)
        {
            _callback = callback;
        }

        public void initialize()
        {
            isLaunched = false;
            // Without this, entities from an earlier launch would still be counted by isCompleted.
            _spawnedEntities.Clear();
            _spawnPointIndex = 0;
            if (launchOnInitialize)
            {
                StartCoroutine(launchWhenPooled());
            }
        }

        // The entity pools are filled over frames after the waves are initialized.
        System.Collections.IEnumerator launchWhenPooled()
        {
            while (spawnInfos.Exists(info => ObjectPoolManager.getPool(info.asDataCode) == null))
            {
                yield return null;
            }
            launch();
        }

        /// <summary>
        /// Spawns the whole wave once; a second launch does nothing.
        /// </summary>
        public void launch()
        {
            if (isLaunched)
            {
                return;
            }
            // This also sets isLaunched. If launched was already called directly, the guard above
            // returns first and nothing is spawned.
            launched();
            for (int i = 0, count = spawnInfos.Count; i < count; ++i)
            {
                SpawnInfo spawnInfo = spawnInfos[i];
                for (int n = 0; n < spawnInfo.entityCount; ++n)
                {
                    Transform point = nextSpawnPoint();
                    // A spawn point is used up even when entitySpawned finds no pool and returns
                    // null.
                    entitySpawned(spawnInfo, point.position, point.rotation);
                }
            }
        }

        public void launched()
        {
            if (isLaunched)
            {
                return;
            }
            isLaunched = true;
            WaveManager.instance.addWaveGroup(this);
            if (_callback != null)
            {
                _callback.waveLaunched(this);
            }
        }

        /// <summary>
        /// One entity of spawnInfo from its pool; null when it has no pool.
        /// </summary>
        public BaseEntity entitySpawned(SpawnInfo spawnInfo, Vector3 spawnPosition, Quaternion spawnRotation)
        {
            ObjectPool pool = ObjectPoolManager.getPool(spawnInfo.asDataCode);
            if (pool == null)
            {
                return null;
            }
            Npc npc = pool.acquire<Npc>();
            npc.initialize(spawnInfo.asDataCode, spawnInfo.entityLevel, spawnInfo.entityType, null);
            npc.setPosition(spawnPosition);
            npc.setRotation(spawnRotation);
            npc.spawned();
            PlayManager.instance.addNamedEntity(npc);
            _spawnedEntities.Add(npc);
            return npc;
        }

        Transform nextSpawnPoint()
        {
            if (transform.childCount == 0)
            {
                return transform;
            }
            // Points cycle through the children in order. With 3 children, the fifth spawn (index
            // 4) takes child 1. With no children, every entity uses the wave's own transform and
            // the index stays put.
            Transform point = transform.GetChild(_spawnPointIndex % transform.childCount);
            ++_spawnPointIndex;
            return point;
        }
    }
}

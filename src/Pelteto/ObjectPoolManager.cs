/*
 * Holds named ObjectPool instances in one dictionary and creates them on demand by loading a
 * prefab through ResourceManager according to an asset type. The static getters create missing
 * pools with one preloaded copy and a chunk of one, while getPool only looks up. In a play
 * session, Start also builds pools for the AssetTable entries over successive frames. clear
 * destroys every pooled copy and forgets the pools; collect destroys only idle copies and then
 * unloads unused assets.
 */
namespace Pelteto
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    public class ObjectPoolManager : MonoSingleton<ObjectPoolManager>
    {
        const int defaultChunkSize = 1;
        Transform _transform;
        /// <summary>
        /// Keyed by pool name: the asset name or, for entity pools, the data code's ToString text,
        /// which getPool(DataCode.Value) also uses.
        /// </summary>
        Dictionary<string, ObjectPool> _pools = new Dictionary<string, ObjectPool>(10);
        bool _assetPoolsCreated;

        public override void Init()
        {
            _transform = transform;
            Unity.setHierarchyCapacity(_transform, 1024);
        }

        void Start()
        {
            // Any exception from this preallocation is ignored, so setup continues even if it
            // fails.
            try
            {
                EchoFXEvent.PoolAlloc(32, true);
            }
            catch (System.Exception)
            {
            }

            if (MonoSingleton<PlayManager>.hasInstance())
            {
                StartCoroutine(createAssetPools());
            }
        }

        public static ObjectPool getParticlePool(string poolName)
        {
            return MonoSingleton<ObjectPoolManager>.instance.getOrCreatePool(AssetType.Particle, poolName, defaultChunkSize, defaultChunkSize);
        }

        public static ObjectPool getEquipParticlePool(string poolName)
        {
            return MonoSingleton<ObjectPoolManager>.instance.getOrCreatePool(AssetType.EquipParticle, poolName, defaultChunkSize, defaultChunkSize);
        }

        public static ObjectPool getCinemaParticlePool(string poolName)
        {
            return MonoSingleton<ObjectPoolManager>.instance.getOrCreatePool(AssetType.CinemaParticle, poolName, defaultChunkSize, defaultChunkSize);
        }

        public static ObjectPool getProjectilePool(string poolName)
        {
            return MonoSingleton<ObjectPoolManager>.instance.getOrCreatePool(AssetType.Projectile, poolName, defaultChunkSize, defaultChunkSize);
        }

        public static ObjectPool getNpcPool(string poolName)
        {
            return MonoSingleton<ObjectPoolManager>.instance.getOrCreatePool(AssetType.Npc, poolName, defaultChunkSize, defaultChunkSize);
        }

        public static ObjectPool getEmptyObjectPool(string poolName)
        {
            return MonoSingleton<ObjectPoolManager>.instance.getOrCreatePool(AssetType.EmptyObject, poolName, defaultChunkSize, defaultChunkSize);
        }

        public static ObjectPool getPool(DataCode.Value dataCode)
        {
            return MonoSingleton<ObjectPoolManager>.instance.getPool(dataCode.ToString());
        }

        public static ObjectPool getFishPool(string poolName)
        {
            return MonoSingleton<ObjectPoolManager>.instance.getOrCreatePool(AssetType.Fish, poolName, defaultChunkSize, defaultChunkSize);
        }

        /// <summary>
        /// An existing pool is returned as is, whatever asset type it was built from, and the
        /// preload and chunk arguments are then ignored. When no prefab loads, null is returned and
        /// nothing is cached, so later calls retry the load.
        /// </summary>
        public ObjectPool getOrCreatePool(AssetType assetType, string poolName, int preloadAmount = 1, int chunkSize = 1)
        {
            ObjectPool pool = null;
            if (!_pools.TryGetValue(poolName, out pool))
            {
                GameObject prefab = loadAssetPrefab(assetType, poolName);
                if (prefab == null)
                {
                    return null;
                }
                pool = createPool(poolName, prefab, preloadAmount, chunkSize);
            }
            return pool;
        }

        public ObjectPool getPool(string poolName)
        {
            ObjectPool pool = null;
            if (_pools.TryGetValue(poolName, out pool))
            {
                return pool;
            }
            return null;
        }

        /// <summary>
        /// Returns true if a pool with the code's name already exists or was just made. Returns
        /// false for entity types other than NPC, summonee and drop item, or when the prefab does
        /// not load.
        /// </summary>
        public bool createEntityPool(EntityType.Value entityType, DataCode.Value entityCode, int preloadAmount = 1, int chunkSize = 1)
        {
            string NAME = entityCode.ToString();
            if (hasPool(NAME))
            {
                return true;
            }

            GameObject prefab = null;
            if (EntityType.isNpc(entityType) || EntityType.isSummonee(entityType))
            {
                prefab = MonoSingleton<ResourceManager>.instance.loadNpcPrefab(entityCode, true);
            }
            else if (entityType == EntityType.Value.DropItem)
            {
                prefab = MonoSingleton<ResourceManager>.instance.loadDropItemPrefab(entityCode);
            }
            else
            {
                return false;
            }

            if (prefab == null)
            {
                return false;
            }

            createPool(NAME, prefab, preloadAmount, chunkSize);

            return true;
        }

        public void clear()
        {
            var enumerator = _pools.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ObjectPool pool = enumerator.Current.Value;
                pool.clear();
            }
            _pools.Clear();
        }

        public void collect()
        {
            // The waiting indicator stays up until ResourceManager invokes the unload callback.
            GuiWaiting gui = MonoSingleton<WaitingController>.instance.show(GuiWaiting.TextType.waiting, false);
            var enumerator = _pools.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ObjectPool pool = enumerator.Current.Value;
                pool.collect();
            }

            MonoSingleton<ResourceManager>.instance.unloadUnusedAssets(() =>
            {
                gui.hide();
                Destroy(gui);
            });
        }

        public bool hasPool(string poolName)
        {
            return _pools.ContainsKey(poolName);
        }

        GameObject loadAssetPrefab(AssetType assetType, string poolName)
        {
            if (AssetType.Particle == assetType)
            {
                return MonoSingleton<ResourceManager>.instance.loadParticlePrefab(poolName);
            }
            else if (AssetType.Projectile == assetType)
            {
                return MonoSingleton<ResourceManager>.instance.loadProjectilePrefab(poolName);

            }
            else if (AssetType.Npc == assetType)
            {
                // Npc pool names must be decimal numbers, since Convert.ToUInt32 throws for other
                // text.
                DataCode.Value dataCode = (DataCode.Value)(System.Convert.ToUInt32(poolName));
                return MonoSingleton<ResourceManager>.instance.loadNpcPrefab(dataCode, true);
            }
            else if (AssetType.EquipParticle == assetType)
            {
                return MonoSingleton<ResourceManager>.instance.loadEquipParticlePrefab(poolName);
            }
            else if (AssetType.CinemaParticle == assetType)
            {
                return MonoSingleton<ResourceManager>.instance.loadCinemaParticlePrefab(poolName);
            }
            else if (AssetType.Fish == assetType)
            {
                return MonoSingleton<ResourceManager>.instance.loadFishing(poolName);
            }
            else if (AssetType.EmptyObject == assetType)
            {
                // The template is a new empty GameObject left in the scene, and pooled copies are
                // instantiated from it.
                return new GameObject { name = poolName };
            }
            // Unhandled asset types yield null, so getOrCreatePool returns null for them.
            return null;
        }

        IEnumerator createAssetPools()
        {
            // A finished pass is not repeated. If the coroutine stops midway the flag stays false,
            // and a later run starts over, skipping names that already have pools.
            if (_assetPoolsCreated)
            {
                yield break;
            }

            var templates = AssetTable.instance.templates.GetEnumerator();
            while (templates.MoveNext())
            {
                AssetTemplate tpl = templates.Current;

                string poolName = tpl.assetName;
                if (!hasPool(poolName))
                {
                    GameObject prefab = loadAssetPrefab(tpl.assetType, poolName);
                    if (prefab != null)
                    {
                        createPool(poolName, prefab, tpl.entry.preload_amount, tpl.entry.chunk_size);
                    }
                }

                // Waits one frame per template, including skipped ones, so the loading is spread
                // over frames.
                yield return null;
            }
            _assetPoolsCreated = true;
        }

        ObjectPool createPool(string poolName, GameObject prefab, int preloadAmount, int chunkSize)
        {
            // Every pool gets this manager's transform as its parent argument.
            ObjectPool pool = new ObjectPool(prefab, preloadAmount, chunkSize, _transform);
            addPool(poolName, pool);
            return pool;
        }

        void addPool(string poolName, ObjectPool pool)
        {
            // Dictionary.Add throws on a duplicate name, so callers check for an existing pool
            // first.
            _pools.Add(poolName, pool);
        }

    }
}

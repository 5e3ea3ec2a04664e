/*
 * Collects the level's Wave components into a static name-keyed table, preloads entity pools for
 * them and forwards launch and spawn notices to each wave by name. initialize starts a coroutine
 * that fills the table from the children of the waves config root, then waits until PlayManager
 * exists and is initialized. After that it starts pool preloading, lets the current game mode
 * apply its table to the waves and initializes every wave. Waves passed to addWaveGroup get group
 * numbers starting at 1 in launch order, and isAllKilled uses these numbers to check completion up
 * to a given group.
 */
using UnityEngine;
using Pelteto.Protocol;

using System.Collections.Generic;


namespace Pelteto
{
	public class WaveManager: MonoSingleton<WaveManager>, Wave.ICallback
	{
		/// <summary>
		/// Static, so the table outlives any one manager instance; doInitialize clears it before
		/// refilling it.
		/// </summary>
		public static readonly Dictionary<string, Wave> waves = new Dictionary<string, Wave>();

		public Dictionary<string, Wave> dicWave { get { return waves; } }

		public Wave currentWave{ get; private set;}

		private List<Wave> _launchedWaves = new List<Wave>();

		public static Wave addWave(GameObject goWave)
		{
			// Names must be unique. A second object with a name already in the table, or an object
			// without a Wave component, returns null and is not added.
			if (waves.ContainsKey(goWave.name))
				return null;
			
			Wave wave = goWave.GetComponent<Wave>();
			if (wave == null) {
				return null;
			}
			
			waves.Add(goWave.name, wave);

			return wave;
		}

		public void initialize()
		{
			StartCoroutine(doInitialize());
		}

		public void addWaveGroup(Wave wave)
		{
			_launchedWaves.Add(wave);
			// The group index is the list count after adding, so the first launched wave gets 1,
			// the next 2, and so on.
			wave.groupIndex = _launchedWaves.Count;
		}

		public void waveLaunched(string waveName)
		{
			var wave = getWave(waveName);
			if (wave != null) {
				wave.launched();
			}
		}

		public BaseEntity entitySpawned(string waveName, SpawnInfo spawnInfo, Vector3 spawnPosition, Quaternion spawnRotation)
		{
			var wave = getWave(waveName);
			if (wave != null) {
				return wave.entitySpawned(spawnInfo, spawnPosition, spawnRotation);
			}
			return null;
		}

		public Wave getLastWave()
		{
			var iter = waves.GetEnumerator();
			while (iter.MoveNext()) {
				var wave = iter.Current.Value;
				if (wave.isLastWave) {
					return wave;
				}
			}

			return null;
		}

		public Wave getWaveWithTag(string tag)
		{
			var iter = waves.GetEnumerator();
			while (iter.MoveNext()) {
				var wave = iter.Current.Value;
				if (wave.gameObject.CompareTag(tag)) {
					return wave;
				}
			}
			return null;
		}

		/// <summary>
		/// Walks waves in launch order and stops at the first one with a larger group index. It
		/// returns false if any wave up to groupIndex is not completed. Example: with groups 1, 2
		/// and 3 where only group 3 is unfinished, groupIndex 2 gives true. With no launched waves
		/// the result is true.
		/// </summary>
		public bool isAllKilled(int groupIndex)
		{
			var count = _launchedWaves.Count;
			for (var i = 0; i < count; ++i) {
				var wave = _launchedWaves[i];
				if (wave.groupIndex > groupIndex) {
					break;
				}

				if (!wave.isCompleted) {
					return false;
				}
			}
			return true;
		}

		System.Collections.IEnumerator doInitialize()
		{
			waves.Clear();

			var wavesRoot = LevelConfigManager.instance.getConfigRoot(ConfigList.Waves);
			for (int i = 0, count = wavesRoot.childCount; i < count; ++i) {
				Transform waveTransform = wavesRoot.GetChild(i);
				Wave wave = addWave(waveTransform.gameObject);

				if (wave != null) {
					wave.setCallback(this);
				}				
			}

			while (!PlayManager.hasInstance() || !PlayManager.instance.isInitialized) {
				yield return null;
			}

			// Pool preloading runs as its own coroutine, so the waves below are initialized
			// without waiting for it to finish.
			StartCoroutine(initObjectPool());

			PlayManager.instance.currentGameMode.setWaveWithTable();
			
			var iter = waves.GetEnumerator();
			while (iter.MoveNext()) {
				Wave wave = iter.Current.Value;
				wave.initialize();
			}
		}

		System.Collections.IEnumerator initObjectPool()
		{
			var spawnInfos = new List<SpawnInfo>(waves.Count * 3);

			var iter = waves.GetEnumerator();
			while (iter.MoveNext()) {
				Wave wave = iter.Current.Value;

				if (!wave.gameObject.activeInHierarchy) {
					continue;
				}

				for (var i = 0; i < wave.spawnInfos.Count; ++i) {
					var spawnInfo = wave.spawnInfos[i];
					// Spawn infos from active waves that share entity type, code and level are
					// merged into one copy whose count is the sum, so each distinct entity gets
					// one pool. Copies are stored, so the waves' own SpawnInfo counts stay
					// unchanged.
					var cachedSpawnInfo = spawnInfos.Find((si) => si.entityType == spawnInfo.entityType && si.entityCode == spawnInfo.entityCode && si.entityLevel == spawnInfo.entityLevel);
					if (cachedSpawnInfo != null) {
						cachedSpawnInfo.entityCount += spawnInfo.entityCount;
					} else {
						spawnInfos.Add(new SpawnInfo(spawnInfo));
					}
				}
			}

			yield return null;

			for (int i = 0; i < spawnInfos.Count; ++i) {
				SpawnInfo spawnInfo = spawnInfos[i];

				var preloadAmount = 1;
				
				// Each pool preloads one entity and gets chunk size 2 when the merged count is
				// above 3, else 1. A count of 4 gives 2; a count of 3 gives 1.
				var chunkSize = (spawnInfo.entityCount > 3)? 2 : 1;

				ObjectPoolManager.instance.createEntityPool(spawnInfo.entityType, spawnInfo.asDataCode, preloadAmount, chunkSize);
								
				// Yields one frame after each pool and after each sound load to spread the loading
				// over several frames.
				yield return null;

				if (!SceneManager.instance.isTutorial) {
					ResourceManager.instance.loadSfx(spawnInfo.asDataCode);

					yield return null;
				}
			}
		}

		Wave getWave(string waveName)
		{
			Wave wave = null;
			waves.TryGetValue(waveName, out wave);

			return wave;
		}

		/// <summary>
		/// The Wave.ICallback entry point: the wave reporting its launch becomes currentWave. The
		/// string overload above goes the other way and tells the named wave that it launched.
		/// </summary>
		public virtual void waveLaunched(Wave wave)
		{
			currentWave = wave;
		}
	}
}

/*
 * Sets up a level once its manager initializes. The coroutine loads all data tables and, in play
 * mode, waits for PlayManager to exist. It then finds the tagged level config root, or loads it
 * from the current scene template. Only after that does it initialize the waypoint manager and
 * then the wave manager.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pelteto
{
public class LevelConfigManager : MonoSingleton<LevelConfigManager>
{

	public List<GameObject> useWaypointPrefabList = new List<GameObject>();
	public bool isLevelConfigLoaded { get; private set; }

	private const string wayPointName = "WayPoint";

	private static GameObject _configRoot;

	public override void Init () 
	{
		StartCoroutine(initialize());
	}

	public System.Collections.IEnumerator initialize () 
	{

		Singleton<DataTableLoader>.instance.loadAll();

		if (Application.isPlaying) 
		{
			while (!MonoSingleton<PlayManager>.hasInstance())
			{
				yield return null;
			}
		}

		if (checkLevelConfigLoaded ()) {
			isLevelConfigLoaded = true;
		} 
		else 
		{
			loadLevelConfig ();

			// Searches for the tag again after loading, so a failed load leaves
			// isLevelConfigLoaded false.
			isLevelConfigLoaded = checkLevelConfigLoaded ();
		}

		MonoSingleton<WayPointManager>.instance.initialize();
		MonoSingleton<WaveManager>.instance.initialize();
	}

	/// <summary>
	/// Finds the child named after the config type under the root that the last tag search stored.
	/// </summary>
	public Transform getConfigRoot (ConfigList configType)
	{
		return _configRoot.transform.FindChild (configType.ToString());
	}

	private bool checkLevelConfigLoaded () 
	{
		_configRoot = GameObject.FindWithTag("Level_Config");
		return _configRoot != null;
	}

	private void loadLevelConfig () 
	{
		MonoSingleton<ResourceManager>.instance.loadLevelConfig(MonoSingleton<SceneManager>.instance.currentSceneTemplate.entry.level_config);
		return;
	}


}
}

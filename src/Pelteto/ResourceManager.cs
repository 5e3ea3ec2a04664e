/*
 * Loads and caches game assets (prefabs, textures, atlases, animator controllers, sound objects
 * and text tables) and later releases them. Every load goes through loadAsset. It builds a folder
 * path and a bundle name, tries AssetUpdater when asset bundles are usable, and otherwise falls
 * back to Resources. Each successful bundle load raises a per-bundle count, and unloadAssetBundles
 * or unloadAssetBundlesWhenAfterPlay later replay that count as unload calls. Public loaders keep
 * per-kind dictionaries so an asset is fetched once; collectCaches drops those references, and
 * unloadUnusedAssets runs at most one coroutine at a time to free unreferenced memory.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using System.IO;
using System.Text;

using Lnk;

namespace Pelteto {
/// <summary>
/// Singleton whose Init keeps it alive across scene loads, so its caches and bundle counts persist
/// until cleared; the static loadAsset reaches this instance through ResourceManager.instance to
/// record counts.
/// </summary>
public class ResourceManager : MonoSingleton<ResourceManager> {
    // bundle names
    public const string breakableBundleName = "breakables/common";
    public const string particleFxBundleName = "particles/fx";
    private const string dataTableBundleName = "tables/datatable";
    /// <summary>
    /// Prefix only: getL10nTableAsset appends the language code, so "en" gives the bundle
    /// "tables/l10n/en".
    /// </summary>
    private const string l10nTableBundlePrefix = "tables/l10n/";	// add language
    /// <summary>
    /// Also a prefix; getProhibitedTableAsset appends the language code to form the bundle name.
    /// </summary>
    private const string prohibitedBundleName = "tables/prohibited/";   // add language
    public const string projectileBundleName = "projectiles/common";
    private const string equipParticleFxBundleName = "particles/equip";
    private const string cinemaParticleFxBundleName = "particles/cinema";
    private const string dailyDungeonParticleFxBundleName = "particles/dailydungeon";
    private const string dropItemBundleName = "droppables/common";
    private const string guiBundleName = "guis/common";
    private const string tutorialBundleName = "tutorial/common";
    private const string textureBundleName = "textures/common";
    private const string talkTextureBundleName = "textures_talk/common";
    private const string dialogBgTextureBundleName = "textures_dialog_bg/common";
    private const string salesPopupBgTextureBundleName = "textures_salespopup_bg/common";
    private const string expeditionTextureBundleName = "textures/expedition";
    private const string fiveTowerTextureBundleName = "textures/five_towers";
    private const string raidTextureBundleName = "textures/raid";
    private const string tutorialTextureBundleName = "textures/tutorial";
    private const string loadingTipTextureBundleName = "textures_tip/common";
    private const string worldMapBGTextureBundleName = "textures_worldmap_bg/common";
    private const string squareNpcBundleName = "npcs_square/common";
    private const string animatorBundleName = "players/animator";
    private const string rodBundleName = "fishing/rods";
    private const string fishBundleName = "fishing/fishes";
    private const string critterBundleName = "critters/common";
    private const string transformationBundleName = "transformations/common";
    private const string cardsBundleName = "cards/common";
    private const string shopTextureBundleName = "textures/shop";
    
    // folder names
    public const string playerFolder = "players/";
    /// <summary>
    /// getNpcAssetFolder picks npcFolder, bossNpcFolder or petFolder from an NPC asset name's
    /// one-letter prefix.
    /// </summary>
    public const string npcFolder = "npcs/";
    public const string bossNpcFolder = "npcs_boss/";
    public const string petFolder = "pets/";
    public const string breakableFolder = "breakables/";
    public const string equipFolder = "equips/";
    public const string particleFolder = "particles/";
    /// <summary>
    /// Used both as the Resources folder and as the bundle-name prefix for particle assets whose
    /// name contains '@' after the first character.
    /// </summary>
    public const string particleCharFolder = "particles_char/";
    private const string tableFolder = "tables/";
    private const string l10nFolder = "l10n/";
    private const string prohibitedFolder = "prohibited/"; // add language
    private const string transformationFolder = "transformations/";
	private const string squareNpcFolder = "npcs_square/";
    private const string critterFolder = "critters/";
    private const string fishingFolder = "fishing/";
    private const string costumeFolder = "costumes/";
    private const string projectileFolder = "projectiles/";
	private const string equipParticleFolder = "particles/equip/";
    private const string cinemaParticleFolder = "particles/cinema/";
    private const string dailyDungeonParticleFolder = "particles/dailydungeon/";
    private const string dropItemFolder = "droppables/";
    private const string textureFolder = "textures/";
    public const string sfxPlayersFolder = "sfx_players/";
    private const string sfxNpcsFolder = "sfx_npcs/";
    private const string guiFolder = "guis/";
    private const string talkTextureFolder = "textures_talk/";
    private const string dialogBGTextureFolder = "textures_dialog_bg/";
    private const string salesPopupBGTextureFolder = "textures_salespopup_bg/";
    private const string expeditionFolder = "expedition/";
    private const string raidBGFolder = "Raid_BG/";
    private const string fiveTowerFolder = "five_towers/";
    private const string tutorialFolder = "tutorial/";
    private const string loadingTipTextureFolder = "textures_tip/";
    private const string worldMapBGTextureFolder = "textures_worldmap_bg/";
    private const string atlasesFolder = "atlases/";
    private const string animatorsFolder = "animators/";
    private const string levelConfigFolder = "level_configs/";
    /// <summary>
    /// These dialog voice folders are appended to AppSettings.instance.extraBundleNamePrefix by
    /// loadDialogVoice, which chooses one by groupId range.
    /// </summary>
    private const string dialogsDameldFolder = "sfx_dialogs_dameld/";
    private const string dialogsNacriemaFolder = "sfx_dialogs_nacriema/";
    private const string dialogsGodomeFolder = "sfx_dialogs_godome/";
    private const string dialogsSorundAFolder = "sfx_dialogs_sorund_a/";
    private const string dialogsSorundBFolder = "sfx_dialogs_sorund_b/";
    private const string dialogsRerinopeFolder = "sfx_dialogs_rerinope/";
    private const string dialogsTutorialFolder = "sfx_dialogs_tutorial/";
    private const string cardsTextureFolder = "cards/";
    private const string shopTextureFolder = "shop/";

    // ResourceManager caches
    private Dictionary<string, GameObject> _transformationPrefabs = new Dictionary<string, GameObject>(5);
    /// <summary>
    /// Keyed by player code; the same dictionary is checked by hasPrefab, so an entry here also
    /// decides how unloadEntity treats a player's materials.
    /// </summary>
    private Dictionary<DataCode.Value, GameObject> _playerPrefabs = new Dictionary<DataCode.Value, GameObject>(20, new DataCodeComparer());
    private Dictionary<DataCode.Value, GameObject> _npcPrefabs = new Dictionary<DataCode.Value, GameObject>(30, new DataCodeComparer());
    /// <summary>
    /// Only preloadAnimatorController adds entries here, and collectCaches does not clear it;
    /// loadAnimatorController reads from it but never adds to it.
    /// </summary>
    private Dictionary<string, RuntimeAnimatorController> _animatorControllers = new Dictionary<string, RuntimeAnimatorController>(10);
    private Dictionary<string, GameObject> _squareNpcPrefabs = new Dictionary<string, GameObject>(10);
    private Dictionary<string, GameObject> _critterPrefabs = new Dictionary<string, GameObject>(5);
    private Dictionary<DataCode.Value, GameObject> _equipPrefabs = new Dictionary<DataCode.Value, GameObject>(10, new DataCodeComparer());
    private Dictionary<string, GameObject> _fishingPrefabs = new Dictionary<string, GameObject>();
    /// <summary>
    /// A failed load is stored as null, so later requests for the same code return null without
    /// trying again until collectCaches runs.
    /// </summary>
    private Dictionary<DataCode.Value, GameObject> _breakableEntityPrefabs = new Dictionary<DataCode.Value, GameObject>(5, new DataCodeComparer());
    private Dictionary<string, GameObject> _guiPrefabs = new Dictionary<string, GameObject>(10);
    private Dictionary<DataCode.Value, Texture> _textures = new Dictionary<DataCode.Value, Texture>(10, new DataCodeComparer());
    private Dictionary<string, Texture> _loadingTipTextures = new Dictionary<string, Texture>(5);
    private Dictionary<string, Texture> _worldmapBgTextures = new Dictionary<string, Texture>(5);
    /// <summary>
    /// Shared by expedition, raid, tower, tutorial and shop textures and keyed by asset name alone,
    /// so one name requested through two of those loaders yields whichever texture was cached
    /// first.
    /// </summary>
    private Dictionary<string, Texture> _subFolderTextures = new Dictionary<string, Texture>(5);
    private Dictionary<string, Texture> _talkTextures = new Dictionary<string, Texture>(5);
    private Dictionary<string, Texture> _dialogBgTextures = new Dictionary<string, Texture>(5);
    private Dictionary<string, Texture> _salesPopupBgTextures = new Dictionary<string, Texture>(5);
    private Dictionary<string, Sprite> _dialogSprites = new Dictionary<string, Sprite>(5);
    private Dictionary<string, UIAtlas> _atlases = new Dictionary<string, UIAtlas>(5);

    /// <summary>
    /// Holds instantiated sound objects rather than prefabs, so each asset name maps to one live
    /// scene object.
    /// </summary>
    private Dictionary<string, GameObject> _sfxs = new Dictionary<string, GameObject>(5);

    private Dictionary<string, Texture> _cardIconTextures = new Dictionary<string, Texture>(12);

    /// <summary>
    /// Bundle name to the number of successful asset loads from it; unloadAssetBundles issues one
    /// unload per counted load.
    /// </summary>
    private Dictionary<string, int> _loadedAssetBundles = new Dictionary<string, int>();
    /// <summary>
    /// Same counting, but only for loads flagged unloadAfterPlay; unloadAssetBundles leaves these
    /// bundles alone.
    /// </summary>
    private Dictionary<string, int> _sfxUnloadAfterPlay = new Dictionary<string, int>();

    /// <summary>
    /// Non-null while doUnloadUnusedAssets is running, which keeps a second pass from starting.
    /// </summary>
    private Coroutine _unloadCoroutine = null;

    /// <summary>
    /// Gathers the atlas materials used by sprites in the scene and unloads their main textures in
    /// one call.
    /// </summary>
    public static void unloadNguiAtlases() {
        HashSet<Material> materials = ResourceManager.getNguiAtlasMaterials();
        ResourceManager.unloadNguiAtlasMaterials(materials);
    }

    public static HashSet<Material> getNguiAtlasMaterials() {
        // FindObjectsOfType returns only active objects, so sprites on inactive objects contribute
        // no material.
        UISprite[] sprites = GameObject.FindObjectsOfType<UISprite>();
        // Returns null rather than an empty set when no sprite is found; unloadNguiAtlasMaterials
        // accepts that null as "nothing to do".
        if (sprites.Length <= 0) {
            return null;
        }

        // A HashSet keeps each material once even when many sprites share one atlas.
        HashSet<Material> materials = new HashSet<Material>();
        for (int i = 0, imax = sprites.Length; i < imax; i++) {
            UISprite sprite = sprites[i];
            if (sprite.atlas != null) {
                Material material = sprite.atlas.spriteMaterial;
                if (material != null) {
                    materials.Add(material);
                }
            }
        }
        return materials;
    }

    public static HashSet<Font> getTruetypeFonts() {
        UIRoot uiRoot = GameObject.FindObjectOfType<UIRoot>();
        // Passing true includes labels on inactive objects, unlike the sprite search in
        // getNguiAtlasMaterials.
        UILabel[] labels = uiRoot.GetComponentsInChildren<UILabel>(true);
        if (labels.Length <= 0) {
            return null;
        }

        HashSet<Font> fonts = new HashSet<Font>();
        for (int i = 0, imax = labels.Length; i < imax; i++) {
            fonts.Add(labels[i].trueTypeFont);
        }
        return fonts;
    }

    /// <summary>
    /// Unloads only each material's main texture, not the material itself, and empties the caller's
    /// set afterwards.
    /// </summary>
    public static void unloadNguiAtlasMaterials(HashSet<Material> materials) {
        if (materials == null) {
            return;
        }

        HashSet<Material>.Enumerator it = materials.GetEnumerator();
        while (it.MoveNext()) {
            Material material = it.Current;
            Resources.UnloadAsset(material.mainTexture);
        }
        materials.Clear();
    }

    /// <summary>
    /// Unloads each font asset in the set and then clears the caller's set; a null set is ignored.
    /// </summary>
    public static void unloadTruetypeFonts(HashSet<Font> fonts) {
        if (fonts == null) {
            return;
        }

        HashSet<Font>.Enumerator it = fonts.GetEnumerator();
        while (it.MoveNext()) {
            Font font = it.Current;
            Resources.UnloadAsset(font);
        }
        fonts.Clear();
    }

    public override void Init() {
        UnityEngine.Object.DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Drops references from every cache except _animatorControllers; nothing is destroyed or
    /// unloaded here, and the bundle counts are kept. After this, hasPrefab returns false for every
    /// entity, so unloadEntity will destroy their materials.
    /// </summary>
    public void collectCaches() {
        _transformationPrefabs.Clear();
        _playerPrefabs.Clear();
        _npcPrefabs.Clear();
        _squareNpcPrefabs.Clear();
        _critterPrefabs.Clear();
        _equipPrefabs.Clear();
        _fishingPrefabs.Clear();
        _breakableEntityPrefabs.Clear();
        _guiPrefabs.Clear();
        _textures.Clear();
        _loadingTipTextures.Clear();
		_worldmapBgTextures.Clear();
		_subFolderTextures.Clear();
        _talkTextures.Clear();
        _dialogBgTextures.Clear();
        _salesPopupBgTextures.Clear();
        _dialogSprites.Clear();
        _atlases.Clear();
        _sfxs.Clear();
        _cardIconTextures.Clear();
    }

    /// <summary>
    /// Destroys an entity's GameObject and, by default, starts an unused-asset pass afterwards.
    /// When the entity's prefab is not held in the player, NPC or breakable caches, its renderer
    /// materials are destroyed first with asset destruction allowed.
    /// </summary>
    public void unloadEntity(BaseEntity entity, bool shouldUnloadUnusedAssets = true) {
        // Entities built from cached prefabs keep their materials, since the cached prefab may be
        // instantiated again.
        if (hasPrefab(entity) == false) {
            Renderer[] renderers = entity.GetComponentsInChildren<Renderer>();
            for (int i = 0, imax = renderers.Length; i < imax; i++) {
                Renderer renderer = renderers[i];
                foreach (Material material in renderer.materials) {
                    if (material != null) {
                        GameObject.DestroyImmediate(material, true);
                    }
                }
            }
        }
        // Destroy is deferred to the end of the frame, which is why doUnloadUnusedAssets waits one
        // frame before unloading.
        GameObject.Destroy(entity.gameObject);
        if (shouldUnloadUnusedAssets) {
            this.unloadUnusedAssets();
        }
    }

    /// <summary>
    /// Starts one unload pass. If a pass is already running, the callback runs at once and no new
    /// pass is queued, so that callback does not wait for the running pass to finish.
    /// </summary>
    public void unloadUnusedAssets(Action callback = null) {
        if (_unloadCoroutine != null) {
            if (callback != null) {
                callback();
            }
            return;
        }

        _unloadCoroutine = StartCoroutine(doUnloadUnusedAssets(callback));
    }

    /// <summary>
    /// Replays the recorded load counts as unload calls and then forgets them. For example, three
    /// loads from "guis/common" lead to up to three unloadAssetBundle calls, each made only while
    /// AssetUpdater still reports the bundle.
    /// </summary>
    public void unloadAssetBundles() {
        if (AssetUpdater.hasInstance() == false) {
            return;
        }

        AssetUpdater assetUpdater = AssetUpdater.instance;
        Dictionary<string, int>.Enumerator it = _loadedAssetBundles.GetEnumerator();
        while (it.MoveNext()) {
            KeyValuePair<string, int> item = it.Current;
            string name = item.Key;
            int count = item.Value;
            for (int i = 0; i < count; i++) {
                if (assetUpdater.hasAssetBundle(name)) {
                    // The false argument is passed to AssetUpdater.unloadAssetBundle on every call
                    // here and in unloadAssetBundlesWhenAfterPlay.
                    assetUpdater.unloadAssetBundle(name, false);
                }
            }
        }
        _loadedAssetBundles.Clear();
    }

    /// <summary>
    /// Builds the bundle name the same way loadAsset does when no bundle name is given: folder plus
    /// asset name, lower-cased.
    /// </summary>
    public void unloadAssetBundlesWhenAfterPlay(string assetName, string folderName) {
        string bundleName = folderName + assetName;
        bundleName = bundleName.ToLower();
        unloadAssetBundlesWhenAfterPlay(bundleName);
    }

    /// <summary>
    /// Unloads a bundle that was loaded with unloadAfterPlay, once per recorded load; a name never
    /// recorded that way is ignored.
    /// </summary>
    public void unloadAssetBundlesWhenAfterPlay(string bundleName) {
        if (AssetUpdater.hasInstance() == false) {
            return;
        }

        int count = 0;
        if (_sfxUnloadAfterPlay.TryGetValue(bundleName, out count)) {
            AssetUpdater assetUpdater = AssetUpdater.instance;
            for (int i = 0; i < count; i++) {
                if (assetUpdater.hasAssetBundle(bundleName)) {
                    assetUpdater.unloadAssetBundle(bundleName, false);
                }
            }
        }
    }

    /// <summary>
    /// Called by loadAsset after each successful bundle load; it adds one to the count in the table
    /// that matches unloadAfterPlay and creates the entry at 1 on first use.
    /// </summary>
    void assetBundleLoaded(string name, bool unloadAfterPlay) {
        int count = 0;
        if (unloadAfterPlay == false) {
            if (_loadedAssetBundles.TryGetValue(name, out count)) {
                _loadedAssetBundles[name] = count + 1;
            } else {
                _loadedAssetBundles.Add(name, 1);
            }
        } else {
            if (_sfxUnloadAfterPlay.TryGetValue(name, out count)) {
                _sfxUnloadAfterPlay[name] = count + 1;
            } else {
                _sfxUnloadAfterPlay.Add(name, 1);
            }
        }
    }

    /// <summary>
    /// 아바타와 코스튬 정보를 이용하여 플레이어를 로딩합니다.
    /// </summary>
    public Player loadPlayer(Avatar avatar) {
        // A whole-body costume, when shown, replaces the base player prefab; any other case falls
        // through to the player prefab below.
        GameObject playerObject = null;
        if (avatar.isCostumeHide == false && avatar.currentCostumeItem != null) {
            CostumeTemplate costume = avatar.currentCostumeItem.costumeTemplate;
            if (costume.wearType == CostumeWearType.Value.Whole) {
                string assetName = costume.assetName;
                // Separated costumes store two asset names as "first/second"; the second is used
                // when JobStepType.isB is true for the avatar's job step, otherwise the first.
                if (costume.isCostumeSeperated) {
                    string [] paths = assetName.Split('/');
                    if (JobStepType.isB(avatar.jobStep)) {
                        assetName = paths[1];
                    } else {
                        assetName = paths[0];
                    }
                }
                // Costumes are not cached, so every call loads and instantiates a new object.
                playerObject = loadCostume(assetName);
            }
        }

        // A missing costume asset also falls back to the plain player prefab, so a player is still
        // created.
        if (playerObject == null) {
            GameObject playerPrefab = loadPlayerPrefab(avatar.dataCode);
            if (playerPrefab == null) {
                return null;
            }
            playerObject = instantiate(playerPrefab);
        }
        // Returns the Player component of the new object; the caller owns the instance.
        return playerObject.GetComponent<Player>();
    }

    /// <summary>
    /// Looks up the template first, then loads the prefab once per breakable code from the common
    /// breakables bundle and instantiates a fresh copy with its code set.
    /// </summary>
    public BreakableEntity loadBreakableEntity(DataCode.Value breakableEntityCode, bool shouldConnectPrefab = false) {
        BreakableEntityTemplate breakableEntity = BreakableEntityTable.instance.getTemplate(breakableEntityCode);
        if (breakableEntity == null) {
            return null;
        }

        string assetName = breakableEntity.entry.asset_name;
        GameObject breakablePrefab;
        if (_breakableEntityPrefabs.TryGetValue(breakableEntityCode, out breakablePrefab) == false) {
            // Template asset names are looked up under "breakables/" in the single
            // "breakables/common" bundle.
            breakablePrefab = loadAsset<GameObject>(breakableFolder, assetName, breakableBundleName);
            _breakableEntityPrefabs.Add(breakableEntityCode, breakablePrefab);
        }
        if (breakablePrefab == null) {
            return null;
        }
        GameObject breakableObject = instantiate(breakablePrefab, shouldConnectPrefab);
        BreakableEntity entity = breakableObject.GetComponent<BreakableEntity>();
        entity.setBreakableEntityCode(breakableEntity.breakableEntityCode);
        return entity;
    }

    /// <summary>
    /// Equipment bundles are per asset family: "equips/" plus the asset name with its last '_'
    /// suffix removed, so "sword_01" comes from bundle "equips/sword".
    /// </summary>
    public EquipItem loadEquipItem(EquipTemplate equipTemplate, IHitDetectable hitDetector) {
        string assetName = equipTemplate.entry.asset_name;

        GameObject equipPrefab;
        if (_equipPrefabs.TryGetValue(equipTemplate.equipCode, out equipPrefab) == false) {
			string equipFolder = ResourceManager.equipFolder + ResourceManager.removeNameSuffix(assetName);
			equipPrefab = loadAsset<GameObject>(ResourceManager.equipFolder, assetName, equipFolder);
            _equipPrefabs.Add(equipTemplate.equipCode, equipPrefab);
        }
        if (equipPrefab == null) {
            return null;
        }

        // 텍스처 로딩
        if (equipTemplate.hasTexture()) {
            // Stores the equipment's texture under its equip code, where getTexture can find it;
            // only the first load per code is kept.
            loadTexture(equipTemplate.entry.texture_name, equipTemplate.equipCode);
        }

        GameObject equipObject = instantiate(equipPrefab);
        EquipItem equipItem = equipObject.GetComponent<EquipItem>();
        // The third argument to initialize is true for every equipment item created here.
        equipItem.initialize(equipTemplate, hitDetector, true);
        return equipItem;
    }

	/// <summary>
	/// Returns the cached prefab itself rather than an instance. This cache is shared with
	/// loadFishingRod and keyed only by asset name, so the first bundle used for a name decides
	/// what both methods get.
	/// </summary>
	public GameObject loadFishing(string assetName) {
        GameObject fishPrefab;
        if (_fishingPrefabs.TryGetValue(assetName, out fishPrefab) == false) {
            fishPrefab = loadAsset<GameObject>(ResourceManager.fishingFolder, assetName, fishBundleName);
            _fishingPrefabs.Add(assetName, fishPrefab);
        }
        if (fishPrefab == null) {
            return null;
        }
		return fishPrefab;
	}

	/// <summary>
	/// Unlike loadFishing, this returns a new instance of the rod prefab on each call.
	/// </summary>
	public GameObject loadFishingRod(string assetName) {
        GameObject fishRodPrefab;
        if (_fishingPrefabs.TryGetValue(assetName, out fishRodPrefab) == false) {
            fishRodPrefab = loadAsset<GameObject>(ResourceManager.fishingFolder, assetName, rodBundleName);
            _fishingPrefabs.Add(assetName, fishRodPrefab);
        }
        if (fishRodPrefab == null) {
            return null;
        }
        GameObject fishRodObject = instantiate(fishRodPrefab);
		return fishRodObject;
	}

	public GameObject loadCostume(string assetName) {
		// Example: "c_knight_red" loads from bundle "costumes/c_knight".
		string bundleName = ResourceManager.costumeFolder + ResourceManager.removeNameSuffix(assetName);
	    GameObject costumePrefab = loadAsset<GameObject>(ResourceManager.costumeFolder, assetName, bundleName);
		if (costumePrefab == null) {
			return null;
		}

		GameObject costumeObject = instantiate(costumePrefab);
		return costumeObject;
	}

    /// <summary>
    /// Preload animator controller in main through before entering battle scene
    /// </summary>
    public void preloadAnimatorController(string assetName)
    {
        RuntimeAnimatorController animator = null;
        if (_animatorControllers.TryGetValue(assetName, out animator))
            return;

        animator = loadAsset<RuntimeAnimatorController>(ResourceManager.animatorsFolder, assetName, ResourceManager.animatorBundleName);
        _animatorControllers.Add(assetName, animator);
    }

    /// <summary>
    /// Returns a copy of the controller made with Instantiate, so changes by the caller do not
    /// touch the cached original. A name that is not cached is loaded but not added to the cache,
    /// so it is loaded again next time.
    /// </summary>
    public RuntimeAnimatorController loadAnimatorController(string assetName) {
        RuntimeAnimatorController clone = null;
        RuntimeAnimatorController animator = null;
        if (_animatorControllers.TryGetValue(assetName, out animator) == false) {
		    animator = loadAsset<RuntimeAnimatorController>(ResourceManager.animatorsFolder, assetName, ResourceManager.animatorBundleName);
        }
        if (animator == null) {
            return null;
        }
		clone = RuntimeAnimatorController.Instantiate(animator) as RuntimeAnimatorController;
		return clone;
    }

    /// <summary>
    /// Instantiates a level configuration prefab and does not return it. Example:
    /// "dungeon/stage1/config" is loaded as asset "config" from folder
    /// "level_configs/dungeon/stage1/". The bundle name defaults to that folder plus asset name.
    /// </summary>
    public void loadLevelConfig(string levelConfigPrefabName) {
        if (string.IsNullOrEmpty(levelConfigPrefabName)) {
            return;
        }
        StringBuilder folderBuilder = new StringBuilder(100);
        folderBuilder.Append(levelConfigFolder);

        string assetName = levelConfigPrefabName;
        string[] paths = levelConfigPrefabName.Split('/');
		if (paths.Length > 1) {
			assetName = paths[paths.Length - 1];
            for (int i = 0, imax = paths.Length - 1; i < imax; i++) {
                folderBuilder.Append(paths[i]);
                folderBuilder.Append("/");
            }
		}
        GameObject levelConfigPrefab = loadAsset<GameObject>(folderBuilder.ToString(), assetName);
        instantiate(levelConfigPrefab);
    }

    /// <summary>
    /// Loads a prefab carrying a UIAtlas; only atlases that are found are cached. A prefab without
    /// a UIAtlas returns null and is retried on every call.
    /// </summary>
    public UIAtlas loadAtlas(string assetName) {
        if (string.IsNullOrEmpty(assetName)) {
            return null;
        }

        UIAtlas atlas = null;
        if (_atlases.TryGetValue(assetName, out atlas) == false) {
            // An empty bundle name makes loadAsset use "atlases/" plus the asset name as the
            // bundle name.
            GameObject atlasPrefab = loadAsset<GameObject>(ResourceManager.atlasesFolder, assetName, string.Empty);
            if (atlasPrefab == null) {
                return null;
            }

            atlas = atlasPrefab.GetComponent<UIAtlas>();
            if (atlas != null) {
                _atlases.Add(assetName, atlas);
            }
        }
        return atlas;
    }

    // AssetBundle 로딩. NGUI Gui 프리팹들을 한군데 보관
    public GameObject loadGui(string assetName) {
        // The prefab is cached by loadGuiPrefab; each call returns a new instance, or null when
        // the prefab could not be loaded.
        GameObject guiPrefab = loadGuiPrefab(assetName);
        return instantiate(guiPrefab);
    }

    // AssetBundle 로딩. NGUI Gui 프리팹들을 한군데 보관
    public GameObject loadGui(string assetName, Transform parent) {
        // Same as loadGui, but the instance is created under the given parent by the parent
        // overload of instantiate.
        GameObject guiPrefab = loadGuiPrefab(assetName);
        return instantiate(guiPrefab, parent);
    }

    public Texture loadExpeditionTexture(string assetName) {
        return loadSubFolderTexture(assetName, expeditionFolder, expeditionTextureBundleName);
    }

    public Texture loadRaidTexture(string assetName) {
        return loadSubFolderTexture(assetName, raidBGFolder, raidTextureBundleName);
    }

    public Texture loadTowerTexture(string assetName) {
        return loadSubFolderTexture(assetName, fiveTowerFolder, fiveTowerTextureBundleName);
    }

    /// <summary>
    /// Texture loaders of this form cache only non-null results, so a missing texture is looked up
    /// again on every call.
    /// </summary>
    public Texture loadTalkTexture(string assetName) {
        Texture talkTexture = null;
        if (_talkTextures.TryGetValue(assetName, out talkTexture) == false) {
            talkTexture = loadAsset<Texture>(talkTextureFolder, assetName, talkTextureBundleName);
            if (talkTexture != null) {
                _talkTextures.Add(assetName, talkTexture);
            }
        }
        return talkTexture;
    }

    public Texture loadDialogBgTexture(string assetName) {
        Texture dialogBgTexture = null;
        if (_dialogBgTextures.TryGetValue(assetName, out dialogBgTexture) == false) {
            dialogBgTexture = loadAsset<Texture>(dialogBGTextureFolder, assetName, dialogBgTextureBundleName);
            if (dialogBgTexture != null) {
                _dialogBgTextures.Add(assetName, dialogBgTexture);
            }
        }
        return dialogBgTexture;
    }

    public Texture loadSalesPopupBgTexture(string assetName) {
        Texture salesPopupBgTexture = null;
        if (_salesPopupBgTextures.TryGetValue(assetName, out salesPopupBgTexture) == false) {
            salesPopupBgTexture = loadAsset<Texture>(salesPopupBGTextureFolder, assetName, salesPopupBgTextureBundleName);
            if (salesPopupBgTexture != null) {
                _salesPopupBgTextures.Add(assetName, salesPopupBgTexture);
            }
        }
        return salesPopupBgTexture;
    }

    public Texture loadTutorialTexture(string assetName) {
        return loadSubFolderTexture(assetName, tutorialFolder, tutorialTextureBundleName);
    }

    public Texture loadLoadingTipTexture(string assetName) {
        Texture tipTexture = null;
        if (_loadingTipTextures.TryGetValue(assetName, out tipTexture) == false) {
            tipTexture = loadAsset<Texture>(loadingTipTextureFolder, assetName, loadingTipTextureBundleName);
            if (tipTexture != null) {
                _loadingTipTextures.Add(assetName, tipTexture);
            }
        }
        return tipTexture;
    }

    public Texture loadWorldMapBG(string assetName) {
        Texture worldBg = null;
        if (_worldmapBgTextures.TryGetValue(assetName, out worldBg) == false) {
            worldBg = loadAsset<Texture>(worldMapBGTextureFolder, assetName, worldMapBGTextureBundleName);
            if (worldBg != null) {
                _worldmapBgTextures.Add(assetName, worldBg);
            }
        }
        return worldBg;
    }

    /// <summary>
    /// Returns only textures loaded earlier through loadEquipItem or loadNpcPrefab for the same
    /// code; it never loads anything itself.
    /// </summary>
    public Texture getTexture(DataCode.Value dataCode) {
        Texture texture = null;
        if (_textures.TryGetValue(dataCode, out texture) == false) {
            return null;
        }
        return texture;
    }

    /// <summary>
    /// Not cached: each call goes through loadAsset again.
    /// </summary>
    public Texture loadGuildFlagTexture(string textureName) {
        Texture guildFlagTexture = loadAsset<Texture>(ResourceManager.textureFolder, textureName, textureBundleName);
        return guildFlagTexture;
    }

    public Texture loadCardIconTexture(string assetName) {
        Texture texture;
        if (_cardIconTextures.TryGetValue(assetName, out texture) == false) {
            texture = loadAsset<Texture>(ResourceManager.cardsTextureFolder, assetName, ResourceManager.cardsBundleName);
            if (texture != null) {
                _cardIconTextures.Add(assetName, texture);
            }
        }
        return texture;
    }

    public Texture loadShopTexture(string assetName) {
        return loadSubFolderTexture(assetName, shopTextureFolder, shopTextureBundleName);
    }

    /// <summary>
    /// Resolves the template by code and returns null when the table has none; otherwise defers to
    /// the template overload.
    /// </summary>
    public GameObject loadPlayerPrefab(DataCode.Value playerCode) {
        PlayerTemplate playerData = PlayerTable.instance.getTemplate(playerCode);
        if (playerData == null) {
            return null;
        }
        return loadPlayerPrefab(playerData);
    }

    /// <summary>
    /// The bundle is "players/" plus the avatar asset name without its last '_' suffix. Only
    /// successful loads are cached under the player code, so a missing prefab is retried.
    /// </summary>
    public GameObject loadPlayerPrefab(PlayerTemplate playerTemplate) {
        string assetName = playerTemplate.entry.avatar_asset_name;
        GameObject playerPrefab = null;
        if (_playerPrefabs.TryGetValue(playerTemplate.playerCode, out playerPrefab) == false) {
			string bundleName = playerFolder + ResourceManager.removeNameSuffix(assetName);
            playerPrefab = loadAsset<GameObject>(playerFolder, assetName, bundleName);
            if (playerPrefab != null) {
                _playerPrefabs.Add(playerTemplate.playerCode, playerPrefab);
            }
        }
        return playerPrefab;
    }

    /// <summary>
    /// A failed load is cached as null under the transform asset name, and later calls return that
    /// null.
    /// </summary>
    public GameObject loadTransformationPrefab(PlayerTemplate playerTemplate) {
        string assetName = playerTemplate.entry.transform_asset_name;
        GameObject skillPrefab = null;
        if(_transformationPrefabs.TryGetValue(assetName, out skillPrefab) == false) {
            skillPrefab = loadAsset<GameObject>(transformationFolder, assetName, transformationBundleName);
            _transformationPrefabs.Add(assetName, skillPrefab);
        }
        return skillPrefab;
    }

    /// <summary>
    /// Loads an NPC prefab and, for NPCs with a texture, loads that texture into _textures under
    /// the NPC code. With shouldCache false the prefab is loaded each time and not kept, so
    /// hasPrefab will not find it.
    /// </summary>
    public GameObject loadNpcPrefab(DataCode.Value npcCode, bool shouldCache = true) {
        NpcTemplate npcTemplate = NpcTable.instance.getTemplate(npcCode);
        if (npcTemplate == null) {
            return null;
        }

        GameObject npcPrefab = null;
        if (_npcPrefabs.TryGetValue(npcCode, out npcPrefab) == false) {
            string assetName = npcTemplate.entry.asset_name;
            // An asset name without '_' at index 1 gives an empty folder, so both folder and
            // bundle come from the bare name.
            string bundleFolder = getNpcAssetFolder(assetName);

            // Example: "b_dragon_02" gives folder "npcs_boss/" and bundle "npcs_boss/b_dragon".
            string bundleName = bundleFolder + removeNameSuffix(assetName);
            npcPrefab = loadAsset<GameObject>(bundleFolder, assetName, bundleName);
            if (shouldCache) {
                _npcPrefabs.Add(npcCode, npcPrefab);
            }
        }

        if (npcTemplate.hasTexture()) {
            loadTexture(npcTemplate.entry.texture_name, npcTemplate.npcCode);
        }
        return npcPrefab;
    }

    /// <summary>
    /// Loads the fixed placeholder NPC prefab "npcs/n_dummy" without caching or instantiating it.
    /// </summary>
    public GameObject loadDummyNpcPrefab() {
        GameObject c_npcObject  = null;
        string assetName    = "n_dummy";
        string c_folderName   = "npcs/";
        string bundleName = c_folderName + assetName;
        c_npcObject = loadAsset<GameObject>(c_folderName, assetName, bundleName);

        return c_npcObject;
    }

    /// <summary>
    /// Loads the fixed placeholder player prefab "players/p_dummy" without caching or instantiating
    /// it.
    /// </summary>
    public GameObject loadDummyPlayerPrefab() {
        GameObject c_playerObject  = null;
        string    assetName       = "p_dummy";
        string    c_folderName    = "players/";
        string    bundleName      = c_folderName + assetName;
        c_playerObject = loadAsset<GameObject>(c_folderName, assetName, bundleName);

        return c_playerObject;
    }
    
    /// <summary>
    /// Uncached load from the same folder and bundle that loadSquareNpcPrefab caches from.
    /// </summary>
    public GameObject loadSquareNpcsController(string assetName) {
		GameObject npcsControllerPrefab = null;

		npcsControllerPrefab = loadAsset<GameObject>(squareNpcFolder, assetName, squareNpcBundleName);

		return npcsControllerPrefab;
	}

	public GameObject loadSquareNpcPrefab(string assetName)
	{
		GameObject npcPrefab = null;
		if(_squareNpcPrefabs.TryGetValue(assetName, out npcPrefab) == false)
		{
			npcPrefab = loadAsset<GameObject>(squareNpcFolder, assetName, squareNpcBundleName);
			_squareNpcPrefabs.Add(assetName, npcPrefab);
		}

        return npcPrefab;
	}

    /// <summary>
    /// Loads without caching; returns null when the drop item code has no template.
    /// </summary>
    public GameObject loadDropItemPrefab(DataCode.Value dropItemCode) {
        DropItemTemplate dropItemTemplate = DropItemTable.instance.getTemplate(dropItemCode);
        if (dropItemTemplate == null) {
            return null;
        }

        string assetName = dropItemTemplate.entry.asset_name;
        GameObject dropItemPrefab = loadAsset<GameObject>(dropItemFolder, assetName, dropItemBundleName);
        return dropItemPrefab;
    }

    public GameObject loadCritterPrefab(string assetName) {
        GameObject critterPrefab = null;

        if (_critterPrefabs.TryGetValue(assetName, out critterPrefab) == false) {
            critterPrefab = loadAsset<GameObject>(critterFolder, assetName, critterBundleName);
            _critterPrefabs.Add(assetName, critterPrefab);
        }
        return critterPrefab;
    }

    public GameObject loadProjectilePrefab(string assetName) {
        GameObject projectilePrefab = loadAsset<GameObject>(ResourceManager.projectileFolder, assetName, ResourceManager.projectileBundleName);
        return projectilePrefab;
    }

    /// <summary>
    /// A name containing '@' after its first character is taken from "particles_char/". The bundle
    /// is the part before '@', with its last '_' suffix removed only when that '_' lies beyond
    /// index 4. For example, "warrior_skill@hit" gives bundle "particles_char/warrior". Any other
    /// name uses the shared "particles/fx" bundle.
    /// </summary>
    public GameObject loadParticlePrefab(string assetName) {

        string folderName = particleFolder;
        string bundleName = particleFxBundleName;
        int hashIndex = assetName.IndexOf('@');
        if (hashIndex > 0) {
            folderName = particleCharFolder;
            bundleName = particleCharFolder + ResourceManager.removeNameSuffix(assetName.Substring(0, hashIndex), 4);
        }

        GameObject particlePrefab = loadAsset<GameObject>(folderName, assetName, bundleName);
        return particlePrefab;
    }

	public GameObject loadEquipParticlePrefab(string assetName) {
		GameObject particlePrefab = loadAsset<GameObject>(equipParticleFolder, assetName, equipParticleFxBundleName);
		return particlePrefab;
	}

    public GameObject loadCinemaParticlePrefab(string assetName) {
        GameObject particlePrefab = loadAsset<GameObject>(cinemaParticleFolder, assetName, cinemaParticleFxBundleName);
        return particlePrefab;
    }

    public GameObject loadDailyDungeonParticlePrefab(string assetName) {
        GameObject particlePrefab = loadAsset<GameObject>(dailyDungeonParticleFolder, assetName, dailyDungeonParticleFxBundleName);
        return particlePrefab;
    }

    /// <summary>
    /// Loads the main sound object for a player or mob code; other code types return without
    /// loading. Player sounds use the default bundle "sfx_players/" plus the asset name. Mob sounds
    /// use a bundle with the last '_' suffix removed beyond index 3: "m_slime_hit" gives
    /// "sfx_npcs/m_slime".
    /// </summary>
    public void loadSfx(DataCode.Value entityCode) {
        string soundFolder = null;
        string assetName = null;
        string bundleName = null;

        if (DataCode.getCodeType(entityCode) == DataCode.Type.User) {
            PlayerTemplate playerTemplate = PlayerTable.instance.getTemplate(entityCode);
            assetName = playerTemplate.entry.sfx_asset_name;
            soundFolder = sfxPlayersFolder;
        } else if (DataCode.getCodeType(entityCode) == DataCode.Type.Mob) {
            NpcTemplate npcTemplate = NpcTable.instance.getTemplate(entityCode);
            assetName = npcTemplate.entry.sfx_asset_name;
            // Mobs without a sound asset stop here; an empty player asset name is caught later by
            // loadSfx, which returns null.
            if (string.IsNullOrEmpty(assetName)) {
                return;
            }
            soundFolder = sfxNpcsFolder;
            bundleName = soundFolder + removeNameSuffix(assetName, 3);
        } else {
            return;
        }

        loadSfx(assetName, soundFolder, bundleName);
    }

    public void loadSfxForEmotion(PlayerTemplate playerTemplate) {
        loadSfx(playerTemplate.entry.sfx_emotion_asset_name, sfxPlayersFolder);
    }

    public void loadSfxForVictory(PlayerTemplate playerTemplate) {
        loadSfx(playerTemplate.entry.sfx_victory_asset_name, sfxPlayersFolder);
    }

    public void loadSfxForUI(PlayerTemplate playerTemplate) {
        loadSfx(playerTemplate.entry.sfx_ui_asset_name, sfxPlayersFolder);
    }

    public void loadSfxForJob(PlayerTemplate playerTemplate) {
        loadSfx(playerTemplate.entry.sfx_job_asset_name, sfxPlayersFolder);
    }

    /// <summary>
    /// The only public path that can set unloadAfterPlay; such loads are counted for
    /// unloadAssetBundlesWhenAfterPlay rather than unloadAssetBundles.
    /// </summary>
    public GameObject loadPlayersSfxByName(string assetName, bool unloadAfterPlay = false) {
        return loadSfx(assetName, ResourceManager.sfxPlayersFolder, null, unloadAfterPlay);
    }

    /// <summary>
    /// Maps a dialog group to a voice bundle: the asset is "dialogGroup_" plus groupId / 10, and
    /// the folder is chosen by range. For example, 1234 gives "dialogGroup_123" in the godome
    /// folder. Ids below 100 return null.
    /// </summary>
    public GameObject loadDialogVoice(int groupId) {
        string dialogFolder = AppSettings.instance.extraBundleNamePrefix;
        string assetName = "dialogGroup_" + (groupId / 10).ToString();
        if (groupId >= 8000) {
            dialogFolder += ResourceManager.dialogsTutorialFolder;
        } else if (groupId >= 2600) {
            dialogFolder += ResourceManager.dialogsRerinopeFolder;
        } else if (groupId >= 2100) {
            dialogFolder += ResourceManager.dialogsSorundBFolder;
        } else if (groupId >= 1600) {
            dialogFolder += ResourceManager.dialogsSorundAFolder;
        } else if (groupId >= 1100) {
            dialogFolder += ResourceManager.dialogsGodomeFolder;
        } else if (groupId >= 600) {
            dialogFolder += ResourceManager.dialogsNacriemaFolder;
        } else if (groupId >= 100) {
            dialogFolder += ResourceManager.dialogsDameldFolder;
        } else {
            return null;
        }

        // AssetBundle 을 로딩했는지 사전에 검사
        string bundleName = dialogFolder + assetName;
        // hasAssetBundle is false whenever bundles cannot be used, so voices never fall back to
        // Resources and return null instead.
        if (hasAssetBundle(bundleName) == false) {
            return null;
        }

        return loadSfx(assetName, dialogFolder);
    }

	/// <summary>
	/// Caches the prefab, including a null result, so a GUI prefab that failed once keeps returning
	/// null until collectCaches.
	/// </summary>
	public GameObject loadGuiPrefab(string assetName) {
		GameObject guiPrefab = null;
		if (_guiPrefabs.TryGetValue(assetName, out guiPrefab) == false) {
			guiPrefab = loadAsset<GameObject>(guiFolder, assetName, guiBundleName);
			_guiPrefabs.Add(assetName, guiPrefab);
		}

        return guiPrefab;
	}

    /// <summary>
    /// Tells callers whether the common GUI bundle is present; it is false whenever bundles cannot
    /// be used, even though loadGuiPrefab could still fall back to Resources.
    /// </summary>
    public bool canLoadGuiPrefab() {
        return hasAssetBundle(guiBundleName);
    }

    public GameObject loadTutorialPrefab(string assetName) {
        GameObject tutorialPrefab = loadAsset<GameObject>(tutorialFolder, assetName, tutorialBundleName);
        return tutorialPrefab;
    }

    /// <summary>
    /// 번역데이터를 읽어옵니다.
    /// load L10N table GameObject from bundle or resource
    /// </summary>
    public static TextAsset getTableAsset(string filename) {
        // All plain data tables come from one bundle, "tables/datatable", or from "tables/" under
        // Resources.
        return loadAsset<TextAsset>(ResourceManager.tableFolder, filename, ResourceManager.dataTableBundleName);
    }

    /// <summary>
    /// 다국어 번역데이터를 읽어옵니다.
    /// load L10N table GameObject from bundle or resource
    /// </summary>
    public static TextAsset getL10nTableAsset(string filename) {
        // 번들 폴더 위치를 tables/l10n/언어약자 로 변경한다.
        string language = ResourceManager.getLanguage();
        // Example with language "en": folder "tables/l10n/en/" and bundle "tables/l10n/en".
        string folder = string.Format("{0}{1}{2}/", ResourceManager.tableFolder, ResourceManager.l10nFolder, language);
        string bundleName = ResourceManager.l10nTableBundlePrefix + language;
        return loadAsset<TextAsset>(folder, filename, bundleName);
    }

    /// <summary>
    /// 다국어 비속어 데이터를 읽어옵니다.
    /// load L10N table GameObject from bundle or resource
    /// </summary>
    public static TextAsset getProhibitedTableAsset(string filename) {
        // 번들 폴더 위치를 tables/prohibited/언어약자 로 변경한다.
        string language = ResourceManager.getLanguage();
        // Same layout as the l10n tables, under "tables/prohibited/" plus the language code.
        string folder = string.Format("{0}{1}{2}/", ResourceManager.tableFolder, ResourceManager.prohibitedFolder, language);
        string bundleName = ResourceManager.prohibitedBundleName + language;
        return loadAsset<TextAsset>(folder, filename, bundleName);
    }

    /// <summary>
    /// With bundles available, the file is looked up by its bare name inside bundle "tables/" plus
    /// filename; otherwise it is loaded straight from Resources by filename, without the asset-name
    /// suffix that loadAsset tries.
    /// </summary>
    public static TextAsset loadLanguageFile(string filename) {
        if (AssetUpdater.canUseAssetBundle) {
            string bundleName = ResourceManager.tableFolder + filename;
            return loadAsset<TextAsset>(string.Empty, filename, bundleName);
        } else {
            return Resources.Load<TextAsset>(filename);
        }
    }

    /// <summary>
    /// Bundle names are lower-cased before the lookup to match how loadAsset names them.
    /// </summary>
    public static bool hasAssetBundle(string bundleName) {
        if (AssetUpdater.canUseAssetBundle) {
            return AssetUpdater.instance.hasAssetBundle(bundleName.ToLower());
        }
        return false;
    }
    
    /// <summary>
    /// Encodes the texture as PNG and writes it under the streaming assets path, replacing any file
    /// of that name.
    /// </summary>
    void SaveStreamTextureToFile(Texture2D texture, string fileName) {
        byte[] bytes = texture.EncodeToPNG();
        Stream stream = File.Open(Application.streamingAssetsPath + "/" + fileName, FileMode.Create);
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(bytes);
        stream.Close();
    }

    /// <summary>
    /// Returns null when the file is absent. The 2x2 size is only initial, since LoadImage resizes
    /// the texture to the image.
    /// </summary>
    Texture2D LoadStreamFileToTexture(string fileName) {
        Texture2D texture = null;

        if (File.Exists(Application.streamingAssetsPath + "/" + fileName)) {
            byte[] bytes = File.ReadAllBytes(Application.streamingAssetsPath + "/" + fileName);
            texture = new Texture2D(2, 2);
            texture.LoadImage(bytes);
        }

        return texture;
    }

    /// <summary>
    /// Keeps only the first texture per data code, including a null from a failed load, so a later
    /// call with a different texture name for the same code changes nothing.
    /// </summary>
    void loadTexture(string textureName, DataCode.Value dataCode) {
        Texture texture;
        if (_textures.ContainsKey(dataCode)) {
            return;
        }

        texture = loadAsset<Texture>(textureFolder, textureName, textureBundleName);
        _textures.Add(dataCode, texture);
    }

    /// <summary>
    /// Loads from "textures/" plus the subfolder and caches successful results in the shared
    /// _subFolderTextures.
    /// </summary>
    Texture loadSubFolderTexture(string assetName, string subFolder, string bundleName) {
        Texture expeditionTexture = null;
        if (_subFolderTextures.TryGetValue(assetName, out expeditionTexture) == false) {
            expeditionTexture = loadAsset<Texture>(ResourceManager.textureFolder + subFolder, assetName, bundleName);
            if (expeditionTexture != null) {
                _subFolderTextures.Add(assetName, expeditionTexture);
            }
        }
        return expeditionTexture;
    }

    /// <summary>
    /// Builds sprites from textures under "textures/" plus the subfolder and caches each non-null
    /// one by asset name.
    /// </summary>
    Sprite loadSprite(string assetName, string subFolder, string bundleName) {
        Sprite dialogS = null;
        if (_dialogSprites.TryGetValue(assetName, out dialogS) == false) {
            dialogS = loadAssetAsSprite(ResourceManager.textureFolder + subFolder, assetName, bundleName);
            if (dialogS != null) {
                _dialogSprites.Add(assetName, dialogS);
            }
        }
        return dialogS;
    }

    /// <summary>
    /// Returns the one live sound object for an asset name, creating it on first use. A cached
    /// object that Unity has since destroyed compares equal to null, so its entry is removed and a
    /// new instance is made.
    /// </summary>
    GameObject loadSfx(string assetName, string soundFolder, string bundleName = null, bool unloadAfterPlay = false) {
        if (string.IsNullOrEmpty(assetName)) {
            return null;
        }

        GameObject sfxObject = null;
        if (_sfxs.TryGetValue(assetName, out sfxObject)) {
            if (sfxObject != null) {
                return sfxObject;
            }
            _sfxs.Remove(assetName);
        }

        // 사운드파일을 로딩한다.
        GameObject sfxPrefab = loadAsset<GameObject>(soundFolder, assetName, bundleName, unloadAfterPlay);
        if (sfxPrefab != null) {
            sfxObject = instantiate(sfxPrefab);
            _sfxs.Add(assetName, sfxObject);
        }
        return sfxObject;
    }


    /// <summary>
    /// Asset을 로딩 (AssetBundle or Resources)
    /// </summary>
    static T loadAsset<T>(string folderName, string assetName, string bundleName = null, bool unloadAfterPlay = false) where T : UnityEngine.Object {
        string fullAssetName = folderName + assetName;
        UnityEngine.Object asset = null;
        System.Type type = typeof(T);

        if (string.IsNullOrEmpty(bundleName)) {
            bundleName = fullAssetName;
        }

        if (AssetUpdater.canUseAssetBundle) {
            bundleName = bundleName.ToLower();
            asset = AssetUpdater.instance.loadAsset(bundleName, assetName.ToLower(), type);
            if (asset != null) {
                ResourceManager.instance.assetBundleLoaded(bundleName, unloadAfterPlay);
                return asset as T;
            }
        }

        string assetNameSuffix = AppSettings.instance.assetNameSuffix;
        if (string.IsNullOrEmpty(assetNameSuffix) == false) {
            // The suffixed Resources path is tried first, so a suffixed variant wins over the
            // plain asset when both exist.
            asset = Resources.Load(fullAssetName + assetNameSuffix, type);
        }
        if (asset == null) {
            asset = Resources.Load(fullAssetName, type);
        }
        if (asset == null) {
            return null;
        }
        return asset as T;
    }

    Sprite loadAssetAsSprite(string folderName, string assetName, string bundleName) {
        Texture2D loaded = loadAsset<Texture2D>(folderName, assetName, bundleName);
        if (loaded == null) {
            return null;
        }
        // The sprite covers the whole texture, with its pivot at the centre (0.5, 0.5).
        Sprite spr = UnityEngine.Sprite.Create(loaded, new Rect(0.0f, 0.0f, loaded.width, loaded.height), new Vector2(0.5f, 0.5f));
        return spr;
    }

    /// <summary>
    /// Creates the instance at Vector.zero3 with Rotation.identity and returns null for a null
    /// prefab; the shouldConnectPrefab argument does not enter the call.
    /// </summary>
    GameObject instantiate(GameObject prefab, bool shouldConnectPrefab = false) {
        if (prefab == null) {
            return null;
        }
        return UnityEngine.Object.Instantiate(prefab, Vector.zero3, Rotation.identity) as GameObject;
    }

    /// <summary>
    /// Returns null for a null prefab; otherwise delegates creation under the parent to
    /// Unity.instantiate.
    /// </summary>
    GameObject instantiate(GameObject prefab, Transform parent) {
        if (prefab == null) {
            return null;
        }
        return Unity.instantiate(prefab, parent);
    }

    IEnumerator doUnloadUnusedAssets(Action callback) {
        // Waits one frame so objects passed to Destroy this frame are gone before unused assets
        // are searched.
        yield return null;

        yield return Resources.UnloadUnusedAssets();
        yield return null;
        // A managed garbage collection follows the asset unload and one more frame.
        System.GC.Collect();
        
        // Cleared before the callback runs, so a callback that calls unloadUnusedAssets again
        // starts a new pass.
        _unloadCoroutine = null;
        if (callback != null) {
            callback();
        }
    }

    /// <summary>
    /// AssetBundle 파일명을 추출하기 위해 마지막 '_' 이후의 접미사를 제거한다.
    /// </summary>
    public static string removeNameSuffix(string name, int minIndex = 1) {
        // Only the last '_' counts, and it must lie beyond minIndex. With the default of 1,
        // "p_knight_01" becomes "p_knight", while "p_knight" stays whole because its '_' is at
        // index 1. A name with no '_' is returned unchanged.
        int indexOfAt = name.LastIndexOf('_');
        if (indexOfAt <= minIndex) {
            return name;
        }
        return name.Substring(0, indexOfAt);
    }

    /// <summary>
    /// Only names with '_' at index 1 are classified: "b" selects the boss folder, "t" the pet
    /// folder, and any other letter the regular NPC folder, case-insensitively. Other names give an
    /// empty folder.
    /// </summary>
    public static string getNpcAssetFolder(string name) {
        int separatorIndex = name.IndexOf('_');
        if (separatorIndex != 1) {
            return string.Empty;
        }
        string type = name.Substring(0, separatorIndex).ToLower();
        if (type == "b") {
            return ResourceManager.bossNpcFolder;
        } else if (type == "t") {
            return ResourceManager.petFolder;
        } else {
            return ResourceManager.npcFolder;
        }
    }

    /// <summary>
    /// Tells unloadEntity whether the entity's prefab is still cached under its template code;
    /// entities of any other kind count as not cached.
    /// </summary>
    bool hasPrefab(BaseEntity entity) {
        if (entity.isNpc) {
            Npc npc = entity as Npc;
            return _npcPrefabs.ContainsKey(npc.npcTemplate.npcCode);
        } else if (entity.isPlayer) {
            Player player = entity as Player;
            return _playerPrefabs.ContainsKey(player.playerTemplate.playerCode);
        } else if (entity.isBreakable) {
            BreakableEntity breakableEntity = entity as BreakableEntity;
            return _breakableEntityPrefabs.ContainsKey(breakableEntity.breakableEntityCode);
        }
        return false;
    }

    /// <summary>
    /// Uses the current setting when a Settings instance exists, otherwise the default language, so
    /// tables can load before settings are created.
    /// </summary>
    static string getLanguage() {
        if (Settings.hasInstance()) {
            return Settings.currentLanguage;
        }
        return Settings.getDefaultLanguage();
    }
}
}

// The start: what each Unity scene of the game holds, as the host builds it on the engine stand-in.
using System;
using System.Linq;
using DarkTonic.MasterAudio;
using Pelteto;
using UnityEngine;

namespace Host
{
    public static class Scenes
    {
        // The character select scene's slots, numbered from 1.
        const int SelectSlots = 7;

        // A serialized value the scene holds.
        static void Set(object component, string field, object value) =>
            component.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(component, value);

        static object Get(object component, string field) =>
            component.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(component);

        // A field that holds a prefab asset, in place of the part the loading filled it with.
        static void Prefab(object component, string field, string path)
        {
            if (Get(component, field) is GameObject part) UnityEngine.Object.DestroyImmediate(part);
            Set(component, field, path == null ? null : Resources.Load<GameObject>(path));
        }

        // A list of parts the scene holds: n child objects with the field's element component.
        static void Items(object component, string field, int n)
        {
            var f = component.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
            var type = f.FieldType.GetElementType();
            var items = Array.CreateInstance(type, n);
            for (int i = 0; i < n; i++)
            {
                var child = new GameObject(field + (i + 1));
                child.transform.SetParent(((Component)component).transform, false);
                items.SetValue(child.AddComponent(type), i);
            }
            f.SetValue(component, items);
        }

        // A scene's music: its playlist controller and the playlist it starts with.
        static void Music(string playlist) =>
            EngineLoop.CreateSceneObject("PlaylistController", go => go.GetComponent<PlaylistController>().startPlaylistName = playlist, typeof(PlaylistController));

        // The guild hall: the state marks' sprites (by GuildHallIconState), the level-up popup (its level and state) closed, the guild shop closed
        // with its slot prefab.
        static void GuildHall(GuildHallItemController hall)
        {
            Set(hall, "stateSpriteNames", new[] { "icon_guildhall_ready", "icon_guildhall_levelup", "icon_guildhall_complete" });
            var popup = (GameObject)Get(hall, "levelUpPopup");
            foreach (string part in new[] { "levelUpPopupLevel", "levelUpPopupState" })
                ((Component)Get(hall, part)).transform.SetParent(popup.transform, false);
            popup.SetActive(false);
            var shop = (Component)Get(hall, "guildShop");
            Prefab(Get(shop, "gridCtrlr"), "item", "guis/GuildShopItem");
            shop.gameObject.SetActive(false);
        }

        // The chat window, closed, with its controller inside.
        static void Chat() =>
            EngineLoop.CreateSceneObject("ChatDialogManager", go =>
            {
                var manager = go.GetComponent<ChatDialogManager>();
                var window = (GameObject)Get(manager, "chatDialog");
                var controller = (ChatDialogController)Get(manager, "_chatDlgCtrl");
                controller.transform.SetParent(window.transform, false);
                ((UIInput)Get(controller, "chatInput")).characterLimit = 60;
                Set(controller, "balloonPrefab", Resources.Load<GameObject>("guis/ChatMessageBalloon"));
                Set(controller, "systemMessagePrefab", Resources.Load<GameObject>("guis/ChatSystemMessage"));
                window.SetActive(false);
            }, typeof(ChatDialogManager));

        // The lobby square: the world map board with its icon, the quest NPC with its icon, two campfire slots with their triggers, the buff icons, a critter.
        static void Square(SquareManager square)
        {
            // The guild hall's controller and its shop are the guild hall scene's, not the lobby's.
            UnityEngine.Object.DestroyImmediate(square.guildHallItemController.gameObject);
            Set(square, "_guildHallItemController", null);

            var board = EngineLoop.CreateSceneObject("WorldMapBoard", typeof(SquareMenuObject)).GetComponent<SquareMenuObject>();
            board.transform.position = new Vector3(8f, 0f, 0f);
            Set(board, "menuType", SceneSubType.WorldMapMenu);
            Set(board, "iconName", "icon_square_worldmap");
            Prefab(board, "headMessagePrefab", "guis/SquareMenuHeadMessage");

            var npc = EngineLoop.CreateSceneObject("QuestNpc", typeof(SquareNpc)).GetComponent<SquareNpc>();
            npc.transform.position = new Vector3(0f, 0f, 8f);
            Prefab(npc, "headMessagePrefab", "guis/SquareNpcHeadMessage");

            var bonfires = (SquareBonfireController)Get(square, "_bonfireController");
            Prefab(bonfires, "bonfireHeadMessagePrefab", "guis/SquareBonfireHeadMessage");
            var slots = new SquareBonfireGenInfo[2];
            for (int i = 0; i < slots.Length; i++)
            {
                var place = new GameObject("bonfirePos" + (i + 1));
                place.transform.SetParent(bonfires.transform, false);
                place.transform.position = new Vector3(-6f, 0f, 4f * i);
                slots[i] = new SquareBonfireGenInfo { prefabName = "SquareBonfire", scale = Vector3.one, generatePos = place, areaTrigger = place.AddComponent<AreaTrigger>() };
            }
            Set(bonfires, "bonfireGenInfos", slots);

            var buffs = EngineLoop.CreateSceneObject("BuffIconList", typeof(BuffIconListInLobby)).GetComponent<BuffIconListInLobby>();
            Prefab(buffs, "iconPrefab", "guis/BuffIconLobby");

            // A rabbit critter near the spawn point, with its one skin.
            var critter = EngineLoop.CreateSceneObject("Critter", typeof(CritterController)).GetComponent<CritterController>();
            critter.transform.position = new Vector3(3f, 0f, 3f);
            Set(critter, "prefabName", "c_Rabbit");
            Set(critter, "useInLobby", true);
            Set(critter, "critterTextures", new Texture[] { new Texture2D(1, 1) { name = "rabbit_brown" } });
        }

        // The tutorial stage's controller (its overlays' prefabs, a trigger at the first wave's end) and its closing cutscene.
        static void Tutorial()
        {
            EngineLoop.CreateSceneObject("TutorialController", go =>
            {
                var controller = go.GetComponent<TutorialController>();
                foreach (string part in new[] { "Dim", "Arrow", "Input", "Popup", "Guide", "SkipBtn", "Message" })
                    Set(controller, "prefabName" + part, part == "SkipBtn" ? "TutorialSkip" : "Tutorial" + part);
                Items(controller, "populationTriggers", 1);
                Set(((TutorialTriggerByMonsterPopulation[])Get(controller, "populationTriggers"))[0], "groupIndex", 1);
            }, typeof(TutorialController));
            EngineLoop.CreateSceneObject("CinemaManager", go => ((CinemaDirector.Cutscene)Get(go.GetComponent<CinemaManager>(), "cutScene")).Duration = 3f, typeof(CinemaManager));
        }

        // The root objects and their components, scene by scene; a play scene is any other name (a stage's asset name).
        public static void Build(string scene)
        {
            switch (scene)
            {
                case "Title":
                    EngineLoop.CreateSceneObject("GameManager", go => go.GetComponent<GameManager>().isFirst = true, typeof(GameManager));
                    EngineLoop.CreateSceneObject("AssetUpdateManager", typeof(AssetUpdateManager));
                    // The title: the update's root over its bar, percentage and message; the message box closed.
                    EngineLoop.CreateSceneObject("TitleSceneController", go =>
                    {
                        var title = go.GetComponent<TitleSceneController>();
                        var update = Get(title, "updateInfo");
                        var root = (GameObject)Get(update, "root");
                        foreach (string part in new[] { "progressSlider", "progressLabel", "message" })
                            ((Component)Get(update, part)).transform.SetParent(root.transform, false);
                        ((Component)Get(title, "messageBox")).gameObject.SetActive(false);
                    }, typeof(TitleSceneController));
                    EngineLoop.CreateSceneObject("MasterAudio", go => UnityEngine.Object.DontDestroyOnLoad(go), typeof(MasterAudio));
                    EngineLoop.CreateSceneObject("AudioManager", typeof(AudioManager));
                    Music("BGMs_Title_001");
                    break;
                case "Loading":
                    break;
                case "CharacterSelect":
                    EngineLoop.CreateSceneObject("CharacterSelect", typeof(CharacterSelectSceneController), typeof(UICharacterSelect));
                    for (int i = 1; i <= SelectSlots; i++)
                    {
                        int index = i;
                        EngineLoop.CreateSceneObject("CharSelectSlot" + i, go => go.GetComponent<CharSelectSlot>().slotindex = index, typeof(CharSelectSlot));
                    }
                    Music("BGMs_CharacterSelect_001");
                    break;
                case "CharacterCreate":
                    var create = EngineLoop.CreateSceneObject("CharacterCreate", typeof(CharacterCreateSceneController));
                    // The header's back arrow: a sprite button with the arrow as its child.
                    var arrow = (GameObject)Get(Get(create.GetComponent<CharacterCreateSceneController>(), "gameInfoUI"), "arrowBtn");
                    arrow.AddComponent<UISprite>();
                    new GameObject("arrowSprite").transform.SetParent(arrow.transform, false);
                    // One job toggle a job, in the order of the jobs.
                    Items(Get(create.GetComponent<CharacterCreateSceneController>(), "uiCharacterCreate"), "jobButton", 7);
                    Music("BGMs_CharacterSelect_001");
                    break;
                case "Lobby":
                case "GuildHall":
                    // The shop, sales popup, costume and settings are loaded when opened, not held by the scene.
                    EngineLoop.CreateSceneObject("DialogMenuManager", go =>
                    {
                        var menus = go.GetComponent<DialogMenuManager>();
                        foreach (Component part in new Component[] { menus.dialogShop, menus.dialogSalesPopup, menus.dialogCostume, menus.settingsController })
                            UnityEngine.Object.DestroyImmediate(part.gameObject);
                    }, typeof(UIRoot), typeof(DialogMenuManager));
                    var square = EngineLoop.CreateSceneObject("Square", go => Set(go.GetComponent<SquareManager>(), "_isGuildHall", scene == "GuildHall"), typeof(SquareManager)).GetComponent<SquareManager>();
                    if (scene == "Lobby") Square(square);
                    else GuildHall(square.guildHallItemController);
                    Music(scene == "Lobby" ? "BGMs_Lobby_001" : "BGMs_GuildHall_001");
                    // The lobby's screen sits in a UI root (the popups its parts open, as the invitation's matcher, go there).
                    EngineLoop.CreateSceneObject("Lobby", typeof(LobbySceneController), typeof(DialogLobby), typeof(UIRoot));
                    EngineLoop.CreateSceneObject("DialogEventManager", typeof(DialogEventManager));
                    EngineLoop.CreateSceneObject("FishingSpot", typeof(FishingController));
                    Chat();
                    break;
                default:
                    // A stage: its managers, the player's spawn point, the HUD with the chat window, its music and the root
                    // that starts the battle; the level config (waves, way points) is a placeholder loaded by LevelConfigManager.
                    // The job preview's gymnasium holds its level config in the scene.
                    if (scene == "gymnasium_1") UnityEngine.Object.Instantiate(Resources.Load<GameObject>("level_configs/LevelConfig_Gymnasium"));
                    EngineLoop.CreateSceneObject("PlayManager", typeof(PlayManager));
                    EngineLoop.CreateSceneObject("LevelConfigManager", typeof(LevelConfigManager), typeof(WayPointManager), typeof(WaveManager));
                    EngineLoop.CreateSceneObject("PlayerSpawnPoints", go =>
                    {
                        new GameObject("PlayerSpawnPoint").AddComponent<PlayerSpawnPoint>().transform.SetParent(go.transform, false);
                        // The arena (and the total war's field): the rival's spawn point across from the player's.
                        if (scene == "Stage_PvP_Arena" || scene == "Stage_TotalWar")
                        {
                            var rival = new GameObject("RivalSpawnPoint");
                            rival.AddComponent<PlayerSpawnPoint>();
                            rival.transform.SetParent(go.transform, false);
                            rival.transform.position = new Vector3(0f, 0f, 2f);
                        }
                        // The raid hall: a spawn point for each of the party's other raiders beside the player's.
                        if (scene == "Stage_Raid_GoblinKing")
                            foreach (var x in new[] { -1.5f, 1.5f, 3f })
                            {
                                var raider = new GameObject("RaiderSpawnPoint");
                                raider.AddComponent<PlayerSpawnPoint>();
                                raider.transform.SetParent(go.transform, false);
                                raider.transform.position = new Vector3(x, 0f, 0f);
                            }
                    }, typeof(PlayerSpawnPoints));
                    // The HUD's three skill buttons, each with its cool time label.
                    EngineLoop.CreateSceneObject("Hud", go =>
                    {
                        var hud = go.GetComponent<HudController>();
                        Items(hud, "skillButtons", 3);
                        foreach (var button in hud.skillButtons) Set(button, "cooldownLabel", button.gameObject.AddComponent<UILabel>());
                        // The tutorial's GUI steps (a row's active_gui_step turns one on): the second holds each skill's slot and
                        // button, the sixth object the third button (TutorialController hides it unless the third skill is enabled).
                        hud.tutorialGuiSteps = new[] { go.AddComponent<TutorialStepGUI>(), go.AddComponent<TutorialStepGUI>() };
                        hud.tutorialGuiSteps[0].stepObjects = new GameObject[0];
                        hud.tutorialGuiSteps[1].stepObjects = hud.skillButtons.SelectMany((button, i) => new[] { new GameObject("skillSlot" + (i + 1)), button.gameObject }).ToArray();
                        foreach (var part in hud.tutorialGuiSteps[1].stepObjects) part.transform.SetParent(go.transform, false);
                    }, typeof(HudController), typeof(UIRoot));
                    // The camera over the spawn point, the ground a touch lands on (a walkable layer) and the touch input that
                    // casts onto it.
                    EngineLoop.CreateSceneObject("MainPlayCamera", go => Set(go.GetComponent<MainPlayCamera>(), "target", null), typeof(Camera), typeof(MainPlayCamera));
                    EngineLoop.CreateSceneObject("Ground", go =>
                    {
                        go.layer = 12;
                        var ground = go.GetComponent<BoxCollider>();
                        ground.center = new Vector3(0f, -0.5f, 0f);
                        ground.size = new Vector3(1000f, 1f, 1000f);
                    }, typeof(BoxCollider));
                    EngineLoop.CreateSceneObject("InputManager", go => go.GetComponent<InputManager>().touchableLayers = 34092032 | 2048, typeof(InputManager));
                    Chat();
                    Music("BGM_Field_01");
                    if (scene == "Stage_Tutorial") Tutorial();
                    EngineLoop.CreateSceneObject("PlayScene", typeof(PlaySceneController));
                    break;
            }
        }
    }
}

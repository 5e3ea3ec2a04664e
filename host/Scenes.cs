// The start: what each Unity scene of the game holds, as the host builds it on the engine stand-in.
using System;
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

        // The root objects and their components, scene by scene; a play scene is any other name (a stage's asset name).
        public static void Build(string scene)
        {
            switch (scene)
            {
                case "Title":
                    EngineLoop.CreateSceneObject("GameManager", go => go.GetComponent<GameManager>().isFirst = true, typeof(GameManager));
                    EngineLoop.CreateSceneObject("AssetUpdateManager", typeof(AssetUpdateManager));
                    EngineLoop.CreateSceneObject("TitleSceneController", typeof(TitleSceneController));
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
                    break;
                case "CharacterCreate":
                    var create = EngineLoop.CreateSceneObject("CharacterCreate", typeof(CharacterCreateSceneController));
                    // The header's back arrow: a sprite button with the arrow as its child.
                    var arrow = (GameObject)Get(Get(create.GetComponent<CharacterCreateSceneController>(), "gameInfoUI"), "arrowBtn");
                    arrow.AddComponent<UISprite>();
                    new GameObject("arrowSprite").transform.SetParent(arrow.transform, false);
                    // One job toggle a job, in the order of the jobs.
                    Items(Get(create.GetComponent<CharacterCreateSceneController>(), "uiCharacterCreate"), "jobButton", 7);
                    break;
                case "Lobby":
                case "GuildHall":
                    EngineLoop.CreateSceneObject("DialogMenuManager", typeof(DialogMenuManager));
                    EngineLoop.CreateSceneObject("Square", go => Set(go.GetComponent<SquareManager>(), "_isGuildHall", scene == "GuildHall"), typeof(SquareManager));
                    EngineLoop.CreateSceneObject("Lobby", typeof(LobbySceneController), typeof(DialogLobby));
                    break;
                default:
                    // A stage: its managers, the player's spawn point, the HUD and the root that starts the battle;
                    // the level config (waves, way points) is a placeholder loaded by LevelConfigManager.
                    EngineLoop.CreateSceneObject("PlayManager", typeof(PlayManager));
                    EngineLoop.CreateSceneObject("LevelConfigManager", typeof(LevelConfigManager), typeof(WayPointManager), typeof(WaveManager));
                    EngineLoop.CreateSceneObject("PlayerSpawnPoints", go => new GameObject("PlayerSpawnPoint").AddComponent<PlayerSpawnPoint>().transform.SetParent(go.transform, false), typeof(PlayerSpawnPoints));
                    EngineLoop.CreateSceneObject("Hud", typeof(HudController));
                    EngineLoop.CreateSceneObject("PlayScene", typeof(PlaySceneController));
                    break;
            }
        }
    }
}

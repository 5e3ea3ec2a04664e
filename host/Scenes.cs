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

        // The lobby square: the world map board with its icon, two campfire slots with their triggers, the buff icons.
        static void Square(SquareManager square)
        {
            var board = EngineLoop.CreateSceneObject("WorldMapBoard", typeof(SquareMenuObject)).GetComponent<SquareMenuObject>();
            board.transform.position = new Vector3(8f, 0f, 0f);
            Set(board, "menuType", SceneSubType.WorldMapMenu);
            Set(board, "iconName", "icon_square_worldmap");
            Set(board, "headMessagePrefab", Resources.Load<GameObject>("guis/SquareMenuHeadMessage"));

            var bonfires = (SquareBonfireController)Get(square, "_bonfireController");
            Set(bonfires, "bonfireHeadMessagePrefab", Resources.Load<GameObject>("guis/SquareBonfireHeadMessage"));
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
            Set(buffs, "iconPrefab", null);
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
                    EngineLoop.CreateSceneObject("DialogMenuManager", typeof(UIRoot), typeof(DialogMenuManager));
                    var square = EngineLoop.CreateSceneObject("Square", go => Set(go.GetComponent<SquareManager>(), "_isGuildHall", scene == "GuildHall"), typeof(SquareManager)).GetComponent<SquareManager>();
                    if (scene == "Lobby") Square(square);
                    EngineLoop.CreateSceneObject("Lobby", typeof(LobbySceneController), typeof(DialogLobby));
                    break;
                default:
                    Debug.LogError("Host: no scene " + scene);
                    break;
            }
        }
    }
}

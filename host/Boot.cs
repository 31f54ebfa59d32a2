// The start outside Unity: builds the objects that the game's boot scene holds, as the Unity player
// would load them, and nothing more. The host program and the tests both start the game through it.
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Commerce;
using Assets.Scripts.Engine.Input;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Assets;
using Assets.Scripts.Game.Bootstrap;
using Assets.Scripts.Game.Character;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Game.UI;
using Assets.Scripts.Game.UI.Controller;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    public static class Boot
    {
        /// <summary>Number of profile-picture stickers the scene lists (blank sprites here).</summary>
        public const int STICKER_COUNT = 6;

        /// <summary>
        /// Creates the boot scene: the inactive GameManager object with its game components, the
        /// SplashScreen that switches it on, an EventSystem, and what gives the scenes loaded later
        /// their objects (<see cref="Scenes"/>). Returns the GameManager.
        /// </summary>
        public static GameManager CreateScene()
        {
            var managerObject = new GameObject("Gamemanager");
            managerObject.SetActive(false);
            GameManager gameManager = managerObject.AddComponent<GameManager>();
            CUBEAssetDatabase assetDatabase = managerObject.AddComponent<CUBEAssetDatabase>();
            managerObject.AddComponent<InputManager>();
            managerObject.AddComponent<AudioManager>();
            managerObject.AddComponent<CommerceManager>();
            SetField(managerObject.AddComponent<CharacterPackages>(), "assetDatabase", assetDatabase);
            managerObject.AddComponent<GoogleAnalyticsDispatcher>().GoogleAnalytics = managerObject.AddComponent<GoogleAnalyticsV3>();
            managerObject.AddComponent<MixpanelAnalytics>();
            CubeGlobalEntities globalEntities = managerObject.AddComponent<CubeGlobalEntities>();
            globalEntities.UtilsParent = CreateChild(managerObject, "Utils");
            globalEntities.CanvasParent = CreateChild(managerObject, "Screens");
            globalEntities.DebugParent = CreateChild(managerObject, "Debug");
            ProfileStickers profileStickers = managerObject.AddComponent<ProfileStickers>();
            profileStickers.stickers = new List<Sprite>();
            for (int i = 0; i < STICKER_COUNT; i++)
            {
                Sprite sticker = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
                sticker.name = "Sticker" + i;
                profileStickers.stickers.Add(sticker);
            }
            managerObject.AddComponent<TutorialManager>();
            // The debug menu's listener, a class internal to the game's assembly.
            SetField(managerObject.AddComponent(typeof(GameManager).Assembly.GetType("Assets.Scripts.Game.UI.Controller.DebugMenu.DebugMenuListener")), "gameManager", gameManager);

            var splashObject = new GameObject("SplashScreen");
            splashObject.SetActive(false);
            splashObject.AddComponent<Canvas>();
            SplashScreen splashScreen = splashObject.AddComponent<SplashScreen>();
            SetField(splashScreen, "screenCanvasGroup", splashObject.AddComponent<CanvasGroup>());
            SetField(splashScreen, "logoCanvasGroup", CreateChild(splashObject, "Logo").AddComponent<CanvasGroup>());
            SetField(splashScreen, "backgroundAndroid", CreateChild(splashObject, "BackgroundAndroid"));
            SetField(splashScreen, "backgroundIOs", CreateChild(splashObject, "BackgroundIOs"));
            SetField(splashScreen, "gameManager", gameManager);
            splashObject.SetActive(true);

            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("Scenes").AddComponent<Scenes>();
            return gameManager;
        }

        internal static GameObject CreateChild(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        internal static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}

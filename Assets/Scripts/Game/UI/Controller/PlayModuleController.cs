/*
 * Runs one BPM playthrough and the scene loads inside it. Activation stores the playthrough state
 * from its args, loads the level scene without a loading screen, logs the start metric and
 * analytics event, and starts the "Bpm start" timer. Later loads go through LoadScene or
 * GetSceneLoadTasks. These can wrap the load in a loading screen that fades out and is then
 * destroyed, and they log a "Started" or "LevelComplete" event depending on the scene. Activation
 * must come first, because the scene-load tasks and Deactivate read the stored playthrough state,
 * and Deactivate reads the same timer.
 */
using System;
using Assets.Scripts.Engine.Clothing;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.Character;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.States.PlayModule;
using Assets.Scripts.Game.UI.Controller;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller
{
    public class PlayModuleController : AbstractController
    {
        private BPMPlaythroughState playthroughState;

        public PlayModuleController (AbstractGameManager gameManager, AbstractController parent) : base (gameManager, parent)
        {
        }

        public override TaskChain GetActivationTasks (object activationData = null)
        {
            // activationData must be a PlayModuleControllerArgs: another type throws
            // InvalidCastException, and null throws on the next line.
            PlayModuleControllerArgs args = (PlayModuleControllerArgs)activationData;
            // This must be set before GetSceneLoadTasks is called below, since that method reads
            // playthroughState while building its chain.
            playthroughState = args.PlaythroughState;
            var chain = base.GetActivationTasks (activationData);
            // The first level load skips the loading screen, so this adds only a LoadSceneTask and
            // the analytics task.
            chain.Add (GetSceneLoadTasks (playthroughState.LevelSceneName, displayLoadingScreen: false));
            chain.Add (new LogFaithMetricEventTask ("BPM", args.PlaythroughState.Definition.ID));

            // Log MixPanel events for start
            MixPanelHelper.MixPanelEvent (chain, "Bpm start",
                new System.Collections.Generic.KeyValuePair<string, object> ("Bpm id", args.PlaythroughState.Definition.ID));
            // The timer starts as a chain task, so it begins after the scene load and start event.
            // Deactivate reads elapsed time under the same key.
            chain.AddFunctionCallTask (() => MixpanelAnalytics.BeginTimer ("Bpm start"));

            return chain;
        }

        public void LoadScene (string sceneName, bool displayLoadingScreen, Action onComplete)
        {
            // Builds a fresh chain each call and runs it at once, passing onComplete to Execute.
            GetSceneLoadTasks (sceneName, displayLoadingScreen).Execute (onComplete);
        }

        /// <summary>
        /// Any Gender other than "m", including null, gets the female prefab. The instance is
        /// dressed from User.Clothes and returned to the caller, who owns it.
        /// </summary>
        public GameObject InstantiatePlayerAvatar ()
        {
            UnityEngine.Object avatarObject = null;
            if (User.Gender == "m") {
                avatarObject = Resources.Load ("Characters/Avatars/Male_Avatar/Prefab");
            } else {
                avatarObject = Resources.Load ("Characters/Avatars/Female_Avatar/Prefab");
            }
            GameObject characterInstance = (GameObject)UnityEngine.Object.Instantiate (avatarObject);
            var characterVisuals = characterInstance.GetComponent<CharacterVisuals> ();
            ClothingData clothingData = User.Clothes;
            characterVisuals.SetFromClothingData (clothingData);

            return characterInstance;
        }

        public TaskChain GetSceneLoadTasks (string sceneName, bool displayLoadingScreen)
        {
            var chain = new TaskChain ();

            if (displayLoadingScreen) {
                // The loading controller is created when the chain is built, not when it runs.
                LoadingController loadingScreen = CreateController<LoadingController> ();
                chain.Add (loadingScreen.GetInitialiseAndActivateTasks ());
                chain.AddFunctionCallTask (() => {
                });
                chain.Add (new LoadSceneTask (sceneName));

                // This task finishes only when the fade's completion callback calls onComplete, so
                // the chain stalls here until the fade ends.
                chain.Add (new FunctionCallTask ((onComplete) => {
                    float fadeDelay = 3f; // Seconds before the fade starts.
                    float fadeTime = 1f; // Seconds the fade takes.
                    var accessor = PlayModuleAccessor.Get;
                    // The fade starts after 3 seconds and lasts 1 second; the chain waits for
                    // onComplete, so the loading screen is destroyed only after the fade finishes.
                    loadingScreen.FadeOut (fadeDelay, fadeTime, () => accessor.NotifyLoadingScreenFadeStarted (), () => {
                        accessor.NotifyLoadingScreenFadeComplete ();
                        onComplete ();
                    });
                }));
                // Runs after the fade task completes, so the loading screen stays visible through
                // the whole fade.
                chain.AddFunctionCallTask (loadingScreen.Destroy);

            } else {
                chain.Add (new LoadSceneTask (sceneName));
            }

            // PlayedCount is read now, while the chain is built, and the captured value is logged
            // later even if the count changes in between.
            int playedCount = ((CubeProfile)User.Profile).BPMData.Get (playthroughState.Definition.ID).PlayedCount;
            // Loading the definition's own SceneName counts as a start. Any other scene logs
            // LevelComplete, labelled with the LevelSceneName held at build time.
            if (sceneName != playthroughState.Definition.SceneName) {
                string currentLevel = playthroughState.LevelSceneName;
                chain.AddFunctionCallTask (() => {
                    GoogleAnalytics.LogEvent ("Bpm:" + playthroughState.Definition.ID, "LevelComplete", currentLevel, "BpmCompleteCount", playedCount.ToString ());
                });
            } else {
                chain.AddFunctionCallTask (() => {
                    GoogleAnalytics.LogEvent ("Bpm:" + playthroughState.Definition.ID, "Started", sceneName, "BpmCompleteCount", playedCount.ToString ());
                });
            }

            return chain;
        }

        /// <summary>
        /// Reads the playthrough state after base deactivation; the "Sheep count" property is
        /// filled from NumCollectedScrolls.
        /// </summary>
        public override void Deactivate ()
        {
            base.Deactivate ();

            int sheepCount = playthroughState.NumCollectedScrolls;
            bool storyComplete = playthroughState.HasObjectivesStar;

            MixpanelAnalytics.SendEvent (
                "Bpm complete",
                new System.Collections.Generic.KeyValuePair<string,object> ("Bpm id", playthroughState.Definition.ID),
                new System.Collections.Generic.KeyValuePair<string,object> ("Sheep count", sheepCount),
                new System.Collections.Generic.KeyValuePair<string,object> ("Story objective", storyComplete),
                new System.Collections.Generic.KeyValuePair<string,object> ("Time taken", MixpanelAnalytics.GetElapsedTime ("Bpm start"))
            );
        }
    }
}

/*
 * Drives a full-screen darkness overlay whose opacity mirrors the profile's spire darkness value.
 * The constructor caches the profile's light data. Initialisation first loads the overlay canvas
 * asset, then instantiates it and copies the darkness value into its CanvasGroup alpha.
 * IncreaseLight fades the overlay out.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween.UI;
using Assets.Scripts.Game.Profile;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller
{
    public class DistrictDarknessOverlayCanvasController : AbstractCanvasController
    {
        /// <summary>
        /// Cached in the constructor and read when the canvas is built, so the starting alpha is
        /// the darkness value at that moment.
        /// </summary>
        private SpireLightData spireLightData;

        public DistrictDarknessOverlayCanvasController(GameManager gameManager, AbstractController parent) : base(gameManager, parent, true)
        {
            spireLightData = gameManager.Profile.SpireLightData;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            TaskChain tasks = base.GetInitialisationTasks(initData);

            tasks.Add(CreateLoadAssetsTask(new AssetID[]
            {
                UICanvasNames.DarknessOverlayCanvas
            }));

            // Queued after the load task, so the asset is in place before InstantiateRootElement
            // runs; the root prefab must carry a CanvasGroup for the alpha to be set.
            tasks.AddFunctionCallTask(() =>
            {
                InstantiateRootElement(UICanvasNames.DarknessOverlayCanvas);
                var canvasGroup = RootTransform.GetComponent<CanvasGroup>();
                canvasGroup.alpha = spireLightData.SpireDarkness;
            });

            return tasks;
        }

        /// <summary>
        /// Fades the root to zero over the given duration whatever the current darkness is; it
        /// needs initialisation to have created RootTransform first.
        /// </summary>
        public void IncreaseLight(float duration)
        {
            var sequence = CreateAnimationSequence();
            sequence.FadeTo(RootTransform, duration, 0).Play();
        }
    }
}

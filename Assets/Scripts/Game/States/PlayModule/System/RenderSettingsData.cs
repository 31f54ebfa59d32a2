/*
 * A saved snapshot of Unity's global fog, ambient light and skybox settings. ImportCurrent copies
 * the live RenderSettings into the asset's fields, and Apply writes them back, so a scene's
 * lighting can be captured once and restored later.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.System
{
    [global::System.Serializable]
    public class RenderSettingsData : ScriptableObject
    {
        /// <summary>
        /// The save path is under the project's Resources folder, and the load path is the same
        /// folder relative to Resources, as Resources.Load expects.
        /// </summary>
        public const string RESOURCE_SAVE_PATH = "Assets/Resources/BPM/RenderSettingsData/";
        public const string RESOURCE_LOAD_PATH = "BPM/RenderSettingsData/";

        public bool Fog;
        public Color FogColor;
        public FogMode FogMode;
        public float FogDensity;
        public float FogStartDistance;
        public float FogEndDistance;
        public Color AmbientLight;
        public Material Skybox;

        public void Apply()
        {
            RenderSettings.fog = Fog;
            RenderSettings.fogColor = FogColor;
            RenderSettings.fogMode = FogMode;
            RenderSettings.fogDensity = FogDensity;
            RenderSettings.fogStartDistance = FogStartDistance;
            RenderSettings.fogEndDistance = FogEndDistance;
            RenderSettings.ambientLight = AmbientLight;
            RenderSettings.skybox = Skybox;
        }

        public void ImportCurrent()
        {
            Fog = RenderSettings.fog;
            FogColor = RenderSettings.fogColor;
            FogMode = RenderSettings.fogMode;
            FogDensity = RenderSettings.fogDensity;
            FogStartDistance = RenderSettings.fogStartDistance;
            FogEndDistance = RenderSettings.fogEndDistance;
            AmbientLight = RenderSettings.ambientLight;
            Skybox = RenderSettings.skybox;
        }
    }
}

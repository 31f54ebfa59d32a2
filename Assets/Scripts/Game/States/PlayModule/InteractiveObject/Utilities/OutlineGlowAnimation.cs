/*
 * Pulses the alpha of one outline material on this renderer while any of the linked tiles has its
 * button enabled, and fades it out otherwise. Awake finds the renderer's material instance, and
 * LateUpdate eases the current alpha toward a target each frame and writes it into the
 * _OutlineColor property.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Game.States.PlayModule.Tilemap.SpecialAction;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.InteractiveObject.Utilities
{
    public class OutlineGlowAnimation : MonoBehaviour
    {
        [SerializeField]
        private Material material;
        [SerializeField]
        private List<TileSpecialAction> tiles;

        [SerializeField]
        private float minAlpha = 0.5f;

        [SerializeField]
        private float maxAlpha = 0.8f;

        [SerializeField]
        private float animSpeed = 5.0f;

        private Renderer meshRenderer;
        private Material materialInstance;

        private float alpha;

        private void Awake()
        {
            meshRenderer = GetComponent<Renderer>();

            for (int i = 0; i < meshRenderer.materials.Length; i++)
            {
                // Renderer.materials returns per-renderer instances whose names differ from the
                // asset's, so a substring match is used. The first match wins.
                if (meshRenderer.materials[i].name.Contains(material.name))
                {
                    materialInstance = meshRenderer.materials[i];
                    break;
                }
            }
        }

        private void LateUpdate()
        {
            var anyButtonEnabled = tiles.Any(tile => tile.ButtonEnabled);

            // While active, the target follows a sine in -1..1, passed with minAlpha and maxAlpha
            // to MathUtils.Interpclamp. With no enabled button, the target is 0.
            var targetAlpha = anyButtonEnabled ? MathUtils.Interpclamp(minAlpha, maxAlpha, Mathf.Sin(Time.time * animSpeed), -1.0f, 1.0f) : 0.0f;
            // Closes 20% of the gap each frame. Going from 0 toward 0.8, alpha is 0.16 after one
            // frame and 0.288 after two.
            alpha = Mathf.Lerp(alpha, targetAlpha, 0.2f);

            var clr = materialInstance.GetColor("_OutlineColor");
            clr.a = alpha;
            materialInstance.SetColor("_OutlineColor", clr);
        }
    }
}

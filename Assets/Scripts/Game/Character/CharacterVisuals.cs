/*
 * Controls which skinned meshes of a character are visible and how colour-changeable parts are
 * tinted. Awake builds one BodyPartConfig per serialized body part, keyed by its ID, and every
 * mesh change ends in ApplyActiveMeshes, which enables only the renderers some config has
 * selected. Parts can be randomised, set by mesh ID, recoloured, or set together from ClothingData
 * for the same character.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Clothing;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine;

namespace Assets.Scripts.Game.Character
{
    public class CharacterVisuals : MonoBehaviour
    {
        public const string CUTOUT_SHADER_COLOR_NAME = "_InputColor";

        [SerializeField]
        private string characterID; //this should map with the character entry in CharacterList.json
        [SerializeField]
        private CustomizableBodyPart[] customizableBodyParts;

        public string CharacterID
        {
            get { return characterID; }
        }

        public CustomizableBodyPart[] CustomizableBodyParts
        {
            get { return customizableBodyParts; }
        }

        public Dictionary<string, BodyPartConfig> CurrentConfig { get; private set; }

        private void Awake()
        {
            // Built in Awake, so the other methods work only after this object has woken.
            CurrentConfig = new Dictionary<string, BodyPartConfig>();

            for (int i = 0; i < customizableBodyParts.Length; i++)
            {
                CustomizableBodyPart part = customizableBodyParts[i];
                BodyPartConfig config = new BodyPartConfig(part);
                // Add throws if two serialized parts share a BodyPartID.
                this.CurrentConfig.Add(part.BodyPartID, config);
            }

            ApplyActiveMeshes();
        }

        private void ApplyActiveMeshes()
        {
            // A renderer found here that no config selects is deactivated, so meshes outside every
            // part's selection end up hidden.
            List<SkinnedMeshRenderer> allChangeableBodyParts = ComponentExtensions.GetAllComponentsInChildren<SkinnedMeshRenderer>(this);

            foreach (SkinnedMeshRenderer skin in allChangeableBodyParts)
            {
                // Compared by reference against the active mesh of each config.
                bool isActive = CurrentConfig.Values.Any(c => c.ActiveMesh == skin);
                skin.gameObject.SetActive(isActive);
            }
        }

        public void RandomizeBodyParts()
        {
            foreach (BodyPartConfig p in this.CurrentConfig.Values)
            {
                SkinnedMeshRenderer randomPart = GetRandomPart(p.BodyPartOptions.ChangeableMeshes);
                p.ActiveMesh = randomPart;
            }

            ApplyActiveMeshes();
        }

        static SkinnedMeshRenderer GetRandomPart(BodyPartDictionary bodyPartDictionary)
        {
            SkinnedMeshRenderer rendererToUse = null;
            // An empty mesh list yields null, so after ApplyActiveMeshes no mesh of that part is
            // shown.
            if (bodyPartDictionary.values.Count > 0)
            {
                rendererToUse = bodyPartDictionary.values[MathUtils.GetRandInt(bodyPartDictionary.values.Count - 1)];
            }
            return rendererToUse;
        }

        public void SetBodyPart(string bodyPartID, string meshID)
        {
            var config = this.CurrentConfig[bodyPartID];
            // meshID must be a key of this part's ChangeableMeshes.
            config.ActiveMesh = config.BodyPartOptions.ChangeableMeshes[meshID];
            ApplyActiveMeshes();
        }

        public void SetBodyPartColor(string bodyPartID, Color color)
        {
            var config = this.CurrentConfig[bodyPartID];

            // Throws for parts not marked colour-changeable, so callers check IsColorChangable
            // first, as SetFromClothingData does.
            if (!config.BodyPartOptions.IsColorChangable)
            {
                throw new Exception("Cannot change the color of [" + bodyPartID + "] body part on character: " +
                                    this.characterID);
            }

            config.Color = color;
            //Set the cutout shader color tint value
            config.BodyPartOptions.ChangeableMeshes.values.ForEach(
                mesh => mesh.material.SetColor(CUTOUT_SHADER_COLOR_NAME, color));
        }

        public void SetFromClothingData(ClothingData clothingData)
        {
            // Data for another character is rejected before any part is changed.
            if (clothingData.BaseAvatar != this.CharacterID)
            {
                throw new Exception("Cannot set clothes from the given clothing data because the characterID's do not match");
            }

            foreach (var clothingConfigPair in clothingData.Clothes)
            {
                var bodyPartID = clothingConfigPair.Key;
                // Body parts missing from the clothing data keep their current mesh and colour.
                var bodyPart = this.CurrentConfig[bodyPartID];
                bodyPart.ActiveMesh = bodyPart.BodyPartOptions.ChangeableMeshes[clothingConfigPair.Value.ClothingItemID];

                if (bodyPart.BodyPartOptions.IsColorChangable)
                {
                    // Colour is applied at once, while visibility changes wait for the single
                    // ApplyActiveMeshes call after the loop.
                    SetBodyPartColor(bodyPartID, clothingConfigPair.Value.ClothingColor);
                }
            }

            ApplyActiveMeshes();
        }
    }
}

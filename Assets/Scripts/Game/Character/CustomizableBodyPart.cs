/*
 * Serializable data for one customizable body part: its ID, a map from mesh ID to renderer,
 * whether its colour can change, and the colour choices.
 */
using System;
using Assets.Scripts.Engine.Utils;
using UnityEngine;

namespace Assets.Scripts.Game.Character
{
    /// <summary>
    /// A concrete non-generic subclass gives Unity a dictionary type it can serialize as a field.
    /// </summary>
    [Serializable]
    public class BodyPartDictionary : SerializableDictionary<string, SkinnedMeshRenderer> { }

    [Serializable]
    public class CustomizableBodyPart
    {
        [SerializeField] public string BodyPartID;
        [SerializeField] public BodyPartDictionary ChangeableMeshes;
        [SerializeField] public bool IsColorChangable;
        [SerializeField] public Color[] ColorOptions;
    }
}

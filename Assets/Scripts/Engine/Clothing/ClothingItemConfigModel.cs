/*
 * Editable serializable form of a clothing choice; colour defaults to white.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Engine.Clothing
{
    [Serializable]
    public class ClothingItemConfigModel
    {
        public string ClothingItemID;
        public Color ClothingColor = Color.white;
    }
}

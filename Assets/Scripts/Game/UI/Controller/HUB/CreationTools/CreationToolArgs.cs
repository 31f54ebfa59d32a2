/*
 * Gives a creation tool its canvas and an optional existing layer.
 */
using UnityEngine;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Layers;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools
{
    public class CreationToolArgs
    {
        public GameObject canvas;
		public Layer existingLayer = null;
    }
}

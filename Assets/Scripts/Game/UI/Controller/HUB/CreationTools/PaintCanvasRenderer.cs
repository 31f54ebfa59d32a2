/*
 * A MonoBehaviour with an empty constructor and no fields or methods of its own.
 */
using UnityEngine;

using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Elements;

using UnityEngine.Events;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools
{
	internal class PaintCanvasRenderer : MonoBehaviour
	{
		public PaintCanvasRenderer ()
		{
		}
	}
}

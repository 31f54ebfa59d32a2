/*
 * Carries the width, set once in the constructor, at which a prayer is laid out when a
 * PrayerCreator is activated.
 */
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Layers;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools
{
	public class PrayerCreatorArgs
	{
		public PrayerCreatorArgs(float prayerWidth)
		{
			PrayerWidth = prayerWidth;
		}

		public float PrayerWidth
		{
			get; private set;
		}
	}
}

/*
 * Holds an inspector-assigned array of GameObjects named Phases for other code to read.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Analytics
{
	internal class HudTutorialElements : MonoBehaviour
	{
        public GameObject[] Phases;
	}
}

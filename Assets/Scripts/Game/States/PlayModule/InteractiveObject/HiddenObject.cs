/*
 * Removes the whole game object, including its required BoxCollider, when Collect is called.
 */
using UnityEngine;
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using Assets.Scripts.Game.States.PlayModule.Tools;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Game.States.PlayModule.InteractiveObject
{
    [RequireComponent(typeof(BoxCollider))] 
    public class HiddenObject : MonoBehaviour 
    {
        public void Collect()
        {
			Destroy(this.gameObject);
        }
    }
}

/*
 * Moves on when the player enters the child StaticSensor, which must exist at Awake. A non-empty
 * ConnectedScene is loaded, and an empty one ends the mission instead.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.InteractiveObject
{
    public class EndGameArea : MonoBehaviour
    {
        public string ConnectedScene = string.Empty;

        void Awake()
        {
            this.GetComponentInChildren<StaticSensor>().OnPlayerEnterEvent += GoNextLevel;
        }

        public void GoNextLevel()
        {

            if (this.ConnectedScene != string.Empty)
            {
                PlayModuleAccessor.Get.LoadScene(this.ConnectedScene);
            }
            else
            {
                PlayModuleAccessor.Get.MissionOver();
            }            
        }
    }
}

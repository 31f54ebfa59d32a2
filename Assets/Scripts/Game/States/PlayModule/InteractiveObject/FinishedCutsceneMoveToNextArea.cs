/*
 * Waits for the CutsceneTrigger on the same object to finish its transition out. It then loads
 * ConnectedScene, or ends the mission when ConnectedScene is empty.
 */
using CinemaDirector;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.InteractiveObject
{
    public class FinishedCutsceneMoveToNextArea : MonoBehaviour
    {
        [SerializeField] public string ConnectedScene = string.Empty;

        // Use this for initialization
        void Start()
        {
            var cutsceneTrigger = this.GetComponent<CutsceneTrigger>();

            // The handler is only added in Start, so a transition that completes before Start runs
            // is not seen here.
            cutsceneTrigger.CutsceneTransitionOutComplete += this.OnCutsceneFinished;
        }

        void OnCutsceneFinished()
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

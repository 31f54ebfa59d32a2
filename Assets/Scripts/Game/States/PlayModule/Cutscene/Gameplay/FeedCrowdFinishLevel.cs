/*
 * Ends the mission when the Cutscene on the same object finishes. The handler is attached in Start
 * and calls MissionOver on each CutsceneFinished event.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Cutscene.Gameplay
{
    public class FeedCrowdFinishLevel : MonoBehaviour 
    {
        void Start()
        {
            CinemaDirector.Cutscene cutscene = this.GetComponent<CinemaDirector.Cutscene>();

            cutscene.CutsceneFinished += OnCutsceneFinished;
        }

        void OnCutsceneFinished(object obj, CinemaDirector.CutsceneEventArgs args)
        {
            PlayModuleAccessor.Get.MissionOver();
        }
    }
}

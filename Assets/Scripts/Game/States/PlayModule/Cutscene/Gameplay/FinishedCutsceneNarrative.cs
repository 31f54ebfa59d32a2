/*
 * Passes narrative data to the narrative manager when the Cutscene on the same object finishes.
 * The story list goes to AddNarrative and the idle list goes to IdleNarrative.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.States.PlayModule.Narrative;
using Assets.Scripts.Game.States.PlayModule.System;
using CinemaDirector;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Cutscene.Gameplay
{
    public class FinishedCutsceneNarrative : MonoBehaviour
    {
        [SerializeField] List<NarrativeData> storyNarrative;
        [SerializeField] List<NarrativeData> idleNarrative;

        // Use this for initialization
        void Start()
        {
            var cutscene = this.GetComponent<CinemaDirector.Cutscene>();

            cutscene.CutsceneFinished += OnCutsceneFinished;
        }

        void OnCutsceneFinished(object obj, CutsceneEventArgs args)
        {
            // An empty list is skipped, so either list can be left empty in the inspector and the
            // manager is not called for it.
            if (storyNarrative.Count > 0)
            {
                BPMManager.Instance.NarrativeManager.AddNarrative(storyNarrative);
            }

            if (idleNarrative.Count > 0)
            {                
                BPMManager.Instance.NarrativeManager.IdleNarrative(idleNarrative);
            }
        }
    }
}

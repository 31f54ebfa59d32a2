/*
 * Serializable data for a narrative sequence: an ordered list of entries, each pairing a line of
 * text with a NarrativeAudio and a time value, editable in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Narrative
{
    [global::System.Serializable]
    public class Narrative
    {
        [SerializeField]
        public List<NarrativeData> data;
    }

    [global::System.Serializable]
    public class NarrativeData
    {
        [SerializeField]
        public string text;
        [SerializeField]
        public NarrativeAudio audio;
        [SerializeField]
        public float time;
    }
}

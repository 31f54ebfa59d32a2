/*
 * Gathers the player's sound sets and plays them as one-shots when matching animation events
 * arrive, and loops or stops them on request. At Awake, reflection indexes every BPMAudio field by
 * the event names it lists. HandleAnimationEvent then runs the indexed one-shot callbacks for each
 * event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Game.States.PlayModule.System;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player
{
    public class PlayerAudio : MonoBehaviour
    {
        public BPMAudio Footstep;
        public BPMAudio ZiplineLoop;
        public BPMAudio ZiplineEnd;
        public BPMAudio TentBounce;
        public BPMAudio WinchRaise;
        public BPMAudio WinchRelease;
        public BPMAudio HandOutFood;
        public BPMAudio LadderClimb;
        public BPMAudio ClimbGrunt;
        public BPMAudio FreehangGrab;
        public BPMAudio JumpFreehangGrab;
        public BPMAudio BracedGrab;
        public BPMAudio JumpBracedGrab;
        public BPMAudio HopGrunt;
        public BPMAudio JumpGrunt ;
        public BPMAudio SmallLandGrunt;
        public BPMAudio LandGruntAndImpact;
        public BPMAudio BigLandGruntAndImpact;
        public BPMAudio LandImpactWood;

        private Dictionary<string, List<Action>> animationCallbacks = new Dictionary<string, List<Action>>();

        private void Awake()
        {
            // GetFields with no binding flags returns public fields only, so a private BPMAudio
            // field would never be indexed.
            var bpmAudioFields = GetType().GetFields().Where(x => x.FieldType == typeof(BPMAudio)).ToList();
            for (int i = 0; i < bpmAudioFields.Count; i++)
            {
                BPMAudio data = (BPMAudio) bpmAudioFields[i].GetValue(this);
                for (int j = 0; j < data.animationEvents.Count; j++)
                {
                    var evnt = data.animationEvents[j];
                    if (!animationCallbacks.ContainsKey(evnt))
                    {
                        animationCallbacks.Add(evnt, new List<Action>());
                    }

                    // An event listed twice, in one set or in several, gets one callback per
                    // listing, so it plays that many sounds at once.
                    animationCallbacks[evnt].Add(data.PlayAsSFX);
                }
            }
        }

        public void HandleAnimationEvent(string evnt)
        {
            List<Action> actions;
            // An event name with no registered sound is ignored.
            if (animationCallbacks.TryGetValue(evnt, out actions))
            {
                foreach (var action in actions)
                {
                    action();
                }
            }
        }


        [Serializable]
        public class BPMAudio
        {
            public List<BPMAudioDef> audioDefs;
            public List<string>    animationEvents;

            /// <summary>
            /// Records the last clip picked by either play method; Stop uses its name to stop the
            /// looping clip.
            /// </summary>
            private BPMAudioDef playingClip;

            public void PlayAsSFX()
            {
                // An empty or null audioDefs list makes both play methods do nothing.
                if (audioDefs != null && audioDefs.Count > 0)
                {
                    playingClip = GetRandomDef();
                    BPMAudioManager.Instance.PlayClip(playingClip.clip, playingClip.volume);
                }
            }

            public void PlayAsMusic(float blendDuration = 0)
            {
                if (audioDefs != null && audioDefs.Count > 0)
                {
                    playingClip = GetRandomDef();
                    // Uses the clip's name as the key for the loop, and Stop passes the same name
                    // to StopMusic.
                    BPMAudioManager.Instance.PlayLoopingClip(playingClip.clip, playingClip.clip.name, blendDuration, playingClip.volume);
                }
            }

            public void Stop(float blendDuration = 0.1f)
            {
                // With no clip recorded, Stop does nothing, and clearing the clip afterward makes
                // a second call a no-op.
                if (playingClip != null)
                {
                    BPMAudioManager.Instance.StopMusic(playingClip.clip.name, blendDuration);
                    playingClip = null;
                }
            }

            private BPMAudioDef GetRandomDef()
            {
                // The index comes from MathUtils.GetRandInt with Count-1, which is 0 when there is
                // a single entry.
                return audioDefs[MathUtils.GetRandInt(audioDefs.Count-1)];
            }

            [Serializable]
            public class BPMAudioDef
            {
                public AudioClip clip;
                public float volume = 1;
            }
        }
    }
}

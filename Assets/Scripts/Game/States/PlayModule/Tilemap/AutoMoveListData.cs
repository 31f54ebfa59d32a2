/*
 * Asset holding four lists of path patterns; the planner builds side plans from the first three in
 * priority order and steady plans from the last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap
{
    [Serializable]
    public class AutoMoveListData : ScriptableObject
    {
        public List<PathData> AutoMovePriorityList = new List<PathData>();
        public List<PathData> HighPriorityList = new List<PathData>();
        public List<PathData> LowPriorityList = new List<PathData>();
        public List<PathData> SteadyList = new List<PathData>();
    }
}

/*
 * Holds a scene component's main and side quest point arrays. It exposes them both as one combined
 * array and, after Awake, as a dictionary keyed by "Main" and "Side".
 */
using System.Collections.Generic;
using Assets.Scripts.Game.States.ValtevoMap;
using UnityEngine;

namespace Assets.Scripts.Game.States.DistrictMap
{
    public class QuestPointsHolder : MonoBehaviour
    {
        public QuestPoint[] mainPoints;
        public QuestPoint[] sidePoints;
        public Dictionary<string, QuestPoint[]> QuestPoints;
     

        /// <summary>
        /// Builds a new array on every read, main points first and then side points; e.g. 3 main
        /// and 2 side give indices 0 to 2 for main and 3 to 4 for side.
        /// </summary>
        public QuestPoint[] AllQuestPoints
        {
            get
            {
                var allQuestPoints = new QuestPoint[mainPoints.Length + sidePoints.Length];
                var i = 0;
                foreach (var mainPoint in mainPoints)
                {
                    allQuestPoints[i] = mainPoint;
                    ++i;
                }
                foreach (var sidePoint in sidePoints)
                {
                    allQuestPoints[i] = sidePoint;
                    ++i;
                }
                return allQuestPoints;
            }
        }

        void Awake()
        {
            // The dictionary entries refer to the same array instances set on the component, so
            // changes to an array's elements show through both.
            QuestPoints = new Dictionary<string, QuestPoint[]>();
            QuestPoints.Add("Main", mainPoints);
            QuestPoints.Add("Side", sidePoints);
        }

    }
}

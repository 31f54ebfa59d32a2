/*
 * Places quests on the clickable quest points of a district scene and keeps their markers in sync.
 * Initialisation takes the district, the shared QuestController and a click callback from the
 * args, and listens for "UpdateWorldQuestPoints". Activation needs the World and finds its
 * QuestPointsHolder. For each quest type key of the district, it gives every quest without a point
 * a random unused point and either intro or random quest info, then refreshes all markers. A
 * marker is shown and clickable only while its point holds an incomplete quest; clicking it calls
 * the stored callback.
 */
using System;
using System.Linq;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.Quests;
using Assets.Scripts.Game.States.ValtevoMap;

using UnityEngine;
using UnityEngine.UI;

using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Game.Entities;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;

namespace Assets.Scripts.Game.States.DistrictMap
{
    public class DistrictQuestPointControllerArgs
    {
        public DistrictInfo District { get; private set; }
        public QuestController QuestController { get; private set; }
        /// <summary>
        /// Invoked with the point and its quest when a shown marker is clicked.
        /// </summary>
        public Action<QuestPoint, Quest> OnQuestPointClicked;
        
        public DistrictQuestPointControllerArgs(DistrictInfo district, QuestController questController,
            Action<QuestPoint, Quest> onQuestPointClicked)
        {
            District = district;
            QuestController = questController;
            OnQuestPointClicked = onQuestPointClicked;
        }
    }

    public class DistrictQuestPointController : AbstractController
    {
        #region Constants

        /// <summary>
        /// Same string that DistrictMapState bubbles down when the quest canvas asks for a refresh.
        /// </summary>
        public const string UPDATE_QUEST_POINTS_EVENT = "UpdateWorldQuestPoints";

        #endregion

        /// <summary>
        /// Stays null when the district has no quests or the holder is not found, in which case
        /// UpdateWorldQuestPoints does nothing.
        /// </summary>
        private QuestPointsHolder questPointsHolder;
        private QuestController questController;

        private DistrictInfo district;

        private World world;

        private Action<QuestPoint, Quest> HandleQuestPointClicked;

        public DistrictQuestPointController(AbstractGameManager gameManager, AbstractController parent)
            : base(gameManager, parent)
        {

        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var tasks = base.GetInitialisationTasks(initData);

            // initData must be a DistrictQuestPointControllerArgs.
            var args = (DistrictQuestPointControllerArgs) initData;
            questController = args.QuestController;
            district = args.District;
            HandleQuestPointClicked = args.OnQuestPointClicked;

            AddEventListener(UPDATE_QUEST_POINTS_EVENT, UpdateWorldQuestPoints);

            return tasks;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var tasks = base.GetActivationTasks(activationData);

            // activationData must be the district World.
            world = (World)activationData;

            if (district.Definition.HasQuests)
            {
                questPointsHolder = world.GetComponentInChildren<QuestPointsHolder>();
                if (questPointsHolder != null)
                {
                    // Each quest type key needs a matching entry in the holder's QuestPoints
                    // dictionary, or the lookup in SetupQuestPoints throws.
                    district.Quests.Keys.ForEach(SetupQuestPoints);
                }
                else
                {
                    UnityEngine.Debug.LogError("Cannot find QuestPointsHolder in the world");
                }
            }

            // Runs even for districts without quests; with a null holder it does nothing.
            UpdateWorldQuestPoints();
            
            return tasks;
        }

        public void UpdateWorldQuestPoints()
        {
            if (questPointsHolder != null)
            {
                foreach (var questPoint in questPointsHolder.AllQuestPoints)
                {
                    UpdateQuestMarker(questPoint);
                }
            }
        }

        private void SetupQuestPoints(string questType)
        {
            var districtID = district.DistrictID;

            var points = questPointsHolder.QuestPoints[questType];
            var quests = questController.GetQuests(questType, districtID);
            // Points already claimed by quests are collected first so the random choice below
            // never reuses one.
            var usedQuestPoints = quests.Select(q => q.QuestPointName).Where(q => !string.IsNullOrEmpty(q)).ToList();

            foreach (var quest in quests)
            {
                if (string.IsNullOrEmpty(quest.QuestPointName))
                {
                    // Only points not yet claimed are candidates; at least one must remain for the
                    // indexing below.
                    var questPoints = points.Where(qp => !usedQuestPoints.Contains(qp.name)).ToArray();
                    // The integer Range excludes its maximum, so 3 free points give an index of 0,
                    // 1 or 2.
                    var index = UnityEngine.Random.Range(0, questPoints.Length);
                    var questPoint = questPoints[index].gameObject;
                    var questPointName = questPoint.name;
                    var npcPoint = questPoint.GetComponent<QuestPoint>();
                    var npcName = npcPoint.NPCName;
                    
                    quest.SetQuestPoint(questPointName);

                    // The first non-Side quest for an NPC gets that NPC's intro info, and the NPC
                    // is recorded so later quests draw random info. Side quests always draw random
                    // info.
                    if (!district.CompletedIntroQuests.Contains(npcName) && questType != "Side")
                    {
                        quest.SetQuestInfo(district.Definition.IntroQuests[npcName]);
                        district.CompletedIntroQuests.Add(npcName);
                    }
                    else
                    {
                        var info = district.Definition.QuestInfo[npcName];
                        var index2 = UnityEngine.Random.Range(0, info.Count);

                        var questInfo = info[index2];

                        quest.SetQuestInfo(questInfo);
                    }

                    // Marks the point as used so the next quest of this type picks a different
                    // one.
                    usedQuestPoints.Add(questPointName);
                }

                // Runs for every quest, including those that already had a point, so each marker
                // is linked to its quest. A name with no matching point is skipped.
                var questPointMarker = questPointsHolder.QuestPoints[questType].FirstOrDefault(p => p.name == quest.QuestPointName);
                if (questPointMarker != null)
                {
                    questPointMarker.SetQuest(quest);
                }
            }
        }

        private void UpdateQuestMarker(QuestPoint questPoint)
        {
            var buttonEvents = questPoint.QuestMarker.onClick;
            // Clearing listeners first keeps repeated updates from stacking click handlers.
            buttonEvents.RemoveAllListeners();

            var hasQuestToShow = questPoint.Quest != null && !questPoint.Quest.Complete;

            if (hasQuestToShow)
            {
                buttonEvents.AddListener(() =>
                {
                    HandleQuestPointClicked(questPoint, questPoint.Quest);
                });
            }

            // The marker is hidden whenever there is no incomplete quest to show.
            questPoint.QuestMarker.gameObject.SetActive(hasQuestToShow);
        }
    }
}

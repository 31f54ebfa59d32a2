/*
 * Builds main and side quests whose rewards are content IDs drawn at random from content the user
 * can still get. FilterAvailableContent gathers, per content type, items that pass IsAvailable and
 * are not already a reward on any quest in a district with quests. CanGenerateQuest compares that
 * pool with the reward count a quest type needs, and GenerateMainQuest or GenerateSideQuest draw
 * rewards from it. The pool is rebuilt from the profile on each call, so once a generated quest is
 * stored in a district list its rewards drop out of later pools.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Engine.User;
using Assets.Scripts.Game.WorldDefinition;
using UnityEngine;

namespace Assets.Scripts.Game.Quests
{
	public class QuestFactory
	{
		#region private fields
		private const int MAIN_QUEST_BASE_COST = 500;
		private const int SIDE_QUEST_BASE_COST = 300;

		/// <summary>
		/// Reward counts per quest; CanGenerateQuest requires at least this many unrewarded items
		/// before a quest of that type can be made.
		/// </summary>
		private const int NUM_SIDE_QUEST_REWARDS = 2;
		private const int NUM_MAIN_QUEST_REWARDS = 3;

		private readonly GameDefinitions gameDefinitions;
		private readonly CubeProfile profile;
		private readonly User user;

		private readonly string[] sideQuestRewardContentTypes;
		private readonly string[] mainQuestRewardContentTypes;
		private readonly List<string> availableContentAtProfileRank; 
		#endregion

		public QuestFactory(GameDefinitions gameDefinitions, CubeProfile profile, User user)
		{
			this.gameDefinitions = gameDefinitions;
			this.profile = profile;
			this.user = user;
			
			sideQuestRewardContentTypes = new string[] {
				"Prompt",
				"Quiz",
			};

			mainQuestRewardContentTypes = new string[] {
				"BibleStory",
				"Prompt",
				"Quiz",
			};

			// Read once when the factory is built; IsAvailable checks every content ID against
			// this list.
			availableContentAtProfileRank = profile.RankData.CurrentRank.GetAvailableQuestContent();
		}


		#region public methods
		/// <summary>
		/// Can the generate quest of type.
		/// </summary>
		/// <returns><c>true</c>, if generate quest is enough content to generate a quest of type "questType", <c>false</c> otherwise.</returns>
		/// <param name="questType">Type of the quest.</param>
		public bool CanGenerateQuest(QuestType questType) {
			var availableContent = new List<string>();
			var requiredRewards = 1;

			// For a QuestType other than Main or Side, the empty list and required count of 1 make
			// the result false.
			switch (questType) {
			case QuestType.Main:
				availableContent = FilterAvailableContent(mainQuestRewardContentTypes);
				requiredRewards = NUM_MAIN_QUEST_REWARDS;				
				break;

			case QuestType.Side:
				availableContent = FilterAvailableContent(sideQuestRewardContentTypes);
				requiredRewards = NUM_SIDE_QUEST_REWARDS;				
				break;
			}

			return availableContent.Count >= requiredRewards;
		}

		/// <summary>
		/// Generates the main quest.
		/// </summary>
		/// <returns>The main quest.</returns>
		public Quest GenerateMainQuest() {
			// The pool is rebuilt on every call, so GenerateRewards can remove picked IDs from it
			// without touching any shared list.
			var availableContent = FilterAvailableContent(mainQuestRewardContentTypes);
			var rewards = GenerateRewards(NUM_MAIN_QUEST_REWARDS, availableContent);
			return new Quest(QuestType.Main, MAIN_QUEST_BASE_COST, rewards.ToList());
		}

		/// <summary>
		/// Generates the side quest.
		/// </summary>
		/// <returns>The side quest.</returns>
		public Quest GenerateSideQuest() {
			var availableContent = FilterAvailableContent(sideQuestRewardContentTypes);
			var rewards = GenerateRewards(NUM_SIDE_QUEST_REWARDS, availableContent);
			return new Quest(QuestType.Side, SIDE_QUEST_BASE_COST, rewards.ToList());
		}
		#endregion
		
		#region private methods
		List<string> FilterAvailableContent(string[] contentTypes)
		{
			var rewards = new List<string>();

			foreach (string type in contentTypes)
				rewards.AddRange(FilterAvailableContent(type));
			
			return rewards;
		}

		List<string> FilterAvailableContent(string contentType)
		{ 
			var allCurrentRewards = new List<string>();
										
			// Rewards on every main and side quest in districts with quests are gathered first,
			// locked districts included, so content already offered by a stored quest is left out
			// of the pool.
			foreach (DistrictInfo districtInfo in profile.DistrictData.Districts.Values.Where(district => district.Definition.HasQuests))
			{
				foreach (Quest mainQuest in districtInfo.MainQuest.Where(quest => quest.Rewards.Count > 0))
					allCurrentRewards.AddRange(mainQuest.Rewards);
				
				foreach (Quest sideQuest in districtInfo.SideQuests.Where(quest => quest.Rewards.Count > 0))
				   allCurrentRewards.AddRange(sideQuest.Rewards);
			}

			var allContentOfThisType = new List<string>();
			
			var allCategoryContent = gameDefinitions.CubeContentByType[contentType]
			  .Where(IsAvailable)
			  .Select(content => content.ID)
			  .ToList();
			allContentOfThisType.AddRange(allCategoryContent);
			// Example: Quiz items q1, q2 and q3 pass IsAvailable and q2 is already a reward on
			// some quest, so the pool for Quiz is q1 and q3.
			var unrewardedContent = allContentOfThisType.Where(content => !allCurrentRewards.Contains(content)).ToList(); 
						
			return unrewardedContent;
		}
		
		/// <summary>
		/// Content qualifies only if the user does not hold it yet, it is on the rank's list, and,
		/// when it names a parent, the user holds that parent; a null or empty ParentContentID
		/// counts as no prerequisite.
		/// </summary>
		private bool IsAvailable(AbstractContentItemDefinition content)
		{
			bool alreadyAcquired = user.Inventory.GetItemByID(content.ID) != null;
			bool isAvailableAtRank = availableContentAtProfileRank.Contains(content.ID);
			bool noPrereqs = true;
			if(!string.IsNullOrEmpty(content.ParentContentID))
				noPrereqs = user.Inventory.GetItemByID(content.ParentContentID) != null;

			return !alreadyAcquired && isAvailableAtRank && noPrereqs;
		}
		
		private List<string> GenerateRewards(int numOfRewards, List<string> availableContent) {
			
			var alreadySelectedRewardCategories = new List<string>();
			var rewards = new List<string>();

			// A pool smaller than the requested count yields an empty reward list rather than a
			// partial one.
			if (availableContent.Count < numOfRewards) {
				return rewards;
			}

			for (var i = 0; i < numOfRewards; i++) {
				var rewardIndex = Random.Range(0, availableContent.Count);
				var currentRewardId = availableContent[rewardIndex];
				if (currentRewardId == null) {
					continue;
				}
				var currentReward = gameDefinitions.CubeContent[currentRewardId];

				// At most one reward per content type: a draw that hits a type already chosen is
				// dropped without retry and still uses up one of the numOfRewards passes. Example:
				// side pool [p1, p2, q1], first draw p2, second draw p1 is skipped, so the quest
				// gets one reward.
				if (alreadySelectedRewardCategories.Contains(currentReward.ContentType)) {
					continue;
				}

				rewards.Add(currentRewardId);
				// Removing the chosen ID keeps it from being drawn twice for this quest.
				availableContent.RemoveAt(rewardIndex);
				alreadySelectedRewardCategories.Add(currentReward.ContentType);
			}
			return rewards;
		}

		private void BibleStoryRewardRules(List<string> rewards, List<string> availableContent, string reward)
		{
			var childRewards = gameDefinitions.CubeContent.Values
			  .Where(content => content.ParentContentID == reward && availableContent.Contains(content.ID))
			  .Select(c => c.ID);
			childRewards.ForEach(r =>
			  {
				rewards.Add(r);
				availableContent.Remove(r);
				var unrelated = rewards.FirstOrDefault(rd => gameDefinitions.CubeContent[rd].ParentContentID != reward);
				if (!string.IsNullOrEmpty(unrelated))
					rewards.Remove(unrelated);
			  });
		}
		#endregion
	}
}

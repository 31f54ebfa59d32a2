using UnityEngine;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Profile;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Game.Quests
{
	/// <summary>
	/// Keeps every unlocked district that has quests stocked with main and side quests, and swaps
	/// out quests whose cooldown has run out, each time the controller activates.
	/// </summary>
	public class QuestController : AbstractController
	{
		private QuestFactory factory;

		private readonly CubeProfile profile;

		public QuestController(GameManager gameManager, AbstractController parent) : base(gameManager,parent)
		{
			this.profile = gameManager.Profile;
		}
		
		public override TaskChain GetInitialisationTasks(object initData = null) 
		{
			GameManager gm = Manager as GameManager;
			
			// The factory is built here rather than in the constructor because it reads the
			// profile's current rank once, so it reflects the rank at initialisation time.
			factory = new QuestFactory(gm.GameDefinitions, gm.Profile, gm.User);
			
			return base.GetInitialisationTasks(initData);
		}
		
		public override TaskChain GetActivationTasks(object activationData = null) 
		{
			TaskChain chain = base.GetActivationTasks(activationData);
			
			chain.AddFunctionCallTask(CheckQuests, true);
			
			return chain;
		}

		public List<string> GetMainQuestPoints(string district)
		{
			List<string> mainQuestPoints = new List<string>();
			profile.DistrictData.Districts[district].MainQuest.ForEach(q => mainQuestPoints.Add(q.QuestPointName));
			return mainQuestPoints;
		}

		public List<string> GetSideQuestPoints(string district)
		{
			List<string> sideQuestPoints = new List<string>();
			profile.DistrictData.Districts[district].SideQuests.ForEach(q => sideQuestPoints.Add(q.QuestPointName));
			return sideQuestPoints;
		}

		public List<Quest> GetQuests(string type, string district)
		{
			return profile.DistrictData.Districts[district].Quests[type];
		}
	
		/// <summary>
		/// Missing quests are added before expired ones are replaced so both draws see the same
		/// shrinking pool of unrewarded content.
		/// </summary>
		private void CheckQuests() {
			// check each district for missing quests
			foreach (var districtInfo in profile.DistrictData.Districts.Values) {
				if (!districtInfo.Definition.HasQuests || !districtInfo.IsUnlocked) {
					continue;
				}
				var mainQuestList = districtInfo.MainQuest;
				// Negative when the list already holds more quests than the definition asks for;
				// the generator loop then simply does nothing.
				var numMainMissing = districtInfo.Definition.MainQuestsCount - mainQuestList.Count;

				GenerateMissingQuests(numMainMissing, mainQuestList, QuestType.Main, factory.GenerateMainQuest);
				ReplaceExpiredQuests(mainQuestList, QuestType.Main, factory.GenerateMainQuest);

				var sideQuestList = districtInfo.SideQuests;
				var numSideMissing = districtInfo.Definition.SideQuestsCount - sideQuestList.Count;

				GenerateMissingQuests(numSideMissing, sideQuestList, QuestType.Side, factory.GenerateSideQuest);
				ReplaceExpiredQuests(sideQuestList, QuestType.Side, factory.GenerateSideQuest);
			}
			
		}

		/// <summary>
		/// Generates the missing quests if required quests are missing and there is enough content. 
		/// </summary>
		/// <param name="numOfMissing">Number of quests to be generated</param>
		/// <param name="districtQuests">District quests of type questList.</param>
		/// <param name="questType">Type of the quest.</param>
		/// <param name="questGenerator">Function to generate the quest of type "questType"</param>
		private void GenerateMissingQuests(int numOfMissing, List<Quest> districtQuests, QuestType questType, System.Func<Quest> questGenerator) {

			// Stops at the first failure because content only shrinks as quests are added, so
			// later attempts would also fail.
			for (var i = 0; i < numOfMissing; i++) {
				if (!factory.CanGenerateQuest(questType)) {
					break;
				}
				districtQuests.Add(questGenerator());

			}
		}
		
		/// <summary>
		/// Replaces the expired quests with a new quest if the required quest has expired and there is enough content.
		/// </summary>
		/// <param name="questList">District quests of type questType.</param>
		/// <param name="questType">Type of the quest.</param>
		/// <param name="questGenerator">Function to generate the quest of type "questType".</param>
		private void ReplaceExpiredQuests(List<Quest> questList, QuestType questType, System.Func<Quest> questGenerator) {
			// Replacement happens in place, so quest order and list length stay the same and
			// callers indexing by position are unaffected.
			for (var i = 0; i < questList.Count; i++) {
				var quest = questList[i];
				if (!HasCooledDown(quest)) {
					continue;
				}
				// An expired quest stays in the list when there is no content for a new one,
				// rather than leaving a gap.
				if (!factory.CanGenerateQuest(questType)) {
					break;
				}
				questList[i] = questGenerator();
			}
		}

		/// <summary>
		/// Gets the quest at a specifc quest point. If no quest exists returns null
		/// </summary>
		/// <param name="questPointName">Quest point name.</param>
		/// <param name="district">District.</param>
		public Quest GetQuestAtPoint(string questPointName, string district)
		{
			// Main quests take priority when a main and a side quest share the same point name.
			var quest = profile.DistrictData.Districts[district].MainQuest.FirstOrDefault(q => q.QuestPointName == questPointName);
			if(quest == null)
				quest = profile.DistrictData.Districts[district].SideQuests.FirstOrDefault(q => q.QuestPointName == questPointName);
			return quest;
		}

		/// <summary>
		/// A default acquisition date means the quest was never acquired, so it never counts as
		/// cooled down.
		/// </summary>
		static private bool HasCooledDown(Quest quest) {
			if (quest.DateAcquired == default(System.DateTime)) {
				return false;
			}
			var now = System.DateTime.Now;
			// Example: a quest acquired at 10:00 with a 24 hour cooldown becomes replaceable at
			// 10:00 the next day, local time.
			var cooldownExpiry = quest.DateAcquired.AddHours(GameConfig.TimingValues.HoursForQuestCooldownInHours);
			return now.CompareTo(cooldownExpiry) >= 0;
		}
	}
}

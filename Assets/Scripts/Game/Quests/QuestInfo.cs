/*
 * Persistable record of a quest's NPC name, dialogue and objective; the values are set only
 * through the three-argument constructor, and the parameterless one leaves them null.
 */
using UnityEngine;
using Assets.Scripts.Engine.Persistence;

namespace Assets.Scripts.Game.Quests
{
	public class QuestInfo : BasePersistable
	{
		[Persisted]
		public string Name{ get; private set; }
		[Persisted]
		public string Dialogue{ get; private set; }
		[Persisted]
		public string Objective{ get; private set; }

		public QuestInfo()
		{

		}

		public QuestInfo (string npcName, string dialogue, string objective)
		{
			this.Name = npcName;
			this.Dialogue = dialogue;
			this.Objective = objective;
		}
	}
}

/*
 * Quest kinds, with Main at 0 and Side at 1.
 */
namespace Assets.Scripts.Game.Quests
{
	public enum QuestType
	{
		Main = 0,
		Side
	}
}

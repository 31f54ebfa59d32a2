/*
 * Holds the NPC name, sprites and marker button for one map point set in the inspector, plus a
 * Quest assigned at runtime through SetQuest.
 */
using Assets.Scripts.Game.Quests;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.States.ValtevoMap
{
    public class QuestPoint : MonoBehaviour
    {
        public string NPCName;
        public Sprite NPC;
        public Sprite Background;
        public Button QuestMarker;
        public Quest Quest { get; private set; }

        public void SetQuest(Quest quest)
        {
            Quest = quest;
        }
    }
}

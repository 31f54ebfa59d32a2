/*
 * A reduced debug menu shown as its own game state. It reuses the base debug canvas and adds rows
 * to clear the cache, grant firebugs and regenerate quests. Its exit button also returns to the
 * Valtevo map state.
 */
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.States.ValtevoMap;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Game.UI.Controller.DebugMenu
{
    internal class CheatMenuCanvasController : AbstractDebugMenuController
    {
        public CheatMenuCanvasController(GameManager gameManager, global::Assets.Scripts.Engine.Game.AbstractController parent)
            : base(gameManager, parent)
        {
        }

        protected override void SetupUI()
        {
            base.SetupUI();

            elements.releaseInfoButton.gameObject.SetActive(false); // Only available on debug menu

            AddButton("Clear Cache", HandleClearCacheClicked);
            AddButton("Add firebugs", HandleAddFirebugsClicked);
            AddButton("Generate New Quests", HandleGenerateNewQuestsClicked);
            
            // This listener is added alongside the base Deactivate listener that is added on
            // activation, so exiting also changes state.
            AddButtonListener(elements.exitButton, () =>
            {
                gameManager.SetNextState<ValtevoMapState>();
            });
        }

        void HandleGenerateNewQuestsClicked()
        {
            // Clears the main quest and side quests in every district of the profile.
            gameManager.Profile.DistrictData.Districts.Values.ForEach(d =>
            {
                d.MainQuest.Clear();
                d.SideQuests.Clear();
            });
        }
    }
}

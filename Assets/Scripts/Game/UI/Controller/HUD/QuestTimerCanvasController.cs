/*
 * Sets up a quest timer canvas during initialisation: it loads the canvas asset, instantiates it
 * hidden, and then gives the first timer text setter inside it the district from the
 * initialisation data.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.Quests;
using Assets.Scripts.Engine.Utils.Extensions;

namespace Assets.Scripts.Game.UI.Controller.HUD
{
    public class QuestTimerCanvasController : AbstractCanvasController
    {
        public QuestTimerCanvasController (AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent, true)
        {

        }

        public override TaskChain GetInitialisationTasks (object initData = null)
        {
            // Null when initData is absent or is not a DistrictInfo, and that null is still passed
            // to SetDistrict.
            DistrictInfo questInfo = initData as DistrictInfo;

            TaskChain chain = base.GetInitialisationTasks (initData);
            chain.Add (CreateLoadAssetsTask(UICanvasNames.QuestTimerCanvas));
            chain.AddFunctionCallTask (() => {
                
                InstantiateRootElement(UICanvasNames.QuestTimerCanvas, false);
                
            });

            chain.AddFunctionCallTask (() => {

                // The root is active only while the timer is given its district and is left
                // inactive afterwards; index 0 requires at least one setter under the root.
                RootTransform.gameObject.SetActive(true);
                QuestTimerTextSetter timer = RootTransform.GetAllComponentsInChildren<QuestTimerTextSetter>()[0];
                timer.SetDistrict(questInfo);
                RootTransform.gameObject.SetActive(false);

            });
            
            return chain;
        }
    }
}

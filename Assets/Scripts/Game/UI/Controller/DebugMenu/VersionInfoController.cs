/*
 * Shows the notes for one release in a popup. Its canvas is loaded and built on activation, not on
 * initialisation. The activation data must be a ReleaseInfo, which is cast directly. The exit
 * button destroys the controller.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Releases;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.DebugMenu
{
    public class VersionInfoController : AbstractCanvasController
    {
        ReleaseInfo info;

        public VersionInfoController(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var chain = base.GetActivationTasks(activationData);

            // The cast throws if the activation data is some other type.
            info = (ReleaseInfo)activationData;
            chain.Add(CreateLoadAssetsTask(UICanvasNames.ReleaseInfoCanvas));
            chain.AddFunctionCallTask(SetupUI);
            return chain;
        }

        void SetupUI()
        {
            InstantiateRootElement(UICanvasNames.ReleaseInfoCanvas);

            var textBox = RootTransform.GetComponentNamed<Text>("Text");
            textBox.text = info.GetReleaseNotes();

            var exitButton = RootTransform.GetComponentNamed<Button>("ExitButton");
            // Exit calls Destroy, not Deactivate, so each visit builds a new popup.
            AddButtonListener(exitButton, Destroy);
        }
    }
}

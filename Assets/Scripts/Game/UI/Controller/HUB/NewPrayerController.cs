/*
 * Shows two buttons, public and private, that each send CREATE_POST_EVENT upward carrying the
 * chosen visibility. On every activation both buttons are laid out from the screen height and
 * their own size, and their click listeners are attached. While offline the public button is also
 * made non-interactive and drawn at half opacity.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Engine.Web;
using Assets.Scripts.Game.States.MyStoryHUB.Posts;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Posts;
using Assets.Scripts.Game.UI.Elements;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.HUB {
	public class NewPrayerController : AbstractMainHUBController {
		public const string CREATE_POST_EVENT = "CreatePost";
		
		/// <summary>
		/// Border is 2% of screen height, e.g. 20 on a 1000 px tall screen.
		/// </summary>
		private const float BORDER_SIZE_FRACTION = 0.02f;

		public NewPrayerController(AbstractGameManager gameManager, AbstractController parent) :
			base(gameManager, parent, false) { }

        protected override string ScreenElementName {
			get {
				return UICanvasNames.NewPostCanvas;
			}
		}

		public override TaskChain GetActivationTasks(object activationData = null) {
			TaskChain taskChain = base.GetActivationTasks(activationData);

            taskChain.AddFunctionCallTask(this.ActivateUI);

			return taskChain;
		}

		/// <summary>
		/// Runs on each activation, so the layout and the online state are read again every time
		/// the screen opens.
		/// </summary>
		private void ActivateUI() {
			this.SetupButton("PublicButton");
			this.SetupButton("PrivateButton");

			this.AddButtonListener(this.RootTransform, "PublicButton", () => {
                this.BubbleEventUp(CREATE_POST_EVENT, new PrayerCreationToolControllerArgs(
                    PrayerVisibilityType.Public, "", -1));
            });

            this.AddButtonListener(this.RootTransform, "PrivateButton", () => {
                this.BubbleEventUp(CREATE_POST_EVENT, new PrayerCreationToolControllerArgs(
                    PrayerVisibilityType.Private, "", -1));
            });

            // disable the public button while disconnected
            bool isOnline = WebConnectivityUtility.Instance.IsOnline;
            Button publicButton = this.RootTransform.GetComponentNamed<Button>("PublicButton");
            publicButton.interactable = isOnline;
            // Assumes the public button carries a CanvasGroup; half alpha marks it as unavailable.
            publicButton.GetComponent<CanvasGroup>().alpha = isOnline ? 1f : 0.5f;
		}

		/// <summary>
		/// Lays out a button's icon, paper and text from its own size. The bottom 75% less a border
		/// holds the paper, and the strip above it, buttonHeight tall, holds a square icon. The
		/// text sits to the right of the icon.
		/// </summary>
		private void SetupButton(string buttonName) {
			Button button = this.RootTransform.GetComponentNamed<Button>(buttonName);
            RectTransform buttonRectTransform = button.GetComponent<RectTransform>();

			RectTransform buttonIconRectTransform = buttonRectTransform.GetComponentNamed<RectTransform>("ButtonIcon");
			RectTransform paperTransform = buttonRectTransform.GetComponentNamed<RectTransform>("Paper");
			RectTransform buttonTextRectTransform = buttonRectTransform.GetComponentNamed<RectTransform>("Text");

			float borderSize = Screen.height * BORDER_SIZE_FRACTION;

			// Example with a 600x200 button and a 20 border: paper is 560 wide and 150 - 20 = 130
			// tall, and the icon strip is 200 - (20 + 130) = 50.
			float paperWidth = buttonRectTransform.rect.width - borderSize * 2f;
			float paperHeight = buttonRectTransform.rect.height * 0.75f - borderSize;

			float buttonHeight = buttonRectTransform.rect.height - (borderSize + paperHeight);

			// Continuing the example: text starts at 20 * 2 + 50 = 90 from the left and is 600 -
			// (90 + 20) = 490 wide, ending one border short of the right edge.
			float leftPadding = borderSize * 2f + buttonHeight;
			float rightPadding = buttonRectTransform.rect.width - (leftPadding + borderSize);

			// sort out the text of the button
			buttonTextRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, leftPadding, rightPadding);

			// sort out the icon of the button
			buttonIconRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, borderSize, buttonHeight);
			// The negative inset lifts the icon one border above the button's top edge, so it
			// overhangs the button.
			buttonIconRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, -borderSize, buttonHeight);

			paperTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, borderSize, paperWidth);
			// The paper is inset one border from the left and from the bottom, leaving the top
			// strip to the icon.
			paperTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, borderSize, paperHeight);
        }
	}
}

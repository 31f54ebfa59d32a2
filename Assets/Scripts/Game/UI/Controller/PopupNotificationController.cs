/*
 * Shows a small notification panel with a title, stacked from the bottom-left corner by slot
 * index; tapping it opens a GenericPopupController with the same init args. Initialisation loads
 * the canvas, sets the text, makes it invisible and sizes it from the screen height. Activation
 * takes the slot index and snaps the panel into place. Each late update eases the panel toward its
 * slot and fades it in for four seconds, then fades it out and destroys it. While the opened popup
 * is active, the timer is held at the limit.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller
{
    /// <summary>
    /// Carries the stack slot the notification should occupy.
    /// </summary>
    public class PopupNotificationActivateArgs {
        public int PopupIndex { get; set; }

        public PopupNotificationActivateArgs(int popupIndex) {
            this.PopupIndex = popupIndex;
        }
    }
    public class PopupNotificationController : AbstractCanvasController
    {

        private const string TEXT_NAME = "Text";
        private const string POPUP_NOTIFICATION_NAME = "PopupNotification";
        /// <summary>
        /// With a 1080-pixel-high screen, the panel is 108 high and 324 wide, with a 16.2-pixel
        /// gap.
        /// </summary>
        private const float CANVAS_GAP_FRACTION = 0.015f;
        private const float CANVAS_HEIGHT_FRACTION = 0.1f;
        private const float CANVAS_WIDTH_RATIO = 3.0f;
        private const float POPUP_DURATION = 4.0f;

        /// <summary>
        /// Slot 0 is the lowest; each higher index sits one panel height plus one gap above.
        /// </summary>
        private int popupIndex;
        private GenericPopupInitArgs genericPopupControllerArgs;
        private Button notificationButton;
        private CanvasGroup canvasGroup;

        private Vector2 targetOffsetPos;
        private Vector2 dimensions;
        private float gap;
        private float timer;
        private RectTransform panel;

        private GenericPopupController genericPopupController;


        public PopupNotificationController(AbstractGameManager gameManager, AbstractController parent)
            : base(gameManager, parent, isInChargeOfCanvas: true)
        {

        }


        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            // initData must be GenericPopupInitArgs: its Title fills the text, and the whole
            // object is passed on to the popup.
            genericPopupControllerArgs = (GenericPopupInitArgs)initData;
            var chain = base.GetInitialisationTasks(initData);

            chain.Add(CreateLoadAssetsTask(
                UICanvasNames.PopupNotificationCanvas
                ));

            chain.AddFunctionCallTask(InitialiseUI);

            return chain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var args = (PopupNotificationActivateArgs)activationData;
            popupIndex = args.PopupIndex;

            var chain = base.GetActivationTasks(activationData);
            chain.AddFunctionCallTask(ActivateUI);

            return chain;
        }

        private void InitialiseUI()
        {
            InstantiateRootElement(UICanvasNames.PopupNotificationCanvas);

            panel = RootTransform.GetComponentNamed<RectTransform>(POPUP_NOTIFICATION_NAME);
            var notificationText = RootTransform.GetComponentNamed<Text>(TEXT_NAME);
            notificationText.text = genericPopupControllerArgs.Title;
            notificationButton = RootTransform.GetFirstInChildren<Button>();
            canvasGroup = RootTransform.GetComponent<CanvasGroup>();
            // Starts transparent so GameLateUpdate fades it in.
            canvasGroup.alpha = 0.0f;

            float height = Screen.height * CANVAS_HEIGHT_FRACTION;
            float width = height * CANVAS_WIDTH_RATIO;
            dimensions = new Vector2(width, height);
            gap = Screen.height * CANVAS_GAP_FRACTION;
        }

        private void ActivateUI()
        {
            // A lerp value of 1 jumps straight to the target, so the panel appears in its slot
            // without sliding.
            UpdatePosition(1);

            // Each tap creates a new GenericPopupController and replaces the field, so only the
            // latest popup is checked in GameLateUpdate.
            AddButtonListener(notificationButton, () => {
                CreateController<GenericPopupController>(out genericPopupController)
                    .GetInitialiseAndActivateTasks(genericPopupControllerArgs).Execute();
            });
        }

        public override void GameLateUpdate(float dt)
        {
            base.GameLateUpdate(dt);

            bool popupActive = genericPopupController != null && genericPopupController.IsActive;
            if (popupActive) {
                // Pinning the timer at exactly POPUP_DURATION keeps the strict check below false.
                // Once the popup closes, the first added dt pushes it over and the fade-out
                // starts.
                timer = POPUP_DURATION;
            } else {
                timer += dt;
            }

            // CANVAS_HEIGHT_FRACTION (0.1) doubles as the lerp factor: each frame covers 10% of
            // the remaining distance, regardless of dt.
            UpdatePosition(CANVAS_HEIGHT_FRACTION);

            if (timer > POPUP_DURATION) {
                canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 0, CANVAS_HEIGHT_FRACTION);
                // Alpha shrinks by a factor of 0.9 each frame, so from 1 it drops below 0.05 after
                // about 29 frames (0.9^29 ≈ 0.047).
                if (canvasGroup.alpha < 0.05f) {
                    Destroy();
                }
            } else {
                canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 1, CANVAS_HEIGHT_FRACTION);
            }

        }

        /// <summary>
        /// Changes the slot; the panel then eases to it over later late updates.
        /// </summary>
        public void SetIndex( int index)
        {
            this.popupIndex = index;
        }

        private void UpdatePosition(float lerpVal)
        {
            // The target is the panel centre. For index 1 on a 1080 screen, x = 162 + 16.2 = 178.2
            // and y = 108 + 2×16.2 + 54 = 194.4.
            Vector2 targetOffsetPos = new Vector2(
                x: (dimensions.x / 2) + gap,
                y: (popupIndex * dimensions.y) + ((popupIndex + 1) * gap) + (dimensions.y / 2)
                );
                
            // Both anchors at the parent's bottom-left make the offsets below absolute corner
            // positions from that corner.
            panel.anchorMin = Vector2.zero;
            panel.anchorMax = Vector2.zero;
            panel.offsetMin = Vector2.Lerp(panel.offsetMin, targetOffsetPos-(dimensions*0.5f), lerpVal);
            panel.offsetMax = Vector2.Lerp(panel.offsetMax, targetOffsetPos+(dimensions*0.5f), lerpVal);
        }

    }
}

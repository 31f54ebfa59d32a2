/*
 * Runs the post creation screen: four creation tools (stickers, paint, text, picture) draw onto
 * layers kept by a PrayerCreator, with post, undo and delete actions. Initialisation makes the
 * tool controllers, binds UI elements, initialises the tools and makes the creator; activation
 * reads PrayerCreationToolControllerArgs, activates the creator with the canvas width, wires the
 * buttons and starts a fresh post. Only one tool is active at once, and Loading blocks switching
 * until the new tool reports back. Each frame UpdateButtons enables post, undo and delete once any
 * layer is modified, and PostSelected builds a PrayerDef and opens a preview that can return to
 * the last tool.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Engine.Tween.Easings;

using Assets.Scripts.Game.UI.Controller.HUB.CreationTools;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Layers;
using Assets.Scripts.Game.States.MyStoryHUB.Posts;

namespace Assets.Scripts.Game.UI.Controller.HUB
{
    /// <summary>
    /// Visibility decides which tools appear and whether layers are serialised on post; inspiration
    /// and prompt ID go straight into the PrayerDef, defaulting to empty and -1.
    /// </summary>
    public class PrayerCreationToolControllerArgs
    {
        public PrayerCreationToolControllerArgs(PrayerVisibilityType visibilityType, string inspirationID = "", int promptID = -1)
        {
            VisibilityType = visibilityType;
            InspirationID = inspirationID;
            PromptID = promptID;
        }

        public PrayerVisibilityType VisibilityType { get; private set; }
        public string InspirationID { get; private set; }
        public int PromptID { get; private set; }
    }

    public class PrayerCreationToolController : AbstractMainHUBController
    {
        /// <summary>
        /// On and off durations of the selected button's scale animation, which grows the image to
        /// SCALE_SIZE.
        /// </summary>
        private const float BUTTON_ANIM_ON_TIME = 0.4f;
        private const float BUTTON_ANIM_OFF_TIME = 0.2f;
        private const float SCALE_SIZE = 1.3f;
        /// <summary>
        /// Alpha of the post, undo and delete groups while they are not clickable.
        /// </summary>
        private const float INACTIVE_BUTTON_ALPHA = 0.4f;

        private CanvasGroup postElement;
        private CanvasGroup undoElement;
        private CanvasGroup deleteElement;

        private Button stickerButton;
        private Button paintButton;
        private Button textButton;
        private Button photoButton;

        private RectTransform toolPanel;
        private RectTransform panelVisual;

        /// <summary>
        /// Buttons keyed by tool kind for showing and hiding; tools keyed by runtime Type so
        /// ActivateTool can look them up, and an unregistered Type throws.
        /// </summary>
        private Dictionary<ToolTypes, Button> toolButtons = new Dictionary<ToolTypes, Button>();
        private Dictionary<Type, AbstractCreationTool> creationTools = new Dictionary<Type, AbstractCreationTool>();

        private readonly Color ACTIVE_TOOL_COLOUR = new Color(1f, 1f, 1f, 1f);
        private readonly Color INACTIVE_TOOL_COLOUR = new Color(0.78f, 0.78f, 0.78f, 1f);
        private Button selectedButton;
        private AbstractCreationTool activeTool;
        private PrayerCreator creator;

        protected override string ScreenElementName
        {
            get { return UICanvasNames.PrayerCreationToolCanvas; }
        }

        private PrayerVisibilityType prayerVisibilityType;
        private string prayerInspirationID;
        private int promptID;

        public RectTransform UICanvasTransform { get; private set; }
        public RawImage UICanvasImg { get; private set; }
        public PrayerCreator Creator { get { return creator; } }
        /// <summary>
        /// True from a tool's Activate call until its ToolActivated callback; ActivateTool ignores
        /// requests meanwhile.
        /// </summary>
        private bool Loading { get; set; }
        private List<Layer> Layers { get { return Creator.Layers; } }
        /// <summary>
        /// The newest layer is the last in the list; null when there are none.
        /// </summary>
        private Layer ActiveLayer
        {
            get { return Layers.Count > 0 ? Layers[Layers.Count - 1] : null; }
        }

        public PrayerCreationToolController(AbstractGameManager gameManager, AbstractController parent)
            : base (gameManager, parent, false)
        {
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            TaskChain chain = base.GetInitialisationTasks(initData);

            // The tools are registered first; GetControllerInitTasks is passed as a delegate, so
            // it reads creationTools when the chain reaches it, after this step has filled the
            // dictionary.
            chain.AddFunctionCallTask(()=>
            {
                creationTools.Add(typeof(StickersTool), CreateController<StickersTool>());
                creationTools.Add(typeof(PaintTool), CreateController<PaintTool>());
                creationTools.Add(typeof(TextTool), CreateController<TextTool>());
                creationTools.Add(typeof(PictureTool), CreateController<PictureTool>());
            });

            chain.AddFunctionCallTask(InitialiseUI);
            chain.AddTaskDelegate(GetControllerInitTasks);
            chain.Add(CreateController<PrayerCreator>(out creator).GetInitialisationTasks());
            
            return chain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            // activationData must be a PrayerCreationToolControllerArgs; its values are stored
            // before any activation step runs.
            PrayerCreationToolControllerArgs data = (PrayerCreationToolControllerArgs)activationData;
            prayerVisibilityType = data.VisibilityType;
            prayerInspirationID = data.InspirationID;
            promptID = data.PromptID;

            TaskChain chain = base.GetActivationTasks(activationData);
            chain.AddTaskDelegate(() =>
            {
                // Deferred so the canvas width is read once the chain gets here, after
                // InitialiseUI set UICanvasTransform.
                return Creator.GetActivationTasks(new PrayerCreatorArgs(UICanvasTransform.rect.width));
            });
            chain.AddFunctionCallTask(ActivateUI);
            chain.AddFunctionCallTask(GALogScreenLoaded);

            return chain;
        }

        private void InitialiseUI()
        {
            UICanvasImg = RootTransform.GetComponentNamed<RawImage>("ImageCanvas");
            UICanvasTransform = UICanvasImg.rectTransform;

            AspectRatioFitter ratioFitter = UICanvasTransform.parent.gameObject.GetComponent<AspectRatioFitter>();
            // The fitter sits on the canvas image's parent and keeps it at the configured creation
            // aspect ratio.
            ratioFitter.aspectRatio = GameConfig.MyStoryHUBValues.CreationsAspectRatio;

            stickerButton = RootTransform.GetComponentNamed<Button>("StickersButton");
            paintButton = RootTransform.GetComponentNamed<Button>("PaintButton");
            textButton = RootTransform.GetComponentNamed<Button>("TextButton");
            photoButton = RootTransform.GetComponentNamed<Button>("PictureButton");
            toolPanel = RootTransform.GetComponentNamed<RectTransform>("ToolPanel");
            panelVisual = RootTransform.GetComponentNamed<RectTransform>("PanelVisual");

            // Cleared first because Add throws on a key that is already present.
            toolButtons.Clear();
            toolButtons.Add(ToolTypes.Stickers, stickerButton);
            toolButtons.Add(ToolTypes.Paint, paintButton);
            toolButtons.Add(ToolTypes.Text, textButton);
            toolButtons.Add(ToolTypes.Picture, photoButton);

            // All tool buttons start hidden; CreateNewPost shows the ones the visibility allows.
            HideTools();

            postElement = RootTransform.GetComponentNamed<CanvasGroup>("Post");
            undoElement = RootTransform.GetComponentNamed<CanvasGroup>("Undo");
            deleteElement = RootTransform.GetComponentNamed<CanvasGroup>("Delete");
        }

        private ITask GetControllerInitTasks()
        {
            TaskChain tasks = new TaskChain();
            foreach(AbstractCreationTool tool in creationTools.Values)
            {
                tasks.Add(tool.GetInitialisationTasks());
            }
            return tasks;
        }

        public void ActivateUI()
        {
            // The screen shows the creator's render texture directly.
            UICanvasImg.texture = Creator.CanvasRT;

            AddButtonListener(stickerButton, EnableStickerTool);
            AddButtonListener(paintButton, EnablePaintTool);
            AddButtonListener(textButton, EnableTextTool);
            AddButtonListener(photoButton, EnablePictureTool);
            AddButtonListener(RootTransform, "UndoLayerButton", UndoLayerSelected);
            AddButtonListener(RootTransform, "DeleteButton", DeleteSelected);
            AddButtonListener(RootTransform, "PostButton", PostSelected);

            // Runs last, after the buttons have listeners, since it may select a tool and its
            // button.
            CreateNewPost();
        }

        public override void Deactivate()
        {
            if (activeTool != null)
            {
                activeTool.Deactivate();
                activeTool = null;
            }
            base.Deactivate();
        }

        /// <summary>
        /// Same tool and no reactivate is a no-op: with PaintTool active, pressing Paint again does
        /// nothing. A new or reactivated tool gets the screen root and an optional existing layer
        /// to edit.
        /// </summary>
        public void ActivateTool(Type toolType, bool reactivate = false, Layer layer = null)
        {
            if (Loading)
                return;

            if (activeTool == null || activeTool.GetType() != toolType || reactivate)
            {
                DeactivateCurrentTool();

                activeTool = creationTools[toolType];

                CreationToolArgs args = new CreationToolArgs();
                args.canvas = RootTransform.gameObject;
                args.existingLayer = layer;

                Loading = true;

                // Loading is set before Activate so a callback that fires inside Activate still
                // leaves it false.
                activeTool.Activate(ToolActivated, args);
            }
        }

        public void ActivateTool<T>(bool reactivate = false, Layer layer = null) where T : AbstractCreationTool
        {
            ActivateTool(typeof(T), reactivate, layer);
        }

        private void ToolActivated()
        {
            Loading = false;
        }

        private void DeactivateCurrentTool()
        {
            if (activeTool != null)
            {
                activeTool.Deactivate();
                activeTool = null;
            }
        }

        /// <summary>
        /// Shrinks the old button's image back to normal size and greys all four buttons. Detaching
        /// and reattaching moves the panel visual, then the button, to the end of toolPanel's
        /// children, so the button draws on top of the panel. The first selection scales instantly,
        /// with zero duration.
        /// </summary>
        private void BringButtonVisualToFront(Button button)
        {
            if (selectedButton != null)
            {
                Image img = selectedButton.GetComponentNamed<Image>("Image");
                CreateAnimationSequence()
                    .Scale(img.rectTransform, BUTTON_ANIM_OFF_TIME, SCALE_SIZE, 1.0f, Ease.Linear)
                    .Play();
            }
            stickerButton.image.color = INACTIVE_TOOL_COLOUR;
            photoButton.image.color = INACTIVE_TOOL_COLOUR;
            paintButton.image.color = INACTIVE_TOOL_COLOUR;
            textButton.image.color = INACTIVE_TOOL_COLOUR;

            panelVisual.SetParent(null);
            panelVisual.SetParent(toolPanel);
            button.transform.SetParent(null);
            button.transform.SetParent(toolPanel);

            Image newImg = button.GetComponentNamed<Image>("Image");
            float feedbackTime = selectedButton == null ? 0.0f : BUTTON_ANIM_ON_TIME;
            CreateAnimationSequence()
                .Scale(newImg.rectTransform, feedbackTime, 1, SCALE_SIZE, Ease.BoingTo)
                .Play();

            button.image.color = ACTIVE_TOOL_COLOUR;
            selectedButton = button;
        }

        private void EnableStickerTool()
        {
            // Stickers always reactivate, so pressing the button restarts the sticker tool.
            ActivateTool<StickersTool>(true);
            BringButtonVisualToFront(stickerButton);
        }

        private void EnablePaintTool()
        {
            ActivateTool<PaintTool>();
            BringButtonVisualToFront(paintButton);
        }

        private void EnableTextTool()
        {
            ActivateTool<TextTool>();
            BringButtonVisualToFront(textButton);
        }

        private void EnablePictureTool()
        {
            ActivateTool<PictureTool>();
            BringButtonVisualToFront(photoButton);
        }

        private void HideTools()
        {
            foreach (Button button in toolButtons.Values)
                button.gameObject.SetActive(false);
        }

        /// <summary>
        /// Drops the current tool and every layer. Private shows all four tools; any other
        /// visibility shows only stickers. Public starts on the sticker tool, anything else on the
        /// paint tool.
        /// </summary>
        private void CreateNewPost()
        {   
            DeactivateCurrentTool();
            Creator.DestroyLayers();
            HideTools();

            // Always remain available
            toolButtons[ToolTypes.Stickers].gameObject.SetActive(true);

            if(prayerVisibilityType == PrayerVisibilityType.Private)
            {
                toolButtons[ToolTypes.Paint].gameObject.SetActive(true);
                toolButtons[ToolTypes.Text].gameObject.SetActive(true);
                toolButtons[ToolTypes.Picture].gameObject.SetActive(true);
            }

            if(prayerVisibilityType == PrayerVisibilityType.Public)
                EnableStickerTool();
            else
                EnablePaintTool();
            UpdateButtons();
        }

        /// <summary>
        /// Only Public posts serialise their layers into the JSON; other posts send an empty array
        /// next to the render texture. An active tool is required; its type and layer are saved
        /// before it is deactivated so cancelling the preview reopens it, reactivating only if it
        /// had a layer.
        /// </summary>
        private void PostSelected()
        {
            RawImage displayImage = UICanvasTransform.GetComponent<RawImage>();
            RenderTexture rt = displayImage.texture as RenderTexture;

            SimpleJson.JsonArray json = new SimpleJson.JsonArray();
            if(prayerVisibilityType == PrayerVisibilityType.Public)
            {
                Creator.SerialiseLayers(json);
            }

            PrayerDef def = new PrayerDef();
            def.SetVisibility(prayerVisibilityType);
            def.SetInspirationID(prayerInspirationID);
            def.SetCreator(Manager.User.ID, Manager.User.DisplayName, Manager.User.ProfilePictureID);
            def.SetPrayerImageData(string.Empty, json, rt);
            def.SetPropmtID(promptID);

            Type toolType = activeTool.GetType();
            Layer toolLayer = activeTool.Layer;
            DeactivateCurrentTool();
            PrayerPreviewController prayerPreviewController = CreateController<PrayerPreviewController>();
            prayerPreviewController.GetInitialiseAndActivateTasks(null, def).Execute();
            prayerPreviewController.OnCancel += () =>
            {
                ActivateTool(toolType, toolLayer != null, toolLayer);
            };
        }

        /// <summary>
        /// Removes unmodified layers from the top, then one modified layer. Example: [A modified, B
        /// untouched, C untouched] removes C, B, then A, leaves none and starts a new post. It
        /// relies on undo being clickable only while some layer is modified, which UpdateButtons
        /// enforces.
        /// </summary>
        private void UndoLayerSelected()
        {
            while(!ActiveLayer.LayerModified)
            {
                DestroyLayer(ActiveLayer);
            }
            DestroyLayer(ActiveLayer);
            if(ActiveLayer != null)
            {
                // Reopens the tool that made the new top layer so that layer can be edited again.
                ActivateTool(ActiveLayer.ToolType, true, ActiveLayer);
            }
            else
            {
                CreateNewPost();
            }
        }

        private void DeleteSelected()
        {
            CreateNewPost();
        }

        public T CreateLayer<T>() where T : Layer
        {
            // The new layer is tagged with the active tool's type, so a tool must be active.
            return (T)Creator.CreateLayer<T>(activeTool.GetType());
        }

        /// <summary>
        /// Removes the layer from the creator's list and destroys its object.
        /// </summary>
        public void DestroyLayer(Layer layer)
        {
            Creator.Layers.Remove(layer);
            GameObject.Destroy(layer.LayerObject);
        }

        public override void GameUpdate(float dt)
        {
            base.GameUpdate(dt);
            // Run each frame so the action buttons follow layer edits made by the tools.
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            bool hasPost = false;
            bool hasUndo = false;
            bool hasDelete = false;
            if (Creator.Layers.Count > 0)
            {
                // All three actions depend on any layer being modified, so an empty
                // canvas with untouched layers shows them dimmed and not clickable.
                foreach (Layer layer in Creator.Layers)
                    hasDelete |= layer.LayerModified;
                hasUndo = hasDelete;
                hasPost = hasDelete;
            }
            // Each group is dimmed and made non-interactive together, so a dimmed button cannot be
            // pressed.
            postElement.alpha = hasPost ? 1.0f : INACTIVE_BUTTON_ALPHA;
            postElement.interactable = hasPost;
            undoElement.alpha = hasUndo ? 1.0f : INACTIVE_BUTTON_ALPHA;
            undoElement.interactable = hasUndo;
            deleteElement.alpha = hasDelete ? 1.0f : INACTIVE_BUTTON_ALPHA;
            deleteElement.interactable = hasDelete;
        }
    }
}

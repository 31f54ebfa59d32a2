/*
 * Base controller for a creation-tool panel on the prayer creation canvas. It builds a category
 * strip and an item list from prefabs, highlights the chosen entries, and lets touches move, scale
 * and rotate the current layer. Initialisation loads the two item prefabs and the two tint
 * materials, then looks up the panel transforms by name. Activation takes the layer from
 * CreationToolArgs and wires the category button. Subclasses add entries through AddCategory and
 * AddSelectionItem, and SelectCategory must run before HighlightItem because highlighting reads
 * the current category. Deactivation destroys the category entries, hides the items, drops tracked
 * touches and destroys the layer if it was never modified.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Input;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.Easings;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Layers;
using Assets.Scripts.Game.UI.Elements;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools {
    public abstract class AbstractCreationTool : AbstractCanvasController
    {
        /// <summary>
        /// Highlight animation values: ITEM_ANIM_OFF_TIME is used when the previous item shrinks
        /// back to 1, and ITEM_ANIM_ON_TIME when a new selection grows to ITEM_SCALE_SIZE after an
        /// earlier one.
        /// </summary>
        private const float ITEM_ANIM_ON_TIME = 0.4f;
        private const float ITEM_ANIM_OFF_TIME = 0.2f;
        private const float ITEM_SCALE_SIZE = 1.1f;

        /// <summary>
        /// Prefabs instantiated once per category and once per selection entry. Both are loaded in
        /// GetInitialisationTasks, so AddCategory and AddSelectionItem work only after
        /// initialisation.
        /// </summary>
        private readonly AssetID categoryItemAssetID = new AssetID("Prefabs/UI/HUB/CategoryItem");
        private readonly AssetID selectionItemAssetID = new AssetID("Prefabs/UI/HUB/SelectionItem");

        /// <summary>
        /// Tints swapped onto background images: the brown one marks the selected category or item,
        /// and the dark brown one marks every other entry.
        /// </summary>
        private readonly AssetID selectedMaterialID = new AssetID("Materials/UI/Tint/Brown");
        private readonly AssetID unSelectedMaterialID = new AssetID("Materials/UI/Tint/DarkBrown");
        
        private Button categoryButton;
        protected Image categoryButtonImage;
        protected RectTransform categoryPanel;
        protected RectTransform categoryPanelList;
        protected RectTransform categoryContainer;

        protected RectTransform itemsPanelList;
        protected RectTransform itemsContainer;

        /// <summary>
        /// categories gets one entry per AddCategory call. selectionItems holds every item across
        /// all categories, so hiding and highlighting span all of them, while each category's own
        /// list decides which items become visible.
        /// </summary>
        protected List<CreationToolSubCategory> categories = new List<CreationToolSubCategory>();
        protected List<SelectionItem> selectionItems = new List<SelectionItem>();

        /// <summary>
        /// Set by SelectCategory and read by HighlightItem, so HighlightItem must not run before a
        /// category has been selected.
        /// </summary>
        private CreationToolSubCategory currentCategory;

        /// <summary>
        /// Background colour given to new category entries and to item backgrounds that do not
        /// override their colour.
        /// </summary>
        private readonly Color BACKGROUND_INACTIVE_COLOUR = new Color(0.51f, 0.43f, 0.37f, 1f);

        /// <summary>
        /// True when activation supplied an existing layer instead of none.
        /// </summary>
        protected bool layerReactivated;
    
        //Pinch to Zoom
        private Dictionary<int, Vector2> activeTouches = new Dictionary<int, Vector2>();
        /// <summary>
        /// Baseline taken when the second finger lands: the finger spacing, the layer's local scale
        /// and its largest axis. Later finger spacing is turned into a clamped scale against these
        /// values.
        /// </summary>
        private float defaultScaleDistance;
        private Vector3 defaultObjectScale;
        private float defaultObjectScaleMaxDim;

        //Dual Touch Rotation Control
        private Vector2 initialPinchDir;
        private float currentPinchAngle;
        private float basePinchAngle;

        public AbstractCreationTool (AbstractGameManager gameManager, AbstractController parent) : base (gameManager, parent, true)
        {
        }

        protected virtual bool CreateLayerWhenActivated { get { return true; } }

        /// <summary>
        /// Null when the parent is not a PrayerCreationToolController; Deactivate and touch
        /// handling call through it.
        /// </summary>
        protected PrayerCreationToolController PrayerParentController { get { return this.Parent as PrayerCreationToolController; } }

        /// <summary>
        /// Limits on the layer's largest local scale axis during pinch scaling. The defaults set no
        /// real upper limit and a lower limit of zero.
        /// </summary>
        protected virtual float MaxLayerScale { get { return float.MaxValue; } }
        protected virtual float MinLayerScale { get { return 0.0f; } }

        public Layer Layer { get; protected set; }
        public abstract ToolTypes ToolType { get; }



        /// <summary>
        /// Queues loading of both prefabs and both materials ahead of InitialiseUI, because the
        /// lookups and later entry creation depend on them.
        /// </summary>
        public override TaskChain GetInitialisationTasks (object initData = null)
        {
            TaskChain initChain = base.GetInitialisationTasks (initData);

            initChain.Add (CreateLoadAssetsTask (categoryItemAssetID, selectionItemAssetID, selectedMaterialID, unSelectedMaterialID));
            initChain.AddFunctionCallTask (InitialiseUI);

            return initChain;
        }

        public override TaskChain GetActivationTasks (object activationData = null)
        {
            // activationData must be a CreationToolArgs, since args is dereferenced without a null
            // check. A null existingLayer means there is no layer yet.
            CreationToolArgs args = activationData as CreationToolArgs;

            Layer = args.existingLayer;
            this.layerReactivated = args.existingLayer != null;

            TaskChain activationChain = base.GetActivationTasks (activationData);
            activationChain.AddFunctionCallTask (ActivateUI);

            return activationChain;
        }

        /// <summary>
        /// Finds the canvas and caches its panel transforms by name. Each lookup starts from the
        /// previous result, so the hierarchy must follow CategoryPanel, SelectionList, Items and
        /// ItemsPanel, SelectionList, Items.
        /// </summary>
        private void InitialiseUI ()
        {
            this.FindAndSetRootElement (UICanvasNames.PrayerCreationToolCanvas, false);

            categoryPanel = RootTransform.GetComponentNamed<RectTransform> ("CategoryPanel");
            categoryPanelList = categoryPanel.GetComponentNamed<RectTransform> ("SelectionList");
            categoryContainer = categoryPanelList.GetComponentNamed<RectTransform> ("Items");
            categoryButton = RootTransform.GetComponentNamed<Button> ("CategoryButton");
            categoryButtonImage = categoryButton.GetComponentNamed<Image> ("Image");

            var itemsPanel = RootTransform.GetComponentNamed<RectTransform> ("ItemsPanel");
            itemsPanelList = itemsPanel.GetComponentNamed<RectTransform> ("SelectionList");
            itemsContainer = itemsPanelList.GetComponentNamed<RectTransform> ("Items");
        }

        private void ActivateUI ()
        {
            this.AddButtonListener (categoryButton, this.ToggleCategoryPanel);
        }

        public override void Deactivate()
        {
            // Category entries are destroyed, but selection items are only hidden and stay in
            // selectionItems.
            ClearCategoryPanel();
            ClearSelectionPanel();

            activeTouches.Clear();

            // An unmodified layer is removed whether it was new or passed in on activation, so
            // only edited layers outlive the tool.
            if (Layer != null && !Layer.LayerModified) {
                this.PrayerParentController.DestroyLayer (Layer);
            }

            base.Deactivate();
        }

        protected void ClearCategoryPanel()
        {
            // Destroys each category's instantiated GameObject, then empties the list.
            foreach (CreationToolSubCategory category in categories)
            {
                GameObject.Destroy(category.ObjTransform.gameObject);
            }

            categories.Clear();
        }

        protected void SelectCategory(CreationToolSubCategory selectedCategory)
        {
            currentCategory = selectedCategory;

            // Hides the items of every category, then re-shows only this category's items.
            ClearSelectionPanel();

            foreach(SelectionItem item in selectedCategory.items)
                item.ObjTransform.gameObject.SetActive(true);

            HideCategoryPanel();

            // The category button takes the category's icon, with its tint reset to white.
            categoryButtonImage.sprite = selectedCategory.SpriteImg;
            categoryButtonImage.color = Color.white;

            HighlightCategory(selectedCategory);

            // An empty category highlights nothing. Otherwise the item last selected in this
            // category is restored, falling back to the first item.
            if(selectedCategory.items.Count > 0)
                HighlightItem(selectedCategory.LastSelectedItem ?? selectedCategory.items[0]);
        }

        private void HighlightCategory(CreationToolSubCategory selectedCategory)
        {
            foreach (CreationToolSubCategory category in categories)
            {
                var isSelected = (category == selectedCategory);
                category.BackgroundDropShadow.enabled = !isSelected;
                category.BackgroundImage.material = isSelected ? GetLoadedObject(selectedMaterialID) as Material : GetLoadedObject(unSelectedMaterialID) as Material;
            }
        }

        private void SelectItem(SelectionItem selectedItem)
        {
            HighlightItem(selectedItem);
        }

        protected void HighlightItem(SelectionItem selectedItem)
        {
            if(currentCategory.LastSelectedItem != null)
            {
                var lastSelectedItem = currentCategory.LastSelectedItem;
                // Shrinks the previously highlighted item from ITEM_SCALE_SIZE back to 1. Whether
                // its background rect or its image rect is animated is chosen from the new item's
                // HasBackground flag.
                var lastSelectedItemImage = selectedItem.HasBackground ? lastSelectedItem.BackgroundImage.rectTransform : lastSelectedItem.Image.rectTransform;
                this.CreateAnimationSequence().Scale(lastSelectedItemImage, ITEM_ANIM_OFF_TIME, ITEM_SCALE_SIZE, 1.0f, Ease.Linear).Play();
            }

            // Only items with a background change appearance. The selected item loses its drop
            // shadow and, unless it overrides its background colour, gets the brown tint. Items
            // with an override get no material, so their own colour shows.
            foreach(SelectionItem item in selectionItems)
            {
                bool isSelected = (item == selectedItem);

                if (item.HasBackground)
                {
                    item.BackgroundDropShadow.enabled = !isSelected;
                    if (item.OverrideBackgroundColor)
                    {
                        item.BackgroundImage.material = null;
                    }
                    else
                    {
                        if (isSelected)
                        {
                            item.BackgroundImage.material = GetLoadedObject<Material>(selectedMaterialID);
                        }
                        else
                        {
                            item.BackgroundImage.material = GetLoadedObject<Material>(unSelectedMaterialID);
                        }
                    }
                }
            }

            var selectedItemImage = selectedItem.HasBackground ? selectedItem.BackgroundImage.rectTransform : selectedItem.Image.rectTransform;
            // 0 when nothing was highlighted before in this category, otherwise ITEM_ANIM_ON_TIME.
            // It goes into the same Scale argument that takes ITEM_ANIM_OFF_TIME above.
            float animDelay = (currentCategory.LastSelectedItem == null) ? 0.0f : ITEM_ANIM_ON_TIME;

            this.CreateAnimationSequence().Scale(selectedItemImage, animDelay, 1.0f, ITEM_SCALE_SIZE, Ease.BoingTo).Play();
            // Updated last because the two checks above need the previous selection.
            currentCategory.LastSelectedItem = selectedItem;
        }

        /// <summary>
        /// Instantiates a category prefab into the horizontal category strip, sets its icon and
        /// tint, records it, and wires its button to call selectionCallback with the new category.
        /// </summary>
        protected CreationToolSubCategory AddCategory(Sprite icon, Color imageColour, Action<CreationToolSubCategory> selectionCallback)
        {
            var item = GameObject.Instantiate(AssetDatabase.GetLoadedObject(categoryItemAssetID), Vector3.zero, Quaternion.identity) as GameObject;
            var itemTransform = item.GetComponent<RectTransform>();

            var itemButton = item.GetComponentNamed<Button>("Button");
            var itemBackground = item.GetComponentNamed<Image>("Background");
            var itemBackgroundShadow = itemBackground.GetComponent<CUBEDropShadow>();
            var itemImage = item.GetComponentNamed<Image>("Image");

            itemBackground.color = BACKGROUND_INACTIVE_COLOUR;
            itemImage.sprite = icon;
            itemImage.color = imageColour;

            var container = categoryContainer.GetComponent<HorizontalLayoutGroup>();
            container.AddChildElement(itemTransform);

            var category = new CreationToolSubCategory();
            category.ObjTransform = itemTransform;
            category.SpriteImg = icon;
            category.BackgroundImage = itemBackground;
            category.BackgroundDropShadow = itemBackgroundShadow;
            // The closure captures the category object, so the callback receives the same instance
            // that is returned and stored.
            itemButton.onClick.AddListener(() => selectionCallback(category));
            categories.Add(category);

            return category;
        }

        public void ToggleCategoryPanel()
        {
            categoryPanel.gameObject.SetActive(!categoryPanel.gameObject.activeSelf);
            AbortAnimationsOnElement(categoryPanel.gameObject);
        }

        public void HideCategoryPanel()
        {
            categoryPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only deactivates the item objects. They stay in selectionItems and in their category
        /// lists so they can be shown again.
        /// </summary>
        protected void ClearSelectionPanel()
        {
            foreach(SelectionItem item in selectionItems)
                item.ObjTransform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Convenience overload that packs its parameters into AddSelectionItemArgs. Fields not set
        /// here, such as the text and the background override, keep whatever AddSelectionItemArgs
        /// initialises them to.
        /// </summary>
        protected void AddSelectionItem(CreationToolSubCategory category, Sprite image, Color imageColor, float imageScale, bool hasBackground, UnityAction selectionCallback)
        {
            var args = new AddSelectionItemArgs();
            args.Image = image;
            args.ImageColor = imageColor;
            args.ImageScale = imageScale;
            args.HasBackground = hasBackground;
            args.SelectionCallback = selectionCallback;

            AddSelectionItem( category, args );
        }

        /// <summary>
        /// Instantiates an item prefab, sets up its background, image, label and click handling
        /// from args, then registers it through the overload that takes a SelectionItem.
        /// </summary>
        protected void AddSelectionItem( CreationToolSubCategory category, AddSelectionItemArgs args )
        {
            Sprite image = args.Image;
            Color imageColor = args.ImageColor;
            Color imageBackgroundColor = args.BackgroundColor;
            float imageScale = args.ImageScale;
            bool hasBackground = args.HasBackground;
            UnityAction selectionCallback = args.SelectionCallback;
            bool hasText = args.HasText;
            string text = args.Text;

            var item = GameObject.Instantiate(AssetDatabase.GetLoadedObject(selectionItemAssetID), UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity) as GameObject;
            var itemTransform = item.GetComponent<RectTransform>();

            var itemButton = item.GetFirstInChildren<Button>();
            var itemBackground = item.GetComponentNamed<Image>("Background");
            var itemImage = item.GetComponentNamed<Image>("Image");
            var itemText = item.GetComponentNamed<Text>("Label");
            var itemBackgroundShadow = itemBackground.GetComponent<CUBEDropShadow>();

            // Without a background the sprite is removed and the colour made fully transparent
            // white. With a background the prefab's sprite stays, and the colour is
            // args.BackgroundColor when overridden, otherwise the inactive brown.
            itemBackground.sprite = hasBackground ? itemBackground.sprite : null;
            itemBackground.color = hasBackground ?
                ( args.OverrideBackgroundColor ? imageBackgroundColor : BACKGROUND_INACTIVE_COLOUR ) :
                new Color(1f, 1f, 1f, 0f);
            itemBackgroundShadow.enabled = hasBackground;
            itemImage.sprite = image;
            itemImage.color = imageColor;
            // imageScale sets the image's centred share of the item. For example, 0.6 gives
            // halfScale 0.3 and anchors from 0.2 to 0.8. Values of 1 or more fill the item, and
            // negative values collapse it to the centre.
            float halfScale = Mathf.Clamp(imageScale * 0.5f, 0.0f, 0.5f);
            itemImage.rectTransform.anchorMin = new Vector2(0.5f - halfScale, 0.5f - halfScale);
            itemImage.rectTransform.anchorMax = new Vector2(0.5f + halfScale, 0.5f + halfScale);

            var newItem = new SelectionItem();
            newItem.ObjTransform = itemTransform;
            newItem.Image = itemImage;
            newItem.BackgroundImage = itemBackground;
            newItem.BackgroundDropShadow = itemBackgroundShadow;
            newItem.HasBackground = hasBackground;
            newItem.OverrideBackgroundColor = args.OverrideBackgroundColor;
            itemText.gameObject.SetActive( hasText );
            itemText.text = text;

            // A click highlights the item first and then runs the caller's callback.
            itemButton.onClick.AddListener(() => { SelectItem(newItem); selectionCallback();});

            AddSelectionItem(category, newItem);
        }

        /// <summary>
        /// Adds the item to the vertical item list, to the global selectionItems used for hiding
        /// and highlighting, and to the category's list used when the category is shown.
        /// </summary>
        protected void AddSelectionItem(CreationToolSubCategory category, SelectionItem item)
        {
            VerticalLayoutGroup container = this.itemsContainer.GetComponent<VerticalLayoutGroup>();
            container.AddChildElement(item.ObjTransform);

            selectionItems.Add(item);
            category.items.Add(item);
        }

        /// <summary>
        /// Handles one frame of game touches for the current layer. One tracked finger drags the
        /// layer; two tracked fingers scale, recentre and rotate it. Nothing happens without a
        /// layer.
        /// </summary>
        protected void ProcessMoveableLayerInput(InputState input)
        {
            if (Layer == null) {
                return;
            }

            Transform objTransform = Layer.LayerObject.transform;
            PrayerCreationToolController ctrl = this.PrayerParentController;
            for(int i = 0; i < input.GameTouches.Count; ++i)
            {
                var touch = input.GameTouches[i];
            
                if(touch.TouchState == GameTouchState.Began)
                {
                    if(!touch.Handled)
                    {
                        // A finger is tracked only if its touch began unhandled, fewer than two
                        // fingers are already tracked, and the point lies inside the parent's UI
                        // canvas.
                        if(activeTouches.Count < 2 && PrayerParentController.UICanvasTransform != null && ctrl.UICanvasTransform.ContainsPoint(touch.TouchPosition))
                        {
                            activeTouches.Add (touch.FingerID, touch.TouchPosition);

                            // The second finger starts a pinch, so every baseline is taken from
                            // the two stored positions at this moment.
                            if(activeTouches.Count == 2)
                            {
                                Vector2 p0 = activeTouches.ElementAt(0).Value;
                                Vector2 p1 = activeTouches.ElementAt(1).Value;

                                defaultScaleDistance = Vector2.Distance(p0, p1);
                                defaultObjectScale = objTransform.localScale;
                                defaultObjectScaleMaxDim = Mathf.Max(Mathf.Max (defaultObjectScale.x, defaultObjectScale.y),defaultObjectScale.z);

                                initialPinchDir = p1 - p0;
                                initialPinchDir.Normalize();

                                // Starting from the last applied angle keeps the layer's rotation
                                // continuous across separate pinches.
                                basePinchAngle = currentPinchAngle;
                            }
                        }
                    }
                }
                else if (touch.TouchState == GameTouchState.Ended || touch.TouchState == GameTouchState.Canceled)
                {
                    if (this.activeTouches.ContainsKey(touch.FingerID))
                    {
                        this.activeTouches.Remove(touch.FingerID);
                    }
                }
                else if (touch.TouchState == GameTouchState.Moved || touch.TouchState == GameTouchState.Stationary)
                {
                    if(activeTouches.ContainsKey(touch.FingerID))
                    {
                        Camera cam = ctrl.Creator.CanvasCamera;

                        // Drag: the finger's movement since its stored position becomes a fraction
                        // of the canvas, then world units through the viewable size at the layer's
                        // depth. For example, a 50 pixel move on a 1000 pixel wide canvas, with 20
                        // units visible at that depth, moves the layer 1 unit in x.
                        if(activeTouches.Count == 1)
                        {
                            Vector2 delta = touch.TouchPosition - activeTouches[touch.FingerID];
                            Vector2 changeFractionOfCanvas = new Vector2(delta.x / ctrl.UICanvasTransform.rect.width, delta.y / ctrl.UICanvasTransform.rect.height);

                            float zDistance = Mathf.Abs(objTransform.position.z - cam.transform.position.z);
                            Vector2 viewableDims = cam.CalculateViewableDims(zDistance);

                            Vector2 offset = Vector2.Scale(viewableDims, changeFractionOfCanvas);

                            objTransform.position += new Vector3 (offset.x, offset.y, 0.0f);
                        }
                        else if (this.activeTouches.Keys.First() == touch.FingerID)
                        {
                            Vector2 p0 = touch.TouchPosition;
                            Vector2 p1 = this.activeTouches.ElementAt (1).Value;

                            float curDist = Vector2.Distance (p0, p1);

                            // A zero finger spacing is skipped, so the layer is never scaled to
                            // zero by it.
                            if (curDist != 0f)
                            {
                                // Scale is relative to the layer's scale and finger spacing at
                                // pinch start, bounded so the largest axis stays between
                                // MinLayerScale and MaxLayerScale. For example, with MaxLayerScale
                                // 3 and a starting largest axis of 1.5, the factor is capped at 2.
                                // Spreading the fingers to 2.5 times their spacing then only
                                // doubles the scale.
                                float scaleFactor = (curDist / defaultScaleDistance);

                                // Clamps the default limits against the current area of this object.
                                float maxExpansionScale = this.MaxLayerScale / defaultObjectScaleMaxDim;
                                float maxReductionScale = this.MinLayerScale / defaultObjectScaleMaxDim;
                                objTransform.localScale = defaultObjectScale * Mathf.Max(Mathf.Min (scaleFactor, maxExpansionScale), maxReductionScale);

                                // The fingers' midpoint, as a fraction of the canvas, is mapped
                                // across the view at the layer's depth; a fraction of 0.5 lands on
                                // the camera's axis. Mathf.Lerp clamps fractions outside 0 to 1 to
                                // the view edges.
                                Vector2 pMid = Vector2.Lerp (p0, p1, 0.5f);
                                
                                Vector2 coordinateNormalised = ctrl.UICanvasTransform.FractionWithin (pMid);
                                
                                Vector2 depthBasedFustrumSize = cam.CalculateViewableDims (Mathf.Abs (objTransform.position.z - cam.transform.position.z));

                                float depthBasedMaxX = depthBasedFustrumSize.x * 0.5f;
                                float depthBasedMaxY = depthBasedFustrumSize.y * 0.5f;
                                
                                Vector3 projectedDest = new Vector3 (Mathf.Lerp (-depthBasedMaxX, depthBasedMaxX, coordinateNormalised.x), Mathf.Lerp (-depthBasedMaxY, depthBasedMaxY, coordinateNormalised.y), Mathf.Abs (objTransform.position.z - cam.transform.position.z));
                                
                                // The target is offset from the camera in world axes, with the
                                // depth along +z. The layer moves a fifth of the way there on each
                                // update, which smooths the motion.
                                Vector3 destPos = cam.transform.position + projectedDest;
                                objTransform.position = Vector3.Lerp (objTransform.position, destPos, 0.2f);

                                // Rotation: Acos gives the angle between the current and starting
                                // finger directions, from 0 to 180 degrees, and the perpendicular
                                // test gives it a sign. The signed angle is added to the pinch's
                                // base angle and replaces the layer's whole local rotation about
                                // its forward axis.
                                Vector2 touchDir = (p1 -p0);
                                if (touchDir.sqrMagnitude > 0f && initialPinchDir.sqrMagnitude > 0f)
                                {
                                    if ((touchDir - initialPinchDir).sqrMagnitude > 0f)
                                    {
                                        touchDir.Normalize ();

                                        float dot = MathUtils.UnitDot (touchDir, initialPinchDir);

                                        if (dot != 0f)
                                        {
                                            float angle = Mathf.Acos (dot) * Mathf.Rad2Deg;
                                            Vector2 perp = new Vector2 (-touchDir.y, touchDir.x);

                                            if (Vector2.Dot (perp, initialPinchDir) > 0f)
                                            {
                                                angle *= -1f;
                                            }

                                            currentPinchAngle = MathUtils.AngleWrap (basePinchAngle + angle);
                                            Quaternion rotation = Quaternion.AngleAxis (currentPinchAngle, objTransform.forward);
                                            objTransform.localRotation = rotation;
                                        }
                                    }
                                }
                            }
                        }

                        // Stored positions are refreshed after use, so the next drag delta is
                        // measured from this update and not from the touch's start.
                        activeTouches[touch.FingerID] = touch.TouchPosition;
                    }
                }
            }
        }
    }
}

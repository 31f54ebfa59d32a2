/*
 * Gives a controller a UI root RectTransform under the shared canvas parent, and ties that root's
 * visibility to the controller lifecycle when the controller is in charge of its canvas:
 * activation shows it, deactivation hides it, destruction destroys it. The root comes from a
 * loaded prefab, a new empty overlay canvas, or a named child of the parent controller's root, and
 * only the first root set is kept. Button listeners, tweened animations and instantiated prefabs
 * are recorded so that Deactivate, GameUpdate and Destroy can detach, advance and tear them down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Events;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Utils.Extensions;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.Game {
public abstract class AbstractCanvasController : AbstractController {
    /// <summary>
    /// When false, activation, deactivation and destruction neither show, hide nor destroy the root
    /// object.
    /// </summary>
    private readonly bool isInChargeOfCanvas;
    /// <summary>
    /// Maps each button to the single callback added through AddButtonListener, so Deactivate
    /// removes exactly these callbacks.
    /// </summary>
    private Dictionary<Button, UnityAction> listenedToButtons;
    private List<TweenedAnimation> animations;
    private List<GameObject> instantiatedPrefabs;

    protected AbstractCanvasController(AbstractGameManager gameManager, AbstractController parent, bool isInChargeOfCanvas = true) : base(gameManager, parent) {
        this.isInChargeOfCanvas = isInChargeOfCanvas;

        this.animations = new List<TweenedAnimation>();
        this.listenedToButtons = new Dictionary<Button, UnityAction>();
        this.instantiatedPrefabs = new List<GameObject>();
    }

    public RectTransform RootTransform { get; private set; }

    // GA Logging
    protected void GALogScreenLoaded() {
        GALogScreenEvent("Loaded");
    }

    /// <summary>
    /// The category is "Screen:" plus the runtime type's full name, so the Loaded event of a
    /// subclass is logged under "Screen:" followed by its namespace-qualified class name.
    /// </summary>
    protected void GALogScreenEvent(string action, string label = "", long value = 0) {
        GALogEvent("Screen:" + GetType(), action, label, value);
    }

    public override TaskChain GetActivationTasks(object activationData = null) {
        TaskChain taskChain = base.GetActivationTasks(activationData);

        // This handler is added after the base chain's own OnResult handler, so ActivateComplete
        // has already marked the controller active when the root is shown; on a fault the root
        // stays hidden.
        taskChain.OnResult += data => {
            if (isInChargeOfCanvas && RootTransform != null && !RootTransform.gameObject.activeSelf) {
                SetRootTransformActive(true);
            }
        };

        return taskChain;
    }

    public override void Deactivate() {
        base.Deactivate();
        // Listeners are removed whether or not the base call found the controller active, and the
        // map is emptied so a later activation can register the same buttons again without a
        // duplicate-key error.
        foreach (KeyValuePair<Button, UnityAction> a in this.listenedToButtons) {
            a.Key.onClick.RemoveListener(a.Value);
        }
        this.listenedToButtons.Clear();

        if (this.isInChargeOfCanvas && this.RootTransform != null && this.RootTransform.gameObject.activeSelf) {
            this.SetRootTransformActive(false);
        }
    }

    public override void Destroy() {
        // base.Destroy calls the virtual Deactivate on an active controller, so listeners are
        // detached and the root is hidden before the root is destroyed here.
        base.Destroy();

        animations.Clear();
        if (this.isInChargeOfCanvas && this.RootTransform != null) {
            UnityEngine.Object.Destroy(this.RootTransform.gameObject);

            this.RootTransform = null;
        }

        DestroyPrefabs();
    }

    protected void SetRootElement(RectTransform rootTransform) {
        if (this.RootTransform == null) {
            this.RootTransform = rootTransform;
        } else {
            // A root element has already been set; the call is ignored.
        }
    }

    /// <summary>
    /// Builds a chain without running it, spreading root creation over frames. The root is created
    /// inactive. After one end-of-frame wait it is switched on behind a CanvasGroup with alpha 0,
    /// so it is laid out without being seen. After another wait the group is removed, Images on
    /// objects active in the hierarchy are enabled, and the root is left active or inactive per
    /// rootElementStartsActive. The last SetActive bypasses SetRootTransformActive, so no
    /// UICanvasActivated event is raised.
    /// </summary>
    protected ITask GetInstantiateCanvasTask(AssetID assetID, bool rootElementStartsActive = false) {

        // Shared between the second and third steps through the closures; it stays null until the
        // second step runs.
        CanvasGroup canvasGroup = null;
        TaskChain taskChain = new TaskChain();

        taskChain.AddFunctionCallTask(() => {
            // Create the Canvas Root Element in the disabled state so that all of the awake methods run before it's rendered
            InstantiateRootElement(assetID);
            RootTransform.gameObject.SetActive(false);
        });
        taskChain.Add(new WaitTillEndOfFrameTask());
        taskChain.AddFunctionCallTask(() => {
            RootTransform.gameObject.SetActive(true);
            // Disable the canvas
            canvasGroup = RootTransform.gameObject.AddComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
        });
        taskChain.Add(new WaitTillEndOfFrameTask());
        taskChain.AddFunctionCallTask(() => {
            canvasGroup.alpha = 1;
            UnityEngine.Object.Destroy(canvasGroup);

            Image[] imageComponents = RootTransform.GetComponentsInChildren<Image>();
            foreach (Image image in imageComponents) {
                image.enabled = true;
            }

            RootTransform.gameObject.SetActive(rootElementStartsActive);
        });

        return taskChain;
    }

    protected RectTransform CreateEmptyRootElement(string name) {
        GameObject root = new GameObject(name);
        RectTransform rect = root.AddComponent<RectTransform>();
        Canvas canvas = root.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        rect.SetParent(gameManager.GlobalEntities.CanvasParent.transform);
        SetRootElement(rect);

        return rect;
    }

    protected GameObject InstantiateRootElement(AssetID assetID, bool rootElementStartsActive = false) {
        GameObject root = InstantiatePrefab(assetID, parent: null);
        ((RectTransform)root.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        RectTransform rect = root.GetComponent<RectTransform>();  
        SetRootElement(rect);
        if (rootElementStartsActive) {
            SetRootTransformActive(true);
        } else {
            RootTransform.gameObject.SetActive(false);
        }

        rect.SetParent(gameManager.GlobalEntities.CanvasParent.transform);

        return root;
    }

    /// <summary>
    /// Does nothing while no root is set. The global UICanvasActivated or UICanvasDeactivated
    /// event, carrying the root, is raised only when the root has a Canvas, so roots adopted from
    /// child elements change state without an event.
    /// </summary>
    public void SetRootTransformActive(bool enabled = true) {
        if (RootTransform != null) {
            RootTransform.gameObject.SetActive(enabled);

            if (RootTransform.GetComponent<Canvas>() != null) {
                GlobalEventSystem.Get().HandleEvent((enabled ? "UICanvasActivated" : "UICanvasDeactivated"), RootTransform);
            }
        }
    }

    /// <summary>
    /// Adopts a named element under the parent controller's root as this controller's root and sets
    /// its active state. Returns null and changes nothing when the parent is not a canvas
    /// controller, has no root yet, or holds no such element.
    /// </summary>
    protected GameObject FindAndSetRootElement(string elementName, bool active = true) {
        AbstractCanvasController canvasController = Parent as AbstractCanvasController;
        if (canvasController != null
            && canvasController.RootTransform != null) {
            RectTransform childRect = canvasController.RootTransform.GetComponentNamed<RectTransform>(elementName);
            if (childRect != null) {
                SetRootElement(childRect);
                SetRootTransformActive(active);

                return childRect.gameObject;
            }
        }

        return null;
    }

    protected void AddButtonListener(Transform parent, string name, UnityAction callback) {
        Button button = parent.GetComponentNamed<Button>(name);
        AddButtonListener(button, callback);
    }

    /// <summary>
    /// A null button is ignored. Each button can be registered once until it is removed; a second
    /// Add for the same button throws ArgumentException.
    /// </summary>
    protected void AddButtonListener(Button button, UnityAction callback) {
        if (button != null) {
            button.onClick.AddListener(callback);
            listenedToButtons.Add(button, callback);
        }
    }

    protected void RemoveButtonListener(Transform parent, string name) {
        Button button = parent.GetComponentNamed<Button>(name);
        RemoveButtonListener(button);
    }

    protected void RemoveButtonListeners(Transform parent, string[] names) {
        foreach (string name in names) {
            Button button = parent.GetComponentNamed<Button>(name);
            RemoveButtonListener(button);
        }
    }

    /// <summary>
    /// Acts only on buttons registered here, and then clears every listener on the button's
    /// onClick, including listeners not added through this class.
    /// </summary>
    protected void RemoveButtonListener(Button button) {
        if (listenedToButtons.Keys.Contains(button)) {
            button.onClick.RemoveAllListeners();
            listenedToButtons.Remove(button);
        }
    }

    protected void RemoveButtonListeners(Button[] buttons) {
        foreach (Button button in buttons) {
            RemoveButtonListener(button);
        }
    }

    protected AnimationSequence CreateAnimationSequence(bool destroyOnComplete = true) {
        AnimationSequence sequence = new AnimationSequence(destroyOnComplete);
        RegisterAnimation(sequence);
        return sequence;
    }

    /// <summary>
    /// Registered animations are advanced by GameUpdate and stay in the list until Destroy clears
    /// it.
    /// </summary>
    protected TweenedAnimation RegisterAnimation(TweenedAnimation animation) {
        animations.Add(animation);
        return animation;
    }

    public void AbortAnimationsOnElement(GameObject target) {
        // Only TimedAnimation instances expose a target object, so other animation types are never
        // aborted by this method.
        IEnumerable<TweenedAnimation> animIter = animations.Where(x => (x is TimedAnimation) && ((TimedAnimation)x).TargetObject == target);
        foreach (TweenedAnimation anim in animIter) {
            anim.Abort();
        }
    }

    public override void GameUpdate(float dt) {
        base.GameUpdate(dt);

        // Iterates over a copy, so an update that registers another animation does not invalidate
        // the enumeration; animations that are not playing are skipped but kept.
        foreach (TweenedAnimation anim in animations.ToArray()) {
            if (anim.IsPlaying) {
                anim.GameUpdate(dt);
            }
        }
    }

    /// <summary>
    /// The asset must already be cached through CreateLoadAssetsTask; otherwise the lookup yields
    /// null and Unity's Instantiate throws.
    /// </summary>
    protected GameObject InstantiatePrefab(AssetID assetId, Transform parent = null, bool persistWorldPosition = false) {
        UnityEngine.Object obj = GetLoadedObject(assetId);

        return InstantiatePrefab(obj, parent, persistWorldPosition);
    }

    protected GameObject InstantiatePrefab(UnityEngine.Object prefab, Transform parent = null, bool persistWorldPosition = false) {
        // The cast yields null for a prefab that is not a GameObject, and that null is still
        // recorded.
        GameObject instantiateObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
        instantiatedPrefabs.Add(instantiateObject);
        if (parent != null) {
            instantiateObject.transform.SetParent(parent, persistWorldPosition);
        }

        return instantiateObject;
    }

    /// <summary>
    /// Unity defers each Destroy until the end of the current frame, so the objects remain usable
    /// for the rest of this frame.
    /// </summary>
    protected void DestroyPrefabs() {
        foreach (var prefab in instantiatedPrefabs) {
            UnityEngine.Object.Destroy(prefab);
        }
    }
}
}

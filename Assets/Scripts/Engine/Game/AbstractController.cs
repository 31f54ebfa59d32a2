/*
 * Forms a tree of controllers that share one game manager. Each child registers with its parent on
 * construction, chains its event system to the parent's, and receives per-frame input, update,
 * late update and debug draw calls only while active. Initialisation and activation are built as
 * task chains that subclasses extend; finishing either chain, with or without a fault, marks the
 * controller initialised or active and announces it globally. Deactivate aborts pending tasks and
 * cascades to active children, while Destroy tears down the whole subtree and detaches from the
 * parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Assets.Task;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Events;
using Assets.Scripts.Engine.Input;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game;
using Assets.Scripts.Game.UI.Controller;

using UnityEngine;

namespace Assets.Scripts.Engine.Game {
public abstract class AbstractController : AbstractBubbleEventDispatcher {
    public const string CONTROLLER_ACTIVATED = "ControllerActivated";
    public const string CONTROLLER_INITIALISED = "ControllerInitialised";
    protected AbstractGameManager gameManager;

    /// <summary>
    /// Filled by child constructors and emptied by RemoveChild or Destroy; ActiveChildren filters
    /// it lazily each time it is enumerated.
    /// </summary>
    private readonly List<AbstractController> children;
    private Dictionary<AssetID, Asset> loadedAssets = new Dictionary<AssetID, Asset>();
    /// <summary>
    /// Tasks still pending when the controller deactivates are aborted; each task removes itself
    /// when it produces a result.
    /// </summary>
    private List<ITask> abortableTasks;

    public event Action<AbstractController> Deactivated;
    public event Action<AbstractController> Destroyed;

    public bool IsInitialised { get; private set; }
    public bool IsActive { get; private set; }

    public AbstractController Parent { get; private set; }

    private IEnumerable<AbstractController> ActiveChildren { get { return this.children.Where(x => x.IsActive); } }

    // Convenience accessors
    protected string Name { get { return GetType().Name; } }

    // Scope manager
    public Scope Scope { get; private set; }
    public Scope ParentScope { get { return GetParentScope(); } }
    /// <summary>
    /// Walks Parent links to the top-most controller and returns its Scope; a controller without a
    /// parent returns its own Scope.
    /// </summary>
    public Scope RootScope {
        get {
            AbstractController a = this;
            while (a.Parent != null) {
                a = a.Parent;
            }

            return a.Scope;
        }
    }

    protected GoogleAnalyticsDispatcher GoogleAnalytics { get { return gameManager.GoogleAnalytics; } }
    protected AbstractGameManager gm { get { return gameManager; } }
    protected AbstractGameManager GM { get { return gameManager; } }
    protected AbstractGameManager Manager { get { return gameManager; } }
    protected GameManager GameManager { get { return gameManager as GameManager; } }
    protected User.User User { get { return gameManager.User; } }
    protected MixpanelAnalytics MixpanelAnalytics { get { return gameManager.MixpanelAnalytics; } }
    protected AudioManager AudioManager { get { return gameManager.AudioManager; } }
    protected AssetDatabase AssetDatabase { get { return gameManager.AssetDatabase; } }

    protected static UnityEngine.Object Instantiate(UnityEngine.Object original) {
        return UnityEngine.Object.Instantiate(original);
    }

    protected static UnityEngine.Object Instantiate(UnityEngine.Object original, Vector3 position, Quaternion rotation) {
        return UnityEngine.Object.Instantiate(original, position, rotation);
    }

    protected static void Destroy(UnityEngine.Object obj) {
        UnityEngine.Object.Destroy(obj);
    }

    protected AbstractController(AbstractGameManager gameManager, AbstractController parent) {
        this.gameManager = gameManager;
        children = new List<AbstractController>();
        abortableTasks = new List<ITask>();
        Scope = new Scope();

        if (parent != null) {
            this.Parent = parent;
            this.Parent.children.Add(this);
        }

        // A child's event system is given the parent's HandleEvent, so the parent must be set
        // before this line; the link from parent to child is added later, in ActivateComplete.
        eventSystem = Parent != null ? new BubbleEventSystem(Parent.EventSystem.HandleEvent) : new BubbleEventSystem();
    }

    protected void GALogEvent(string category, string action, string label = null, long value = 0) {
        GoogleAnalytics.LogEvent(category, action, label, value);
    }

    protected ITask CreateLoadAssetsTask(List<AssetID> assets) {
        LoadAssetsTask loadedTask = new LoadAssetsTask(assets.ToList());
        // Merges results into the cache; an AssetID already cached keeps its first Asset, so a
        // reload never replaces it.
        loadedTask.OnResult += dictionary => {
            foreach (KeyValuePair<AssetID, Asset> kvp in dictionary) {
                if (!loadedAssets.ContainsKey(kvp.Key)) {
                    loadedAssets.Add(kvp.Key, kvp.Value);
                }

            }
        };
        return loadedTask;
    }

    protected ITask CreateLoadAssetsTask(params AssetID[] assets) {
        return CreateLoadAssetsTask(assets.ToList());
    }
    /// <summary>
    /// Returns null both when the asset is not cached and when the cached object is of another
    /// type.
    /// </summary>
    protected T GetLoadedObject<T>(AssetID assetID) where T : UnityEngine.Object {
        UnityEngine.Object obj = GetLoadedObject(assetID);

        if (obj is T) {
            return (T)obj;
        }

        return null;
    }
    protected UnityEngine.Object GetLoadedObject(AssetID assetID) {
        Asset asset=null;

        if (loadedAssets.TryGetValue(assetID, out asset)) {
            return asset.LoadedObj;
        }

        return null;
    }

    protected UnityEngine.Object[] GetLoadedObjects(AssetID assetID) {
        Asset asset=null;

        if(loadedAssets.TryGetValue(assetID, out asset)) {
            return asset.LoadedObjs;
        }

        return null;
    }

    /// <summary>
    /// A null onComplete is allowed; the wrapper calls it only when it is set.
    /// </summary>
    public void Activate(Action onComplete = null, object activationData = null) {
        TaskChain tasks = GetActivationTasks(activationData);

        tasks.Execute(() => {
            if (onComplete != null) {
                onComplete();
            }
        });
    }

    public virtual TaskChain GetActivationTasks(object activationData = null) {
        TaskChain taskChain = new TaskChain();
        taskChain.TaskName = GetType().Name + ".GetActivationTasks";

       // An empty step, so the chain holds at least one task before overrides append their own.
       taskChain.AddFunctionCallTask(() => { });

        taskChain.OnResult += o => {
            ActivateComplete();
        };

        // Faults also complete activation, so a controller becomes active even when one of its
        // activation tasks fails.
        taskChain.OnFault += o => {
            ActivateComplete();
        };

        return taskChain;
    }

    /// <summary>
    /// Hooks this controller's HandleEvent into the parent's bubble-down actions; Deactivate undoes
    /// this.
    /// </summary>
    public void ActivateComplete() {
        IsActive = true;
        GlobalEventSystem.Get().HandleEvent(CONTROLLER_ACTIVATED, this);

        if(Parent != null) {
            ((BubbleEventSystem)Parent.EventSystem).AddBubbleDownAction(EventSystem.HandleEvent);
        }
    }

    public virtual void Deactivate() {
        if(IsActive) {
            IsActive = false;
            // Walks a copy, so changes made to abortableTasks during Abort cannot break the loop.
            List<ITask> tasks = new List<ITask>(abortableTasks);
            foreach(ITask task in tasks) {
                task.Abort();
            }
            abortableTasks.Clear();

            if(Parent != null) {
                Parent.eventSystem.RemoveBubbleDownAction(EventSystem.HandleEvent);
            }

            // Children are deactivated after this controller is marked inactive and unhooked from
            // its parent; the Deactivated event fires last, after the whole subtree.
            foreach(AbstractController controller in ActiveChildren) {
                controller.Deactivate();
            }

            if(Deactivated != null) {
                Deactivated(this);
            }
        }
    }

    /// <summary>
    /// Finds a public constructor taking (GameManager, AbstractController) through reflection and
    /// invokes it with the manager and parent, so the constructor itself registers the new
    /// controller as a child. With no match it throws, and for a class named MenuController the
    /// message ends "Class: MenuController, Parameters(GameManager, AbstractController)."
    /// </summary>
    public static AbstractController CreateController(Type controllerType, AbstractGameManager gameManager, AbstractController parent = null) {
        AbstractController controller;

        object[] parameters = new object[] { gameManager, parent };
        Type[] types = new Type[] { typeof(GameManager), typeof(AbstractController) };

        System.Reflection.ConstructorInfo ci = controllerType.GetConstructor(types);
        if (ci == null) {
            string s = "No constructor found with the parameters specified. Class: " + controllerType.Name + ", Parameters(";

            for(int i = 0; i < parameters.Length; i++) {
                s += types[i].Name;
                if (i < parameters.Length - 1) {
                    s += ", ";
                } else {
                    s += ").";
                }
            }

            throw (new System.Exception(s));
        }

        controller = (AbstractController)ci.Invoke(parameters);

        return controller;
    }

    public static TController CreateController<TController>(AbstractGameManager gameManager, AbstractController parent = null) where TController : AbstractController {
        return (TController)CreateController(typeof(TController), gameManager, parent);
    }

    /// <summary>
    /// Instance overloads pass this controller as the parent of the new one.
    /// </summary>
    public AbstractController CreateController(Type controllerType) {
        return CreateController(controllerType, gameManager, this);
    }

    public T CreateController<T>(out T controller) where T : AbstractController {
        controller = (T)CreateController(typeof(T), gameManager, this);
        return controller;
    }

    public T CreateController<T>() where T : AbstractController {
        return (T)CreateController(typeof(T), gameManager, this);
    }

    public void DestroyChildController(AbstractController controller) {
        if (controller.IsActive) {
            controller.Deactivate();
        }
        // Destroy also unhooks the child from this controller and clears its Parent reference.
        controller.Destroy();
    }

    private void RemoveChild(AbstractController controller) {
        children.Remove(controller);
        controller.Parent = null;
    }

    /// <summary>
    /// Children are destroyed from a copy because each child's Destroy calls RemoveChild on this
    /// controller; Destroyed fires only after the subtree is gone and this controller is detached
    /// from its parent.
    /// </summary>
    public virtual void Destroy() {
        if (IsActive) {
            this.Deactivate();
        }

        List<AbstractController> cont = new List<AbstractController>(children);
        foreach (AbstractController child in cont) {
            child.Destroy();
        }

        children.Clear();

        if (Parent != null) {
            Parent.RemoveChild(this);
        }

        if (Destroyed != null) {
            Destroyed(this);
        }
    }

    public void Initialise(Action onComplete = null, object initData = null) {
        var initTask = GetInitialisationTasks(initData);
        initTask.Execute(onComplete);
    }
        
    public virtual TaskChain GetInitialisationTasks(object initData = null) {
        TaskChain taskChain = new TaskChain();
        taskChain.TaskName = GetType().Name + ".GetInitialisationTasks";

        taskChain.AddFunctionCallTask(() => {});

        // As with activation, a fault still marks the controller initialised.
        taskChain.OnResult += o => {
            InitialiseComplete();
        };

        taskChain.OnFault += o => {
            InitialiseComplete();
        };

        return taskChain;
    }

    public TaskChain GetInitialiseAndActivateTasks(object initData = null, object activateData = null) {
        TaskChain taskChain = new TaskChain();

        taskChain.Add(GetInitialisationTasks(initData));
        // Passed as a delegate, so GetActivationTasks is not called while this chain is being
        // built.
        taskChain.AddTaskDelegate(() => GetActivationTasks(activateData));

        return taskChain;
    }

    private void InitialiseComplete() {
        // The global event is raised before IsInitialised becomes true, so its handlers still read
        // false.
        GlobalEventSystem.Get().HandleEvent(CONTROLLER_INITIALISED, this);
        IsInitialised = true;
    }

    protected void AddAbortableTask<T>(AbstractTask<T> task) {
        // A task that produces a result removes itself, so only pending tasks remain to be aborted
        // in Deactivate.
        task.OnResult += obj => this.RemoveAbortableTask(task);
        abortableTasks.Add(task);
    }

    protected void RemoveAbortableTask<T>(AbstractTask<T> task) {
        abortableTasks.Remove(task);
    }

    // Scope push/pop
    public Scope GetParentScope<T>() {
        return GetParentScope(typeof(T));
    }

    /// <summary>
    /// With no type, returns the immediate parent's Scope; otherwise walks up to the nearest
    /// ancestor that is an instance of the type. Parent must be set, and with a type an ancestor of
    /// that type must exist, or a NullReferenceException is thrown.
    /// </summary>
    public Scope GetParentScope(Type type = null) {
        if (type == null) {
            return Parent.Scope;
        }
        if (type.IsInstanceOfType(Parent)) {
            return Parent.Scope;
        }
        return Parent.GetParentScope(type);
    }

    /// <summary>
    /// Input reaches only active children, in the order they were created; overrides must call base
    /// to keep propagating.
    /// </summary>
    public virtual void ProcessInput(InputState input) {
        foreach (AbstractController controller in ActiveChildren) {
            controller.ProcessInput(input);
        }
    }

    public virtual void GameUpdate(float dt) {
        foreach (AbstractController controller in ActiveChildren) {
            controller.GameUpdate(dt);
        }
    }

    public virtual void GameLateUpdate(float dt) {
        foreach (AbstractController controller in ActiveChildren) {
            controller.GameLateUpdate(dt);
        }
    }

    public virtual void DebugDraw() {
        foreach (AbstractController controller in ActiveChildren) {
            controller.DebugDraw();
        }
    }
}
}

/*
 * Base for HUB screens. It tracks connectivity, runs web-service work in task chains that report
 * start and end to parent controllers, and manages one "no content" placeholder. Connectivity
 * handlers are subscribed during initialisation and unsubscribed in Destroy. The activeHUBTasks
 * list pairs each UPDATE_STARTED with one UPDATE_ENDED. A chain that ends before its start was
 * announced sends no end event.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Web;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.UI.Elements;

namespace Assets.Scripts.Game.UI.Controller.HUB
{
    public abstract class AbstractHUBController : AbstractCanvasController
    {
        // Events
        public const string REFRESH_REQUEST = "RefreshRequest";
        public const string UPDATE_STARTED = "UpdateStarted";
        public const string UPDATE_ENDED = "UpdateEnded";
        /// <summary>
        /// Raised with the placeholder's RectTransform while the placeholder still exists, just
        /// before it is destroyed.
        /// </summary>
        protected event Action<RectTransform> noContentObjectDestroyed;

        // Active Tasks (to display loading bar)
        private List<TaskChain> activeHUBTasks;

        // AssetIDs
        private readonly AssetID noContentAvailableAssetID = new AssetID ("Prefabs/UI/HUB/NoContentAvailable");

        // Object References
        protected GameObject noContentAvailableObj;

        // Properties
        protected bool isOnline;

        // Construction
        public AbstractHUBController(AbstractGameManager gameManager, AbstractController parent, bool isInChargeOfCanvas = true) : base(gameManager, parent, isInChargeOfCanvas) {
            activeHUBTasks = new List<TaskChain> ();
        }

        // Initialisation
        public override TaskChain GetInitialisationTasks (object initData = null) {
            var taskChain = base.GetInitialisationTasks (initData);

            // The hooks are added after the base initialisation tasks, and failure aborts the
            // chain.
            taskChain.AddFunctionCallTask(() => {AddConnectivityHooks(); }, /*abortOnFail:*/true);

            return taskChain;
        }

        // Connectivity
        protected virtual void ToOnline() {
            isOnline = true;
        }

        protected virtual void ToOffline() {
            isOnline = false;
        }

        private void AddConnectivityHooks() {
            WebConnectivityUtility.Instance.ToOnlineHandler += ToOnline;
            WebConnectivityUtility.Instance.ToOfflineHandler += ToOffline;

            // The flag is seeded from the current state so it is right before either handler
            // fires.
            isOnline = WebConnectivityUtility.Instance.IsOnline;
        }

        private void RemoveConnectivityHooks() {
            WebConnectivityUtility.Instance.ToOnlineHandler -= ToOnline;
            WebConnectivityUtility.Instance.ToOfflineHandler -= ToOffline;
        }

        /// <summary>
        /// Unsubscribes from the connectivity singleton before base teardown, so the singleton
        /// keeps no handlers pointing at this destroyed controller.
        /// </summary>
        public override void Destroy () {
            RemoveConnectivityHooks();
            base.Destroy ();
        }

        // Web Service Utilities
        protected TaskChain CreateHUBWebServiceTaskChain () {
            // The chain runs as a coroutine and aborts on failure. Callers append their own tasks
            // after the notifier task added here. Result, fault and abort all route to
            // WebServiceTaskEnded.
            var chain = new TaskChain(null, /*abortOnFail:*/true, /*useCoroutine:*/true);
            chain.TaskName = "HUB Web Service Task Chain";

            // Broadcast start of UPDATE and add to active list
            var notifyTimer = new FunctionCallTask(() => {
                BubbleEventUp (UPDATE_STARTED);
            });

            // The chain joins the active list only once the start event has been bubbled.
            notifyTimer.OnResult += (obj) => {
                activeHUBTasks.Add(chain);
            };

            chain.Add(notifyTimer, /*abortOnFail:*/true);

            // Automatically notify HUB when Task is End (finished, aborted, faulted)
            chain.OnResult += (obj) => {
                WebServiceTaskEnded (chain);
            };

            chain.OnFault += (obj) => {
                WebServiceTaskEnded (chain);
            };

            chain.OnAbort += (obj) => {
                WebServiceTaskEnded (chain);
            };

            AddAbortableTask(chain);

            return chain;
        }

        private void WebServiceTaskEnded (TaskChain completedTask) {
            // The Contains check sends UPDATE_ENDED only for chains that announced a start.
            // Removing the chain means a second end callback sends nothing.
            if (activeHUBTasks.Contains (completedTask)) {
                BubbleEventUp (UPDATE_ENDED);
                activeHUBTasks.Remove (completedTask);
            }
        }

        protected TaskChain CreateNoContentTextTasks (RectTransform parent, string localisedTextID) {
            // The chain does not run as a coroutine. The old placeholder is destroyed right away,
            // when this method is called, not when the chain executes.
            var taskChain = new TaskChain (null, /*abortOnFail:*/true, false);

            DestroyNoContentObject ();

            taskChain.Add (CreateLoadAssetsTask (new AssetID[] {
                noContentAvailableAssetID
            }), /*abortOnFail:*/true);

            taskChain.AddFunctionCallTask (() => {
                noContentAvailableObj = UnityEngine.Object.Instantiate (GetLoadedObject (noContentAvailableAssetID)) as GameObject;
                // SetParent keeps the world transform, so localScale is reset to one afterwards to
                // undo any scaling from the parent.
                noContentAvailableObj.transform.SetParent (parent);
                noContentAvailableObj.transform.localScale = Vector3.one;

                noContentAvailableObj.GetComponentNamed<LocalisedText> ("Text").SetLocalisedTextID (localisedTextID);

                var layoutElement = noContentAvailableObj.GetComponent<LayoutElement> ();
                // Preferred layout height is 20% of the screen height, e.g. 216 on a 1080 px
                // screen.
                layoutElement.preferredHeight = Screen.height * 0.2f;
            });

            return taskChain;
        }

        protected void DestroyNoContentObject () {
            // Unity's null check also skips an object that has already been destroyed.
            if (noContentAvailableObj != null) {
                if (noContentObjectDestroyed != null) {
                    noContentObjectDestroyed (noContentAvailableObj.GetComponent<RectTransform>());
                }

                UnityEngine.Object.Destroy (noContentAvailableObj);
            }
        }
    }

}

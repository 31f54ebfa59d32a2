/*
 * Shows a profile's contacts as a two-column grid of profile cards inside the shared scroll
 * content. Subclasses supply the contacts and the text key for an empty list. Initialisation
 * builds the grid object and parks it with the base class's state objects; activation rebuilds the
 * cards only when the user has changed. A rebuild clears old cards, then creates one
 * ProfileDescriptionController per contact and removes that contact's new-follower notification,
 * or shows a no-content message when the list is empty. A UserRefreshed event triggers the same
 * rebuild.
 */
using Assets.Scripts.Engine.Contact;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Engine.Web;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.Profile.Tasks;
using Assets.Scripts.Game.UI.Elements;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.HUB.ProfileStates
{
    public abstract class AbstractProfileContactListState : AbstractProfileScreenState
    {
        private const float PADDING_FRACTION = 0.025f;
        private const float USER_PROFILE_HEIGHT_FRACTION = 0.15f;

        private GridLayoutGroup contactsGrid;
        private RectTransform followersGridRectTransform;

        private List<ProfileDescriptionController> profileDescControllers;

        protected abstract IEnumerable<Contact> GetContactsToDisplay();

        protected abstract string GetNoContactsLocalisedTextID();

        public AbstractProfileContactListState(GameManager gameManager, AbstractController parent) 
            : base(gameManager, parent)
        {
            profileDescControllers = new List<ProfileDescriptionController>();
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var initArgs = (AbstractProfileScreenStateInitArgs)initData;

            // The root is set to the scroll content before the base tasks are built, so
            // RootTransform.rect in InitialiseUI measures the scroll content.
            SetRootElement(initArgs.scrollRect.content);

            var tasks = base.GetInitialisationTasks(initData);

            // This step is queued after the base InitialiseUI, which creates the hidden holder
            // that AddStateObject with makeInactive needs.
            tasks.AddFunctionCallTask(InitialiseUI);

            return tasks;
        }

        private void InitialiseUI()
        {
            var rectGameObject = new GameObject("ContactsGrid", typeof(RectTransform), typeof(GridLayoutGroup));
            followersGridRectTransform = rectGameObject.GetComponent<RectTransform>();
            // Zero offsets with anchors from (0,0) to (1,1) stretch the grid over its parent.
            followersGridRectTransform.offsetMin = Vector2.zero;
            followersGridRectTransform.offsetMax = Vector2.zero;
            followersGridRectTransform.anchorMin = Vector2.zero;
            followersGridRectTransform.anchorMax = Vector2.one;

            AddStateObject(followersGridRectTransform, true);

            contactsGrid = rectGameObject.GetComponent<GridLayoutGroup>();
            contactsGrid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            contactsGrid.constraintCount = 2;
            float padding = RootTransform.rect.width * PADDING_FRACTION;
            // Two columns share the width left after three paddings, e.g. width 1000 gives padding
            // 25, cells (1000 - 75) × 0.5 = 462.5 wide, and 25 + 462.5 + 25 + 462.5 + 25 = 1000;
            // cell height is 15% of the screen height, 288 on a 1920 screen.
            contactsGrid.cellSize = new Vector2((RootTransform.rect.width - (3f * padding)) * 0.5f, Screen.height * USER_PROFILE_HEIGHT_FRACTION);
            contactsGrid.spacing = new Vector2(padding, padding * 0.5f);
            contactsGrid.padding.left = (int)padding;
            contactsGrid.padding.right = (int)padding;

            noContentObjectDestroyed += NoContentObjectRemoved;

            AddEventListener("UserRefreshed", () => DisplayContactsTasks().Execute());
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var args = (AbstractProfileScreenStateActivateArgs) activationData;
            // Compared before base.GetActivationTasks, which assigns user, so this still sees the
            // previous user.
            var changedUser = (args.User != user);

            var tasks = base.GetActivationTasks(activationData);
            if (changedUser)
            {
                tasks.AddTaskDelegate(DisplayContactsTasks);
            }
            
            return tasks;
        }

        protected ITask DisplayContactsTasks()
        {
            var tasks = CreateHUBWebServiceTaskChain();
            tasks.AddFunctionCallTask(ClearContacts);
            tasks.AddTaskDelegate(() =>
            {
                var contactsToDisplay = GetContactsToDisplay();
                var contactsTask = new TaskChain();

                if (!contactsToDisplay.Any())
                {
                    // Online, the generic no-followers key is used; offline, the subclass's own
                    // key is shown instead.
                    string localisedID = WebConnectivityUtility.Instance.IsOnline ? "interface.HUB.NO_FOLLOWERS" : GetNoContactsLocalisedTextID();
                    // A previous no-content object is dropped from the state list before a new one
                    // is created.
                    if (noContentAvailableObj)
                    {
                        RemoveStateObject(noContentAvailableObj.GetComponent<RectTransform>());
                    }

                    CreateNoContentTextTasks(scrollRect.content, localisedID).Execute(obj => {
                        AddStateObject(noContentAvailableObj.GetComponent<RectTransform>());
                    });
                }
                else
                {
                    foreach (var cont in contactsToDisplay)
                    {
                        var profileController = CreateController<ProfileDescriptionController>();
                        AddContact(profileController);

                        var initTask = profileController.GetInitialiseAndActivateTasks(
                            new ProfileDescriptionControllerInitArgs(followersGridRectTransform, contactsGrid.cellSize,
                                true), new ProfileDescriptionControllerActivationArgs(new MyStoryHUBUser(cont)));
                        contactsTask.Add(initTask);

                        // string.Empty + cont.ID turns the ID into the string key the notification
                        // task takes.
                        contactsTask.Add(new RemoveNotificationTask(NotificationType.NewFollower, string.Empty + cont.ID));
                    }

                }

                return contactsTask;
            });

            return tasks;
        }

        protected void AddContact(ProfileDescriptionController controller)
        {
            profileDescControllers.Add(controller);
        }

        protected void ClearContacts()
        {
            DestroyNoContentObject();

            foreach (var controller in profileDescControllers)
            {
                // Controllers whose root is already gone are skipped, but the whole list is still
                // cleared below.
                if (controller.RootTransform != null)
                {
                    RemoveStateObject(controller.RootTransform);
                    GameObject.Destroy(controller.RootTransform.gameObject);
                    DestroyChildController(controller);
                }
            }

            profileDescControllers.Clear();
        }

        private void NoContentObjectRemoved(RectTransform rectTransform)
        {
            RemoveStateObject(noContentAvailableObj.GetComponent<RectTransform>());
        }
    }
}

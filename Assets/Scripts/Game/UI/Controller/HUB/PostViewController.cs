/*
 * Shows a single prayer in its own canvas and wires up its controls. Initialisation loads and
 * instantiates the PrayerViewCanvas and finds its PrayerViewCreator. Activation reads the
 * PrayerDef from PostViewControllerArgs, fills the view, then logs a PrayerViewed analytics event
 * with the post ID. Public prayers show the creator, their profile sticker and a firebug donate
 * button; private prayers show their text and whether audio exists. Closing, clicking off or
 * opening the creator's profile destroys the controller.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Engine.Web;
using Assets.Scripts.Game.States.MyStoryHUB.Posts;
using Assets.Scripts.Game.States.MyStoryHUB.Tasks;
using Assets.Scripts.Game.UI.Elements;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace Assets.Scripts.Game.UI.Controller.HUB
{
    /// <summary>
    /// Carries the prayer to show; GetActivationTasks casts activation data to this type, so any
    /// other object passed there fails the cast.
    /// </summary>
    public class PostViewControllerArgs
    {
        public PostViewControllerArgs(PrayerDef prayerDef)
        {
            PrayerDef = prayerDef;
        }
        public PrayerDef PrayerDef { get; private set; }
    }

    /// <summary>
    /// Keeps prayerDef between activation and the button handlers, since the donate, audio and
    /// profile callbacks read it when clicked rather than at setup.
    /// </summary>
    public class PrayerViewController : AbstractCanvasController
    {
        private PrayerViewCreator prayerViewCreator;

        private PrayerDef prayerDef;

        public PrayerViewController(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent, true)
        {
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var tasks = base.GetInitialisationTasks(initData);
            tasks.Add(CreateLoadAssetsTask(UICanvasNames.PrayerViewCanvas));
            tasks.AddFunctionCallTask(InitialiseUI);

            return tasks;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            // prayerDef is set here, when the chain is built, so it is already in place when the
            // queued ActivateUI and analytics steps run.
            var args = (PostViewControllerArgs) activationData;
            prayerDef = args.PrayerDef;

            var tasks = base.GetActivationTasks(activationData);
            tasks.AddFunctionCallTask(() =>
            {
                ActivateUI();
            });
            tasks.AddFunctionCallTask(() =>
            {
                GoogleAnalytics.LogEvent("MyStoryHUB", "PrayerViewed", prayerDef.PostID.ToString());
            });

            return tasks;
        }

        private void InitialiseUI()
        {
            InstantiateRootElement(UICanvasNames.PrayerViewCanvas);
            // ActivateUI and every handler use this creator directly, so the canvas prefab is
            // expected to contain one.
            prayerViewCreator = RootTransform.GetFirstInChildren<PrayerViewCreator>();
        }

        private void ActivateUI()
        {
            if (prayerDef.Visibility == PrayerVisibilityType.Public)
            {
                prayerViewCreator.SetupPublic(prayerDef.Image.Texture, prayerDef.Creator.Name);

                // The second argument is true only while the user has not yet donated;
                // FirebugDonated passes false once the donate task reports back.
                prayerViewCreator.SetFirebugs(prayerDef.FirebugDonationCount, !prayerDef.FirebugDonated);
                AddButtonListener(prayerViewCreator.DonateFirebugsButton, () =>
                {
                    new DonateFirebugsToPostTask(prayerDef).Execute(FirebugDonated);
                });

                var preDownloadedSticker = ((GameManager) Manager).ProfileStickers.GetSticker(prayerDef.Creator.ProfileStickerID);
                prayerViewCreator.SetProfilePic(preDownloadedSticker);
                prayerViewCreator.SelectProfileButton.onClick.AddListener(() =>
                {
                    // The profile args are built from the creator's ID, name and sticker ID, and
                    // the view destroys itself right after bubbling the event up.
                    BubbleEventUp("ToProfile",
                        new MyStoryProfileControllerArgs(
                            new MyStoryHUBUser(prayerDef.Creator.ID, prayerDef.Creator.Name,
                                prayerDef.Creator.ProfileStickerID), true, MyStoryProfileDestination.Default));
                    Destroy();
                });
            }
            else if (prayerDef.Visibility == PrayerVisibilityType.Private)
            {
                // The third argument tells the view whether a local audio file exists, judged by a
                // non-empty LocalURL.
                prayerViewCreator.SetupPrivate(prayerDef.Image.Texture, prayerDef.Text,
                    !string.IsNullOrEmpty(prayerDef.Audio.LocalURL));
            }

            prayerViewCreator.SetPostDescriptionID(prayerDef.InspirationID);

            AddButtonListener(prayerViewCreator.closeButton, Destroy);
            AddButtonListener(RootTransform, "ClickOffArea", Destroy);
            AddButtonListener(prayerViewCreator.audioButton, Listen);
        }

        private void FirebugDonated()
        {
            prayerViewCreator.SetFirebugs(prayerDef.FirebugDonationCount, false);
        }

        private void Listen()
        {
            // The path is a plain string concatenation of the cache directory and LocalURL, so any
            // separator must already be in one of the two values.
            var task = new WWWLoaderTask(Manager.User.Descriptor.CacheDirectory + prayerDef.Audio.LocalURL);
            task.Execute((WWW obj) =>
            {
                var audioClip = obj.GetAudioClip(false);
                // The loaded clip plays once on the SFX channel; nothing here keeps a reference to
                // it.
                Manager.AudioManager.PlayOneOffAudio(AudioChannelType.SFX, audioClip);
            });
        }
    }
}

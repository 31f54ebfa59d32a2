/*
 * Scene bootstrapper for play mode: on Awake it publishes itself as a static instance, sets the
 * frame rate, spawns the event system, FPS counter and debug menu from Resources, and builds the
 * camera, input, tilemap, timer, narrative and NPC subsystems. When a host application is present,
 * its audio follows the main camera; without one, an AudioListener is added to the main camera.
 * Update drives the per-frame subsystems and FixedUpdate passes the fixed delta to the simulation
 * ones, each in a set order. OnDestroy tears down the narrative and NPC managers and the spawned
 * debug objects.
 */
using UnityEngine;
using Assets.Scripts.Game.States.PlayModule.System.UserInput;
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using Assets.Scripts.Game.States.PlayModule.Tilemap;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Game.States.PlayModule.UI;
using Assets.Scripts.Game.Profile;

namespace Assets.Scripts.Game.States.PlayModule.System
{
    public class BPMManager : MonoBehaviour
    {
        private const string FPS_COUNTER_PATH = "BPM/UI/FPS Counter";
        private const string EVENT_SYSTEM_PATH = "BPM/System/EventSystem";
        private const string DEBUG_BUTTONS_PATH = "BPM/UI/DebugButtons";
        /// <summary>
        /// Set in Awake with no guard, so the latest manager to wake replaces any earlier one.
        /// </summary>
        private static BPMManager instance;

        public static BPMManager Instance
        {
            get
            {
                return instance;
            }
        }

        [SerializeField]
        private BPMCamera startCamera;
        [SerializeField]
        private BPMMainCamera mainCamera;
        public CameraManager CameraManager { get; private set; }

        [SerializeField]
        private BPMStartupObject startupObject;

        public UserInput.UserInput UserInput { get; private set; }

        public PlayerController Player { get; private set; }

        public Tilemap.Tilemap Tilemap { get; private set; }

        public TimerManager TimerManager { get; private set; }

        public NarrativeManager NarrativeManager { get; private set; }

        public NPCManager NPCManager { get; private set; }

        [SerializeField]
        private int targetFrameRate = 60;

        [SerializeField]
        private bool isDebugMode = true;
        private GameObject fpsCounter;
        private BPMDebugMenu debugButtons;
        public BPMPlaythroughState PlaythroughState { get; private set; }
        /// <summary>
        /// The getter reads the engine value, while the setter compares the request with the stored
        /// field before clamping: setting 120 when 60 is stored still runs, and stores 60 again.
        /// </summary>
        public int TargetFrameRate
        {
            get { return Application.targetFrameRate; }
            set
            {
                if(targetFrameRate == value)
                {
                    return;
                }
                Application.targetFrameRate = 
                    targetFrameRate =                     
                    Mathf.Clamp(value, 15, 60)
                ;
            }
        }
        /// <summary>
        /// Turns both the FPS counter and the debug menu on or off; setting the current value does
        /// nothing.
        /// </summary>
        public bool IsDebugMode
        {
            get { return isDebugMode; }
            set
            {
                if(isDebugMode == value)
                {
                    return; // No change
                }
                isDebugMode = value;
                if (fpsCounter != null)
                {
                    fpsCounter.SetActive(isDebugMode);
                }
                if(debugButtons != null)
                {
                    debugButtons.gameObject.SetActive(isDebugMode);
                }
            }
        }
        public BPMCamera StartCamera
        {
            get { return startCamera; }
        }

        private bool showFPS = true;
        /// <summary>
        /// Unlike IsDebugMode, this always reapplies and touches only the FPS counter.
        /// </summary>
        public bool ShowFPS
        {
            get { return showFPS; }
            set 
            {
                if (fpsCounter != null)
                {
                    fpsCounter.SetActive(value);
                }
                showFPS = value;
            }
        }

        private void Awake()
        {
            // Set first, so code started by the subsystems below can already reach
            // BPMManager.Instance.
            instance = this;

            Application.targetFrameRate = targetFrameRate;

            // The event system prefab is spawned only if no object named "EventSystem" exists in
            // the scene.
            if(GameObject.Find("EventSystem") == null)
            {
                Instantiate(Resources.Load(EVENT_SYSTEM_PATH));
            }

            // Both debug objects start shown or hidden according to the inspector debug flag.
            fpsCounter = Instantiate(Resources.Load(FPS_COUNTER_PATH)) as GameObject;
            if(fpsCounter != null)
            {
                fpsCounter.SetActive(isDebugMode);
            }

            debugButtons = Instantiate(Resources.Load<BPMDebugMenu>(DEBUG_BUTTONS_PATH)) as BPMDebugMenu;
            if(debugButtons != null)
            {
                debugButtons.gameObject.SetActive(isDebugMode);
            }

            CameraManager = new CameraManager(mainCamera, startCamera);
            UserInput = new global::Assets.Scripts.Game.States.PlayModule.System.UserInput.UserInput();
            // Requires an object tagged "Player" that has a PlayerController.
            Player = (GameObject.FindGameObjectWithTag("Player")).GetComponent<PlayerController>();
            Tilemap = new global::Assets.Scripts.Game.States.PlayModule.Tilemap.Tilemap();
            TimerManager = new TimerManager();
            NarrativeManager = new NarrativeManager();
            NPCManager = new NPCManager();

            PlaythroughState = PlayModuleAccessor.Get.PlaythroughState;

            // The audio group follows the main camera, and its Reset is hooked to run before the
            // scene unloads.
            if (PlayModuleAccessor.Get.HasValtevo)
            {
                var valtevo = PlayModuleAccessor.Get;
                BPMAudioManager.Instance.SetAudioManager(valtevo.AudioManager);
                valtevo.AudioManager.AudioGroup.Follow(mainCamera.transform);
                valtevo.BeforeUnloadSceneEvent += valtevo.AudioManager.AudioGroup.Reset;
            }
            else
            {
                // Without a host, the main camera needs its own AudioListener to hear anything.
                CameraManager.MainCamera.gameObject.AddComponent<AudioListener>();
            }

            // The startup object is activated here, and its animation is started by the
            // loading-screen fade callback.
            if(startupObject != null)
            {
                startupObject.gameObject.SetActive(true);
                PlayModuleAccessor.Get.RegisterLoadingScreenFadeCallbacks(startupObject.StartTheFancyStartupAnimation, null);                
            }			
        }

        // Use this for initialization
        void Start()
        {
            // With no startup sequence, the player's start animation is triggered straight away;
            // otherwise the startup object triggers it when its camera blend begins.
            if(startupObject == null)
            {
                Player.Animator.SetTrigger("GameStartTrigger");
            }

            var valtevo = PlayModuleAccessor.Get;
            if (PlaythroughState != null)
            {
                var scene = PlaythroughState.LevelSceneName;
                var area = PlaythroughState.Definition.ID;

                // Sends an analytics event with the area ID and scene name, and starts a timer
                // under the same event name.
                valtevo.SendMixPanelEvent("Bpm area start", Pairing.Of(MixPanelProperties.LOCATION, area), Pairing.Of(MixPanelProperties.LOCATION, scene));
                valtevo.BeginMixPanelTimer("Bpm area start");
            }
        }

        // Update is called once per frame
        private void Update()
        {
            // Order each frame: input polling, then the camera manager's debug keys, NPCs, and
            // last the debug menu.
            UserInput.Update();

            CameraManager.Update();

            NPCManager.Update();

            if(debugButtons != null)
            {
                debugButtons.ManualUpdate();
            }
        }

        private void FixedUpdate()
        {
            // One fixed delta is read and passed to each simulation subsystem.
            var deltaTime = Time.fixedDeltaTime;

            UserInput.GameUpdate(deltaTime);
            TimerManager.Update(deltaTime);

            NarrativeManager.FixedUpdate(deltaTime);
            NPCManager.FixedUpdate(deltaTime);
        }

        private void OnDestroy()
        {
            if(PlayModuleAccessor.Get.HasValtevo)
            {
                // This clears every handler on the unload event, including the audio reset added
                // in Awake.
                PlayModuleAccessor.Get.BeforeUnloadSceneEvent = null;
            }
            NarrativeManager.Destroy();
            NPCManager.Destroy();
            Destroy(fpsCounter);
            Destroy(debugButtons);
        }
    }
}

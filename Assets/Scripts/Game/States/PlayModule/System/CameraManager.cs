/*
 * Owns the main blending camera and a fixed set of named layer masks for it. The constructor takes
 * a given main camera or spawns one from Resources, sets an optional start camera, and applies the
 * Default mask. Update lets number keys 1 to 6 switch masks directly, while RoamingCullingMasks
 * steps through the masks in enum order and ResetCullingMask returns to Default; the keys and the
 * cycle keep separate positions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Game.States.PlayModule.System
{
    public class CameraManager
    {
        private const string MAIN_CAMERA_PATH = "BPM/System/BPMMainCamera";
        private const string LAYER_UI = "UI";
        private const string LAYER_PLAYER = "Player";
        private const string LAYER_CHARACTER = "Character";
        private const string LAYER_ENVIRONMENT_SEA = "Sea";
        private const string LAYER_HIDDEN_OBJECT = "HiddenObject";
        private const string LAYER_INTERACTIVE_OBJ = "InteractiveObject";
        private const string LAYER_BUILDING_SHADOWS = "BuildingShadows";
        private const string LAYER_DEBUG_DRAW_COLLIDERS = "DebugDrawColliders";
        private const string LAYER_DEBUG_DRAW_TRIGGERS = "DebugDrawTriggers";

        public enum CullingMasks
        {
            Default,
            NoShadow,
            Debug,
            DebugWithTriggers,
            Everything,
            CharacterOnly
        }
        /// <summary>
        /// Maps each CullingMasks value to a layer bitmask; every enum value has an entry.
        /// </summary>
        private readonly Dictionary<CullingMasks, int> cullingMaskDict;

        /// <summary>
        /// Position of RoamingCullingMasks in the enum order; the number keys in Update do not
        /// change it.
        /// </summary>
        private int currentCullingMask;

        public BPMMainCamera MainCamera { get; private set; }

        /// <summary>
        /// Both arguments are optional, and a null main camera causes the prefab to be loaded and
        /// instantiated.
        /// </summary>
        public CameraManager(BPMMainCamera mainCamera = null, BPMCamera startCamera = null)
        {
			if (mainCamera != null)
			{
				MainCamera = mainCamera;
			}
			else
			{
                GameObject cameraObject = UnityEngine.Object.Instantiate(Resources.Load(MAIN_CAMERA_PATH)) as GameObject;
                if (cameraObject != null)
                {
                    // MainCamera stays unset if the prefab does not instantiate as a GameObject.
                    MainCamera = cameraObject.GetComponent<BPMMainCamera>();
                }
			}

			if (startCamera != null)
			{
                // The start camera is enabled and becomes current, previous and standing on the
                // main camera.
                startCamera.enabled = true;
				MainCamera.SetStartCamera(startCamera);
			}

            MainCamera.camera.enabled = true;

             // Masks with 1 << 0 include the built-in Default layer; the Debug, DebugWithTriggers
             // and CharacterOnly masks leave it out, along with the environment layers.
             cullingMaskDict = new Dictionary<CullingMasks, int>()
            {
                {CullingMasks.Default, 1 << 0 |							// Layer --> 0 = "Default"
                                       LayerMask.GetMask(
                                          LAYER_UI,						// Layer Name --> "UI"
                                          LAYER_PLAYER,					// Layer Name --> "Player"
                                          LAYER_CHARACTER,				// Layer Name --> "Character"
                                          LAYER_INTERACTIVE_OBJ,		// Layer Name --> "InteractiveObject"
										  LAYER_BUILDING_SHADOWS,		// Layer Name --> "BuildingShadows"
										  LAYER_ENVIRONMENT_SEA,		// Layer Name --> "Sea
                                          LAYER_HIDDEN_OBJECT
                                       ) 
                },
                {CullingMasks.NoShadow, 1 << 0 |						// Layer --> 0 = "Default"
                                        LayerMask.GetMask(
                                           LAYER_UI,                    // Layer Name --> "UI"
                                           LAYER_PLAYER,                // Layer Name --> "Player"
                                           LAYER_CHARACTER,             // Layer Name --> "Character"
                                           LAYER_INTERACTIVE_OBJ        // Layer Name --> "InteractiveObject"
                                        )
                },
                {CullingMasks.Debug,    LayerMask.GetMask(
                                            LAYER_UI,						// Layer Name --> "UI"
                                            LAYER_PLAYER,					// Layer Name --> "Player"
                                            LAYER_CHARACTER,				// Layer Name --> "Character"
                                            LAYER_INTERACTIVE_OBJ,			// Layer Name --> "InteractiveObject"
                                            LAYER_DEBUG_DRAW_COLLIDERS		// Layer Name --> "DebugDrawColliders"
                                        ) 
                },
                {CullingMasks.DebugWithTriggers,LayerMask.GetMask(
                                                    LAYER_UI,						// Layer Name --> "UI"
                                                    LAYER_PLAYER,					// Layer Name --> "Player"
                                                    LAYER_CHARACTER,				// Layer Name --> "Character"
                                                    LAYER_INTERACTIVE_OBJ,			// Layer Name --> "InteractiveObject"
                                                    LAYER_DEBUG_DRAW_COLLIDERS,		// Layer Name --> "DebugDrawColliders"
                                                    LAYER_DEBUG_DRAW_TRIGGERS		// Layer Name --> "DebugDrawTriggers"
                                                ) 
                },
                {CullingMasks.Everything,   1 << 0 |						// Layer --> 0 = "Default"
                                            LayerMask.GetMask(
                                                LAYER_UI,						// Layer Name --> "UI"
                                                LAYER_PLAYER,					// Layer Name --> "Player"
                                                LAYER_CHARACTER,				// Layer Name --> "Character"
                                                LAYER_INTERACTIVE_OBJ,			// Layer Name --> "InteractiveObject"
                                                LAYER_BUILDING_SHADOWS,			// Layer Name --> "BuildingShadows"
                                                LAYER_DEBUG_DRAW_COLLIDERS,		// Layer Name --> "DebugDrawColliders"
                                                LAYER_DEBUG_DRAW_TRIGGERS		// Layer Name --> "DebugDrawTriggers"
                                            ) 
                },
                {CullingMasks.CharacterOnly,LayerMask.GetMask(
                                                LAYER_UI,						// Layer Name --> "UI"
                                                LAYER_PLAYER,					// Layer Name --> "Player"
                                                LAYER_CHARACTER					// Layer Name --> "Character"
                                            ) 
                }
            };

            MainCamera.camera.cullingMask = GetCullingMask(CullingMasks.Default);
        }

        /// <summary>
        /// Works for any declared enum value, since all of them are in the dictionary.
        /// </summary>
        public int GetCullingMask(CullingMasks mask)
        {
            return cullingMaskDict[mask];
        }

        /// <summary>
        /// Key-to-mask order differs from enum order: 2 is Debug, 3 is DebugWithTriggers, 4 is
        /// NoShadow.
        /// </summary>
        public void Update()
        {
            if (Input.GetKeyUp(KeyCode.Alpha1))
            {
                MainCamera.camera.cullingMask = cullingMaskDict[CullingMasks.Default];
            }

            if (Input.GetKeyUp(KeyCode.Alpha2))
            {
                MainCamera.camera.cullingMask = cullingMaskDict[CullingMasks.Debug];
            }

            if (Input.GetKeyUp(KeyCode.Alpha3))
            {
                MainCamera.camera.cullingMask = cullingMaskDict[CullingMasks.DebugWithTriggers];
            }

            if (Input.GetKeyUp(KeyCode.Alpha4))
            {
                MainCamera.camera.cullingMask = cullingMaskDict[CullingMasks.NoShadow];
            }

            if (Input.GetKeyUp(KeyCode.Alpha5))
            {
                MainCamera.camera.cullingMask = cullingMaskDict[CullingMasks.Everything];
            }

			if (Input.GetKeyUp(KeyCode.Alpha6))
			{
				MainCamera.camera.cullingMask = cullingMaskDict[CullingMasks.CharacterOnly];
			}
        }
		public void ResetCullingMask()
		{
			MainCamera.camera.cullingMask = cullingMaskDict[CullingMasks.Default];
			// Index 0 is Default, so the next cycle step goes to NoShadow.
			currentCullingMask = 0;
		}
        /// <summary>
        /// Advances through the enum values by their integer order and wraps after the last: with 6
        /// masks, index 5 (CharacterOnly) goes back to 0 (Default).
        /// </summary>
        public void RoamingCullingMasks()
        {
            if (++currentCullingMask >= cullingMaskDict.Count)
            {
                currentCullingMask = 0;
            }

            // The cast depends on the enum values being 0 to 5 with no gaps, matching the
            // dictionary count.
            MainCamera.camera.cullingMask = cullingMaskDict[(CullingMasks) currentCullingMask];
        }
    }
}

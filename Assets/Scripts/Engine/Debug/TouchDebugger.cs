/*
 * Simulates touch input for testing. AddTouch places green 20 by 20 UI images, each with a
 * DebugTouch, under a screen-space overlay canvas. PopulateInput turns each active child's
 * isTouchActive flag into Began, Moved or Ended GameTouch entries in the given InputState. The
 * touches dictionary records which children were touching on the previous call, and that is how
 * changes are detected, so PopulateInput must run once per input frame for the states to come out
 * right.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.Scripts.Engine.Input;

namespace Assets.Scripts.Engine.Debug
{
    public class TouchDebugger : MonoBehaviour
    {
        /// <summary>
        /// The last finger ID handed out. It grows on every Began, so IDs start at 1 and are never
        /// reused.
        /// </summary>
        private int nextTouchId;
        private Canvas canvas;

        /// <summary>
        /// Children whose touch was active on the previous PopulateInput call, keyed by their
        /// GameObject.
        /// </summary>
        private Dictionary<GameObject, DebugTouch> touches;

        void Awake()
        {
            touches = new Dictionary<GameObject, DebugTouch>();
        }

        /// <summary>
        /// Stretches this object over the whole screen with its pivot at the bottom-left, so the
        /// children's positions line up with screen pixels. This relies on the transform being a
        /// RectTransform once the Canvas has been added.
        /// </summary>
        private void CreateCanvas()
        {
            canvas = gameObject.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            var rectTransform = transform as RectTransform;
            rectTransform.pivot = new Vector2(0, 0);
            rectTransform.position = new Vector3(0, 0, 0);
            rectTransform.anchorMin = new Vector2(0, 0);
            rectTransform.anchorMax = new Vector2(1, 1);
            rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
        }

        public void PopulateInput(InputState inputState)
        {
            if (gameObject.activeInHierarchy)
            {
                List<GameObject> foundTouches = new List<GameObject>();

                for (int i = 0; i < transform.childCount; ++i)
                {
                    GameObject child = transform.GetChild(i).gameObject;
                    foundTouches.Add(child);

                    // Inactive children produce nothing and their entries in touches are left
                    // alone.
                    if (child.activeSelf)
                    {
                        int fingerID = 0;
                        GameTouchState touchState = GameTouchState.Invalid;
                        bool validTouch = true;

                        DebugTouch debugTouch = child.GetComponent<DebugTouch>();

                        // The flag and the dictionary together pick the state. Active and not yet
                        // seen gives Began with a new ID. Active and seen gives Moved with the
                        // same ID. Inactive and seen gives Ended and the entry is forgotten.
                        // Inactive and unseen gives no touch. Example: the flag is set, so the
                        // next call gives Began 1, the following call gives Moved 1, and once the
                        // flag is cleared the next call gives Ended 1.
                        if (debugTouch.isTouchActive)
                        {
                            if (!touches.ContainsKey(debugTouch.gameObject))
                            {
                                touchState = GameTouchState.Began;
                                fingerID = ++nextTouchId;

                                touches.Add(debugTouch.gameObject, debugTouch);
                            }
                            else
                            {
                                touchState = GameTouchState.Moved;
                                fingerID = debugTouch.fingerID;
                            }
                        }
                        else
                        {
                            if (touches.ContainsKey(debugTouch.gameObject))
                            {
                                touchState = GameTouchState.Ended;
                                fingerID = debugTouch.fingerID;

                                touches.Remove(debugTouch.gameObject);
                            }
                            else
                            {
                                validTouch = false;
                            }
                        }

                        // On an overlay canvas a child's position is in screen pixels. When no
                        // touch is produced, fingerID is reset to 0.
                        debugTouch.lastKnownPosition = child.transform.position;
                        debugTouch.fingerID = fingerID;

                        if (validTouch)
                        {
                            Vector2 position = debugTouch.lastKnownPosition;
                            // The entry is taken from the InputState's pooled list and filled in
                            // place.
                            GameTouch gameTouch = inputState.GameTouches.CreateObj();
                            gameTouch.Initialise(touchState, position, fingerID);
                        }
                    }
                }
            }
        }
        
        public void AddTouch()
        {
            if (canvas == null)
            {
                CreateCanvas();
            }

            // The name is one more than the last ID handed out, which is the ID the next Began
            // will get.
            GameObject go = new GameObject(string.Empty + (nextTouchId + 1));
            go.transform.parent = transform;

            Image image = go.AddComponent<Image>();
            image.color = new Color(0.0f, 1.0f, 0.0f);

            RectTransform rectTransform = image.rectTransform;
            // The chained assignment sets the pivot and both anchors to the bottom-left corner.
            rectTransform.pivot = rectTransform.anchorMax = rectTransform.anchorMin =  new Vector2(0, 0);
            rectTransform.sizeDelta = new Vector2(20, 20);
            // New touches start at the centre of the screen. The halves use integer division, so
            // an odd width rounds down.
            rectTransform.position = new Vector3(Screen.width / 2, Screen.height / 2);

            go.AddComponent<CanvasRenderer>();
            DebugTouch touch = go.AddComponent<DebugTouch>();
            // The touch starts idle, so it produces no GameTouch until the flag is set.
            touch.isTouchActive = false;
            touch.lastKnownPosition = new Vector2(go.transform.position.x, go.transform.position.y);
        }
    }
}

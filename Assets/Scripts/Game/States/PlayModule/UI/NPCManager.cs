/*
 * Shows world-anchored speech bubbles on a dedicated screen-space overlay canvas. CreateBubble
 * builds each bubble from a prefab, sizes it to its wrapped text, fades it in and can schedule its
 * removal. Update then keeps every bubble over its world target. Fade animations only advance when
 * the owner calls FixedUpdate, which forwards the time step to every handler hooked on
 * LateUpdateEvent. Each Bubble's IsAnimating flag is set while it fades in or out, and this flag
 * decides which bubbles a new bubble removes.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.Easings;
using Assets.Scripts.Engine.Tween.UI;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.States.PlayModule.System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.States.PlayModule.UI
{
    public class NPCManager
    {
        /// <summary>
        /// Fade-in length. It is also subtracted from the requested display duration when the
        /// removal timer is scheduled.
        /// </summary>
        private const float BUBBLE_FADE_TIME = 0.2f;

        private const string BUBBLE_FILEPATH = "BPM/UI/SpeechBubble";
        /// <summary>
        /// Extra bubble height as a fraction of screen height. At 1080 px this adds 32.4 px.
        /// </summary>
        private const float BUBBLE_PADDING = 0.03f;
        /// <summary>
        /// Font size as a fraction of screen height. At 1080 px this gives 37.8, which is rounded
        /// to 38.
        /// </summary>
        private const float FONT_SIZE_SCALE = 0.035f;
        private readonly Canvas canvas;
        private readonly GameObject unloadedSpeechBubble;
        private readonly List<Bubble> speechBubbles;
        private readonly List<AnimationSequence> bubbleAnimations;
        /// <summary>
        /// Camera used to project bubble targets to screen space. It is public so the owner can
        /// switch it after construction.
        /// </summary>
        public Camera CurrentCamera;

        public NPCManager()
        {
			GameObject canvasObj = new GameObject ("NPC Canvas");
			this.canvas = canvasObj.AddComponent<Canvas>();
			canvas.renderMode = RenderMode.ScreenSpaceOverlay;

            // A negative sorting order draws this overlay canvas beneath overlay canvases with the
            // default order of 0.
            canvas.sortingOrder = -10;
            unloadedSpeechBubble = Resources.Load<GameObject> (BUBBLE_FILEPATH);
            speechBubbles = new List<Bubble>();
            bubbleAnimations = new List<AnimationSequence>();
            this.CurrentCamera = BPMManager.Instance.CameraManager.MainCamera.camera;
        }

        /// <summary>
        /// Multicast list of running animations' GameUpdate handlers. Handlers are added when a
        /// fade starts and removed when it completes, and FixedUpdate invokes them.
        /// </summary>
        private event global::System.Action<float> LateUpdateEvent;

        public void CreateBubble(string text, Transform speechWorldPoint, float duration = 0)
        {
            // Fully shown bubbles (not animating) start fading out, so a new line replaces settled
            // speech. Bubbles still fading in or out are left alone.
            foreach(var existingBubble in speechBubbles)
            {
                if(existingBubble.IsAnimating == false)
                    RemoveBubble(existingBubble);
            }

            GameObject speechBubble = Object.Instantiate(unloadedSpeechBubble) as GameObject;
			if(speechBubble == null)
			{
				return;
			}

			speechBubble.transform.SetParent(canvas.transform, false);
			Text textComponent = speechBubble.transform.GetComponentInChildren<Text>();
            // The font scales with screen height so that text takes the same share of the screen
            // at any resolution.
            var fontSize = FONT_SIZE_SCALE * Screen.height;
            textComponent.fontSize = Mathf.RoundToInt(fontSize);

            //Calc the new text box size using the text within the box and the size of the padding
            RectTransform textTransform = speechBubble.transform as RectTransform;
            RectTransform textTextTransform = textComponent.transform as RectTransform;
            //Calc area of viewport the text box can take up
            float widthPaddingPorportion = Mathf.Abs(textTextTransform.anchorMax.x - textTextTransform.anchorMin.x);
            float heightPaddingProportion = Mathf.Abs(textTextTransform.anchorMax.y - textTextTransform.anchorMin.y);

            //calc area of the textbox using the min, max element of the transform
            var textBubbleWidthPixels = textTransform.rect.width * widthPaddingPorportion;
            
            // Measures the wrapped height at the width the text can actually use. For example, a
            // 500 px bubble with a 0.8 span wraps at 400 px.
            float textHeight = UITextUtils.CalcHeight(text, textComponent.font, textComponent.fontSize, true, textBubbleWidthPixels);
			// Converts text height back to full bubble height. For example, 100 px of text in a
			// 0.5 vertical span needs 200 px of bubble.
			textHeight /= heightPaddingProportion;
            textHeight += BUBBLE_PADDING * Screen.height;

            // Turns the height into an anchor fraction of the canvas. For example, (200 + 32.4) /
            // 1080 is about 0.215, so the bubble spans y 0 to 0.215 before being moved.
            float bubbleHeightProportional = textHeight / Screen.height;
            Vector2 anchorMin = new Vector2 (textTransform.anchorMin.x, 0);
            Vector2 anchorMax = new Vector2 (textTransform.anchorMax.x, bubbleHeightProportional);

            textTransform.anchorMin = anchorMin;
            textTransform.anchorMax = anchorMax;

            textComponent.alignment = TextAnchor.MiddleCenter;
            textComponent.text = text;
            Vector3 screenPos = CurrentCamera.WorldToScreenPoint (speechWorldPoint.position);
            screenPos = ScreenPosToCanvasPos(screenPos);
            speechBubble.transform.localPosition = screenPos;
            Bubble bubble = new Bubble (speechBubble, speechWorldPoint);

            // The fade-in is created with no easing argument and runs over BUBBLE_FADE_TIME from
            // alpha 0 to 1.
            var bubbleAnimation = new ParallelAnimationSequence(true).Fade(bubble.GameObject.transform as RectTransform, BUBBLE_FADE_TIME, 0f, 1, null);
            bubbleAnimations.Add(bubbleAnimation);
            // When the fade-in finishes, BubbleAnimInComplete clears IsAnimating and unhooks the
            // handler added on the next line.
            bubbleAnimation.Play(() => BubbleAnimInComplete(bubbleAnimation, bubble));
            LateUpdateEvent += bubbleAnimation.GameUpdate;
            bubble.IsAnimating = true;

            speechBubbles.Add (bubble);

            if (duration > 0) 
            {
                // Removal is requested early enough to leave time for fading. For example,
                // duration 3 gives a 2.8 s timer. A duration of 0 or less keeps the bubble until
                // something else removes it.
                bubble.Timer = BPMManager.Instance.TimerManager.RequestTimer(duration - BUBBLE_FADE_TIME, () => RemoveBubble(bubble));
            }
        }

        /// <summary>
        /// Repositions every bubble each frame so it follows its target as the camera or target
        /// moves.
        /// </summary>
        public void Update()
        {
            foreach (Bubble bubble in speechBubbles) 
            {
                // Unity's null check skips bubbles whose target transform has been destroyed.
                if (!bubble.TargetInWorld)
                    continue;
                Vector3 screenPos = CurrentCamera.WorldToScreenPoint (bubble.TargetInWorld.position);
                screenPos = ScreenPosToCanvasPos(screenPos);
                if (bubble.GameObject) 
                {
					bubble.GameObject.transform.localPosition = screenPos;

                    
                }
            }
        }

        /// <summary>
        /// This is the only place bubble fades advance, so bubbles do not fade unless the owner
        /// calls this each step.
        /// </summary>
        public void FixedUpdate(float dt)
        {
            if(LateUpdateEvent != null)
                LateUpdateEvent(dt);
        }

        /// <summary>
        /// Starts a fade-out and destroys the bubble when the fade ends. If the bubble's object is
        /// already gone, it is discarded at once.
        /// </summary>
        private void RemoveBubble(Bubble bubble)
        {
            if(bubble == null)
                return;

            if (bubble.GameObject == null) 
            {
                DestroyBubble (bubble);
                return;
            }

            // Marks the bubble as animating so a later CreateBubble does not start a second
            // fade-out for it.
            bubble.IsAnimating = true;

            // Cancels any pending removal timer so the bubble is not faded out a second time when
            // the timer fires.
            BPMManager.Instance.TimerManager.CancelTimer(bubble.Timer);

            AnimationSequence bubbleAnimation = new AnimationSequence(true);

            bubbleAnimation.Add(new UIFadeAnimation(bubble.GameObject, 0.18f, 1f, 0f, Ease.Linear));

            bubbleAnimation.Play(() => DestroyBubble(bubble, bubbleAnimation));
            LateUpdateEvent += bubbleAnimation.GameUpdate;
            bubbleAnimations.Add(bubbleAnimation);
        }

        /// <summary>
        /// Drops everything immediately without fading. Nulling the event detaches every running
        /// animation.
        /// </summary>
        public void Clear()
        {
            canvas.transform.DestroyChildren();

            LateUpdateEvent = null;
            bubbleAnimations.Clear();
            if(speechBubbles.Count > 0)
            {
                for(var i = speechBubbles.Count-1; i >= 0; i--)
                {
                    Object.Destroy(speechBubbles[i].GameObject);
                }
                speechBubbles.Clear();
            }
        }

        /// <summary>
        /// Final removal of a bubble. When an animation is given, it is also unregistered so it no
        /// longer receives updates.
        /// </summary>
        private void DestroyBubble(Bubble bubble, AnimationSequence animation = null)
        {
            speechBubbles.Remove(bubble);

            if (animation != null)
            {
                bubbleAnimations.Remove(animation);
                LateUpdateEvent -= animation.GameUpdate;
            }

            Object.Destroy(bubble.GameObject);
        }

        private void BubbleAnimInComplete(AnimationSequence animation, Bubble bubble)
        {
            bubble.IsAnimating = false;

            bubbleAnimations.Remove(animation);

            LateUpdateEvent -= animation.GameUpdate;
        }

        /// <summary>
        /// Starts a fade-out for every bubble and then empties the list at once. The later
        /// DestroyBubble removals from the list then find nothing, but the objects are still
        /// destroyed.
        /// </summary>
        public void RemoveBubbles()
        {
            speechBubbles.ForEach(RemoveBubble);

            speechBubbles.Clear();
        }

        /// <summary>
        /// Shifts the origin from the screen's bottom-left corner to its centre to match
        /// canvas-local positions. For example, on a 1920x1080 screen, (960, 540) becomes (0, 0).
        /// </summary>
        private static Vector3 ScreenPosToCanvasPos(Vector3 screenPosition)
        {
            return new Vector3(screenPosition.x - Screen.width / 2f, screenPosition.y - Screen.height / 2f, 0f);
        }

        public void Destroy()
        {
            if (canvas && canvas.gameObject)
                Object.Destroy (canvas.gameObject);
        }

        /// <summary>
        /// Tracks one bubble instance, its world target and its optional removal timer.
        /// </summary>
        private class Bubble
        {
            public bool IsAnimating;

            public Bubble(GameObject gameObject, Transform targetInWorld)
            {
                GameObject = gameObject;
                TargetInWorld = targetInWorld;
            }

            public GameObject GameObject
            {
                get;
                private set;
            }

            public Transform TargetInWorld
            {
                get;
                private set;
            }

            public Timer Timer
            {
                get;
                set;
            }
        }
    }
}

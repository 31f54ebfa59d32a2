/*
 * Shows two sprite markers on child objects: a cross that pulses and then disappears after a fixed
 * time, and an arrow that bobs up and down until it is hidden. ShowCrossAt and ShowArrowAt place
 * and enable a marker and reset its timer. Update animates only the markers that are enabled.
 * HideCross shortens the cross's remaining time rather than hiding it at once.
 */
using UnityEngine;
using Assets.Scripts.Game.States.PlayModule.Tools;

namespace Assets.Scripts.Game.States.PlayModule
{
    public class InputFeedback : MonoBehaviour
    {
        const float DURATION = 2f;
        const float CROSS_ANIMATION_SPEED = 0.4f;
        const float ARROW_ANIMATION_SPEED = 0.2f;

        SpriteRenderer crossSpriteRenderer;
        SpriteRenderer arrowSpriteRenderer;

        Vector3 originalCrossScale;
        Vector3 arrowBasePosition;

        float crossTimer;
        float arrowTimer;

        void Start()
        {
            // The children must be named exactly ArrowSprite and CrossSprite, because the
            // renderers found here are used later without null checks.
            foreach (Transform child in this.transform)
            {
                if (child.name == "ArrowSprite")
                {
                    arrowSpriteRenderer = child.GetComponent<SpriteRenderer>();
                }
                else if (child.name == "CrossSprite")
                {
                    crossSpriteRenderer = child.GetComponent<SpriteRenderer>();
                }
            }

            this.arrowSpriteRenderer.enabled = this.crossSpriteRenderer.enabled = false;

            // The cross scale is captured once, so each ShowCrossAt can reset to it and each
            // frame's pulse is added on top of it.
            originalCrossScale = crossSpriteRenderer.transform.localScale;
        }

        void Update()
        {
            UpdateCross();
            UpdateArrow();
        }

        void UpdateCross()
        {
            if (!crossSpriteRenderer.enabled) { return; }

            if(crossTimer > 0f)
            {
                crossTimer -= Time.deltaTime;

                // PingPong over 0..0.4 is mapped to 0.5..1. For example, crossTimer 1.8 gives
                // PingPong 0.2, which becomes 0.5 and then 0.75, used as both alpha and added
                // scale.
                float halfTimer = Mathf.PingPong(crossTimer, CROSS_ANIMATION_SPEED) / CROSS_ANIMATION_SPEED * 0.5f + 0.5f;

                crossSpriteRenderer.color = new Color(1f, 1f, 1f, halfTimer);

                // The pulse is added to x and y, while z always grows by a constant 1.
                crossSpriteRenderer.transform.localScale = originalCrossScale + new Vector3(halfTimer, halfTimer, 1f);
            }
            else
            {
                this.crossSpriteRenderer.enabled = false;
            }
        }

        void UpdateArrow()
        {
            if (!arrowSpriteRenderer.enabled) { return; }

            this.arrowTimer += Time.deltaTime;

            // The offset swings between 0.1 and -0.1 around the position given to ShowArrowAt.
            float progress = 0.1f - Mathf.PingPong(this.arrowTimer, ARROW_ANIMATION_SPEED);

            this.arrowSpriteRenderer.transform.position = this.arrowBasePosition + (Vector3.up * progress);
        }

        public void ShowCrossAt(Vector2 position)
        {
            this.crossSpriteRenderer.transform.position = position;
            // The Vector2 position sets z to 0, so adding Vector3.back places the cross at z =
            // -2.1.
            this.crossSpriteRenderer.transform.position += Vector3.back * 2.1f;

            crossSpriteRenderer.enabled = true;

            crossTimer = DURATION;

            crossSpriteRenderer.transform.localScale = originalCrossScale;
        }

        public void HideCross()
        {
            if(crossSpriteRenderer.enabled && this.crossTimer > CROSS_ANIMATION_SPEED)
            {
                // Only the remainder below one 0.4 s period is kept. For example, 1.3 s left
                // becomes 1.3 - 3 × 0.4 = 0.1 s, so the cross fades out soon but not instantly.
                this.crossTimer -= Mathf.Floor(this.crossTimer / CROSS_ANIMATION_SPEED) * CROSS_ANIMATION_SPEED;
            }
        }

        public void ShowArrowAt(Vector3 position)
        {
            this.arrowSpriteRenderer.transform.position = position;
            this.arrowBasePosition = position;

            this.arrowTimer = 0f;

            arrowSpriteRenderer.enabled = true;
        }

        public void HideArrow()
        {
            arrowSpriteRenderer.enabled = false;
        }
    }
}

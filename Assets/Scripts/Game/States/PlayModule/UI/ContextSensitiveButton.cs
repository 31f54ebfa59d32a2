/*
 * A billboard bubble button loaded from a Resources prefab and pinned to the top, left or right of
 * its parent. Pinning rotates the bubble sprite and counter-rotates the icon. UserHoldingIcon
 * spins the icon forward, and UserReleasingIcon unwinds it back to its base angle before returning
 * to Nothing. PerformAction passes the parent transform to Callback. Awake must find the children
 * "Sprite" and "Sprite/Icon" before any setter that touches them can work.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.UI
{
    public class ContextSensitiveButton : BillboardObject
	{
		public enum PinDirections
		{
            Top,
			Left,
			Right,
		}

        public enum UserInteractions
        {
            Nothing,
            Tap,
            Hold,
            Release
        }

		private const string PREFAB_PATH = "BPM/UI/ContextSensitiveBubble";

	    private PinDirections pinDirection;
	    private bool isIconFlip;
	    private float iconRotationFromAngle;
	    private float iconRotationDeltaAngle;


        public static ContextSensitiveButton Instantiate(Transform parent = null, string name = "")
		{
			// Returns null when the prefab cannot be loaded.
			var instance = Instantiate(Resources.Load(PREFAB_PATH)) as GameObject;
			if(instance == null)
			{
				return null;
			}
			
			// Assign parent if necessary
			if(parent != null)
			{
				// Setting transform.parent keeps the instance's world position.
				instance.transform.parent = parent;
			}

			// Assign name if necessary
			if(name != string.Empty)
			{
				instance.name = name;
			}

			// Find the component and assign its parent
			var button = instance.GetComponent<ContextSensitiveButton>();
			// Stored so PerformAction can hand the parent to Callback.
			button.Parent = parent;

			return button;
		}


        /// <summary>
        /// Callers can set the callback but not read it.
        /// </summary>
        public Action<Transform> Callback { private get; set; }

        public PinDirections PinDirection
		{
			get { return pinDirection; }
			set
			{
				pinDirection = value;
				UpdatePinDirection();
			}
		}

	    public bool IsIconFlip
	    {
	        get { return isIconFlip; }
	        set
	        {
	            isIconFlip = value;
	            UpdateIconFlip();
	        }
	    }

		public Sprite IconSprite
		{
			get { return IconRenderer.sprite; }
			set { IconRenderer.sprite = value; }
		}


	    public Transform Parent { get; protected set; }
	    public Transform SpriteTransform { get; protected set; }
	    public Transform IconTransform { get; protected set; }
	    public SpriteRenderer IconRenderer { get; protected set; }
        public UserInteractions UserInteraction { get; protected set; }


	    /// <summary>
	    /// Awake applies the current pin direction and flip, which are Top and unflipped unless
	    /// they were set earlier.
	    /// </summary>
	    protected override void Awake()
		{
			base.Awake();

			// Find essential components
			SpriteTransform = transform.FindChild("Sprite");
			IconTransform = SpriteTransform.FindChild("Icon");
			IconRenderer = IconTransform.GetComponent<SpriteRenderer>();

			// Refresh directions
			UpdatePinDirection();
			UpdateIconFlip();
		}


        protected override void Update()
        {
            base.Update();

            // Make icon turned for extra while the user holding it
            switch (UserInteraction)
            {
                case UserInteractions.Hold:
                    // Spins at 360 degrees per second; holding for 2.5 s builds up 900 degrees.
                    iconRotationDeltaAngle += 360f * Time.deltaTime;
                    IconTransform.localRotation = Quaternion.Euler(0, 0, iconRotationFromAngle + iconRotationDeltaAngle);
                    break;
                case UserInteractions.Release:
                    // Unwinds at 900 degrees per second, so 540 degrees takes 0.6 s.
                    iconRotationDeltaAngle -= 900f * Time.deltaTime;
                    if (iconRotationDeltaAngle <= 0)
                    {
                        // Snaps exactly to the base angle, so no overshoot remains.
                        IconTransform.localRotation = Quaternion.Euler(0, 0, iconRotationFromAngle);
                        UserInteraction = UserInteractions.Nothing;
                    }
                    else
                    {
                        IconTransform.localRotation = Quaternion.Euler(0, 0, iconRotationFromAngle + iconRotationDeltaAngle);
                    }
                    break;
            }
        }


        private void UpdatePinDirection()
		{
			switch(PinDirection)
			{
				// Each side turns the sprite by ±90 degrees and the icon the opposite way, so the
				// icon keeps its orientation.
				case PinDirections.Left:
					SpriteTransform.localRotation = Quaternion.Euler(0, 0, 90.0f);
					IconTransform.localRotation = Quaternion.Euler(0, 0, -90.0f);
					break;
				case PinDirections.Right:
					SpriteTransform.localRotation = Quaternion.Euler(0, 0, -90.0f);
					IconTransform.localRotation = Quaternion.Euler(0, 0, 90.0f);
					break;
				default:
					SpriteTransform.localRotation = Quaternion.identity;
					IconTransform.localRotation = Quaternion.identity;
					break;
			}
		}


	    private void UpdateIconFlip()
	    {
	        var localScale = IconTransform.localScale;
	        // Only the sign of y changes and the magnitude is kept, so setting the same value
	        // twice has no further effect.
	        localScale.y = IsIconFlip ? -Mathf.Abs(localScale.y) : Mathf.Abs(localScale.y);
            IconTransform.localScale = localScale;
	    }


		public virtual void PerformAction()
		{
            if (Callback != null)
				Callback(Parent);
		}


        public void UserHoldingIcon()
        {
            // Matches the icon rotation UpdatePinDirection sets for each pin: 0 for Top, -90 for
            // Left, 90 for Right.
            iconRotationFromAngle = (PinDirection == PinDirections.Top) ? 0.0f : (pinDirection == PinDirections.Left) ? -90.0f : 90.0f;
            iconRotationDeltaAngle = 0.0f;
            UserInteraction = UserInteractions.Hold;
        }


        public void UserReleasingIcon()
        {
            // A release with no hold in progress is ignored.
            if (UserInteraction != UserInteractions.Hold) return;

            UserInteraction = UserInteractions.Release;

            // We don't want the icon to turned too fast if the user
            // range tap the icon so we forcefully normalize it. (Extra 2 turns)
            if (iconRotationDeltaAngle > 720.0f)
            {
                // Example: 1000 degrees becomes 360 + 280 = 640, which unwinds in about 0.71 s.
                iconRotationDeltaAngle = 360f + iconRotationDeltaAngle % 360f;
            }
        }
	}
}

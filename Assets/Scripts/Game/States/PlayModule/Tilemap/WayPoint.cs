/*
 * A waypoint marker under a tile that pulses its material colour toward white and back while it is
 * flagged as the next target. Start caches the grandparent Tile and the material. Update runs the
 * pulse, and clearing IsNextTarget restores the original colour. The IsNextTarget setter relies on
 * the material that Start cached.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap
{
    public class WayPoint : MonoBehaviour
	{
	    public enum WayPointTypes
	    {
	        Stand,
            GrabLeft,
            GrabRight,
            EdgeLeft,
            EdgeRight,
            Air,
	    }

		/// <summary>
		/// Seconds for one half of the pulse, giving about 0.6 s per full cycle.
		/// </summary>
		private const float FLICK_DURATION = 0.3f;

		private static readonly Color flickColor = new Color(1, 1, 1);

        public WayPointTypes WayPointType = WayPointTypes.Stand;

	    public float Radius = 0f;

		private bool isNextTarget;
		private Collider triggerCollider;
		private Material material;
		private Color originalColor;
	    private float timer;

		public bool IsNextTarget
		{
			get
			{
				return isNextTarget;
			}
			set
			{
				// The timer is not reset here, so a later pulse resumes from wherever it stopped.
				if(!value)
				{
					material.color = originalColor;
				}

				isNextTarget = value;
			}
		}

	    public Tile ParentTile { get; private set; }
	    public Collider TriggerCollider
		{
			get
			{
				if(triggerCollider == null)
				{
					// Looked up lazily and cached. When no SphereCollider is found, a warning is
					// logged and the search repeats on the next access.
					triggerCollider = gameObject.GetComponentInChildren<SphereCollider>();
					if(triggerCollider == null)
					{
						UnityEngine.Debug.LogWarning("There is a waypoint have no trigger in!");
					}
				}
				return triggerCollider;
			}
		}


		private void Start()
	    {
	        // The Tile sits two levels above this object.
	        ParentTile = transform.parent.parent.gameObject.GetComponent<Tile>();
			material = GetComponentInChildren<Renderer>().material;
			originalColor = material.color;
			isNextTarget = false;
	    }


	    private void Update()
		{
			if(!isNextTarget)
			{
				return;
			}

			// The timer counts half-cycles: 0 to 1 fades to the flick colour and 1 to 2 fades
			// back.
			timer += Time.deltaTime / FLICK_DURATION;
			if(timer < 1)
			{
				material.color = Color.Lerp(originalColor, flickColor, timer);
			}
			else if(timer <= 2)
			{
				material.color = Color.Lerp(flickColor, originalColor, timer - 1);
			}
			else
			{
				// On the frame past 2 the colour is left as it is and the cycle restarts.
				timer = 0;
			}
		}
	}
}

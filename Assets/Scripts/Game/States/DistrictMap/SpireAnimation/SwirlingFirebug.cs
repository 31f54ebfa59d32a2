/*
 * Drives one firebug that homes inward toward a vertical axis through orbitPoint while circling
 * it, then orbits near its target radius with a vertical sine bob. Start picks random orbit,
 * homing and vertical speeds and squares the target radius and spawn distance for comparison.
 * Update moves the bug each frame and raises OnJoinedOrbit once, the first frame it is inside the
 * target radius.
 */
using System;
using Assets.Scripts.Engine.Utils;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Game.States.DistrictMap.SpireAnimation
{
	class SwirlingFirebug : MonoBehaviour
	{
		private const float MIN_ORBIT_SPEED = 90;
		private const float MAX_ORBIT_SPEED = 180;
		private const float MIN_HOMING_SPEED = 35;
		private const float MAX_HOMING_SPEED = 55;
		private const float MIN_VERICAL_SPEED = 1;
		private const float MAX_VERTICAL_SPEED = 2;

		public float verticalRange;
		public float verticalSpeed;
		public float homingSpeed;
		public float orbitSpeed;
		public float targetOrbitalRadius;
		public Vector3 orbitPoint;
		public float elapsed;
		public float approximateSpawnZone;

		public event Action<SwirlingFirebug> OnJoinedOrbit;

		private float targetOrbitalRadiusSqr;
		private float approximateSpawnZoneSqr;
		private bool isInOrbit;

		// Use this for initialization
		void Start()
		{
			orbitSpeed = UnityEngine.Random.Range(MIN_ORBIT_SPEED, MAX_ORBIT_SPEED);
			homingSpeed = UnityEngine.Random.Range(MIN_HOMING_SPEED, MAX_HOMING_SPEED);
			verticalSpeed = Random.Range(MIN_VERICAL_SPEED, MAX_VERTICAL_SPEED);

			
			approximateSpawnZoneSqr = approximateSpawnZone * approximateSpawnZone;
			targetOrbitalRadiusSqr = targetOrbitalRadius * targetOrbitalRadius;
			isInOrbit = false;
		}

		// Update is called once per frame
		void Update()
		{
			var dt = Time.deltaTime;

			elapsed += dt;
			
			var distanceToCenter = orbitPoint - transform.position;
			// Distance is measured in the horizontal plane only, so the vertical bob does not
			// affect homing or the orbit test.
			distanceToCenter.y = 0;

			// The orbit turn for this frame is scaled by a factor from the squared horizontal
			// distance, measured against the squared target radius and squared spawn distance set
			// in Start.
			var slowdown = MathUtils.Interpclamp(1, 0, distanceToCenter.sqrMagnitude, targetOrbitalRadiusSqr, approximateSpawnZoneSqr);
			transform.RotateAround(orbitPoint, Vector3.up, orbitSpeed * dt * slowdown);

			var pos = transform.localPosition;

			if (distanceToCenter.sqrMagnitude >= targetOrbitalRadiusSqr)
			{
				// Outside the target radius the bug moves toward the centre at homingSpeed units
				// per second; once inside, it only circles.
				pos += distanceToCenter.normalized * homingSpeed * dt;
			}
			else if(!isInOrbit)
			{
				isInOrbit = true;
				if (OnJoinedOrbit != null)
				{
					OnJoinedOrbit(this);
				}
			}

			// Height is replaced each frame, not added to, so the bug bobs between -verticalRange
			// and +verticalRange in local space.
			pos.y = Mathf.Sin(elapsed * verticalSpeed) * verticalRange;
			transform.localPosition = pos;

			// Resets the rotation that RotateAround applied, so the bug's orientation stays fixed
			// while it circles.
			transform.rotation = Quaternion.identity;
		}
	}
}

/*
 * Spawns firebugs around its own position over time and reports when all of them have joined
 * orbit. Begin sets the count and starts emitting. Update then makes one copy of the hidden
 * template per emissionInterval, places it at a random angle about spawnDistance out, and gives it
 * a SwirlingFirebug that homes toward the capsule collider's radius. Each bug's join event is
 * counted, and reaching totalBugs raises OnAllFirebugsArrivedInOrbit; Remove destroys a collected
 * firebug and drops it from SpawnedFirebugs.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.Utils;
using UnityEngine;

namespace Assets.Scripts.Game.States.DistrictMap.SpireAnimation
{
	class FirebugSwirlSpawner : MonoBehaviour
	{
		public GameObject template;
		public float spawnDistance = 30.0f;
		public float distanceVariation = 5;
		public int totalBugs = 60;
		public float emissionInterval = 0.2f;

		private int bugsPendingEmission = 60;
		private float nextEmission = 0.0f;
		public List<GameObject> SpawnedFirebugs { get; private set; }
		private int bugsArrivedInOrbit;
		private bool isEmitting;
		private CapsuleCollider capsuleCollider;

		public event Action OnAllFirebugsArrivedInOrbit;

		void Start()
		{
			capsuleCollider = GetComponent<CapsuleCollider>();
			SpawnedFirebugs = new List<GameObject>();
		}

		public void Begin(int bugsToSpawn)
		{
			totalBugs = bugsToSpawn;
			isEmitting = true;
			bugsPendingEmission = totalBugs;
			// The first bug appears one interval after Begin, not at once; e.g. 90 bugs at 0.2
			// seconds take about 18 seconds to emit.
			nextEmission = emissionInterval;
			bugsArrivedInOrbit = 0;
			// The template stays hidden as the source for copies; Emit activates each copy.
			template.SetActive(false);
		}

		void Update()
		{
			if (isEmitting && bugsPendingEmission > 0)
			{
				nextEmission -= Time.deltaTime;

				// At most one bug is emitted per frame, and the timer resets to the full interval,
				// so a long frame does not emit extra bugs to catch up.
				if (nextEmission <= 0)
				{
					nextEmission = emissionInterval;
					bugsPendingEmission--;
					this.Emit();
				}
			}
		}

		void Emit()
		{
			var firebug = Instantiate(template) as GameObject;
			firebug.transform.localScale = Vector3.one * 2;
			firebug.SetActive(true);
			var firebugTransform = firebug.transform;
			firebugTransform.parent = transform;
			// Placed on the local X axis at spawnDistance plus or minus distanceVariation, e.g. 30
			// ± 5 gives 25 to 35. It is then swung about the vertical axis by a random
			// whole-degree angle from 0 to 359.
			firebugTransform.localPosition = Vector3.right * (spawnDistance + UnityEngine.Random.Range(-distanceVariation, distanceVariation));
			firebugTransform.RotateAround(transform.position, Vector3.up, UnityEngine.Random.Range(0, 360));
			var controller = firebug.AddComponent<SwirlingFirebug>();
			// The target radius varies around the collider radius by the same ± distanceVariation,
			// and the vertical bob spans half the capsule height.
			controller.targetOrbitalRadius = capsuleCollider.radius + UnityEngine.Random.Range(-distanceVariation, distanceVariation);
			controller.verticalRange = capsuleCollider.height / 2;
			controller.approximateSpawnZone = spawnDistance;
			controller.orbitPoint = transform.position;
			controller.OnJoinedOrbit += HandleFirebugJoinedOrbit;
			SpawnedFirebugs.Add(firebug);
		}

		public void HandleFirebugJoinedOrbit(SwirlingFirebug firebug)
		{
			// Unsubscribing keeps each bug from being counted more than once.
			firebug.OnJoinedOrbit -= HandleFirebugJoinedOrbit;
			this.bugsArrivedInOrbit++;
			if (this.bugsArrivedInOrbit == totalBugs && OnAllFirebugsArrivedInOrbit != null)
			{
				OnAllFirebugsArrivedInOrbit();
			}
		}

		public void Remove(GameObject gameObject)
		{
			// Objects not spawned here are ignored, so removing the same firebug twice has no
			// further effect.
			if (this.SpawnedFirebugs.Contains(gameObject))
			{
				this.SpawnedFirebugs.Remove(gameObject);
				Destroy(gameObject);
			}
		}
	}
}

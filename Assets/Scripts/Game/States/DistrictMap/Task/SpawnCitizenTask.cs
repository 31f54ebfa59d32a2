/*
 * Instantiates a citizen from its character package and randomises its body parts. It then names
 * the citizen, parents it, places it on the spawn node and gives it a trigger sphere sensor for
 * avoiding other citizens. Finally it activates the citizen and returns it as the task result.
 */
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Character;
using UnityEngine;

namespace Assets.Scripts.Game.States.DistrictMap.Task {
	class SpawnCitizenTask : AbstractTask<Citizen> {
		float AVOIDANCE_COLLIDER_RADIUS = 1.72f;
		float AVOIDANCE_COLLIDER_HEIGHT = 1.14f;
		string COLLISION_LAYER = "CitizenAvoidance";
		string SENSOR_NAME = "Sensor ";

		string characterID;
		string name;
		Transform parent;

		public SpawnCitizenTask( string characterID, NavigationNode spawnPoint, Transform parent, string name ) {
			SpawnPoint = spawnPoint;
			this.name = name;
			this.parent = parent;
			this.characterID = characterID;
		}

		public NavigationNode SpawnPoint {
			get; private set;
		}

		protected override void RunTask() {
			GameObject citizenObj = GameManager.CharacterPackages.InstantiateCharacter(characterID);

			CharacterVisuals visuals = citizenObj.GetComponent<CharacterVisuals>();
			visuals.RandomizeBodyParts();

			SpawnCitizenDone(citizenObj, SpawnPoint);
			// GetComponent returns the Citizen component that SpawnCitizenDone has just added, so
			// the result is the activated citizen.
			NotifyResult("Spawned Citizen " + name, citizenObj.GetComponent<Citizen>());

		}

		private void SpawnCitizenDone(GameObject citizenObj, NavigationNode spawnPoint) {
			citizenObj.transform.name = this.name;
			Citizen citizen = citizenObj.AddComponent<Citizen>();
			citizen.transform.parent = this.parent;
			citizen.transform.position = spawnPoint.transform.position;
			citizen.CurrentNode = spawnPoint;
			// The object is enabled before the sensor is attached and before Activate runs.
			citizen.gameObject.SetActive(true);
			AddCollider(citizen);
			citizen.Activate();
		}

		private void AddCollider(Citizen citizen) {
			GameObject sensorObj = new GameObject();
			sensorObj.transform.parent = citizen.transform;
			// Places the sensor 1.14 units above the citizen's origin, on the CitizenAvoidance
			// layer, with a trigger radius of 1.72 that is also copied into the sensor's Range.
			sensorObj.transform.localPosition = new Vector3(0, AVOIDANCE_COLLIDER_HEIGHT, 0);
			sensorObj.layer = LayerMask.NameToLayer(COLLISION_LAYER);
			SphereCollider collider = sensorObj.AddComponent<SphereCollider>();
			collider.radius = AVOIDANCE_COLLIDER_RADIUS;
			collider.isTrigger = true;
			CitizenAvoidanceSensor sensor = sensorObj.AddComponent<CitizenAvoidanceSensor>();
			sensor.name = SENSOR_NAME;
			sensor.Range = AVOIDANCE_COLLIDER_RADIUS;
			// Unity only sends trigger events when one of the two colliders has a Rigidbody. This
			// one is non-kinematic with gravity off, so the sensor does not fall.
			Rigidbody rigidbody = sensorObj.AddComponent<Rigidbody>();
			rigidbody.isKinematic = false;
			rigidbody.useGravity = false;

			citizen.Sensor = sensor;
		}
	}
}

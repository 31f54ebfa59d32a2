/*
 * Tracks the GameObjects currently inside this trigger for steering. Paired sensors keep each
 * other's lists consistent: when this sensor is destroyed, or a tracked object becomes inactive,
 * the other object's sensor is told to drop this one. Each tracked object is expected to carry its
 * own sensor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.States.DistrictMap {
	class CitizenAvoidanceSensor : MonoBehaviour {
		public float Range { get; set; }
		public List<GameObject> ObjectsInRange { get; private set; }

		void Awake () {
			this.ObjectsInRange = new List<GameObject>();
		}

		void OnTriggerEnter (Collider collision) {
			this.ObjectsInRange.Add(collision.gameObject);
		}

		void OnTriggerExit (Collider collision) {
			this.ObjectsInRange.Remove(collision.gameObject);
		}

		void OnDestroy () {
			foreach (GameObject obj in this.ObjectsInRange) {
				CitizenAvoidanceSensor sensor = obj.GetComponent<CitizenAvoidanceSensor>();
				sensor.RemoveObject(this.gameObject);
			}
		}

		public void RemoveObject(GameObject obj) {
			this.ObjectsInRange.Remove(obj);
		}

		void Update () {
			// Iterates a copy because entries are removed inside the loop.
			foreach(GameObject obj in this.ObjectsInRange.ToArray()) {
				if (!obj.activeInHierarchy) {
					this.ObjectsInRange.Remove(obj);
					CitizenAvoidanceSensor sensor = obj.GetComponent<CitizenAvoidanceSensor>();
					sensor.RemoveObject(this.gameObject);
				}
			}
		}
	}
}

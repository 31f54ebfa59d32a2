/*
 * Moves one citizen around a graph of navigation nodes as a small state machine. Each update, the
 * current behaviour sets a velocity, AvoidObjects bends it sideways around sensed objects ahead,
 * and the citizen then steps along that direction at its own move speed and turns to face it.
 * Wandering follows the edge from CurrentNode to TargetNode. On reaching the target, its node type
 * picks what happens next: a further edge, a timed stay hidden in a building, a timed random walk
 * in a congregation area, or raising CitizenLeftDistrict at a spawn point.
 */
using Assets.Scripts.Engine.Game.Entities;
using Assets.Scripts.Engine.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Game.States.DistrictMap {

	class Citizen : GameEntity {
		/// <summary>
		/// Serves two tests: in UpdateWander it is the squared fraction of the edge covered, and in
		/// UpdateCongregate it is a squared distance, so within 1 unit.
		/// </summary>
		private const float NODE_ACTIVATION_THRESHOLD = 1.0f;

		private const float OVERALL_AVOIDANCE_WEIGHT = 0.5f;
		private const float MAX_RANGE_AVOIDANCE_WEIGHT = 0;
		private const float MIN_RANGE_AVOIDANCE_WEIGHT = 2;

		/// <summary>
		/// Look-ahead for wandering: the aim point lies moveSpeed * 3 units past the citizen's
		/// projection on the edge, e.g. 4.5 units ahead at speed 1.5.
		/// </summary>
		private const float PATH_TARGET_OFFSET = 3.0f;
		private const float MIN_MOVE_SPEED = 0.6f;
		private const float MAX_MOVE_SPEED = 1.9f;

		private const float MIN_TIME_IN_BUILDING = 3.0f;
		private const float MAX_TIME_IN_BUILDING = 10.0f;

		private const string MOVE_SPEED_PARAM = "moveSpeed";

		public event Action<Citizen> CitizenLeftDistrict;

		public enum CitizenType {
			Regular,
			Avatar
		}

		public enum Behaviour {
			Wander,
			Congregate,
			InBuilding,
			Idle
		}

		public CitizenType Type { get; set; }
		public string ID { get; set; }

		public Behaviour CurrentBehaviour { get; set; }
		public NavigationNode CurrentNode { get; set; }
		public NavigationNode TargetNode { get; set; }
		/// <summary>
		/// Gains one entry on every ChooseNextNode call.
		/// </summary>
		public NavigationNode[] nodeHistory;

		private float congregationPauseTimeRemaining;

		/// <summary>
		/// Shared countdown: the stay length while InBuilding, and the lifetime of the congregation
		/// visit while Congregate.
		/// </summary>
		private float behaviourTimeRemaining;

		private float moveSpeed;

		private BoxCollider congregationWanderArea;
		private Vector3 congregationTarget;
		private Animator animator;
		private Vector3 velocity;

		public CitizenAvoidanceSensor Sensor;

		public float animationMoveSpeedModifier = 1.0f;

		/// <summary>
		/// Must run before the first update, since moveSpeed and the animator are only set here;
		/// the sensor's name gets this citizen's name appended.
		/// </summary>
		public void Activate () {
			this.moveSpeed = UnityEngine.Random.Range(MIN_MOVE_SPEED, MAX_MOVE_SPEED);
			this.animator = this.GetComponent<Animator>();
			this.CurrentBehaviour = Behaviour.Wander;
			this.Sensor.name += this.name;
		}

		private void SetAnimationMoveSpeed (float speed) {
			this.animator.SetFloat(MOVE_SPEED_PARAM, speed);
			// At zero speed the playback rate returns to 1, so the idle animation plays at normal
			// pace instead of freezing.
			this.animator.speed = speed != 0 ? speed * this.animationMoveSpeedModifier : 1.0f;
		}

		protected override void OnGameUpdate (float dt) {
			base.OnGameUpdate(dt);
			switch(this.CurrentBehaviour) {
				case Behaviour.Wander:
					this.UpdateWander(dt);
					break;
				case Behaviour.Congregate:
					this.UpdateCongregate(dt);
					break;
				case Behaviour.InBuilding:
					this.UpdateInBuilding(dt);
					break;
				case Behaviour.Idle:
					this.velocity = Vector3.zero;
					this.SetAnimationMoveSpeed(0);
					break;
			}
			this.AvoidObjects();

			// Only the direction of velocity matters here, so the citizen covers moveSpeed units
			// per second whenever velocity is non-zero and stays put when it is zero.
			Vector3 movementVector = this.velocity.normalized * this.moveSpeed;
			this.transform.position += movementVector * dt;

			Vector3 targetPosition = this.transform.position + movementVector;
			// Flattening the look target keeps the citizen upright.
			targetPosition.y = this.transform.position.y;
			this.transform.LookAt(targetPosition);
		}

		/// <summary>
		/// Adds a sideways push for each sensed object in front of the heading. The perpendicular
		/// is the heading turned 90° in the XZ plane, and the sign points away from the object:
		/// heading (0,0,1) gives perpendicular (-1,0,0), and an object at relative (1,0,1) gives
		/// side +1, a push toward -x. With zero velocity the heading is zero, so every dot is 0 and
		/// idle or paused citizens are not pushed.
		/// </summary>
		private void AvoidObjects () {
			Vector3 direction = this.velocity.normalized;
			foreach (GameObject obj in this.Sensor.ObjectsInRange) {
				Vector3 objDirection = obj.transform.position - transform.position;
				objDirection.y = 0;
				float dot = Vector3.Dot(objDirection, direction);

				if (dot > 0) { // Only if in front
					// Vector perpendicular to movement to apply force
					Vector3 perpendicularVector = new Vector3(-direction.z, 0, direction.x);
					// Side to apply force
					float side = -Mathf.Sign(Vector3.Dot(objDirection, perpendicularVector));
					// Range of object invoking response
					float objRange = Sensor.Range * 2;
					// Amount of force to apply
					float forceMag = MathUtils.Interp(
						MAX_RANGE_AVOIDANCE_WEIGHT,
						MIN_RANGE_AVOIDANCE_WEIGHT,
						objDirection.magnitude,
						objRange);
					// Full product of calculation
					Vector3 avoidanceVector = perpendicularVector * side * forceMag * OVERALL_AVOIDANCE_WEIGHT * this.moveSpeed;
					// Combine with existing vector
					this.velocity += avoidanceVector;
				}
			}
		}

		private void UpdateWander (float dt) {
			Vector3 targetPosition = this.TargetNode.transform.position;
			Vector3 previousPosition = this.CurrentNode.transform.position;
			Vector3 currentPosition = this.transform.position;

			float distanceBetweenTargetAndPrevious = (targetPosition - previousPosition).sqrMagnitude;
			Vector3 currentFromPrevious = currentPosition - previousPosition;
			Vector3 targetFromPrevious = targetPosition - previousPosition;
			targetFromPrevious.Normalize();

			// targetFromPrevious is unit length, so this is the distance already covered along the
			// edge.
			float dotProduct = Vector3.Dot(currentFromPrevious, targetFromPrevious);
			Vector3 newPosition = previousPosition + targetFromPrevious * (dotProduct + this.moveSpeed * PATH_TARGET_OFFSET);

			Vector3 resultantVector = newPosition - currentPosition;
			// Squared fraction of the edge covered: on a 10-unit edge with the citizen projected
			// 11 units along, 121 / 100 = 1.21, which counts as reached.
			float normalizedDot = (dotProduct * dotProduct) / distanceBetweenTargetAndPrevious;
			this.velocity = resultantVector * this.moveSpeed;

			if (normalizedDot > NODE_ACTIVATION_THRESHOLD) {
				this.HandleTargetNodeReached();
			} else {
				this.SetAnimationMoveSpeed(this.moveSpeed);
			}
		}

		private void HandleTargetNodeReached () {
			switch (this.TargetNode.NodeType) {
				case NodeType.Regular:
					this.ChooseNextNode(this.TargetNode);
					break;
				case NodeType.Building:
					this.EnterBuilding();
					break;
				case NodeType.CongregationPoint:
					this.Congregate();
					break;
				case NodeType.SpawnPoint:
					this.LeaveDistrict();
					break;
			}

		}
		/// <summary>
		/// Re-enables the GameObject that EnterBuilding disabled and resumes wandering from the
		/// building node.
		/// </summary>
		private void UpdateInBuilding (float dt) {
			this.behaviourTimeRemaining -= dt;

			if (this.behaviourTimeRemaining <= 0) {
				this.gameObject.SetActive(true);
				this.CurrentBehaviour = Behaviour.Wander;
				this.ChooseNextNode(this.CurrentNode);
			}
		}

		private void UpdateCongregate (float dt) {
			if (this.congregationPauseTimeRemaining <= 0) {
				// Computed before a new target may be picked below, so on that update the velocity
				// still points at the old target.
				Vector3 directionFromTarget = this.congregationTarget - this.transform.position;

				float sqrMag = directionFromTarget.sqrMagnitude;
				if (sqrMag <= NODE_ACTIVATION_THRESHOLD) {
					this.congregationPauseTimeRemaining = UnityEngine.Random.Range(
						this.CurrentNode.CongregationZoneMinPauseTime,
						this.CurrentNode.CongregationZoneMaxPauseTime);
					this.ChooseNextCongregationTarget();
				}

				float actualSpeed = this.moveSpeed * this.CurrentNode.CongregationMoveSpeedModifier;
				this.velocity = directionFromTarget.normalized * actualSpeed;

				this.SetAnimationMoveSpeed(actualSpeed);
			} else {
				this.velocity = Vector3.zero;
				this.congregationPauseTimeRemaining -= dt;

				this.SetAnimationMoveSpeed(0);
			}

			// When in congregation zone the timer represents the time that the zone will be active for
			this.behaviourTimeRemaining -= dt;

			if (this.behaviourTimeRemaining <= 0) {
				this.CurrentBehaviour = Behaviour.Wander;
				this.ChooseNextNode(this.CurrentNode);
			}
		}

		private void ChooseNextCongregationTarget () {
			// Picks uniformly inside the collider's box in X and Z, keeping the node's height.
			Vector3 center = this.congregationWanderArea.transform.position + this.congregationWanderArea.center;
			Vector3 min = center - this.congregationWanderArea.size/2;
			Vector3 max = center + this.congregationWanderArea.size/2;
			
			float randomX = UnityEngine.Random.Range(min.x, max.x);
			float randomZ = UnityEngine.Random.Range(min.z, max.z);

			this.congregationTarget = new Vector3(randomX, this.CurrentNode.transform.position.y, randomZ);
		}

		/// <summary>
		/// Drops null entries and the current node, which when called after reaching a target is
		/// the node just come from, so the citizen does not turn straight back. With no candidates
		/// left, CurrentNode and TargetNode stay as they were, so in Wander the reached test fires
		/// again on the next update.
		/// </summary>
		public void ChooseNextNode (NavigationNode previousNode) {
			NavigationNode[] neighbors = previousNode.Neighbors
				.Where<NavigationNode>(t => t != null && t != this.CurrentNode)
				.ToArray();

			NavigationNode[]	prevNodeHistoryArray = this.nodeHistory ?? new NavigationNode[]{};
			List<NavigationNode> history = new List<NavigationNode>(prevNodeHistoryArray);
			history.Add(previousNode);
			this.nodeHistory = history.ToArray();

			if (neighbors.Length == 1) {
				this.CurrentNode = previousNode;
				this.TargetNode = neighbors[0];
			} else if (neighbors.Length > 1) { // Only proceed if there are neighbors to choose from
				int randomIndex = UnityEngine.Random.Range(0, neighbors.Length);
				this.CurrentNode = previousNode;
				this.TargetNode = neighbors[randomIndex];
			}
		}

		private void EnterBuilding () {
			this.gameObject.SetActive(false);
			this.CurrentBehaviour = Behaviour.InBuilding;
			this.behaviourTimeRemaining = UnityEngine.Random.Range(MIN_TIME_IN_BUILDING, MAX_TIME_IN_BUILDING);
			// Leaving later starts from this building node.
			this.CurrentNode = this.TargetNode;
			this.velocity = Vector3.zero;
		}

		private void Congregate () {
			this.CurrentBehaviour = Behaviour.Congregate;
			this.behaviourTimeRemaining = UnityEngine.Random.Range(
				this.TargetNode.CongregationZoneMinTime,
				this.TargetNode.CongregationZoneMaxTime);
			this.CurrentNode = this.TargetNode;

			// A congregation node needs a BoxCollider, which bounds the random walk.
			this.congregationWanderArea = this.CurrentNode.GetComponent<BoxCollider>();

			this.ChooseNextCongregationTarget();
		}

		/// <summary>
		/// Only raises the event; the citizen's behaviour and nodes are not changed here.
		/// </summary>
		private void LeaveDistrict () {
			if (this.CitizenLeftDistrict != null) {
				this.CitizenLeftDistrict(this);
			}
		}
	}
}

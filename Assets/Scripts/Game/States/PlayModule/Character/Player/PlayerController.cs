using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions;
using Assets.Scripts.Game.States.PlayModule.InteractiveObject;
using Assets.Scripts.Game.States.PlayModule.System;
using Assets.Scripts.Game.States.PlayModule.Tilemap;
using Assets.Scripts.Game.States.PlayModule.Character.Player.Tweener;
using UnityEngine;
using Grid = Assets.Scripts.Game.States.PlayModule.Tilemap.Grid;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player
{
	public class PlayerController : AbstractCharacterController {


		public enum Directions { Default, Left, Right };

		/**
		* 	Actions should be named with respect to the player's current dirrection
		*   So JumpLeft implies moving left at time of activation.
		*/
		public enum PlayerActions {
			MoveLeft,
			MoveRight,
			Brake,
			JumpSmall,
			JumpDown,
			BracedClimb,
			FreehangClimb,
			JumpToBraced,
			JumpToFreehang,
			Idle,
			BounceJump,
			Zipline,
			Turn,
			LadderClimb,
			HandOut,
			CantMove,
			OperateWinch,
			Dead,
			Falling
		};

		public enum PlayerBehaviours {
			Headlook
		};

		public enum PlayerSpeed {
			Any,
			Walk,
			Run
		}

		[SerializeField]
		public PlayerAudio PlayerAudio { get; private set; }
		public CharacterController CharacterController { get; private set; }
		public DynamicSensor BottomSensor { get; private set; }
		public ParticleSystem FootstepParticle { get; private set; }
		public ParticleSystem ImpactLandingParticle { get; private set; }
		public ParticleSystem DeathParticle { get; private set; }
		public AutoMovePlanner AutoMovePlanner { get; private set; }
		public GameObject CameraFocusPoint { get; private set; }

		public const int BOTTOM_SENSOR_ID = 1;
		public const int FRONT_SENSOR_ID = 2;
		public const int NEAR_GRAB_SENSOR_ID = 3;
		public const int FAR_GRAB_SENSOR_ID = 4;

		public bool ControlsEnabled { get; private set; }
		public float IdleTime { get; private set; }
		public Grid CurrentGrid { get; private set; }
		public Tile CurrentFloorTile { get; private set; }
		public Checkpoint LastCheckpoint { get; set; }
		public global::Assets.Scripts.Game.States.PlayModule.System.UserInput.UserInput UserInput { get; private set; }

		private Tilemap.Tilemap tilemap;

		private AbstractPlayerAction currentAction;
		private AbstractPlayerAction nextAction;
		private PlayerActionArgs nextActionArgs;
		public float MoveMaxSpeed;
		public float MoveAcceleration;
		public float SprintAcceleration;
		public float BrakeDeceleration;
		public float FallingMoveDeceleration;
		public float Gravity;
		private readonly Dictionary<PlayerActions, AbstractPlayerAction> playerActions = new Dictionary<PlayerActions, AbstractPlayerAction>();

		public PlayerAnimatorController AnimatorController { get; private set; }
		public PlayerAnimationDefines AnimDefines { get { return AnimatorController.AnimationDefines; } }
		public PlayerAnimationDefines.ParametersHashes AnimParameters { get { return AnimDefines.Parameters; } }
		public PlayerAnimationDefines.NodeHashes AnimNodes { get { return AnimDefines.Nodes; } }
		public float SpeedX { get; set; }
		public float SpeedY { get { return CharacterController.velocity.y; } }
		public float NormalisedSpeed { get; private set; }
		public float DirectionX { get; set; }
		public float InputDirectionX { get; private set; }
		public bool IsFloating { get; private set; }
		public int FootstepIndex { get; private set; }
		public float FootstepFraction { get; private set; }
		public bool StopForEdge { get; private set; }
		public bool JumpAtEdge { get; private set; }
		public float DistanceToEdge { get; private set; }
		public Tile NextTile { get; private set; }
		public bool IsGravityIgnored { get; set; }
		public bool IsCollisionIgnored { get; set; }
		public bool IsZAxisIgnored { get; set; }
		public Directions LastDirection { get; set; }

		public Directions CurrentDirection {
			get { return DirectionX > 0 ? Directions.Right : Directions.Left; }
		}

		protected PositionTweener PositionTweenerAbsolute { get; private set; }
		protected PositionTweener PositionTweenerAdditive { get; private set; }
		protected RotationTweener RotationTweenerAbsolute { get; private set; }

		protected override void Initialise() {
			base.Initialise();

			GameObject avatar = PlayModuleAccessor.Get.CreatePlayerAvatar();
			avatar.transform.SetParent(this.gameObject.transform);
			avatar.transform.localPosition = Vector3.zero;

			AnimatorController = avatar.GetComponent<PlayerAnimatorController>();
			CharacterController = GetComponent<CharacterController>();
			Animator = avatar.GetComponent<Animator>();
			PlayerAudio = avatar.GetComponent<PlayerAudio>();

			// movement tweeners
			PositionTweenerAbsolute = new PositionTweener();
			PositionTweenerAdditive = new PositionTweener();
			RotationTweenerAbsolute = new RotationTweener();

			// setup animations
			AnimatorController.OnAnimEvent += HandleAnimationEvent;

			// physical objects
			BottomSensor = transform.FindChild("BottomSensor").gameObject.GetComponent<DynamicSensor>();
			BottomSensor.SensorID = BOTTOM_SENSOR_ID;
			BottomSensor.OnTriggerEnterEvent += UpdateFloating;
			BottomSensor.OnTriggerExitEvent += UpdateFloating;

			// particles
			FootstepParticle = transform.FindChild("FootstepParticle").GetComponent<ParticleSystem>();
			ImpactLandingParticle = transform.FindChild("ImpactLandingParticle").GetComponent<ParticleSystem>();
			DeathParticle = transform.FindChild("DeathParticle").GetComponent<ParticleSystem>();

			// camera
			CameraFocusPoint = transform.FindChild("CameraFocusPoint").gameObject;

			// initialisation
			ControlsEnabled = true;
			IsGravityIgnored = false;
			IsCollisionIgnored = false;
			IsZAxisIgnored = true;

			DirectionX = 1.0f;
			InputDirectionX = 1.0f;

			SetupPlayerActions();
			QueueNewAction(PlayerActions.Idle);
		}

		// get all concrete implementations of AbstractPlayerAction and instantiate them
		private void SetupPlayerActions() {
			// Every subclass with a constructor taking a PlayerController is registered. Two
			// classes that report the same PlayerAction make Add throw.
			Type[] actionTypes = Assembly.GetExecutingAssembly().GetTypes()
				.Where(t => t.IsSubclassOf(typeof(AbstractPlayerAction))).ToArray();
			Type[] constructorParams = new Type[] { typeof(PlayerController) };
			object[] constructorValues = new object[] { this };

			// instantiate and initialise each action script
			foreach(Type type in actionTypes) {
				ConstructorInfo constructor = type.GetConstructor(constructorParams);
				if(constructor != null) {
					// create the action
					AbstractPlayerAction action = (AbstractPlayerAction) constructor.Invoke(constructorValues);
					action.Initialise();

					playerActions.Add(action.PlayerAction, action);
				}
			}
		}

		public void QueueNewAction(PlayerActions action, PlayerActionArgs args = null) {
			// Re-queueing the running action is ignored so it is not restarted every frame, and
			// the input direction is left unchanged.
			if(currentAction != null && currentAction.PlayerAction == action) {
				return;
			}

			// Turn sets the input direction opposite to the current facing, because DirectionX
			// itself only changes once the turn action runs.
			if(action == PlayerActions.MoveLeft ||
				(action == PlayerActions.Turn && DirectionX > 0)) {
				InputDirectionX = -1;
			}
			else if(action == PlayerActions.MoveRight ||
				(action == PlayerActions.Turn && DirectionX < 0)) {
				InputDirectionX = 1;
			}
			else if(action == PlayerActions.Idle) {
				InputDirectionX = 0;
			}

			AbstractPlayerAction actionTarget;
			// An action with no registered instance is silently dropped and leaves any earlier
			// queued action in place.
			if(playerActions.TryGetValue(action, out actionTarget)) {
				nextAction = actionTarget;
				nextActionArgs = args;
			}
		}

		public void ForceOverrideAction(PlayerActions action, PlayerActionArgs args = null) {
			AbstractPlayerAction actionTarget;
			if(playerActions.TryGetValue(action, out actionTarget)) {
				// Unlike the queue, this bypasses the Overridable rule and starts the action
				// immediately, even if it is the action already running.
				if(currentAction != null && currentAction.Active) {
					currentAction.Stop();
				}

				currentAction = actionTarget;
				currentAction.Start(args);
			}
		}

		public void BeginAbsolutePositionTween(Vector3 from, Vector3 to, float duration, Action callback = null, Func<float, float> easingFunction = null) {
			PositionTweenerAbsolute.Begin(from, to, duration, callback, easingFunction);
		}

		public void BeginAdditivePositionTween(Vector3 offset, float duration, Action callback = null, Func<float, float> easingFunction = null) {
			PositionTweenerAdditive.Begin(Vector3.zero, offset, duration, callback, easingFunction);
		}

		public void BeginAbsoluteRotationTween(Quaternion from, Quaternion to, float duration, Action callback = null, Func<float, float> easingFunction = null) {
			RotationTweenerAbsolute.Begin(from, to, duration, callback, easingFunction);
		}

		public void CancelTweens() {
			PositionTweenerAbsolute.Cancel();
			RotationTweenerAbsolute.Cancel();
			PositionTweenerAdditive.Cancel();
		}

		private void HandleAnimationEvent(string evt) {
			currentAction.HandleAnimationEvent(evt);
			PlayerAudio.HandleAnimationEvent(evt);
		}

		protected override void OnStart() {
			base.OnStart();
			UserInput = BPMManager.Instance.UserInput;
			tilemap = BPMManager.Instance.Tilemap;
			tilemap.Init(global::Assets.Scripts.Game.States.PlayModule.Tilemap.Grid.GetLayer(transform.position.z));

			// create planners
			AutoMovePlanner = new AutoMovePlanner(this);

			// fix the very first floortile to be fixed
			Tile firstTile = tilemap.GetTile(new global::Assets.Scripts.Game.States.PlayModule.Tilemap.Grid(transform.position));
			// The starting floor tile always gets a Checkpoint unless it already has one, so there
			// is somewhere to respawn before any checkpoint is reached.
			if(firstTile == null) {
			} else if(firstTile.gameObject.GetComponent<Checkpoint>() != null) {
			} else {
				firstTile.gameObject.AddComponent<Checkpoint>();
			}
		}

		protected override void CharacterUpdate(float dt) {
			//real logic code in fixedupdate
		}

		protected override void CharacterFixedUpdate(float dt) {
			// perform planning updates
			CurrentGrid = new Grid(transform.position);
			Tile currentTile = tilemap.GetTile(CurrentGrid);
			if(currentTile != null && currentTile.TileType == TileData.TileTypes.Floor) {
				// update plans when switching between floor tiles
				if(CurrentFloorTile != currentTile) {
					CurrentFloorTile = currentTile;
					AutoMovePlanner.RebuildPlans();
				}
			}
			else {
				CurrentFloorTile = null;
			}

			// Edge data must be fresh before input is read, because CanMoveInDirection uses
			// StopForEdge and DistanceToEdge.
			UpdateDistanceToEdge();

			// update player input
			if(ControlsEnabled) {
				UpdateInput(dt);
			}
			else {
				QueueNewAction(PlayerActions.Idle);
			}

			// Actions update before locomotion and movement so a newly started action's
			// acceleration and tweens apply in this same step.
			UpdateActions(dt);
			UpdateLocomotion(dt);
			MoveCharacter(dt);
			IdleTime += dt;
		}

		// update the player action state machine
		private void UpdateActions(float dt) {
			// idle if no action queued
			if(currentAction != null && !currentAction.Active && nextAction == null) {
				QueueNewAction(PlayerActions.Idle);
			}

			// evaluate next action based on transition rules
			if(nextAction != null) {
				// A queued action replaces the current one only if the current one allows being
				// overridden or has already finished; otherwise it waits in the queue.
				bool nextActionAllowed = currentAction == null ||
					currentAction.Overridable || !currentAction.Active;

				if(nextActionAllowed) {
					if(currentAction != null && currentAction.Active) {
						currentAction.Stop();
					}

					currentAction = nextAction;
					currentAction.Start(nextActionArgs);

					nextAction = null;
					nextActionArgs = null;
				}
			}

			// update action
			currentAction.Update(dt);
		}

		public void Respawn() {
			if(LastCheckpoint != null) {
				AdjustFacingDirection(LastCheckpoint.Direction);
				transform.position = LastCheckpoint.RespawnPoint;
				// A zero Move makes the CharacterController pick up the teleported position and
				// refresh its collision state.
				CharacterController.Move(Vector3.zero);
				LastCheckpoint.RestoreCamera();
				AutoMovePlanner.ClearCurrentStep();
				AutoMovePlanner.RebuildPlans();
			}
			else {
				// Without a checkpoint, the last landing tile the planner recorded is used, and
				// facing is left as it is.
				transform.position = AutoMovePlanner.LastLandingTilePosition;
				AutoMovePlanner.ClearCurrentStep();
				AutoMovePlanner.RebuildPlans();
			}
		}

		public void FaceToPosition(Vector3 target) {
			Animator.transform.LookAt(target, Vector3.up);
			Vector3 currentEulers = Animator.transform.localEulerAngles;
			// Only rotation around Y is kept so the avatar stays upright when the target is higher
			// or lower.
			currentEulers.x = currentEulers.z = 0;
			Animator.transform.localEulerAngles = currentEulers;
		}

		private void Jump() {
			// A jump is refused in mid-air, and in that case the jump request stays pending.
			if(IsFloating) {
				return;
			}

			QueueNewAction(PlayerActions.JumpSmall);
			UserInput.ClearJumpRequest();
		}

		public void Dead() {
			ForceOverrideAction(PlayerActions.Dead, new PlayerActionDeadArgs());
		}

		public void WatchingCutscene() {
			if(currentAction != null) {
				currentAction.Stop();
			}
			ControlsEnabled = false;
		}

		public void LeavingCutscene() {
			ControlsEnabled = true;
		}

		public void TentJump(BouncyTent tent) {
			QueueNewAction(PlayerActions.BounceJump, new PlayerActionBounceJumpArgs(tent));
		}

		public void ZiplineSwing(Zipline zipline) {
			QueueNewAction(PlayerActions.Zipline, new PlayerActionZiplineArgs(zipline));
		}

		public void ClimbLadder(Ladder ladder) {
			QueueNewAction(PlayerActions.LadderClimb, new PlayerActionLadderClimbArgs(ladder));
		}

		public void OperateWinch(SmashyRock rock) {
			QueueNewAction(PlayerActions.OperateWinch, new PlayerActionOperateWinchArgs(rock));
		}

		public void StopOperatingWinch() {
			// The winch action is stopped through its animation-event handler rather than by Stop,
			// so the action finishes on its own.
			if(currentAction.PlayerAction == PlayerActions.OperateWinch) {
				currentAction.HandleAnimationEvent("StopOperatingWinch");
			}
		}

		public void Interact(InteractableObject obj) {
			PlayerActions playerAction = obj.playerAction;
			switch(playerAction) {
				case PlayerActions.HandOut:
					QueueNewAction(PlayerActions.HandOut, new PlayerActionHandOutArgs(obj));
				break;
			}
		}

		// the player's edge distance information is used to auto-perform actions
		// we aren't using a collider so the calculations are simple and fast
		private void UpdateDistanceToEdge() {
			// MaxValue means no edge is near, so when no edge was found CanMoveInDirection always
			// has enough distance.
			DistanceToEdge = Single.MaxValue;

			// DirectionX is truncated to an int, so it must be exactly 1 or -1 for the
			// neighbouring cell to be found. Here Row is offset by the direction and Column lower
			// by one means the tile below.
			int column = (int) DirectionX;
			Grid grid = new Grid(CurrentGrid.Row+column, CurrentGrid.Column, CurrentGrid.Layer);
			NextTile = tilemap.GetTile(grid);

			// check empty tile in current direction
			bool nextIsEmpty = (NextTile == null || NextTile.TileType == TileData.TileTypes.Empty);
			bool nextIsBlock = (NextTile != null && NextTile.TileType == TileData.TileTypes.Block);

			StopForEdge = nextIsBlock;
			bool nextIsEdge = (nextIsEmpty || nextIsBlock);

			// if empty, check for gap, if gap, set jump dist from current edge
			if(!nextIsEdge) { // no edge found
				return;
			}

			// check empty tile in the direction + 1 in z
			grid = new Grid(CurrentGrid.Row+column, CurrentGrid.Column-1, CurrentGrid.Layer);
			NextTile = tilemap.GetTile(grid);

			// if tile underneath next column is empty, we have a jump opportunity
			JumpAtEdge = NextTile != null && NextTile.TileType == TileData.TileTypes.Floor;

			if(CurrentFloorTile != null) {
				// fetch the edge waypoint closest to the current player facing direction (which is the row+column)
				WayPoint targetEdgeWaypoint = CurrentFloorTile.GetWayPointsByType(column > 0 ?
					WayPoint.WayPointTypes.EdgeRight : WayPoint.WayPointTypes.EdgeLeft)[0];

				// calculate directional distance
				float toEdge = targetEdgeWaypoint.transform.position.x - transform.position.x;
				DistanceToEdge = Mathf.Abs(toEdge);
			}
		}

		// uses the next tile info to determining if the player can continue, or stop instead at an edge
		private bool CanMoveInDirection(float direction) {
			// only stop if moving towards the edge
			if(direction * DirectionX <= 0 || !StopForEdge) {
				return true;
			}

			// acceptable stopping distance is distance to the edge minus the distance travelled in the stop anim
			float brakingTime = SpeedX / Mathf.Abs(BrakeDeceleration);
			float brakingDist = Mathf.Min(brakingTime * SpeedX * 0.5f, 10);
			float acceptable = DistanceToEdge - AnimDefines.EDGE_STOP_BUFFER - brakingDist;

			// only allow movement if above acceptable stopping distance
			float speedToEdgeDist = MathUtils.Interpclamp(0, 0.8f, SpeedX, AnimDefines.SPRINT_SPEED, 0);
			return (acceptable > speedToEdgeDist);
		}

		private void UpdateFloating( Collider targetCollider)
		{
			// The player is treated as floating when the bottom sensor touches no solid object
			// tagged "Collider"; both enter and exit recompute this from the whole contact list.
			IsFloating = !BottomSensor.ContactList.Any(
				collider => !collider.isTrigger && collider.gameObject.tag == "Collider");

			Animator.SetBool(AnimParameters.IsFloating, IsFloating);
		}

		// update player actions based on input commands
		private void UpdateInput(float dt) {
			// convenient input aliases
			bool moveLeft = UserInput.GetUserRequest(AutoMovePlanner.AutoMoves.AutoLeft);
			bool moveRight = UserInput.GetUserRequest(AutoMovePlanner.AutoMoves.AutoRight);
			bool jump = UserInput.GetUserRequest(AutoMovePlanner.AutoMoves.AutoJump);

			if(moveLeft || moveRight || jump) {
				IdleTime = 0.0f;
			}

			// if falling and roll is pressed, do roll
			if(UserInput.GetUserRequest(AutoMovePlanner.AutoMoves.LandingRoll)) {
				PlayerActionFalling fallAction = currentAction as PlayerActionFalling;
				if(fallAction != null) {
					fallAction.HandleLandingRollRequest();
					UserInput.ClearJumpRequest();
				}
			}

			// check auto button input
			if(UserInput.GetUserRequest(AutoMovePlanner.AutoMoves.PerformAction)) {
				// The perform-action request takes priority over a jump in the same step.
				AutoMovePlanner.PerformAction(UserInput.GetPerformActionPosition());
				UserInput.ClearPerformActionRequest();
			}
			else if(jump) {
				AbstractPlayerActionClimb climbAction = currentAction as AbstractPlayerActionClimb;
				if(climbAction != null) {
					climbAction.HandleClimbUpRequest();
					UserInput.ClearJumpRequest();
				}
				// if moving in the jump direction try and auto-jump towards a ledge or gap
				else if(moveLeft || moveRight) {
					bool matchingDirection = (moveLeft ? DirectionX < 0 : DirectionX > 0);
					if(matchingDirection) {
						// if auto-jumping match to a ledge, jump towards the location
						// specified by the auto-planner
						bool jumpMatchSuccess = (moveLeft ? AutoMovePlanner.DoLeftSidePlan() :
							AutoMovePlanner.DoRightSidePlan());

						// if auto-jump request failed, simply allow a standard jump
						if(!jumpMatchSuccess) {
							Jump();
						}
					}
					else {
						Jump();
					}
				}
				// if you are on an unwalkable tile on a column facing edge, jump down
				else if(CurrentFloorTile != null && CurrentFloorTile.SpecialAction != null) {
					CurrentFloorTile.SpecialAction.TryRun();
					UserInput.ClearJumpRequest();
				}
				// if auto-stopping match to a ledge, stop at the location
				// specified by the auto-planner
				else if(!AutoMovePlanner.DoSteadyPlan(DirectionX > 0)) {
					Jump();
				}
			}
			else {
				// if not moving in a direction that matches input, turn around
				if(moveLeft || moveRight) {
					bool changeDirection = !(moveLeft ? DirectionX < 0 : DirectionX > 0);

					// While a Turn is already running, input toward the new direction goes on to
					// move instead of queueing another turn.
					if(changeDirection && !TestAction(currentAction, PlayerActions.Turn)) {
						QueueNewAction(PlayerActions.Turn);
					}
					else {
						PlayerActions actionToMove = moveLeft ? PlayerActions.MoveLeft : PlayerActions.MoveRight;

						// if we can move in the requested direction, switch to moving animation
						if(CanMoveInDirection(DirectionX)) {
							QueueNewAction(actionToMove);
						}
						// if we can't, and were just moving, switch to idling animation
						else if(TestAction(currentAction, PlayerActions.MoveLeft) ||
							TestAction(currentAction, PlayerActions.MoveRight)) {
							QueueNewAction(PlayerActions.Idle);
						}
					}
				}
				else {
					QueueNewAction(PlayerActions.Idle);
				}
			}

			// check player in falling state
			if(IsFloating && !IsGravityIgnored) {
				QueueNewAction(PlayerActions.Falling);
			}

			// if floor tile has an upcoming plan then force queue the correct
			// block actions until the plan is done
			if(CurrentFloorTile != null && AutoMovePlanner.CurrentStep != null &&
				AutoMovePlanner.CurrentStep.Action != currentAction.PlayerAction) {
				Vector3 toStepGoal = AutoMovePlanner.CurrentStep.Goal.transform.position - transform.position;
				if(toStepGoal.x * DirectionX > 0) {
					QueueNewAction(AutoMovePlanner.CurrentStep.Action);
				}
			}
		}

		private void MoveCharacter(float dt) {
			// CharacterController.velocity is what the controller actually moved last step, so
			// gravity accumulates across frames from this starting value.
			Vector3 calculatedVelocity = CharacterController.velocity;

			// update rotation tweens
			if(RotationTweenerAbsolute.Active) {
				RotationTweenerAbsolute.Update(dt);
				AnimatorController.transform.rotation = RotationTweenerAbsolute.Rotation;
			}

			// basic position tween override
			if(PositionTweenerAbsolute.Active) {
				PositionTweenerAbsolute.Update(dt);

				Vector3 targetMove = PositionTweenerAbsolute.Position;
				if(!IsGravityIgnored && !IsCollisionIgnored) {
					// recalculate y as we have to offset by velocity to conform to the field
					targetMove.y = transform.position.y + (calculatedVelocity.y - Gravity * dt) * dt;
				}

				if(IsCollisionIgnored) {
					transform.position = PositionTweenerAbsolute.Position;
				}
				else {
					CharacterController.Move(targetMove - transform.position);
				}
			}
			// root motion based movement updates
			else {
				// X axis movement
				if(AnimatorController.IgnoreRootAnimationPositions) {
					// apply friction to get x velocity to 0 when ignoring root positions
					float frictionDelta = FallingMoveDeceleration * dt;
					if(Mathf.Abs(calculatedVelocity.x) > 0.2f) {
						// Friction is taken off the speed in the direction of travel, reducing it
						// toward zero; the snap below 0.2 finishes the stop.
						calculatedVelocity.x -= calculatedVelocity.x > 0 ? frictionDelta : -frictionDelta;
					}
					else {
						calculatedVelocity.x = 0;
					}
				}
				else {
					// update position based on animation speed
					calculatedVelocity.x = AnimatorController.LastFrameDeltaPosition.x / dt;
					calculatedVelocity.z = IsZAxisIgnored ? 0 : AnimatorController.LastFrameDeltaPosition.z / dt;
				}

				// Y axis overrides
				if(IsGravityIgnored) {
					calculatedVelocity.y = AnimatorController.LastFrameDeltaPosition.y / dt;
				}
				// if not ignoring gravity
				if(!IsGravityIgnored && !IsCollisionIgnored) {
					float xAbs = Mathf.Abs(calculatedVelocity.x);
					float yAbs = Mathf.Abs(calculatedVelocity.y);
					if(xAbs > 0.1f && yAbs > 0.1f && xAbs > yAbs) {
						// When horizontal speed dominates a non-trivial vertical speed, x is
						// reduced to sqrt(x*x - y*y). With x = 5 and y = 3 the result is 4, so
						// moving along a slope does not add speed on top of the vertical
						// component.
						float c = Mathf.Sqrt((calculatedVelocity.x * calculatedVelocity.x) - (calculatedVelocity.y * calculatedVelocity.y));
						calculatedVelocity.x = calculatedVelocity.x < 0 ? -c : c;
					}

					// apply gravity
					calculatedVelocity.y -= Gravity * dt;
				}

				if(PositionTweenerAdditive.Active) {
					// The additive tween reports an absolute offset from zero, so only the change
					// between before and after this Update is added, converted into velocity by
					// dividing by dt.
					Vector3 tweeningPosition = PositionTweenerAdditive.Position;
					PositionTweenerAdditive.Update(dt);
					Vector3 newPosition = PositionTweenerAdditive.Position;

					Vector3 tweenMove = newPosition - tweeningPosition;
					calculatedVelocity += tweenMove / dt;
				}

				if(IsCollisionIgnored) {
					transform.position += calculatedVelocity*dt;
				}
				else {
					CharacterController.Move(calculatedVelocity*dt);
				}
			}
		}

		public void AdjustFacingDirection(Directions targetDirection) {
			// if target direction is default, face the way the player was last facing
			if(targetDirection == Directions.Default) {
				targetDirection = LastDirection;
			}

			// Left is a 270 degree yaw and right is 90; DirectionX is taken from that angle, so
			// Default with no LastDirection set faces right.
			float yAngle = (targetDirection == Directions.Left) ? 270 : 90;
			Animator.transform.localRotation = Quaternion.Euler(0f, yAngle, 0f);
			DirectionX = yAngle<180 ? 1 : -1;
		}

		private bool TestAction(AbstractPlayerAction action, PlayerActions type) {
			return action != null && action.PlayerAction == type;
		}

		private void UpdateMovement(float dt) {
			float acceleration;
			currentAction.HandleMovementUpdate(InputDirectionX, out acceleration);
			SpeedX += acceleration * dt;
			// SpeedX holds a magnitude only, never negative; direction comes from DirectionX.
			SpeedX = Mathf.Clamp(SpeedX, 0, MoveMaxSpeed);
		}

		private void UpdateLocomotion(float dt) {
			UpdateMovement(dt);

			// footsteps
			UpdateFootsteps(dt);

			// update remaining animator parameters
			NormalisedSpeed = Mathf.Lerp(0.0f, 1.0f, SpeedX/AnimDefines.SPRINT_SPEED);
			Animator.SetFloat(AnimParameters.SpeedX, SpeedX);
			Animator.SetFloat(AnimParameters.NormalisedSpeed, NormalisedSpeed);
			Animator.SetFloat(AnimParameters.DirectionX, DirectionX);

			// update foot fractions
			Animator.SetBool(AnimParameters.OnLeftFoot, FootstepIndex == 0);
			Animator.SetBool(AnimParameters.OnRightFoot, FootstepIndex == 1);
			Animator.SetFloat(AnimParameters.FootstepFraction, FootstepFraction);
		}

		// update the user animator parameters which provide foot step fractions
		// which are used to sync the idle and sprint anims
		private void UpdateFootsteps(float dt) {
			// only track footstep fractions when its needed on the locomotion animation
			if(AnimatorController.TestAnim(AnimNodes.Locomotion)) {
				// update the step fractions and footstep flag
				float normTime = Animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
				// Only the fractional part of a looping state's normalized time is kept, so 2.3
				// becomes 0.3.
				normTime -= Mathf.FloorToInt(normTime);

				// Between 0.24 and 0.74 of the cycle the left foot is down; FootstepFraction runs
				// 0 to 1 through MIN, MID and MAX, for example 0.49 gives the midpoint value.
				if(normTime >= L_FOOTSTEP_MIN && normTime <= L_FOOTSTEP_MAX) {
					FootstepIndex = 0;
					FootstepFraction = MathUtils.Interpclamp(0, 1, 0, normTime, L_FOOTSTEP_MIN, L_FOOTSTEP_MID, L_FOOTSTEP_MAX);
				}
				else {
					// shift negative times to lower than -1 to work with the interp function
					FootstepIndex = 1;
					// Before 0.24 the right foot is down, and the fraction maps times from about
					// -0.01 up to MIN into -1 to 0.
					if(normTime < L_FOOTSTEP_MIN) {
						FootstepFraction = MathUtils.Interpclamp(-1, 0, normTime, -0.00999999f, L_FOOTSTEP_MIN);
					}
					else {
						// After 0.74 the right foot continues, and times up to 1.24 would wrap
						// past the loop point into the start of the next cycle's right-foot phase.
						FootstepFraction = MathUtils.Interpclamp(0, -1, 0, normTime, L_FOOTSTEP_MAX, 0.99f, 1.24f);
					}
				}
			}
		}

		private const float L_FOOTSTEP_MID = 0.49f;
		private const float L_FOOTSTEP_MIN = 0.24f;
		private const float L_FOOTSTEP_MAX = 0.74f;
	}
}

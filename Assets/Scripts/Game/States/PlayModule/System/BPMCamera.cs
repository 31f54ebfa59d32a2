/*
 * Moves a camera object so it follows a target at a set distance, height and yaw and faces another
 * target, while its own Camera component stays disabled. Area cameras subscribe to a StaticSensor
 * under their parent and hand themselves to the main camera as the player enters or leaves.
 */
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using Assets.Scripts.Game.States.PlayModule.InteractiveObject;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.System
{
	[RequireComponent(typeof(Camera))]
	public class BPMCamera : MonoBehaviour
	{
		public bool LookAtEnabled;
		public bool FollowEnabled;
		public GameObject LookAtTarget;
		public GameObject FollowTarget;
		public bool IsAreaCamera;
		public float FusionDuration;
		public bool PanWithPlayerDirection;
		public float PanAngle;
		public float PanDampling;
		public float HeightOffset;
		public float FollowDistance;

        private BPMMainCamera mainCamera;
		PlayerController player;

		StaticSensor sensor;

		void Awake()
		{
			if( this.IsAreaCamera )
			{
				// Without a sensor, the player never switches to this camera.
				this.sensor = this.transform.parent.GetComponentInChildren<StaticSensor>();
				if( this.sensor != null)
				{
					this.sensor.OnPlayerEnterEvent += OnPlayerEnter;
					this.sensor.OnPlayerExitEvent += OnPlayerExit;
				}
			}
		}
		
		private void Start()
		{
			player = BPMManager.Instance.Player;
            this.mainCamera = BPMManager.Instance.CameraManager.MainCamera;
			this.camera.enabled = false;
			this.enabled = ( this.mainCamera.CurrentCamera == this );
		}

		private void OnPlayerEnter()
		{
			this.enabled = true;
			this.mainCamera.EnterCameraArea(this);
		}

		private void OnPlayerExit()
		{
			this.mainCamera.ExitCameraArea(this);
			this.enabled = (this.mainCamera.CurrentCamera == this);
		}
		
		private void FixedUpdate()
		{
			if (!this.enabled)
				return;

			if (this.FollowEnabled)
			{
				Vector3 followPos = this.FollowTarget.transform.position;

				// LerpAngle moves the current yaw toward the target by a fraction of PanDampling
				// times delta time, taking the shorter way round.
				float pan = Mathf.LerpAngle(this.transform.eulerAngles.y, this.PanWithPlayerDirection ? 
					this.player.DirectionX * this.PanAngle : 
					this.PanAngle, 
					this.PanDampling * Time.deltaTime);
				Vector3 pos = followPos;
				
				// With yaw 0 and FollowDistance 5 the offset is (0, 0, -5); at yaw 90 it is (-5,
				// 0, 0). The height is then overwritten on the next line.
				pos += Quaternion.Euler(0, pan, 0) * Vector3.back * this.FollowDistance;
				pos.y = followPos.y + this.HeightOffset;
				
				this.transform.position = pos;
			}

			if (this.LookAtEnabled)
			{
				this.transform.LookAt(this.LookAtTarget.transform);
			}
		}
	}
}

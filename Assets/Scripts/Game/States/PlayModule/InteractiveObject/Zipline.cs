/*
 * Joins this zipline to TargetZipline with a rope drawn as two line segments that meet at one
 * shared point. Awake and Start locate the pole, grip and loose points and line them up on the
 * pole-to-pole line. Start also spawns the two rope renderers. While a player is attached through
 * PlayerAttached, FixedUpdate moves the meeting point toward the player's left hand. After
 * PlayerDetatched it eases the point back onto the straight line.
 */
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using Assets.Scripts.Game.States.PlayModule.Tilemap.SpecialAction;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.InteractiveObject
{
    public class Zipline : MonoBehaviour
    {
        private const string ROPE_PREFAB_PATH = "BPM/GameObjects/ZiplinePrefab_rope";

        public Zipline TargetZipline;

        public Vector3 ConnectionPoint { get; private set; }
        public Transform GripPoint { get; private set; }
        public Transform LoosePoint { get; private set; }
        public ZiplineSwingTSA ZiplineSwingTSA { get; set; }

        private LineRenderer ropeLineRendererA;
        private LineRenderer ropeLineRendererB;

        /// <summary>
        /// Set and cleared only through PlayerAttached and PlayerDetatched. Its Unity null check
        /// decides whether FixedUpdate follows a live hand.
        /// </summary>
        private PlayerController attachedPlayer;
        private Vector3 lastHandPosition;
        /// <summary>
        /// Runs from 0 (the point sits on the straight rope) to 1 (the point sits at the hand).
        /// </summary>
        private float attachmentLerpValue;

        private void Awake()
        {
            // Running Init in Awake makes the points readable by other objects before any Start
            // calls CalibratePoints.
            Init();
        }

        private void Start()
        {
            CalibratePoints();
            GenerateRope();
        }

        public void Init()
        {
            // Expects children named Model/Pole, GripPoint and LoosePoint. ConnectionPoint is a
            // copy of the pole's position at call time.
            var modelTransform = transform.FindChild("Model");
            var poleTransform = modelTransform.FindChild("Pole");
            ConnectionPoint = poleTransform.position;
            GripPoint = transform.FindChild("GripPoint");
            LoosePoint = transform.FindChild("LoosePoint");
        }

        public bool CalibratePoints()
        {
            if (TargetZipline == null)
                return false;

            // Init runs again on both ends so the target's points are current whatever order Awake
            // ran in.
            Init();
            TargetZipline.Init();

            var zipToZipDist = Vector3.Distance(ConnectionPoint, TargetZipline.ConnectionPoint);

            var gripPointDist = Vector3.Distance(ConnectionPoint, GripPoint.position);
            var targetZipDist = Vector3.Distance(TargetZipline.ConnectionPoint, TargetZipline.LoosePoint.position);

            // Each point keeps its distance from its own pole but is moved onto the line between
            // the poles. For example, with poles 10 apart and the grip 2 from this pole, the grip
            // ends up 2 units along the line toward the target pole.
            GripPoint.position = ConnectionPoint + (TargetZipline.ConnectionPoint - ConnectionPoint) * (gripPointDist / zipToZipDist);
            TargetZipline.LoosePoint.position = TargetZipline.ConnectionPoint + (ConnectionPoint - TargetZipline.ConnectionPoint) * (targetZipDist / zipToZipDist);

            return true;
        }

        private void GenerateRope()
        {
            if (TargetZipline == null)
                return;

            // rope A
            var ropeObjectA = Instantiate(Resources.Load(ROPE_PREFAB_PATH)) as GameObject;
            // Both rope objects sit under this zipline's parent, right after it in the hierarchy.
            ropeObjectA.name = name + "_rope_a";
            ropeObjectA.transform.position = ConnectionPoint;
            ropeObjectA.transform.parent = transform.parent;
            ropeObjectA.transform.SetSiblingIndex(transform.GetSiblingIndex() + 1);
            ropeLineRendererA = ropeObjectA.GetComponent<LineRenderer>();
            ropeLineRendererA.SetVertexCount(2);
            // For both ropes, vertex 1 is the free end that FixedUpdate moves. A runs from this
            // pole and B from the target pole, so together they form two segments meeting at one
            // point.
            ropeLineRendererA.SetPosition(0, ConnectionPoint);
            ropeLineRendererA.SetPosition(1, TargetZipline.ConnectionPoint);
            // Each rope gets its own material copy so its tiling can change on its own. A scale of
            // 5.5 per unit means a 4-unit rope repeats the texture 22 times.
            var mat = new Material(ropeLineRendererA.material);
            var dist = Vector3.Distance(ConnectionPoint, TargetZipline.ConnectionPoint);
            mat.mainTextureScale = new Vector2(dist * 5.5f, 1f);
            ropeLineRendererA.material = mat;

            // rope B
            var ropeObjectB = Instantiate(Resources.Load(ROPE_PREFAB_PATH)) as GameObject;
            ropeObjectB.name = name + "_rope_b";
            ropeObjectB.transform.position = TargetZipline.ConnectionPoint;
            ropeObjectB.transform.parent = transform.parent;
            ropeObjectB.transform.SetSiblingIndex(transform.GetSiblingIndex() + 1);
            ropeLineRendererB = ropeObjectB.GetComponent<LineRenderer>();
            ropeLineRendererB.SetVertexCount(2);
            ropeLineRendererB.SetPosition(1, ConnectionPoint);
            ropeLineRendererB.SetPosition(0, TargetZipline.ConnectionPoint);
            var matB = new Material(ropeLineRendererB.material);
            var distB = Vector3.Distance(ConnectionPoint, TargetZipline.ConnectionPoint);
            matB.mainTextureScale = new Vector2(distB * 5.5f, 1f);
            ropeLineRendererB.material = matB;
        }

        public void PlayerAttached(PlayerController player)
        {
            attachedPlayer = player;
        }

        public void PlayerDetatched()
        {
            attachedPlayer = null;
        }

        private void FixedUpdate()
        {
            if (attachedPlayer || attachmentLerpValue > 0)
            {
                // 10 × fixedDeltaTime per step makes the blend in or out take about 0.1 s.
                var lerpDelta = 10f * Time.fixedDeltaTime;
                // After detaching, the last hand position seen is reused while the blend runs back
                // to 0.
                var handPosition = lastHandPosition;
                if (attachedPlayer)
                {
                    attachmentLerpValue = Mathf.Min(attachmentLerpValue + lerpDelta, 1.0f);
                    handPosition = attachedPlayer.Animator.GetBoneTransform(HumanBodyBones.LeftHand).position;
                    lastHandPosition = handPosition;
                }
                else
                {
                    attachmentLerpValue = Mathf.Max(attachmentLerpValue - lerpDelta, 0f);
                }
                
                var connectToHand = handPosition - ConnectionPoint;
                var connectToRope = TargetZipline.ConnectionPoint - ConnectionPoint;
                
                var distance = connectToRope.magnitude;
                // After normalising, the dot product is the hand's distance along the rope from
                // this pole.
                connectToRope /= distance;

                var dot = Vector3.Dot(connectToHand, connectToRope);

                // The rope is bent only while the hand projects between the two poles. Otherwise
                // the ropes keep their last shape.
                if (dot > 0f && dot < distance)
                {
                    var attachPos = ConnectionPoint + connectToRope * dot;
                    var lerpedAttachPos = Vector3.Lerp(attachPos, handPosition, attachmentLerpValue);

                    ropeLineRendererA.SetPosition(1, lerpedAttachPos);
                    ropeLineRendererB.SetPosition(1, lerpedAttachPos);

                    ropeLineRendererA.material.mainTextureScale = new Vector2(dot * 5.5f, 1);
                    // The tiling is split to match each segment's length. With distance 10 and dot
                    // 3, A gets 16.5 and B gets 38.5.
                    ropeLineRendererB.material.mainTextureScale = new Vector2((distance - dot) * 5.5f, 1);
                }
            }
        }
    }
}

/*
 * Simulates a rope as a chain of rigid bodies between RopeStart and RopeEnd and draws it with a
 * LineRenderer. Awake builds the nodes and joints, and Start creates the line from a Resources
 * prefab and sizes its texture. FixedUpdate copies the start, node and end positions into the line
 * and scrolls the texture to fake the rope rolling. ShakeIt pushes every node with a random
 * impulse, and BreakIt frees the start point so the rope falls.
 */
using Assets.Scripts.Game.States.PlayModule.Tools;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.InteractiveObject
{
    public class SimpleRopeSimulator : MonoBehaviour
    {
        private const string ROPE_PREFAB_PATH = "BPM/GameObjects/ZiplinePrefab_rope";

        public GameObject RopeStart;
        public GameObject RopeEnd;
        public int NumberOfNodes = 5;
        public float NodeMass = 1.00f;
        public float NodeDrag = 0.20f;
        public float NodeAngularDrag = 0.10f;

        public float RopeLength
        {
            get;
            private set;
        }

        private LineRenderer ropeLineRenderer;
        private GameObject[] ropeNodes;

        public enum SimpleRopeFakeRoll
        {
            RollIn,
            RollOut,
            Stop
        }
        private SimpleRopeFakeRoll rollState;
        float rollSpeed;

        void Awake()
        {
            Rigidbody startBody = RopeStart.GetComponent<Rigidbody>();

            // RopeLength is the straight-line distance measured at Awake and is not updated if the
            // ends move later.
            this.RopeLength = Vector3.Distance(this.RopeStart.transform.position, this.RopeEnd.transform.position);

            this.ropeNodes = new GameObject[NumberOfNodes];
            Rigidbody lastBody = startBody;
            Vector3 ropeDir = this.RopeEnd.transform.position - this.RopeStart.transform.position;

            for (int i = 0; i < this.NumberOfNodes; i++)
            {
                // Nodes sit at equal fractions along the line, so with 5 nodes they are placed
                // from 1/6 to 5/6 of the way. Each joint links to the previous body, starting with
                // RopeStart's rigid body.
                this.ropeNodes[i] = this.CreateRopeNode("RopeNode" + i, this.RopeStart.transform.position + ropeDir / (this.NumberOfNodes + 1) * (i + 1), lastBody, out lastBody);
                this.ropeNodes[i].transform.parent = this.transform;
            }

            var joint = RopeEnd.GetComponent<Joint>();

            // An existing joint on RopeEnd is reused, and otherwise a hinge closes the chain. With
            // zero nodes, RopeEnd links straight to RopeStart's body.
            if (joint != null)
            {
                joint.connectedBody = lastBody;
            }
            else
            {
                var hingeJoint = RopeEnd.AddComponent<HingeJoint>();
                hingeJoint.axis = Vector3.zero;
                hingeJoint.anchor = Vector3.zero;
                hingeJoint.autoConfigureConnectedAnchor = true;
                hingeJoint.connectedBody = lastBody;
            }

        }

        void Start()
        {
            GameObject ropeLine = (GameObject)GameObject.Instantiate(Resources.Load(ROPE_PREFAB_PATH));
            ropeLine.name = this.name + "_rope";
            ropeLine.transform.position = this.transform.position;
            ropeLine.transform.parent = this.transform;
            ropeLine.transform.SetSiblingIndex(this.transform.GetSiblingIndex() + 1);

            ropeLineRenderer = ropeLine.GetComponent<LineRenderer>();
            // The line has two more vertices than there are nodes: index 0 for the start and the
            // last index for the end.
            ropeLineRenderer.SetVertexCount(NumberOfNodes + 2);

            Material mat = ropeLineRenderer.material;
            // Texture tiling grows with rope length, so a 4-unit rope repeats the texture 22
            // times.
            mat.mainTextureScale = new Vector2(this.RopeLength * 5.5f, 1f);
            ropeLineRenderer.material = mat;
        }

        void FixedUpdate()
        {
            this.ropeLineRenderer.SetPosition(0, this.RopeStart.transform.position);
            for (int i = 0; i < NumberOfNodes; i++)
            {
                this.ropeLineRenderer.SetPosition(i + 1, this.ropeNodes[i].transform.position);
            }
            this.ropeLineRenderer.SetPosition(NumberOfNodes + 1, this.RopeEnd.transform.position);

            Vector2 rollOffset = ropeLineRenderer.material.mainTextureOffset;

            switch (this.rollState)
            {
                case SimpleRopeFakeRoll.RollIn:
                    rollOffset.x += this.rollSpeed * Time.fixedDeltaTime;
                    break;
                case SimpleRopeFakeRoll.RollOut:
                    rollOffset.x -= this.rollSpeed * Time.fixedDeltaTime;
                    break;
                default:
                    // Stop returns before the offset is written. The default state is RollIn with
                    // speed 0, so the texture stays still until SetFakeRollState is called.
                    return;
            }
            this.ropeLineRenderer.material.mainTextureOffset = rollOffset;
        }

        GameObject CreateRopeNode(string nodeName, Vector3 position, Rigidbody connectedRigidbody, out Rigidbody resultRigidbody)
        {
            GameObject node = new GameObject(nodeName);
            node.transform.position = position;

            resultRigidbody = node.AddComponent<Rigidbody>();
            resultRigidbody.mass = this.NodeMass;
            resultRigidbody.drag = this.NodeDrag;
            resultRigidbody.angularDrag = this.NodeAngularDrag;

            SpringJoint nodeJoint = node.AddComponent<SpringJoint>();
            nodeJoint.anchor = Vector3.zero;
            nodeJoint.autoConfigureConnectedAnchor = true;
            nodeJoint.connectedBody = connectedRigidbody;

            nodeJoint.spring = 500f;
            // Zero minimum and maximum distance with a spring of 500 keeps each node pulled back
            // to its connected anchor.
            nodeJoint.maxDistance = nodeJoint.minDistance = 0f;

            return node;
        }

        public void SetFakeRollState(SimpleRopeFakeRoll roll, float speed)
        {
            this.rollState = roll;
            this.rollSpeed = speed;
        }

        public void ShakeIt(float force)
        {
            for (int i = 0; i < this.NumberOfNodes; i++)
            {
                this.ropeNodes[i].rigidbody.AddForce(MathBPM.GenerateRandomVector3(-force, force), ForceMode.Impulse);

            }
        }

        public void BreakIt()
        {
            // Clearing the joint's connection and letting RopeStart's rigid body fall under
            // gravity detaches the start from whatever its joint held, and the shake of 10 adds
            // motion.
            Joint joint = RopeStart.GetComponent<Joint>();
            if (joint != null)
            {
                if (joint.connectedBody)
                {
                    joint.connectedBody = null;
                }
            }
            Rigidbody rigid = RopeStart.GetComponent<Rigidbody>();
            if (rigid != null)
            {
                rigid.isKinematic = false;
                rigid.useGravity = true;
            }
            ShakeIt(10f);
        }
    }
}

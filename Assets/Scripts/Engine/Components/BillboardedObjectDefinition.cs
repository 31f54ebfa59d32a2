using UnityEngine;

namespace Assets.Scripts.Engine.Components
{
    /// <summary>
    /// How an object is billboarded above another (see TransformExtensions.CreateBillboardedObject):
    /// the offset from its parent, the camera it faces, its size per unit of the camera's
    /// orthographic size, and its depth in front of the camera.
    /// </summary>
    public class BillboardedObjectDefinition
    {
        public Vector3 Offset { get; private set; }
        public Camera Camera { get; private set; }
        public float CamSizeRatio { get; private set; }
        public float DistanceFromCamera { get; private set; }

        public BillboardedObjectDefinition(Vector3 offset, Camera camera, float camSizeRatio, float distanceFromCamera)
        {
            Offset = offset;
            Camera = camera;
            CamSizeRatio = camSizeRatio;
            DistanceFromCamera = distanceFromCamera;
        }
    }
}

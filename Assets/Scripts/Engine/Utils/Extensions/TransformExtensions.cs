using Assets.Scripts.Engine.Components;
using UnityEngine;

namespace Assets.Scripts.Engine.Utils.Extensions
{
    public static class TransformExtensions
    {
        /// <summary>
        /// Destroys every child object. As with Object.Destroy, they go at the end of the frame.
        /// </summary>
        public static void DestroyChildren(this Transform transform)
        {
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Parents billboarded to transform and gives it an OrthographicBillboarder set up from
        /// the definition, so it floats at the offset facing the camera.
        /// </summary>
        public static void CreateBillboardedObject(this Transform transform, Transform billboarded, BillboardedObjectDefinition definition)
        {
            billboarded.SetParent(transform, false);

            OrthographicBillboarder billboarder = billboarded.GetComponent<OrthographicBillboarder>();
            if (billboarder == null)
            {
                billboarder = billboarded.gameObject.AddComponent<OrthographicBillboarder>();
            }
            billboarder.offset = definition.Offset;
            billboarder.TargetCamera = definition.Camera;
            billboarder.scaleToCamRatio = definition.CamSizeRatio;
            billboarder.distanceFromCamera = definition.DistanceFromCamera;
            billboarder.moveToCamera = true;
        }
    }
}

/*
 * Gives each object a constant wobble: Awake picks a random phase, speed and amplitude once, and
 * every LateUpdate rebuilds the local rotation so that X and Z tilt together on one sine wave
 * while the starting Y angle is kept.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character
{
    public class NPCSway : MonoBehaviour
    {
        //variables
        private float xRot;
        private float zRot;
        private float rotMax;
        private float rotSpeed;
        private float sinOffset;
        private float yRot;

        //Functions
        private void Awake()
        {
            sinOffset = Random.Range(0.0f, Mathf.PI);
            rotSpeed = Random.Range(1.0f, 3.0f);
            rotMax = Random.Range(0.5f, 2.0f);
            yRot = transform.localRotation.eulerAngles.y;
        }

        private void LateUpdate()
        {
            // The tilt stays within ±rotMax degrees. For example, rotSpeed 2 gives a full swing
            // every π (about 3.14) seconds.
            var rot = Mathf.Sin((Time.time + sinOffset) * rotSpeed) * rotMax;

            transform.localRotation = Quaternion.Euler(rot, yRot, rot);
        }
    }
}

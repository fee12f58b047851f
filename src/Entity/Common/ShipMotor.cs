/*
 * Drives a rigidbody ship on the horizontal plane. Move turns a stick input into a thrust force
 * and can steer toward it, Rotate turns the body toward a heading, and FixedUpdate pins the ship
 * back to y = 0. Rigidbody is only fetched in Start, so Move, Rotate and FixedUpdate depend on
 * Start having run first.
 */
using System;
using UnityEngine;

namespace Entity.Common
{
    [RequireComponent(typeof(Rigidbody))]
    public class ShipMotor : MonoBehaviour
    {
        private bool destroyed;

        [Header("Motor")]
        [SerializeField]
        private float thrust = 40f;

        [SerializeField]
        private float turnSpeed = 300f;

        public Rigidbody Rigidbody { get; set; }

        private void Start()
        {
            Rigidbody = GetComponent<Rigidbody>();
        }

        private void FixedUpdate()
        {
            FixYMovement();
        }

        public void Move(float h, float v)
        {
            Move(h, v, true);
        }

        public void Move(float h, float v, bool rotateTowardsMovement)
        {
            if (!destroyed)
            {
                var movement = new Vector3(h, 0f, v);

                // Only inputs longer than 1 are normalized. A diagonal of (1, 1), length about
                // 1.414, becomes about (0.707, 0.707) and pushes with the full 40 thrust, while a
                // half-tilted stick still gives half the force.
                if (movement.magnitude > 1)
                {
                    movement.Normalize();
                }
                
                var movementThrust = movement * thrust;
                Rigidbody.AddForce(movementThrust);
                
                if (rotateTowardsMovement)
                {
                    Rotate(h, v, false);
                }
            }
        }

        private void FixYMovement()
        {
            var position = Rigidbody.position;
            // A 0.1 band on either side of zero is tolerated. Beyond it both the vertical velocity
            // and the height are zeroed, which keeps the ship in the plane that other code such as
            // the mining laser's vertex filter works in.
            if (position.y < -0.1f || position.y > 0.1f)
            {
                Rigidbody.velocity = new Vector3(Rigidbody.velocity.x, 0f, Rigidbody.velocity.z);
                Rigidbody.position = new Vector3(position.x, 0f, position.z);
            }
        }

        public void Rotate(float horizontal, float vertical, bool strafing)
        {
            if (!destroyed)
            {
                var lastMovement = -99999f;
                var noMovementHowLongRotate = 1.5f;
                if (!strafing)
                {
                    if (horizontal == 0.0f && vertical == 0.0f)
                    {
                        if (Time.time - lastMovement < noMovementHowLongRotate)
                        {
                            return;
                        }
                    }
                    else
                    {
                        lastMovement = Time.time;
                    }

                    var heading = new Vector3(horizontal, 0f, vertical);

                    if (heading != Vector3.zero)
                    {
                        var toRotation = Quaternion.LookRotation(heading, Vector3.up);
                        var angle = Quaternion.Angle(transform.rotation, toRotation);
                        Quaternion newRotation;
                        // Below 30 degrees the slerp factor is fixed, e.g. 0.02 s * 300 / 40 =
                        // 0.15 of the remaining turn per step. Above it the factor shrinks with
                        // the angle, so at 60 degrees 300 * 0.02 / 60 = 0.1 gives a turn of about
                        // 6 degrees, roughly turnSpeed * deltaTime degrees per step.
                        if (angle < 30f)
                        {
                            newRotation = Quaternion.Slerp(Rigidbody.rotation, toRotation, Time.deltaTime * turnSpeed / 40f);
                        }
                        else
                        {
                            newRotation = Quaternion.Lerp(Rigidbody.rotation, toRotation, 1 / angle * turnSpeed * Time.deltaTime);
                        }

                        transform.localRotation = newRotation;
                    }
                }
            }
        }
    }
}

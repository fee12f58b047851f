using Entity.Common;
using UnityEngine;

namespace Entity.AI
{
    /// <summary>
    /// Drives an AI ship's motor by the intention of the behaviour for its current state, with
    /// obstacle avoidance, where the ship has it, going first.
    /// </summary>
    [RequireComponent (typeof(ShipMotor))]
    [RequireComponent (typeof(Rigidbody))]
    public class AIStateController : MonoBehaviour
    {
        public enum AiState
        {
            Idle,
            Seek,
            Arrive,
            Wander,
            Pursuit,
            PathFollow,
            AvoidObstacle
        }

        public AiState currentState;

        [SerializeField]
        private float maxSpeed = 10f;

        private ShipMotor motor;
        private Rigidbody body;
        private AvoidObstacle avoidObstacle;
        private AIBehaviour[] behaviours;

        public float MaxSpeed {
            get {
                return maxSpeed;
            }
        }

        public Vector3 Velocity {
            get {
                return body.velocity;
            }
        }

        #region MonoBehaviour Functions

        void Start ()
        {
            motor = GetComponent<ShipMotor> ();
            body = GetComponent<Rigidbody> ();
            avoidObstacle = GetComponent<AvoidObstacle> ();
            behaviours = GetComponents<AIBehaviour> ();
            foreach (AIBehaviour behaviour in behaviours) {
                behaviour.OnStateEndEvent.AddListener (OnStateEnd);
            }
        }

        /// <summary>
        /// Throttle is applied only while the speed is under MaxSpeed; turning goes on regardless.
        /// </summary>
        void FixedUpdate ()
        {
            SteeringIntention intention = null;
            if (avoidObstacle != null) {
                intention = avoidObstacle.GetSteeringIntention ();
            }
            if (intention == null) {
                intention = GetCurrentIntention ();
            }
            if (intention == null) {
                return;
            }

            if (Velocity.magnitude < maxSpeed) {
                motor.Move (intention.Movement.x * intention.Throttle, intention.Movement.z * intention.Throttle, false);
            }
            motor.Rotate (intention.RotationDirection.x, intention.RotationDirection.z, false);
        }

        #endregion MonoBehaviour Functions

        /// <summary>
        /// The intention of the behaviour for currentState, or null when the ship has none for it.
        /// </summary>
        SteeringIntention GetCurrentIntention ()
        {
            foreach (AIBehaviour behaviour in behaviours) {
                if (behaviour.GetState () == currentState) {
                    return behaviour.GetSteeringIntention ();
                }
            }
            return null;
        }

        void OnStateEnd (AiState state)
        {
            if (state == currentState) {
                Debug.Log ("state ended: " + state + " on " + gameObject);
                currentState = AiState.Idle;
            }
        }
    }
}

/*
 * Pursues a moving quarry by seeking a point ahead of it, predicted from its Rigidbody velocity.
 * The Target held after base.Awake is kept as the real quarry, and Target is replaced by an empty
 * GameObject that the inherited Seek steers toward.
 */
using UnityEngine;

namespace Entity.AI
{
    public class Pursue : Seek
    {

        [SerializeField]
        private Rigidbody targetRigidbody;

        public Rigidbody TargetRigidbody {
            get {
                return targetRigidbody;
            }
            set {
                targetRigidbody = value;
            }
        }

        [SerializeField]
        private float maxPrediction;

        public float MaxPrediction {
            get {
                return maxPrediction;
            }
            set {
                maxPrediction = value;
            }
        }

        //copy for use in getsteering function
        private Transform targetAux;

        #region MonoBehaviour Functions

        public override void Awake ()
        {
            base.Awake ();
            // Must run after base.Awake and before Target is replaced, or the quarry's transform
            // would be lost.
            targetAux = Target;
            Target = new GameObject ().transform;
        }

        #endregion MonoBehaviour Functions

        public override SteeringIntention GetSteeringIntention ()
        {
            try {

                Vector3 direction = targetAux.position - transform.position;
                float distance = direction.magnitude;//only works if target rot not changing.
                float currentSpeed = agent.Velocity.magnitude;
                float prediction;
                // Predicts over at most MaxPrediction seconds: with distance 20 and MaxPrediction
                // 2, speed 5 is under 20 / 2 = 10 so prediction is 2, while speed 20 gives 20 / 20
                // = 1.
                if (currentSpeed <= distance / MaxPrediction)
                    prediction = MaxPrediction;
                else
                    prediction = distance / currentSpeed;

                Target.position = targetAux.position;
                // Leads the quarry by its velocity times the prediction time, e.g. velocity
                // (3,0,0) over 2 seconds adds 6 units on x.
                Target.position += TargetRigidbody.velocity * prediction;

                Debug.DrawLine (transform.position, Target.position, Color.cyan);

            } catch (MissingReferenceException ) {
                // Reached when the quarry or its Rigidbody has been destroyed; the end event fires
                // but the intention is still built from the last Target position.
                Debug.Log ("mre caught");
                OnStateEndEvent.Invoke (GetState ());
            }

            return base.GetSteeringIntention ();
        }

        public override AIStateController.AiState GetState ()
        {
            return AIStateController.AiState.Pursuit;
        }

        #region MonoBehaviour Functions

        void OnDestroy ()
        {
            Destroy (Target.gameObject);
        }

        #endregion MonoBehaviour Functions
    }
}

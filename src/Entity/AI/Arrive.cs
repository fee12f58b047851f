/*
 * Steers toward Target, lowering throttle inside slowRadius and returning an intention with no
 * movement once within targetRadius; without a Target it raises the state's end event instead.
 */
using UnityEngine;

namespace Entity.AI
{
    public class Arrive : AIBehaviour
    {
        public float targetRadius;
        public float slowRadius;
        public float timeToTarget = 0.1f;

        public override SteeringIntention GetSteeringIntention()
        {
            SteeringIntention intention = new SteeringIntention ();
            intention.state = GetState ();
            if (Target != null) {
                Vector3 distVector = Target.position - transform.position;
                float distance = distVector.magnitude;
                float throttle = 1f;
                // Leaves the intention as constructed: zero Movement and Throttle, with only the
                // state set.
                if (distance < targetRadius) {
                    //move should be zero, we are already in the right place
                    return intention;
                }
                if (distance <= slowRadius) {
                    // MaxSpeed cancels out, so throttle is distance / slowRadius: with slowRadius
                    // 10 and distance 5 it is 0.5, falling to targetRadius / slowRadius at the
                    // inner edge.
                    throttle = agent.MaxSpeed * distance / slowRadius / agent.MaxSpeed;
                }
                intention.Throttle = throttle;
                intention.Movement = (Target.gameObject.transform.position - transform.position).normalized;
                intention.RotationDirection = (Target.gameObject.transform.position - transform.position).normalized;
                Debug.DrawLine (transform.position, Target.position, Color.magenta);
            } else {
                // Still returns an intention with zero throttle after notifying listeners.
                OnStateEndEvent.Invoke (GetState ());
            }

            return intention;
        }

        public override AIStateController.AiState GetState ()
        {
            return AIStateController.AiState.Arrive;
        }

        #region Monobehaviour Functions
        void OnDrawGizmos ()
        {
        }

        #endregion Monobehaviour Functions
    }
}

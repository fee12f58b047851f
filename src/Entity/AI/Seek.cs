/*
 * Steers straight toward Target at full throttle, facing the movement direction. Without a Target
 * it raises the state's end event and returns an intention with zero movement and throttle.
 */
using UnityEngine;

namespace Entity.AI
{
    public class Seek : AIBehaviour
    {
        public override SteeringIntention GetSteeringIntention ()
        {
            SteeringIntention intention = new SteeringIntention ();
            intention.state = GetState ();
            if (Target != null) {
                intention.Movement = (Target.gameObject.transform.position - transform.position).normalized;
                intention.Throttle = 1;
                intention.RotationDirection = intention.Movement;
                // Draws the debug line only for Wander, which places Target from its own
                // calculations.
                if (GetType () == typeof(Wander)) {
                    Debug.DrawLine (transform.position, Target.position, Color.magenta);
                }
            } else {
                OnStateEndEvent.Invoke (GetState ());
            }
            return intention;
        }

        public override AIStateController.AiState GetState ()
        {
            return AIStateController.AiState.Seek;
        }
    }
}

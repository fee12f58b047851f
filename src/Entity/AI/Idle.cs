/*
 * Produces an intention with zero throttle and zero movement, leaving its state field at the
 * enum's default value.
 */
namespace Entity.AI
{
    public class Idle : AIBehaviour
    {
        public override SteeringIntention GetSteeringIntention ()
        {
            return new SteeringIntention () {
                    Throttle = 0f
                };
        }

        public override AIStateController.AiState GetState ()
        {
            return AIStateController.AiState.Idle;
        }
    }
}

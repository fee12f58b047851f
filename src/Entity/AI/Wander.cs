/*
 * Wanders by keeping a point on a circle of wanderRadius, jittering it at random intervals, and
 * placing Target at that point offset wanderDistance ahead of the agent; the inherited Seek then
 * steers toward Target. Target is an empty GameObject created in Awake and destroyed with this
 * component.
 */
using UnityEngine;

namespace Entity.AI
{
    public class Wander : Seek
    {
        public float wanderRadius = 4f;
        public float wanderJitter = 40f;
        public float wanderDistance = 2f;
        public float wanderChangeDirectionTime = 1f;

        private Vector3 wanderTarget;
        private float nextWanderChangeTime;

        #region MonoBehaviour Functions

        public override void Awake ()
        {
            base.Awake ();
            //note difference bw set in awake and update
            Target = new GameObject ().transform;
        }

        void Start ()
        {
            float theta = Random.value * 2 * Mathf.PI;
            // Starts on the circle at a random angle in the XZ plane.
            wanderTarget = new Vector3 (wanderRadius * Mathf.Cos (theta), 0, wanderRadius * Mathf.Sin (theta));  //pick random point in circle
        }

        #endregion MonoBehaviour Functions

        public override SteeringIntention GetSteeringIntention ()
        {
            if ((Time.time > nextWanderChangeTime)) {
                //calculate new Target
                float JitterTimeSlice = wanderJitter * Time.fixedDeltaTime;

                // Each axis moves by up to wanderJitter times the fixed step, e.g. 40 times 0.02
                // gives at most 0.8 units.
                Vector3 toAdd = new Vector3 (Random.Range (-1f, 1f) * JitterTimeSlice, 0f, Random.Range (-1f, 1f) * JitterTimeSlice);
                wanderTarget += toAdd;
                // Normalising and then scaling pulls the jittered point back onto the circle of
                // wanderRadius.
                wanderTarget.Normalize ();

                // add circle along forward axis
                wanderTarget *= wanderRadius;

                // The circle offset stays in world axes; only the wanderDistance push follows the
                // agent's forward direction.
                Vector3 targetLocal = wanderTarget + transform.forward * wanderDistance;

                Vector3 targetWorld = transform.position + targetLocal;

                Target.position = targetWorld;
                // nextWanderChangeTime starts at 0, so the first call picks a target at once; the
                // target then stays fixed until the next change.
                nextWanderChangeTime = Time.time;
                // Waits between 0.5 and 5 times wanderChangeDirectionTime before the next change.
                nextWanderChangeTime += wanderChangeDirectionTime * Random.Range (.5f, 5f);
            }

            return base.GetSteeringIntention ();
        }

        public override AIStateController.AiState GetState ()
        {
            return AIStateController.AiState.Wander;
        }

        #region MonoBehaviour Functions

        void OnDrawGizmos ()
        {
            Gizmos.DrawWireSphere (transform.position, wanderRadius);
        }

        void OnDestroy ()
        {
            Destroy (Target.gameObject);
        }

        #endregion MonoBehaviour Functions
    }
}

/*
 * Avoids walls by casting whisker rays from the agent, turning a hit into a point pushed off the
 * surface along its normal, and moving Target there so the inherited Seek steers toward it. The
 * forward ray is tried first, and the two angled side rays are cast only if it misses. Target is a
 * private empty GameObject created in Awake and destroyed with this component, so Awake must run
 * before GetSteeringIntention. When no whisker hits anything the method returns null rather than
 * an intention.
 */
using UnityEngine;

namespace Entity.AI
{
    public class AvoidObstacle : Seek
    {
        /// <summary>
        /// Only hits on layers included in this mask count as obstacles; see the comparison in
        /// FindObstacle.
        /// </summary>
        [SerializeField, Tooltip ("ignore collision on certain layers.")]
        private LayerMask collisionMask;

        [Tooltip ("How far ahead the ray should extend")]
        public float mainWhiskerLen = 20;

        [Tooltip ("The distance away from the collision that we wish go")]
        public float wallAvoidDistance = 0.5f;

        public float sideWhiskerLen = 10;

        [Tooltip ("default 45. Smaller meshes can go smaller. For larger meshes, this need to be widened to e.g. 60")]
        public float sideWhiskerAngle = 45;

        public LayerMask CollisionMask {
            get {
                return collisionMask;
            }
            set {
                collisionMask = value;
            }
        }

        #region MonoBehaviour Functions

        public override void Awake ()
        {
            base.Awake ();
            //note difference bw set in awake and update
            Target = new GameObject ().transform;
        }

        void OnDestroy ()
        {
            Destroy (Target.gameObject);
        }

        #endregion MonoBehaviour Functions

        public override SteeringIntention GetSteeringIntention ()
        {
            SteeringIntention intention = new SteeringIntention ();
            intention.state = GetState ();

            Vector3 velocity = agent.Velocity;
            Vector3 forward = transform.forward;

            Vector3[] directions = new Vector3[3];
            Vector3[] side_directions = new Vector3[3];
            directions [0] = forward.normalized;
            // Side whiskers are the forward vector rotated by plus and minus sideWhiskerAngle
            // about the agent's up axis.
            side_directions [0] = Quaternion.AngleAxis (sideWhiskerAngle, transform.up) * forward;
            side_directions [1] = Quaternion.AngleAxis (-sideWhiskerAngle, transform.up) * forward;

            RaycastHit this_hit;

            if (!FindObstacle (directions, out this_hit)) {
                RaycastHit[] hits;
                //no main collision, chck multiple ways instead

                if (!FindObstacleMultiple (side_directions, out hits)) {
                    // Callers get null, not an empty intention, when no whisker hits anything.
                    return null;
                }

                // Unfilled slots hold a default RaycastHit whose point is zero, so this keeps the
                // last real side hit.
                foreach (RaycastHit rayCastHit in hits) {
                    if (rayCastHit.point != Vector3.zero) {
                        this_hit = rayCastHit;
                    }

                }
            }
            Debug.DrawLine (transform.position, this_hit.point, Color.red);

            // Places the seek point wallAvoidDistance out from the hit along the surface normal,
            // e.g. a hit at (10,0,0) with normal (-1,0,0) and distance 0.5 gives (9.5,0,0).
            Vector3 Target_pos_AvoidObstacle = this_hit.point + (this_hit.normal * wallAvoidDistance);

            // if we are headed straight for a wall the Target required will be directly behind us. 
            // so all we do is steer to the left or right of the Target's transform.right
            // A resonable fix at startup
            //to solve issue where the steering stopped whenever path hit the wall at 180 degrees
            if (Vector3.Cross (velocity, this_hit.normal).magnitude < .005f) {
                // A near-zero cross product means velocity is parallel to the normal, or the agent
                // is not moving; the target is then shifted by a vector built from the normal's
                // components so the seek direction is not straight back along the normal.
                Target_pos_AvoidObstacle += new Vector3 (-this_hit.normal.y, this_hit.normal.x, this_hit.normal.z);
            }

            Target.position = Target_pos_AvoidObstacle;
            Debug.DrawLine (transform.position, Target_pos_AvoidObstacle, Color.cyan);
            // Seek then aims at the moved Target.
            return base.GetSteeringIntention ();
        }

        #region CollisionMethods

        bool FindObstacle (Vector3[] rayDirs, out RaycastHit firstHit)
        {
            firstHit = new RaycastHit ();
            bool found = false;
            for (int i = 0; i < rayDirs.Length; i++) {
                // Index 0 uses the long main whisker and the others the side length; current speed
                // is added so faster agents look further ahead, e.g. main length 20 at speed 5
                // casts 25 units.
                float magnitude = i == 0 ? mainWhiskerLen : sideWhiskerLen;
                magnitude += agent.Velocity.magnitude;

                RaycastHit hit;

                if (Physics.Raycast (transform.position, rayDirs [i], out hit, magnitude)) {
                    // OR-ing the hit layer's bit into the mask leaves it unchanged only when that
                    // bit is already set: mask 0b101 matches layer 2 (bit 0b100) but not layer 1.
                    if (collisionMask == (collisionMask.value | (1 << hit.transform.gameObject.layer))) {
                        found = true;
                        firstHit = hit;
                        // Stops at the first matching whisker, so earlier directions take
                        // priority.
                        break;
                    }
                }
            }

            return found;
        }

        bool FindObstacleMultiple (Vector3[] rayDirs, out RaycastHit[] hits)
        {
            // Stores matching side hits in cast order; found is true if any ray matched.
            hits = new RaycastHit[2];
            bool found = false;
            int index = 0;

            for (int i = 0; i < rayDirs.Length; i++) {
                float magnitude = sideWhiskerLen;
                magnitude += agent.Velocity.magnitude;

                RaycastHit hit;
                if (Physics.Raycast (transform.position, rayDirs [i], out hit, magnitude)) {
                    if (collisionMask == (collisionMask.value | (1 << hit.transform.gameObject.layer))) {
                        found = true;
                        hits [index] = hit;
                        index++;
                    }
                }
            }

            return found;
        }

        #endregion CollisionMethods


        public override AIStateController.AiState GetState ()
        {
            return AIStateController.AiState.AvoidObstacle;
        }

    }
}
